/*
 * Runs the organization screen: a row of slots, each showing the owned otogami saved for it. init
 * collects the slot nodes, and prePost starts Request_Otogami_List, which fetches the owned list,
 * caches sprites through Org_ResourceManager, loads or creates a per-user JSON save in org_info,
 * draws the slots, and then has OrgListController build its picker. Clicking a slot opens the
 * picker through SelectOtogami; when the picker submits, it writes into org_info and calls
 * Save_Organization and View_Organization again. org_info is the object both classes edit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrganizationController : MonoBehaviour 
{
	public List<Node_Org> node_list = new List<Node_Org> ();						//ノード管理
	public JSON_Organization org_info;

	[SerializeField]
	private GameObject nowLoading;						//NowLoading表示

	[SerializeField]
	private Postrequests m_postrequests;				//サーバー通信用
	[SerializeField]
	private LoadingAnimation m_loadingAnimation;		//シーン遷移用
	[SerializeField]
	private SelectPost m_selectPost;
	[SerializeField]
	private User_DATA m_user_data;
	[SerializeField]
	private PATH_DATA m_path_data;

	[SerializeField]
	private RectTransform node_parent;					//ノード親子

	[SerializeField]
	private OrgListController m_orgListController;		//編成リスト

	[SerializeField]
	private Org_ResourceManager resources;				//おとがみリソースマネージャー

	[SerializeField]
	private string filename;
	public GameObject view_Org;							//編成視点
	public GameObject view_OrgList;						//編成リスト視点
	public Button back_button;

	private string url = "https://game-server.example/myotogami/mylist/index";

	// Use this for initialization
	void Start () {
		init ();
	}

	private void init(){

		view_Org.SetActive (true);													//初期化
		view_OrgList.SetActive (false);
		back_button.enabled = false;

		// Slot order is the child order under node_parent, so node_list[i] shows otogami_list[i];
		// there must be at least as many children as slots.
		foreach (Transform t in node_parent.transform) {
			Node_Org node = t.GetComponent<Node_Org> ();
			node_list.Add (node);
		}
			
		prePost ();

	}

	/// <summary>
	/// 編成ステータス初期読み込み
	/// </summary>
	private IEnumerator Request_Otogami_List()
	{
		nowLoading.SetActive (true);

		//フォーム作成
		WWWForm form = new WWWForm();
		form.AddField ("user_id", m_user_data.user_id);
		byte[] rawData = form.data;


		//サーバー通信
		IEnumerator post_coroutine = m_postrequests.Post(rawData, url);
		Coroutine coroutine = StartCoroutine(post_coroutine);
		yield return coroutine;

		nowLoading.SetActive (false);
		API_MyList my_otogami_list;

		//返り値を解約
		try
		{
			my_otogami_list = LitJson.JsonMapper.ToObject<API_MyList>((string)post_coroutine.Current);
		}catch
		{
			// When parsing fails the coroutine ends here, so the owned list, the save and the
			// slots are not loaded and there is no fade-out.
			yield break;
		}



		coroutine = StartCoroutine(resources.SetMyOtogamiList(my_otogami_list));
		yield return coroutine;



		//セーブファイル情報取得
		filename = filename + "_" + m_user_data.user_id;
		string json = Save_Json.FileLoad (filename);
		// An empty string from FileLoad counts as no save; a default JSON_Organization is written,
		// so later loads find one.
		if (json == string.Empty) {		//情報がない場合
			
			JSON_Organization temp_json = new JSON_Organization();
			org_info = temp_json;
			Save_Json.FileWrite (filename, LitJson.JsonMapper.ToJson(temp_json));
		} else {					//情報がある場合
			org_info = LitJson.JsonMapper.ToObject<JSON_Organization> (json);
		}

		//反映
		coroutine = StartCoroutine (View_Organization ());
		yield return coroutine;
		yield return StartCoroutine(m_orgListController.create_otogamiList ());
		nowLoading.SetActive (false);

		//シーン遷移(遷移元:フェードアウト)
		m_loadingAnimation.FadeOut();

	}

	/// <summary>
	/// 編成画面ステータス反映
	/// </summary>
	public IEnumerator View_Organization(){
		for (int i = 0; i < org_info.otogami_list.Length; i++) {
			AddButtonEvent (node_list[i].GetComponent<Button>(), i);
			if (org_info.otogami_list [i] != null) {	//編成上に入り込んでいる場合
				// A slot holding an id the server no longer lists is emptied in memory and its
				// detail entry dropped; the file changes only at the next Save_Organization.
				if(!resources.my_otogami_list.ContainsKey(org_info.otogami_list[i])){			//もしサーバー上に存在しないおとがみを指してたら中身を消す
					Debug.Log ("編成にないよ");
					string otogami_id = org_info.otogami_list [i];
					org_info.detail_list.Remove (otogami_id);
					org_info.otogami_list [i] = null;
					// The empty look uses fixed sprite positions, so cache_frame_bg needs at least
					// 5 entries and cache_frame_rearity at least 4.
					node_list[i].otogami_image.sprite = resources.cache_frame_bg [4];
					node_list[i].frame.sprite = resources.cache_frame_rearity [3];
					node_list[i].lv.text = string.Empty;
					node_list[i].label_lv.enabled = false;
				}else{
					API_MyList_info info = resources.my_otogami_list [org_info.otogami_list [i]];
					node_list [i].otogami_image.sprite = resources.cache_otogami_thum [info.monster_number];	//画像変更
					node_list [i].frame.sprite = resources.cache_frame_rearity [int.Parse (info.rank)];			//レアリティ変更
					node_list [i].lv.text = info.level;				
					node_list [i].label_lv.enabled = true;											//ラベル表示
				}

			} else {			//おとがみが存在しない場合は空表示
				node_list [i].otogami_image.sprite = resources.cache_frame_bg [4];
				node_list [i].frame.sprite = resources.cache_frame_rearity [3];
				node_list [i].lv.text = string.Empty;
				node_list [i].label_lv.enabled = false;
			}
		}
		yield return 0;
	}
		
	private void AddButtonEvent(Button button,int num){
		// RemoveAllListeners clears only listeners added from code, so each redraw leaves one
		// SelectOtogami listener from this method.
		button.onClick.RemoveAllListeners ();		//反映のたびに重ならないように
		// num is a separate parameter per call, so each lambda keeps its own slot index; the third
		// slot, for example, calls SelectOtogami(2).
		button.onClick.AddListener (() => {
			SelectOtogami (num);
		});
	}

	/// <summary>
	/// 編成編集
	/// </summary>
	/// <param name="idx">編成タグ番号</param>
	public void SelectOtogami(int idx){				
		// The picker is set up for the slot before the views are swapped.
		m_orgListController.ViewList_single (idx);				//ほかに必要な情報を引渡して編成リストを表示する
		view_Org.SetActive (false);								//編成非表示
		view_OrgList.SetActive (true);							//編成リスト表示
		back_button.enabled = true;								//戻るボタンを押下可に(オーバレイがつけば戻るボタンを押せない)
	}

	public void prePost(){
		m_selectPost.last_post = 18;
		StartCoroutine (Request_Otogami_List ());
	}

	/// <summary>
	/// Writes all of org_info, slot ids and detail_list included, to the file named in
	/// Request_Otogami_List.
	/// </summary>
	public void Save_Organization(){
		string temp = LitJson.JsonMapper.ToJson (org_info);
		Debug.Log (temp);
		Save_Json.FileWrite (filename, temp);
	}
}
