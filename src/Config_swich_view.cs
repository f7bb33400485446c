/*
 * Toggles a two-level slide-in menu. Opening slides in the shared menu, then after 0.4 s the
 * clicked object's panel; closing reverses the order with a 0.3 s gap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Config_swich_view : MonoBehaviour {

	public SlideInMenu _menu_view;

	/// <summary>
	/// One flag serves every obj passed to Onclick, so clicks alternate between open and close
	/// regardless of which panel they name.
	/// </summary>
	private bool show_menu = true;

	public void Onclick(GameObject obj) {
		SlideInMenu button_view = obj.GetComponent<SlideInMenu> ();

		if (show_menu) {
			StartCoroutine (open (button_view));
			show_menu = false;
		} else {
			StartCoroutine (close (button_view));
			show_menu = true;
		}
		
	}

	IEnumerator open(SlideInMenu view) {
		_menu_view.SlideIn ();
		yield return new WaitForSeconds (0.4f);
		view.SlideIn();


	}

	IEnumerator close(SlideInMenu view) {
		view.SlideOut ();
		yield return new WaitForSeconds (0.3f);
		_menu_view.SlideOut ();
	}


}
