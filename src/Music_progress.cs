/*
 * Fills the slider with the fraction of the song played, music time divided by clip length; init
 * must run first to read the length and reset the fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class Music_progress : MonoBehaviour {
	public Slider fill;
	public Game_Config _Config;
	public Vector3 fill_area;
	public float music_length;
	public float fill_par_frame;
	public void init(){
	    music_length = _Config._AudioSource.clip.length;
	    fill.value = 0;
	}
	void Update () {
		if (_Config._AudioSource.isPlaying) {
			fill.value = (float)_Config._TimeManager.Music_Time / music_length;
		}
	}
}
