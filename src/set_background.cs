/*
 * Parses the stage id as an index into backgrounds and sets it on a SpriteRenderer. If that throws
 * (for example, when there is no SpriteRenderer), it sets it on an Image instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class set_background : MonoBehaviour {
	public MUSIC_DATA _MUSIC_DATA;
	public Sprite[] backgrounds;

	void Start () {
		try {
			GetComponent<SpriteRenderer> ().sprite = backgrounds [int.Parse (_MUSIC_DATA.now_select_stage_id)];
		} catch {
			GetComponent<Image> ().sprite = backgrounds [int.Parse (_MUSIC_DATA.now_select_stage_id)];
		}
	}
}
