/*
 * Draws a laser as a LineRenderer running from the weapon through the bullets it spawns, and
 * spawns one bullet per FixedUpdate while the time scale is exactly 1. The static m_list keeps the
 * spawned bullets newest first; FixedUpdate first rebuilds the line from it and then shoots. Beam
 * width and bullet prefab follow Player.StatusUpdate, while Player.bSupperPower switches to prefab
 * 10 and a double-width beam.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerWeapon_Laser : MonoBehaviour
{

    private ParticleSystem obj_accumulate;
    public List<GameObject> bulletprefab = new List<GameObject>();
    Coroutine coroutineShoot;
    public Color[] _colors;
    LineRenderer _line;
    GameObject _laserTemp;
    /// <summary>
    /// Static, so it is shared by every laser instance; OnEnable clears it.
    /// </summary>
    public static List<GameObject> m_list = new List<GameObject>();

    int statusupdate;

    Transform m_transform;
    // Use this for initialization
    void Awake()
    {
        _line = GetComponent<LineRenderer>();
        m_transform = transform;
        obj_accumulate = m_transform.GetChild(0).GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        obj_accumulate.gameObject.SetActive(true);
        ResetWeapon();
        statusupdate = Player.StatusUpdate;
        m_list.Clear();
    }

    void OnDisable()
    {
        obj_accumulate.gameObject.SetActive(false);
    }

    #region Shoot
    void Shoot()
    {
        if (Time.timeScale == 1)
        {
            ResetWeapon();
            Normal(m_transform.position, statusupdate);
        }

    }
    void SupperPower()
    {
        if (Time.timeScale == 1)
        {
            _line.widthMultiplier = 2;
            Normal(m_transform.position, 10);
        }

    }
    #endregion
    void Normal(Vector3 pos, int i)
    {
        _laserTemp = bulletprefab[i].Spawn(pos, Quaternion.identity);
        // If the spawned object is already listed, it is moved to the front rather than listed
        // twice.
        if (m_list.Contains(_laserTemp))
            m_list.Remove(_laserTemp);
        m_list.Insert(0, _laserTemp);

    }
    #region Line
    private void FixedUpdate()
    {
        // Point 0 is the weapon itself, and point i is bullet i - 1 raised by 0.5 units.
        int PointCount = m_list.Count + 1;
        _line.positionCount = PointCount;
        for (int i = 0; i < PointCount; i++)
        {
            if (i == 0)
                _line.SetPosition(i,m_transform.position);
            else
                _line.SetPosition(i, m_list[i-1].transform.position+Vector3.up*0.5f);
        }

        if (!Player.bSupperPower)
            Shoot();
        else
            SupperPower();
    }
    #endregion
    void ResetWeapon()
    {
        if (!Player.bSupperPower)
        {
            // A width above 1 comes from SupperPower, so on leaving super mode it is recomputed
            // from the level; otherwise the width changes only when the level has risen. Level 4
            // gives 0.5 + 0.05 × 4 = 0.7.
            if (_line.widthMultiplier > 1)
            {
                statusupdate = Player.StatusUpdate;
                _line.widthMultiplier = 0.5f + 0.05f * statusupdate;
            }else if (Player.StatusUpdate > statusupdate)
            {
                statusupdate = Player.StatusUpdate;
                _line.widthMultiplier = 0.5f + 0.05f * statusupdate;
            }
        }
    }
}
