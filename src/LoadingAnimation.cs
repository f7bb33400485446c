/*
 * Drives the loading overlay. FadeOut plays the fade animation, hides the icons after 0.5 s and
 * disables the overlay after another 0.5 s, while Fadein shows the overlay and icons again at
 * once.
 */
using UnityEngine;
using System.Collections;

public class LoadingAnimation : MonoBehaviour {

	public GameObject FadeIn;
	public GameObject _FadeOut;
	public GameObject[] images;
	public Animator Fade;

	public void FadeOut() {

		// Setting the Animator's "Speed" parameter to 1 runs the fade.
		Fade.SetFloat ("Speed", 1f);
		StartCoroutine (delet_icon());
	}

	IEnumerator delet_icon() {
		yield return new WaitForSeconds(0.5f);

		int i;
		for (i = 0; i < images.Length; i++) {
			images [i].SetActive (false);
		}
			
		yield return new WaitForSeconds(0.5f);
		_FadeOut.SetActive (false);

	}
	public void Fadein() {
		FadeIn.SetActive (true);
		for (int i = 0; i < images.Length; i++) {
			images [i].SetActive (true);
		}

	}
}
