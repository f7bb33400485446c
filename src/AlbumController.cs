/*
 * Album: asks the server which creatures the player has met and keeps the counts in
 * Otogami_DATA.encount, keyed by monster_number.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class AlbumController : MonoBehaviour {

	public SelectPost _SelectPost;
	public User_DATA _User_DATA;
	public Otogami_DATA _Otogami_DATA;
	public GameObject nowLoading;
	public Postrequests post;

	/// <summary>
	/// Records 21 in _SelectPost.last_post and sends only the player's user_id.
	/// </summary>
	public void prePost() {
		_SelectPost.last_post = 21;
		WWWForm form = new WWWForm();
		string url = "https://game-server.example/myotogami/album/index";
		form.AddField("user_id", _User_DATA.user_id);
		byte[] rawData = form.data;
		StartCoroutine(StartPost(rawData, url));
	}

	private IEnumerator StartPost(byte[] rawData, string url) {
		nowLoading.SetActive(true);
		IEnumerator Post_Corutine = post.Post(rawData, url);
		yield return StartCoroutine(Post_Corutine);
		JsonData jsondata;
		try {
			jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
		} catch {
			yield break;
		}
		// Each reply row goes into encount through AddIfNotExists, keyed by its monster_number
		// string; a reply that doesn't parse stops before this loop.
		for (int i = 0; i < jsondata["encount"].Count; i++) {
			_Otogami_DATA.encount.AddIfNotExists((string)jsondata["encount"][i]["monster_number"], (int)jsondata["encount"][i]["encount"]);
		}
		nowLoading.SetActive(false);
	}
}
