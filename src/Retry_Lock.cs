/*
 * In any mode other than "Normal", replaces the retry image with the lock sprite and disables the
 * retry button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Retry_Lock : MonoBehaviour {
	public Image Retry_image;
	public Button Retry_Button;
	public MUSIC_DATA _MUSIC_DATA;
	public Sprite Retry_lock_im;

	void Start () {
		if (_MUSIC_DATA.now_selet_Mode != "Normal") {
			Retry_image.sprite = Retry_lock_im;
			Retry_Button.enabled = false;
		}
	}
}
