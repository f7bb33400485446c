/*
 * Links the current user to an external login. Facebook_login or Twitter_login fill the three
 * NonSerialized fields and call post_make, which records code 29 for SelectPost.retry and posts
 * the form through Postrequests. On success it stores the account type in the local save data and
 * switches the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class profile_link_Post : MonoBehaviour {
	public SelectPost _SelectPost;
	public User_DATA _User_DATA;
	public GameObject nowLoading;

	public Postrequests post;

	/// <summary>
	/// NonSerialized keeps these values runtime-only; they stay on the instance, so a retry sends
	/// them again.
	/// </summary>
	[System.NonSerialized]
	public string access_token;
	[System.NonSerialized]
	public string access_secret;
	[System.NonSerialized]
	public string account_type;

	public GameObject[] buttons;

	public void post_make() {
		
		_SelectPost.last_post = 29;

		WWWForm form = new WWWForm ();
		string url = "https://game-api.example/user/profile/link";

		form.AddField ("access_token", access_token);
		form.AddField ("access_secret", access_secret);
		form.AddField ("account_type", account_type);

		byte[] rawData = form.data;

		StartCoroutine (StartPost (rawData, url));

	}

	private IEnumerator StartPost (byte[] rawData, string url) {
		
		nowLoading.SetActive (true);

		IEnumerator Post_Corutine = post.Post (rawData, url);

		yield return StartCoroutine (Post_Corutine);

		LitJson.JsonData jsondata;

		try {
			// If Post failed, Current holds no reply, so conversion throws and the coroutine ends
			// here, leaving nowLoading active while the Retry popup handles the failure.
			jsondata = LitJson.JsonMapper.ToObject ((string)Post_Corutine.Current);
		} catch {
			yield break;
		}

		set_parametor (jsondata);

		nowLoading.SetActive (false);

	}

	private void set_parametor(LitJson.JsonData jsondata) {
		
		string d = Save_Json.FileLoad ("savedata");
		LitJson.JsonData savedata = LitJson.JsonMapper.ToObject (d);
		// The saved "type" is the account_type that was sent: "1" for Facebook or "2" for Twitter.
		savedata ["type"] = account_type;
		string s = LitJson.JsonMapper.ToJson (savedata);
		Save_Json.FileWrite ("savedata", s);

		buttons [0].SetActive (true);
		buttons [1].SetActive (false);
		buttons [2].SetActive (false);
	}
}
