/*
 * Redeems a serial code typed by the user. post_make posts it under retry code 26, and the
 * server's message is shown in a confirmation popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class serial_code_Post : MonoBehaviour {
	public SelectPost _SelectPost;
	public GameObject nowLoading;

	public Postrequests post;

	public InputField _serial_code;
	public Text serial_code_message;
	public Popups _serial_code_confirme;

	public void post_make() {
		
		// An empty field sends nothing and leaves last_post unchanged.
		if (_serial_code.text == string.Empty) {
			return;
		}

		_SelectPost.last_post = 26;

		WWWForm form = new WWWForm ();
		string url = "https://game-api.example/user/serial/index";

		form.AddField ("code", _serial_code.text);

		byte[] rawData = form.data;

		StartCoroutine (StartPost (rawData, url));

	}

	private IEnumerator StartPost (byte[] rawData, string url) {
		
		nowLoading.SetActive (true);

		IEnumerator Post_Corutine = post.Post (rawData, url);

		Coroutine coroutine = StartCoroutine (Post_Corutine);

		// Waits for Post to finish before reading its final Current value as the reply.
		yield return coroutine;

		LitJson.JsonData jsondata;

		try {
			// A failed Post leaves no reply string, so this ends without hiding nowLoading;
			// Postrequests has already shown the Retry popup.
			jsondata = LitJson.JsonMapper.ToObject ((string)Post_Corutine.Current);
		} catch {
			yield break;
		}

		set_parametor (jsondata);

		nowLoading.SetActive (false);

	}

	private void set_parametor(LitJson.JsonData jsondata) {
		
		// The message is shown exactly as the server sent it.
		serial_code_message.text = (string)jsondata ["message"];
		_serial_code_confirme.OtherOpen();
	}
}
