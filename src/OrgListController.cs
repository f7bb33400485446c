/*
 * Drives the otogami picker used to fill one organization slot. create_otogamiList builds one
 * toggle node per owned otogami from Org_ResourceManager and records it in node_list by
 * monster_id. ViewList_single sets the slot index and a limit of one, then set_otogamiList resets
 * every node and hides those already placed in other slots. check_count counts checks and greys
 * out unchecked toggles at the limit. submit requests details for each checked id, writes them
 * into OrganizationController's org_info at the slot, then saves, redraws the slots and switches
 * back to the organization view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrgListController : MonoBehaviour
{

	/// <summary>
	/// Keyed by monster_id; set_otogamiList and SetOrganizationInfo reach every node through it.
	/// </summary>
	private Dictionary<string ,RectTransform> node_list = new Dictionary<string, RectTransform>();			//所持おとがみノード

	[SerializeField]
	private OrganizationController m_organizationController;			//編集画面管理
	[SerializeField]
	private Org_ResourceManager resource;								//所持おとがみ管理

	[SerializeField]
	private RectTransform prefab;										//ノードのプレハブ
	[SerializeField]
	private RectTransform node_parent;									//おとがみノード親


	[SerializeField]
	private User_DATA m_user_data;										//ユーザーデータ
	private string url = "https://game-server.example/myotogami/detail/index";

	[SerializeField]
	private Text text_checked_num;										//おとがみ選択枠表示
	[SerializeField]
	private Text text_select_limit;										//おとがみ選択枠上限

	private bool flag_OVC = false;										

	[SerializeField]
	private int select_limit = 0;										//おとがみ選択枠上限
	/// <summary>
	/// Running count of checked toggles, kept by check_count and shown in text_checked_num.
	/// </summary>
	private int selected_num = 0;										//おとがみ選択枠
	/// <summary>
	/// Slot being edited; set_otogamiList and Request_Otogami_Detail read and write otogami_list at
	/// this index.
	/// </summary>
	private int cur_index = 0;											//編集中index

	[SerializeField]
	private GameObject nowLoading;										//Now Loading表示

	[SerializeField]
	private Postrequests m_postrequests;						//サーバー通信用
	[SerializeField]
	private LoadingAnimation m_loadingAnimation;				//シーン遷移用

	private JSON_Organization org_info = new JSON_Organization();



	[SerializeField]
	private SelectPost m_selectPost;
	private string prepost_id;


	/// <summary>
	/// おとがみリスト生成制御メソッド
	/// </summary>
	public IEnumerator create_otogamiList(){										//おとがみリスト生成

		foreach (API_MyList_info info in resource.my_otogami_list.Values) {	//所持リストの数だけノード生成
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
			RectTransform node = Instantiate<RectTransform> (prefab);
			// Keys come from a dictionary's keys, so they are unique within one run; a second run
			// without clearing node_list would throw on Add.
			node_list.Add (info.monster_id, node);
			node.SetParent (node_parent.transform, false);
			node.name = info.monster_id;

			Org_ResourceInfo resource_info = node.GetComponent<Org_ResourceInfo> ();
			// Lets the node's select_toggle call back into check_count.
			resource_info.m_OrgListController = this.GetComponent<OrgListController> ();
			resource_info.otogami_id = info.monster_id;

			Image otogami_img = node.GetComponent<Image> ();
			otogami_img.sprite = resource.cache_otogami_thum [info.monster_number];

			Image rearity_img = node.FindChild ("frame").gameObject.GetComponent<Image> ();
			rearity_img.sprite = resource.cache_frame_rearity [int.Parse (info.rank)];

		}
		text_checked_num.text = selected_num.ToString ();

		yield return 0;
	}


	/// <summary>
	/// 編集中のおとがみの反映
	/// </summary>
	public IEnumerator set_otogamiList(){													//表示リスト
		string[] otogami_list = m_organizationController.org_info.otogami_list;

		// An empty slot means nothing of it is checked, so every unchecked toggle is made
		// selectable again.
		if (otogami_list[cur_index] == null) {	//何もセットされていないとき
			//引き継がれるおとがみリストのボタンを有効化する処理
			change_active_toggle_all(true);
		}


		foreach (RectTransform node in node_list.Values) {								//所持おとがみノードのチェック状態を皆初期化
			if (!node.gameObject.activeInHierarchy) {
				node.gameObject.SetActive (true);			//アクティブじゃない場合はアクティブにする
			}

			// change_view flips interactable, so here it turns a disabled toggle back on.
			if (!node.gameObject.GetComponent<Toggle> ().interactable) {				//falseだったら色を戻す
				node.gameObject.GetComponent<Org_ResourceInfo> ().change_view ();
			}
			node.gameObject.GetComponent<Toggle> ().isOn = false;
			node.FindChild ("Checked_Image").GetComponent<Image> ().enabled = false;
		}


		// An id placed in another slot is hidden so it cannot be picked twice, while the current
		// slot's id is shown checked. node_list[id] throws for an id that is not owned;
		// View_Organization nulls such slots before this runs.
		foreach (string id in m_organizationController.org_info.otogami_list) {			//編成に含まれているもののみ表示
			if (string.IsNullOrEmpty (id)) {
				continue;
			}
			GameObject node_obj;
			if (id == m_organizationController.org_info.otogami_list[cur_index]) {
				node_obj = node_list [id].gameObject;
				node_obj.GetComponent<Toggle> ().isOn = true;
			} else {
				node_list [id].gameObject.SetActive (false);
			}
		}
		yield return 0;
	}



	/// <summary>
	/// おとがみを選択,選択解除時に行われるメソッド
	/// </summary>
	public void check_count(GameObject t_obj){
		Toggle toggle = t_obj.GetComponent<Toggle> ();
		if (toggle.isOn) {												//チェック時
			selected_num++;
			t_obj.GetComponent<Org_ResourceInfo> ().checked_img.enabled = true;
			text_checked_num.text = selected_num.ToString ();
			// Example with select_limit 1: checking a node makes selected_num 1, so all unchecked
			// toggles are disabled; unchecking it brings the count to 0, which equals the limit
			// minus one, so they are enabled again.
			if (selected_num == select_limit) {
				change_active_toggle_all (false);
			}
		} else {														//チェック解除時
			selected_num--;
			t_obj.GetComponent<Org_ResourceInfo> ().checked_img.enabled = false;
			text_checked_num.text = selected_num.ToString ();
			if (selected_num == select_limit - 1) {
				change_active_toggle_all (true);
			}
		}
	}

	private void change_active_toggle_all(bool flag){
		foreach(RectTransform node in node_list.Values){
			Toggle toggle_temp = node.GetComponent<Toggle> ();
			// Checked toggles are skipped so the user can still uncheck them.
			if (!toggle_temp.isOn) {
				toggle_temp.interactable = flag;
				if (!flag) {
					node.transform.FindChild ("frame").GetComponent<Image> ().color = new Color (0.6f, 0.6f, 0.6f);
				} else {
					node.transform.FindChild ("frame").GetComponent<Image> ().color = new Color (1, 1, 1);
				}
			}
		}
	}


	/// <summary>
	/// 編成の選択で自分のタグナンバーを引渡して得る処理
	/// </summary>
	public void ViewList_single(int idx){		//単一おとがみ設定
			select_limit = 1;
			// cur_index must be set before set_otogamiList starts, since it reads that slot.
			cur_index = idx;
			text_select_limit.text = "/ " + select_limit + " 個選択中";

			StartCoroutine (set_otogamiList ());
	
	}


	/// <summary>
	/// 完了ボタン制御
	/// </summary>
	public void submit(){

		nowLoading.SetActive (true);
		StartCoroutine (SetOrganizationInfo ());
	}

	/// <summary>
	/// 編成完了ボタンで行われる処理
	/// </summary>
	private IEnumerator SetOrganizationInfo(){										//編成完了ボタンクリック時に行われる処理


		//チェック状態になってるid
		List<string> checked_id_list = new List<string> ();
		foreach (RectTransform node in node_list.Values) {						
			if (node.GetComponent<Toggle> ().isOn) {
				Org_ResourceInfo r = node.GetComponent<Org_ResourceInfo> ();
				checked_id_list.Add (r.otogami_id);
			}
		}
		// Same object as OrganizationController.org_info, so Request_Otogami_Detail writes
		// straight into the data that Save_Organization serializes.
		org_info = m_organizationController.org_info;

		// With no checked ids the loop is skipped, and the slot is saved and shown unchanged.
		foreach (string id in checked_id_list) {										//おとがみの詳細をサーバーにリクエスト
			prepost_id = id;	//もっかい通信用にidを記憶
			m_selectPost.last_post = 23;
			IEnumerator request_detail = Request_Otogami_Detail (id);
			Coroutine coroutine = StartCoroutine (request_detail);
			yield return coroutine;
			// Request_Otogami_Detail sets the slot to id only on success, so a mismatch means the
			// request or parse failed, and saving and the view switch are skipped.
			if (org_info.otogami_list [cur_index] != id) {		//通信失敗:リトライで編成完了をやり直す
				yield break;
			}
		}

		m_organizationController.Save_Organization ();

		Coroutine view_coroutine = StartCoroutine (m_organizationController.View_Organization ());		//反映
		yield return view_coroutine;
		//画面遷移
		m_organizationController.view_Org.SetActive (true);
		m_organizationController.view_OrgList.SetActive (false);
		m_organizationController.back_button.enabled = false;
		nowLoading.SetActive (false);
		yield return 0;
	}


	/// <summary>
	/// おとがみリクエストメソッド
	/// </summary>
	public IEnumerator Request_Otogami_Detail(string otogami_id){					//おとがみのidから詳細情報をリクエスト

		// On success the indicator stays on; SetOrganizationInfo hides it after the redraw.
		nowLoading.SetActive (true);

		//フォーム作成
		WWWForm form = new WWWForm();
		form.AddField ("user_id", m_user_data.user_id);
		form.AddField ("monster_id", otogami_id);
		byte[] rawData = form.data;

		IEnumerator post_coroutine = m_postrequests.Post(rawData, url);
		Coroutine coroutine = StartCoroutine (post_coroutine);
		yield return coroutine;


		//返り値を解約
		try
		{
			// Any exception in this block, from the cast, the JSON parse or the dictionary update,
			// goes to the catch and ends the coroutine before the slot is set to otogami_id.
			API_Detail_info result = LitJson.JsonMapper.ToObject<API_Detail>((string)post_coroutine.Current).otogami_info;

			if(org_info.otogami_list[cur_index] != null) {
				// The detail of the otogami that was in this slot before is dropped before the new
				// one is stored.
				org_info.detail_list.Remove (org_info.otogami_list [cur_index]);
			}
			// Add throws if otogami_id is already a key, and the catch below treats that as a
			// failed request.
			org_info.detail_list.Add (otogami_id, result);
			org_info.otogami_list[cur_index] = otogami_id;

		}
		catch  //例外処理
		{
			nowLoading.SetActive (false);
			yield break;
		}

		yield return 0;

	}

	/// <summary>
	/// Sets last_post and runs submit again, which gathers the checked toggles anew and repeats
	/// every request.
	/// </summary>
	public void prePost_GetDetail(){
		m_selectPost.last_post = 23;
		submit ();
	}

}
