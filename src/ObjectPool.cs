using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    /// <summary>
    /// Hands out a turned-off copy of the prefab made by an earlier Spawn if there is one, else a
    /// new copy; either way it is placed at position and turned on.
    /// </summary>
    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
            pools[prefab] = pool = new List<GameObject>();
        GameObject obj = pool.Find(o => !o.activeSelf);
        if (obj == null)
        {
            obj = Object.Instantiate(prefab, position, rotation);
            pool.Add(obj);
        }
        obj.transform.position = position;
        obj.SetActive(true);
        return obj;
    }
}
