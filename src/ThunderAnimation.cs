/*
 * Animates a lightning bolt as a LineRenderer drawn through a chain of point transforms, whose
 * inner points swing left and right in local x while the first and last stay unanimated. Start
 * uses every point; UpdateMidPoint keeps only the points below EndTranform, ends the chain at
 * EndTranform and restarts the swings. Each inner point gets its own endless MidPointAnimate
 * coroutine, and Update redraws the line from the current positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThunderAnimation : MonoBehaviour
{

    public List<Transform> listAllPoint;
    public List<Transform> listMidPoint = new List<Transform>();
    LineRenderer _linerenderer;

    int framecount;
    public Transform EndTranform;
    public int maxShake;
    void Start()
    {
        listMidPoint.AddRange(listAllPoint);
        listAllPoint[0].localPosition = Vector3.zero;
        _linerenderer = GetComponent<LineRenderer>();
        _linerenderer.positionCount = listMidPoint.Count;
        for (int i = 0; i < listMidPoint.Count; i++)
        {
            _linerenderer.SetPosition(i, listMidPoint[i].position);
            // Swing size peaks in the middle of the chain: with 7 points, 7 - 7/2 = 4, so point 1
            // gets 4 - |1 - 3| = 2 and point 3 gets 4, each clamped to 1..maxShake.
            if (i != 0 && i != listMidPoint.Count - 1)
                StartCoroutine(MidPointAnimate(listMidPoint[i], Mathf.Clamp(listMidPoint.Count - listMidPoint.Count / 2 - Mathf.Abs(i - listMidPoint.Count / 2), 1, maxShake)));
        }

    }

    IEnumerator MidPointAnimate(Transform _tranformpoint, int shakeValue)
    {
        Vector3 targetposition = new Vector3();
        bool right = true;
        // Integer Random.Range excludes the max, so speed is 9 to 19 units per second and the
        // offset is shakeValue or shakeValue + 1 over 15: a shakeValue of 2 swings 0.13 or 0.2
        // units to each side.
        float speed = Random.Range(9, 20);
        targetposition = new Vector3(-Random.Range(shakeValue, shakeValue + 2) / 15f, _tranformpoint.localPosition.y, 0);
        while (true)
        {
            _tranformpoint.localPosition = Vector2.MoveTowards(_tranformpoint.localPosition, targetposition, speed * Time.deltaTime);
            // MoveTowards lands exactly on the target once it is within one step, so this exact
            // comparison succeeds and then flips the side.
            if (_tranformpoint.localPosition.Equals(targetposition))
            {
                if (right)
                {
                    targetposition = new Vector3(Random.Range(shakeValue, shakeValue + 2) / 15f, _tranformpoint.localPosition.y, 0);
                }
                else
                {
                    targetposition = new Vector3(-Random.Range(shakeValue, shakeValue + 2) / 15f, _tranformpoint.localPosition.y, 0);
                }
                right = !right;

                speed = Random.Range(12, 25);
            }
            yield return null;
        }
    }

    void ConnectLinePoint()
    {
        // Point 0 is pinned back to the local origin on each redraw; the line takes the points'
        // world positions.
        listAllPoint[0].localPosition = Vector3.zero;
        _linerenderer.positionCount = listMidPoint.Count;
        for (int i = 0; i < listMidPoint.Count; i++)
        {
            _linerenderer.SetPosition(i, listMidPoint[i].position);


        }
    }

    public void UpdateMidPoint()
    {

        listMidPoint.Clear();
        for (int i = 0; i < listAllPoint.Count; i++)
        {
            // Points at or above EndTranform in local y are dropped, so the bolt is cut to end
            // there.
            if (listAllPoint[i].localPosition.y < EndTranform.localPosition.y)
                listMidPoint.Add(listAllPoint[i]);
        }
        listMidPoint.Add(EndTranform);

        // Stops the swings of dropped points before starting fresh ones for the new inner points.
        StopAllCoroutines();
        for (int i = 1; i < listMidPoint.Count - 1; i++)
        {
            StartCoroutine(MidPointAnimate(listMidPoint[i], Mathf.Clamp(listMidPoint.Count - listMidPoint.Count / 2 - Mathf.Abs(i - listMidPoint.Count / 2), 1, maxShake)));
        }

    }

    void Update()
    {
        framecount++;
        if (framecount > 0)
        {
            ConnectLinePoint();
            framecount = 0;
        }

    }

}
