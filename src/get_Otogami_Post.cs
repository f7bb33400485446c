/*
 * Asks the server which creature the selected recipe (Otogami_Score_DATA.now_select_score_id) yields,
 * without using the recipe, and keeps its profile in otogami_info.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class get_Otogami_Post : MonoBehaviour {

	public SelectPost _SelectPost;
	public Otogami_Score_DATA _Otogami_Score_DATA;
	public GameObject nowLoading;
	public Postrequests post;

	//選択中の楽譜から生まれるおとがみ
	public API_Detail_info otogami_info;

	public void post_make() {
		_SelectPost.last_post = 20;
		WWWForm form = new WWWForm();
		string url = "https://game-server.example/myrecipe/mylist/get";
		form.AddField("score_id", _Otogami_Score_DATA.now_select_score_id);
		byte[] rawData = form.data;
		StartCoroutine(StartPost(rawData, url));
	}

	private IEnumerator StartPost(byte[] rawData, string url) {
		nowLoading.SetActive(true);
		IEnumerator Post_Corutine = post.Post(rawData, url);
		yield return StartCoroutine(Post_Corutine);
		try {
			otogami_info = JsonMapper.ToObject<API_Detail>((string)Post_Corutine.Current).otogami_info;
		} catch {
			yield break;
		}
		nowLoading.SetActive(false);
	}
}
