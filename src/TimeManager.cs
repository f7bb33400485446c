/*
 * Advances Game_time on every physics step, and Music_Time only on the steps where the audio
 * source is playing.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {
    public Game_Config _Config;
	public double Game_time;
	public double Music_Time;

	void FixedUpdate () {
		Game_time += Time.fixedDeltaTime;

		if (_Config._AudioSource.isPlaying) {
			Music_Time += Time.fixedDeltaTime;
		}
	}
}
