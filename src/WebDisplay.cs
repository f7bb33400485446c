/*
 * Shows a URL in an in-app web view with a close button, and destroys the view when it is closed.
 */
using UnityEngine;

public class WebDisplay: MonoBehaviour {
	private WebViewObject webViewObject;
	public GameObject Button;

	/// <summary>
	/// ウェブビュー画面を閉じます。
	/// </summary>
	public void closeWebView()
	{

		webViewObject.SetVisibility (false);
		Destroy (webViewObject.gameObject);

	}

	/// <summary>
	/// 指定したURLを開く
	/// </summary>
	/// <param name="url">URL</param>
	public void OnClick(string url)
	{
		Button.SetActive (true);
		// Each call creates a new web view object, and closeWebView only destroys the last one
		// stored here.
		webViewObject = (new GameObject ("WebViewObject")).AddComponent<WebViewObject> ();
		webViewObject.Init (
			(msg) => {
				if(msg == "clicked") {
					Debug.Log(msg);
				}
			}
		);


		webViewObject.LoadURL(url);
		// Margins are a tenth of the width on the left and right, a sixth of the height on top and
		// a 14.5th at the bottom; on 1080 x 1920 that is 108, 320, 108 and 132 pixels.
		webViewObject.SetMargins (Screen.width / 10, Screen.height/6, Screen.width/10, (int)(Screen.height/14.5f));
		webViewObject.SetVisibility (true);

	}


	public void tos_swich() {
		OnClick ("https://terms.example/term.php");
	}
}
