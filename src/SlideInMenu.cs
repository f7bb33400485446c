/*
 * Slides this object's local position by fixed offsets along animCurve over duration seconds.
 * Start records the starting spot as the out position and derives the in positions from it, so it
 * must run before any slide. Each slide starts from a stored end point rather than the current
 * position, and ends by snapping to its exact target. Calls do not cancel each other, so
 * overlapping slides both write localPosition.
 */
using UnityEngine;
using System.Collections;

public class SlideInMenu : MonoBehaviour
{
    public AnimationCurve animCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float duration = 1.0f;

    private Vector3 inPosition;
    private Vector3 outPosition;
    private Vector3 inPositionVertical;
    private Vector3 outPositionVertical;

    /// <summary>
    /// Offsets are in local units: the horizontal in position is width to the left, and the
    /// vertical in position is hight upward.
    /// </summary>
    private float width = 2208.0f;
    private float hight = 1242f;

    /// 初期設定

    private void Start()
    {
        outPosition = transform.localPosition;

        inPosition = outPosition - new Vector3(width, 0, 0);
        outPositionVertical = transform.localPosition;

        inPositionVertical = outPosition + new Vector3(0, hight, 0);
    }
    /// スライドイン開始

    public void SlideIn()
    {
        StartCoroutine(StartSlideHorizontal(true));
    }
    /// スライドアウト開始
    public void SlideOut()
    {
        StartCoroutine(StartSlideHorizontal(false));
    }
    /// スライドイン開始

    public void SlideInVertical()
    {
        StartCoroutine(StartSlideVertical(true));
    }
    /// スライドアウト開始
    public void SlideOutVertical()
    {
        StartCoroutine(StartSlideVertical(false));
    }
    /// スライド処理の本体
    private IEnumerator StartSlideHorizontal(bool isSlideIn)
    {
        var startTime = Time.time;
        if (isSlideIn)
        {
            // t = elapsed / duration runs from 0 toward 1. With the default linear curve, half the
            // duration moves the object 0.5 * 2208 = 1104 units left. A duration of zero skips the
            // loop.
            while ((Time.time - startTime) < duration)
            {
                // イージングカーブによって位置を算出
                transform.localPosition = outPosition - new Vector3(width, 0, 0) * animCurve.Evaluate((Time.time - startTime) / duration);
                yield return 0;
            }
            // The last frame stops short of t = 1, so the end point is set directly.
            transform.localPosition = outPosition - new Vector3(width, 0, 0);
        }
        else
        {
            // Slide out starts from inPosition, so calling it before a slide in makes the object
            // jump.
            while ((Time.time - startTime) < duration)
            {
                // イージングカーブによって位置を算出
                transform.localPosition = inPosition + new Vector3(width, 0, 0) * animCurve.Evaluate((Time.time - startTime) / duration);
                yield return 0;
            }
            transform.localPosition = inPosition + new Vector3(width, 0, 0);
        }
    }
    /// スライド処理の本体
    private IEnumerator StartSlideVertical(bool isSlideIn)
    {
        var startTime = Time.time;
        if (isSlideIn)
        {
            while ((Time.time - startTime) < duration)
            {
                // イージングカーブによって位置を算出
                transform.localPosition = outPositionVertical + new Vector3(0, hight, 0) * animCurve.Evaluate((Time.time - startTime) / duration);
                yield return 0;
            }
            transform.localPosition = outPositionVertical +  new Vector3(0, hight, 0);
        }
        else
        {
            while ((Time.time - startTime) < duration)
            {
                // イージングカーブによって位置を算出
                transform.localPosition = inPositionVertical - new Vector3(0, hight, 0) * animCurve.Evaluate((Time.time - startTime) / duration);
                yield return 0;
            }
            transform.localPosition = inPositionVertical -  new Vector3(0, hight, 0);
        }
    }
}
