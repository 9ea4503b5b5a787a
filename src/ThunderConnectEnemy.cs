/*
 * Animates a wave along a LineRenderer: after startdelay, each point from index 1 onward starts an
 * endless up-down-centre DOTween path, delaytime apart, and a coroutine copies the points' local
 * positions into the line every frame. Disabling stops both coroutines, and nextPoint lets a later
 * enable continue the start-up where it stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class ThunderConnectEnemy : MonoBehaviour
{
    public LineRenderer _lineRenderer;
    [SerializeField] Transform[] listPoint;
    public float Amplitude;
    public float timeAmplitude;
    public float delaytime;
    public float startdelay;
    // The first point whose swing has not started, so a wave cut short by a disable goes on from there.
    int nextPoint = 1;

    void OnEnable()
    {
        // The start-up runs again only while some points have not started; the line update
        // restarts on every enable.
        if (nextPoint < listPoint.Length)
            StartCoroutine(StartAnimateWave());
        StartCoroutine(coroutineUpdate());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    #region run    
    IEnumerator StartAnimateWave()
    {
        _lineRenderer.positionCount = listPoint.Length + 1;
        yield return new WaitForSeconds(startdelay);
        while (nextPoint < listPoint.Length)
        {
            PointAmplitude(nextPoint++);
            yield return new WaitForSeconds(delaytime);
        }
        yield return null;
    }
    #endregion

    Vector3[] ResetWayPoint(Vector3 PointPos)
    {
        Vector3[] wayPoint = new Vector3[3];
        // Swing height falls off linearly from x = 5: x = 5 gives the full Amplitude, x = 2.5 or
        // 7.5 half, and x = 0 or 10 none.
        float calpoint = (5 - Mathf.Abs(5 - PointPos.x)) / 5 * Amplitude;
        wayPoint[0] = new Vector3(PointPos.x, calpoint, 0);
        wayPoint[1] = new Vector3(PointPos.x, -calpoint, 0);
        wayPoint[2] = new Vector3(PointPos.x, 0, 0);
        return wayPoint;
    }
    void PointAmplitude(int index)
    {
        Vector3[] wayPoint = ResetWayPoint(listPoint[index].localPosition);

        // A linear loop through up, down and centre taking timeAmplitude per cycle; SetLoops(-1)
        // repeats it without end.
        listPoint[index].DOLocalPath(wayPoint, timeAmplitude,
             PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.Linear).SetLoops(-1);

    }
    void updateLinerenderer()
    {
        // Index 0 is skipped, so the line's first position keeps whatever it was set to.
        for (int i = 1; i < listPoint.Length; i++)
        {
            _lineRenderer.SetPosition(i, listPoint[i].localPosition);
        }
    }

    IEnumerator coroutineUpdate()
    {
        while (true)
        {
            updateLinerenderer();
            yield return null;
        }
    }

}
