/*
 * Title scene, the start after the splash. Start logs in with the account kept in the "savedata" file,
 * or has the server register a new player when there is none. The reply's user_info fills User_DATA
 * and the PlayerPrefs user_id / common_key. A new player enters a name (prePostChangeName), a player
 * without a partner goes through the partner choice (SelectOtogami), and a player with a partner gets
 * CheckLoginBonus, which shows the day's bonus rows and changes to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Start leads to prePostLogin; a player with no name waits on the name view until
/// prePostChangeName; both paths then go through NextStep, which either opens the partner view or
/// runs CheckLoginBonus, which ends by loading the Menu scene.
/// </summary>
public class TitleController : MonoBehaviour {

	[SerializeField]
	private Postrequests m_postRequests;
	[SerializeField]
	private SelectPost m_selectPost;
	[SerializeField]
	private GameObject m_nowloading;
	[SerializeField]
	private ChangeScenes m_changeScene;

	//名前入力
	[SerializeField]
	private GameObject m_nameView;
	[SerializeField]
	private InputField m_nameField;

	//パートナー選択(SelectOtogami)
	[SerializeField]
	private GameObject m_selectOtogamiView;

	//ログインボーナス(1行ごとに NodeBonus)
	[SerializeField]
	private GameObject m_bonusView;
	[SerializeField]
	private Transform m_bonusContent;
	[SerializeField]
	private GameObject m_bonusNode;
	/// <summary>
	/// Indexed by item_type - 1, so type 1 uses element 0; the array needs as many sprites as the
	/// highest item_type the server sends.
	/// </summary>
	[SerializeField]
	private Sprite[] item_sprite;		//item_type 1:石 2:コイン 3:かけら

	public User_DATA _User_DATA;

	private string url_regist = "https://game-server.example/user/regist";
	private string url_login = "https://game-server.example/user/login";
	private string url_name = "https://game-server.example/user/name/change";
	private string url_bonus = "https://game-server.example/user/login/bonus";

	/// <summary>
	/// Replaced by every SetUserInfo call; 0 makes NextStep open the partner choice.
	/// </summary>
	private int partner_id;

	void Start() {
		prePostLogin();
	}

	public void prePostLogin() {
		// Records 6 in last_post before the login or registration request.
		m_selectPost.last_post = 6;
		StartCoroutine(RequestLogin());
	}

	public void prePostChangeName() {
		// An empty name sends no request and leaves the name view open.
		if (m_nameField.text == string.Empty) {
			return;
		}
		m_selectPost.last_post = 7;
		StartCoroutine(RequestChangeName());
	}

	private IEnumerator RequestLogin() {
		m_nowloading.SetActive(true);
		WWWForm form = new WWWForm();
		string url = url_login;
		// Read once here and checked again after the reply to tell a new player from a returning
		// one.
		string savedata = Save_Json.FileLoad("savedata");
		JsonData save;
		if (savedata == string.Empty) {
			//アカウントがなければ新規登録
			url = url_regist;
			save = new JsonData();
			form.AddField("device_token", _User_DATA.deviceToken);
		} else {
			save = JsonMapper.ToObject(savedata);
			// The save file must hold user_id and common_key as JSON strings, or these casts
			// throw.
			form.AddField("user_id", (string)save["user_id"]);
			form.AddField("common_key", (string)save["common_key"]);
		}

		// The nested coroutine's final Current holds the reply text that is parsed below.
		IEnumerator post_coroutine = m_postRequests.Post(form.data, url);
		yield return StartCoroutine(post_coroutine);
		JsonData json;
		try {
			json = JsonMapper.ToObject((string)post_coroutine.Current);
		} catch {
			yield break;
		}
		// Filling User_DATA first means the save file gets the id and key from this reply, not the
		// ones that were sent.
		SetUserInfo(json["user_info"]);

		// A returning player's save keeps any other keys it had; only these two are overwritten.
		save["user_id"] = _User_DATA.user_id;
		save["common_key"] = _User_DATA.user_common_key;
		Save_Json.FileWrite("savedata", JsonMapper.ToJson(save));

		// For a new player this writes the User_icon, Achievement and stamina files, e.g. an
		// Achievement file with zero counts, Clear_stage "0", Open_Story 0 and the rank from the
		// reply.
		if (savedata == string.Empty) {
			//ほかの画面が読むファイルを用意する
			_User_DATA.Menu_back_otogami_image = string.Empty;
			_User_DATA.User_Icon_Pass = string.Empty;
			_User_DATA.User_Icon_Frame_name = "sprite_frame_0";
			Dictionary<string, string> icondata = new Dictionary<string, string>();
			icondata.Add("image", _User_DATA.Menu_back_otogami_image);
			icondata.Add("icon", _User_DATA.User_Icon_Pass);
			icondata.Add("frame", _User_DATA.User_Icon_Frame_name);
			Save_Json.FileWrite("User_icon", JsonMapper.ToJson(icondata));

			Save_Json.FileWrite("Achievement", Achievement_load_json.MakeFile(new int[3], new int[3], _User_DATA.rank, "0", 0));

			Dictionary<string, string> stamina = new Dictionary<string, string>();
			// Values are stored as strings, e.g. stamina 20 becomes "stamina":"20".
			stamina.Add("stamina", "" + _User_DATA.stamina);
			stamina.Add("exp", "" + _User_DATA.experience);
			Save_Json.FileWrite("stamina", JsonMapper.ToJson(stamina));
		} else {
			// A returning player's User_icon file must exist and hold string image, icon and frame
			// entries.
			JsonData icon = JsonMapper.ToObject(Save_Json.FileLoad("User_icon"));
			_User_DATA.Menu_back_otogami_image = (string)icon["image"];
			_User_DATA.User_Icon_Pass = (string)icon["icon"];
			_User_DATA.User_Icon_Frame_name = (string)icon["frame"];
		}
		m_nowloading.SetActive(false);

		// An empty name opens the name view, and the flow waits there for prePostChangeName.
		if (_User_DATA.user_name == string.Empty) {
			m_nameView.SetActive(true);
		} else {
			NextStep();
		}
	}

	private IEnumerator RequestChangeName() {
		m_nowloading.SetActive(true);
		WWWForm form = new WWWForm();
		// The form carries only the new name.
		form.AddField("user_name", m_nameField.text);

		IEnumerator post_coroutine = m_postRequests.Post(form.data, url_name);
		yield return StartCoroutine(post_coroutine);
		JsonData json;
		try {
			json = JsonMapper.ToObject((string)post_coroutine.Current);
		} catch {
			yield break;
		}
		SetUserInfo(json["user_info"]);
		m_nowloading.SetActive(false);
		m_nameView.SetActive(false);
		NextStep();
	}

	//パートナーがいなければパートナー選択、いればログインボーナス
	private void NextStep() {
		if (partner_id == 0) {
			m_selectOtogamiView.SetActive(true);
		} else {
			StartCoroutine(CheckLoginBonus());
		}
	}

	/// <summary>
	/// Public and returning IEnumerator, so callers must run it through StartCoroutine.
	/// </summary>
	public IEnumerator CheckLoginBonus() {
		m_nowloading.SetActive(true);
		WWWForm form = new WWWForm();
		form.AddField("user_id", _User_DATA.user_id);

		IEnumerator post_coroutine = m_postRequests.Post(form.data, url_bonus);
		yield return StartCoroutine(post_coroutine);
		JsonData json;
		try {
			json = JsonMapper.ToObject((string)post_coroutine.Current);
		} catch {
			yield break;
		}
		SetUserInfo(json["user_info"]);
		m_nowloading.SetActive(false);

		JsonData bonus_list = json["bonus_list"];
		// With no bonus rows, the scene changes to Menu at once with no wait.
		if (bonus_list.Count > 0) {
			m_bonusView.SetActive(true);
			for (int i = 0; i < bonus_list.Count; i++) {
				GameObject node = (GameObject)Instantiate(m_bonusNode);
				node.transform.SetParent(m_bonusContent, false);
				NodeBonus bonus = node.GetComponent<NodeBonus>();
				// For example, item_type 2 selects item_sprite[1].
				bonus.ItemImage.sprite = item_sprite[(int)bonus_list[i]["item_type"] - 1];
				bonus.ItemName.text = (string)bonus_list[i]["message"];
				bonus.ItemStock.text = "" + (int)bonus_list[i]["item_num"];
			}
			//しばらく見せてからメニューへ
			yield return new WaitForSeconds(2.0f);
		}
		// Reached only after a reply that parses.
		m_changeScene.ChangeScene("Menu");
	}

	/// <summary>
	/// Every key must be present with the matching JSON type; a missing key or a mismatched cast
	/// throws.
	/// </summary>
	private void SetUserInfo(JsonData info) {
		_User_DATA.user_id = (string)info["user_id"];
		_User_DATA.user_name = (string)info["user_name"];
		_User_DATA.user_code = (string)info["user_code"];
		_User_DATA.user_common_key = (string)info["common_key"];
		_User_DATA.lastlogin = (string)info["lastlogin"];
		_User_DATA.rank = (int)info["rank"];
		_User_DATA.experience = (int)info["experience"];
		_User_DATA.max_experience = (int)info["max_experience"];
		_User_DATA.money = (int)info["money"];
		_User_DATA.stone = (int)info["stone"];
		_User_DATA.piece = (int)info["piece"];
		_User_DATA.box_limit = (int)info["box_limit"];
		_User_DATA.stamina = (int)info["stamina"];
		_User_DATA.max_stamina = (int)info["max_stamina"];
		partner_id = (int)info["partner_id"];

		PlayerPrefs.SetString("user_id", _User_DATA.user_id);
		PlayerPrefs.SetString("common_key", _User_DATA.user_common_key);
		// Writes the two preferences to storage at once.
		PlayerPrefs.Save();
	}
}
