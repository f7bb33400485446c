/*
 * While timeScale is zero, drives the current clip's time from real time, wrapped by the clip
 * length, so it keeps animating during a pause.
 */
using UnityEngine;

public class AlwaysAnimation : MonoBehaviour {

	void Update () {
		if (Time.timeScale == 0) {
			GetComponent<Animation> () [GetComponent<Animation> ().clip.name].time = Time.realtimeSinceStartup%GetComponent<Animation> () [GetComponent<Animation> ().clip.name].length;
		}
	}
}
