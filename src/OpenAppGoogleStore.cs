/*
 * Opens this app's store listing through a market URI on click.
 */
using UnityEngine;

public class OpenAppGoogleStore : MonoBehaviour {

	public void Onclick() {
		Application.OpenURL ("market://details?id=jp.co.daltalin.otogami");
	}
}
