using System.Collections.Generic;
using UnityEngine;

public class ThunderWeaponController : MonoBehaviour
{
    public List<GameObject> listLightning = new List<GameObject>();

    /// <summary>
    /// Turns on the first count lightning objects and turns the rest off.
    /// </summary>
    public void ActiveLightning(int count)
    {
        for (int i = 0; i < listLightning.Count; i++)
            listLightning[i].SetActive(i < count);
    }
}
