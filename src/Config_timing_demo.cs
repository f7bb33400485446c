/*
 * Runs a looping timing preview. Four notes spawn two seconds apart, each ahead of its beat by its
 * travel time, and a click sound plays on each beat. Notes that pass the end are hidden and reset
 * for reuse, and the stored timing offset, counted in 60 fps frames, shifts the beat times.
 */
using UnityEngine;

public class Config_timing_demo : MonoBehaviour {

	public GameObject timing_obj;
	public GameObject[] note;

	private Note[] _Note = new Note[4];
	[SerializeField] private float[] timing = new float[4];
	private float next_timing;
	[SerializeField]private float time = -10;
	private float frame_time = 1.0f/60;
	private float decision = 3.0f;
	/// <summary>
	/// Matches the travel from the spawn z of 3.0 to the reset threshold of -7.5.
	/// </summary>
	private float distance = 10.5f;
	private float adjTime;

	private int count = 0;
	private int sound_count = 0;
	private int reset_count = 0;

	public MUSIC_DATA _MUSIC_DATA;
	public AudioSource sound01;

	void Start () {
		
		// For example, a note speed of 7 gives 10.5 / 7 = 1.5 s of lead time.
		adjTime = distance / _MUSIC_DATA.now_select_Note_Speed;

		// note must hold four objects: this loop fills four-slot arrays by index, and Update picks
		// notes by count % 4.
		for (int i = 0; i < note.Length; i++) {

			// With the default offset 8, the first beats fall at about 4.133, 6.133, 8.133 and
			// 10.133 s.
			timing [i] = 4.0f + i * 2.0f + frame_time * PlayerPrefs.GetInt("timing",8); 

			_Note [i] = note [i].GetComponent<Note> ();
			_Note [i].note_speed = _MUSIC_DATA.now_select_Note_Speed;
			note [i].transform.position = new Vector3 (1.0f, 0.52f, 3.0f);

		}
		time = 0;

	}

	void Update () {


		// With offset 8 and adjTime 1.5, the first note appears once time passes 4.133 - 1.5 +
		// 0.133 = 2.767 s.
		if (time > timing[count%4] - adjTime +  frame_time * PlayerPrefs.GetInt ("timing", 8)) {
			note [count % 4].SetActive (true);

			float next_timing = 4.0f + 2.0f * (count + 1);

			count++;

			// Refills the slot of the next note to spawn; after note 3 spawns, slot 0 becomes 4 +
			// 2 * 4 + 0.133 = 12.133 s.
			timing [count % 4] = next_timing +  frame_time * PlayerPrefs.GetInt("timing", 8); 

		}

		// Plays the click once per beat time in turn, and sound_count advances independently of
		// count.
		if (time > timing[sound_count % 4]) {
			sound01.PlayOneShot (sound01.clip);

			sound_count ++;
		}

		// Recycles notes in spawn order: the oldest note is hidden and returned to the start once
		// it passes z -7.5.
		if (note [reset_count % 4].transform.position.z < -7.5f) {
			restart ();
		}

		time += Time.deltaTime;

	}

	public void onclick(bool set_avtive) {
		
		timing_obj.SetActive (set_avtive);

	}

	private void restart () {

		note [reset_count % 4].SetActive (false);
		note [reset_count % 4].transform.position = new Vector3 (1f, 0.52f, 3f);

		reset_count ++;

	}

}
