/*
 * Moves up to six items along spirals: StartAnimation grows each one from the centre out to radius
 * r, and OnEnd shrinks them back and then spirals them out again. Start saves the items' placed
 * positions and restores them when the outward spiral ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpiralAnimation : MonoBehaviour
{
    public GameObject[] Itemlist;
    Vector3[] ItemPosition = new Vector3[6];
    /// <summary>
    /// Angles step by π/3 from -4π to -7π/3. At full progress, item 0 sits at (0, r) and item 3 at
    /// (0, -r), with x taken from sin and y from cos.
    /// </summary>
    List<float> radian = new List<float> { -(Mathf.PI*4), -(Mathf.PI*11/3), -(Mathf.PI*10/3), -(Mathf.PI*9/3), -(Mathf.PI*8/3), - (Mathf.PI * 7 / 3) };
    public float r = 300;
    public AnimationCurve animCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float duration;

    // Use this for initialization
    public void Start()
    {
        for (int i = 0; i < Itemlist.Length; i++)
        {
            ItemPosition[i] = Itemlist[i].transform.localPosition;
        }

        StartCoroutine(StartAnimation());
    }

    public void OnEnd()
    {
        StartCoroutine(EndAnimation());
    }

    private IEnumerator StartAnimation()
    {
        var startTime = Time.time;
        while ((Time.time - startTime) < duration)
        {
            for (int i = 0; i < Itemlist.Length; i++)
            {
                // With r = 300, at half the duration item 0 has radius 150 and angle -2π, giving
                // (0, 150).
                float rsin = r * ((Time.time - startTime) / duration) * Mathf.Sin(radian[i] * ((Time.time - startTime) / duration));
                float rcos = r * ((Time.time - startTime) / duration) * Mathf.Cos(radian[i] * ((Time.time - startTime) / duration));

                Itemlist[i].transform.localPosition = new Vector3(rsin, rcos);
            }

            yield return 0;
        }

        for(int i = 0; i < Itemlist.Length; i++)
        {
            Itemlist[i].transform.localPosition = ItemPosition[i];
        }
    }

    private IEnumerator EndAnimation()
    {
        var startTime = Time.time;
        while ((Time.time - startTime) < duration)
        {
            for (int i = 0; i < Itemlist.Length; i++)
            {
                // Progress runs backwards here, so radius and angle both shrink to zero.
                float rsin = r * (1-((Time.time - startTime) / duration)) * Mathf.Sin(radian[i] * (1-((Time.time - startTime) / duration)));
                float rcos = r * (1-((Time.time - startTime) / duration)) * Mathf.Cos(radian[i] * (1-((Time.time - startTime) / duration)));

                Itemlist[i].transform.localPosition = new Vector3(rsin, rcos);
            }

            yield return 0;
        }

        StartCoroutine(StartAnimation());
    }
}
