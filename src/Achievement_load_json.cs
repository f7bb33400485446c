/*
 * Loads the player's achievement counts from the server and keeps them in the "Achievement" save file,
 * each count as an entry {"value": ...} the way Result_PostReqest and Story_lock_onoff read it.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Achievement_load_json : MonoBehaviour {

	public SelectPost _SelectPost;
	public User_DATA _User_DATA;
	public GameObject nowLoading;
	public Postrequests post;

	/// <summary>
	/// Records 27 in _SelectPost.last_post, then posts only the player's user_id as a form and
	/// hands the encoded bytes to StartPost.
	/// </summary>
	public void post_make() {
		_SelectPost.last_post = 27;
		WWWForm form = new WWWForm();
		string url = "https://game-server.example/user/achievement/index";
		form.AddField("user_id", _User_DATA.user_id);
		byte[] rawData = form.data;
		StartCoroutine(StartPost(rawData, url));
	}

	/// <summary>
	/// Runs post.Post as a nested coroutine and reads its final Current as the reply text; a reply
	/// that doesn't parse ends the coroutine before the file is written.
	/// </summary>
	private IEnumerator StartPost(byte[] rawData, string url) {
		nowLoading.SetActive(true);
		IEnumerator Post_Corutine = post.Post(rawData, url);
		yield return StartCoroutine(Post_Corutine);
		JsonData jsondata;
		try {
			jsondata = JsonMapper.ToObject((string)Post_Corutine.Current)["achievement"];
		} catch {
			yield break;
		}
		// Only the first three entries of Play_count and Score_num are read, matching the three
		// slots MakeFile writes.
		int[] play_count = new int[3];
		int[] score_num = new int[3];
		for (int i = 0; i < 3; i++) {
			play_count[i] = (int)jsondata["Play_count"][i];
			score_num[i] = (int)jsondata["Score_num"][i];
		}
		Save_Json.FileWrite("Achievement", MakeFile(play_count, score_num, (int)jsondata["User_rank"], (string)jsondata["Clear_stage"], (int)jsondata["Open_Story"]));
		nowLoading.SetActive(false);
	}

	/// <summary>
	/// "Achievement" ファイルの中身(TitleController も新規登録時に使う)
	/// </summary>
	public static string MakeFile(int[] play_count, int[] score_num, int user_rank, string clear_stage, int open_story) {
		// For example, play_count {1,2,3} becomes
		// "Play_count":[{"value":1},{"value":2},{"value":3}] and user_rank 5 becomes
		// "User_rank":[{"value":5}]; each array passed in needs at least three entries.
		JsonData file = new JsonData();
		file["Play_count"] = Entries(play_count[0], play_count[1], play_count[2]);
		file["Score_num"] = Entries(score_num[0], score_num[1], score_num[2]);
		file["User_rank"] = Entries(user_rank);
		file["Clear_stage"] = Entries(clear_stage);
		file["Open_Story"] = Entries(open_story);
		return JsonMapper.ToJson(file);
	}

	private static JsonData Entries(params JsonData[] values) {
		JsonData list = new JsonData();
		// Setting the type first makes the value serialize as a JSON array, [] even if no values
		// were passed.
		list.SetJsonType(JsonType.Array);
		foreach (JsonData value in values) {
			JsonData entry = new JsonData();
			entry["value"] = value;
			list.Add(entry);
		}
		return list;
	}
}
