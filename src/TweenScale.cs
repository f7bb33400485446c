/*
 * Scales a target object from `from` to `to` over `duration` seconds each time Play is called, and
 * sends a Unit through scaleEndAsObservable when the scale has reached `to`.
 */
using UnityEngine;
using System.Collections;
using UniRx;

public class TweenScale : MonoBehaviour {

	public Vector3 from;
	public Vector3 to;
	public float duration;

	private GameObject target;
	private Subject<Unit> scaleEnd = new Subject<Unit>();

	public System.IObservable<Unit> scaleEndAsObservable {
		get { return scaleEnd; }
	}

	public void Setup(GameObject target) {
		this.target = target;
	}

	public void Play() {
		StopAllCoroutines();
		StartCoroutine(Scale());
	}

	IEnumerator Scale() {
		float time = 0;
		while (time < duration) {
			target.transform.localScale = from + (to - from) * (time / duration);
			yield return null;
			time += Time.deltaTime;
		}
		target.transform.localScale = to;
		scaleEnd.OnNext(Unit.Default);
	}
}
