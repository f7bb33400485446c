/*
 * Edits the "timing" offset stored in PlayerPrefs in steps of one and shows it relative to the
 * default 8, limited to -20..+20.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config_change_speed : MonoBehaviour {
	public Text Timing;
	private int timing;

	void Start () {

		PlayerPrefs.Save ();

		timing = PlayerPrefs.GetInt ("timing", 8);
		// A stored 8 shows as 0 and a stored 11 as 3.
		Timing.text = "" + (timing - 8);

	}

	public void OnTimingChanged (int value) {

		// At stored 28 (shown +20) further increments are ignored, and at -12 (shown -20) further
		// decrements are.
		if (timing >= 8+20 && value == 1) { return; }

		if (timing <= 8-20  && value == -1) { return; }

		timing += value;
		Timing.text = "" + (timing - 8);

		// Config_timing_demo multiplies this value by 1/60 s, so each step moves the timing by one
		// 60 fps frame.
		PlayerPrefs.SetInt ("timing", timing);

	}
		
}
