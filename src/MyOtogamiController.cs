/*
 * Loads the player's owned otogami from the server and shows them as a node list. Start runs init,
 * which calls prePostMyOtogami; that sets m_selectPost.last_post and starts RequestMyOtogami. The
 * request posts user_id, parses the reply into API_MyList, and hands it to ResourceManager, whose
 * coroutine caches sprites and has NodeController build one node per otogami, each named by
 * monster_id. Only then is OtogamiSort given the node parent, the dropdown and the owned-list
 * dictionary, and the screen fades out. RemoveOtogami later deletes given ids from that dictionary
 * and, by name, from both node lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 所持おとがみリスト表示
/// </summary>
/// 更新(2016/2/8)
/// 
public class MyOtogamiController : MonoBehaviour 
{
	public Postrequests m_postrequests;					//サーバー通信用

	[SerializeField]
	private ResourceManager m_resourceManager;				//素材管理
	[SerializeField]
	private NodeController m_nodeController;				//ノード生成
	[SerializeField]
	private LoadingAnimation m_loadingAnimation;			//シーン遷移用
	[SerializeField]
	private UpgradeListController m_upgradeListController;

	//おとがみリスト親(RectTransform)
	[SerializeField]
	private RectTransform myotogami_node_Parent;
	[SerializeField]
	private RectTransform upgrade_node_Parent;

	[SerializeField]
	private SelectPost m_selectPost;

	[SerializeField]
	private User_DATA m_user_data;
	private JSON_Organization org_info;
	private string filename;

	[SerializeField]
	private OtogamiSort m_otogamiSort;
	[SerializeField]
	private Dropdown m_dropdown;
	public GameObject nowLoading;

	private string url = "https://game-server.example/myotogami/mylist/index";



	/// <summary>
	/// ロード
	/// </summary>
	void Start()
	{
		init();
	}

	/// <summary>
	/// 開始
	/// </summary>
	void init()
	{

		prePostMyOtogami();		//リスト取得
	}

	//ソート機能に引渡のインスタンス
	public void setSortParent(){
		// Passes the dictionary object itself, so removals made by RemoveOtogami are seen by later
		// sorts.
		m_otogamiSort.setParent(myotogami_node_Parent.gameObject,m_dropdown, m_resourceManager.my_otogami_list);
	}

	/// <summary>
	/// 所持おとがみ取得
	/// </summary>
	IEnumerator RequestMyOtogami()
	{

		//フォーム作成
		nowLoading.SetActive(true);
		WWWForm form = new WWWForm();
		form.AddField ("user_id", m_user_data.user_id);
		byte[] rawData = form.data;


		//サーバー通信
		IEnumerator post_coroutine = m_postrequests.Post(rawData, url);
		Coroutine coroutine = StartCoroutine(post_coroutine);
		// Once the post coroutine has finished, its Current holds the last value it yielded, which
		// is read below as the response text.
		yield return coroutine;

		nowLoading.SetActive(false);
		API_MyList my_otogami_list;

		//返り値を解約
		try
		{
			// A reply that is not a string or not valid API_MyList JSON ends the coroutine here,
			// with the loading indicator already hidden and no fade-out.
			my_otogami_list = LitJson.JsonMapper.ToObject<API_MyList>((string)post_coroutine.Current);
		}catch
		{
			yield break;
		}

		//素材管理クラスにデータを引渡し(引数:おとがみリスト)
		coroutine = StartCoroutine(m_resourceManager.SetMyOtogamiList(my_otogami_list));
		yield return coroutine;
		setSortParent();

		//シーン遷移(遷移元:フェードアウト)
		m_loadingAnimation.FadeOut();
	}
		

	public IEnumerator RemoveOtogami(List<string> ids){
		Debug.Log("リストサイズ:" + ids.Count);
		// Maps monster_id to upgrade-list node; Add throws if two nodes share an id.
		Dictionary<string, RectTransform> temp_dict = new Dictionary<string, RectTransform>();
		foreach(RectTransform node in m_upgradeListController.resource_list){
			string id = node.GetComponent<ResourceInfo> ().info.monster_id;
			temp_dict.Add (id, node);
		}
		foreach (string i in ids) {
			
			if (temp_dict.ContainsKey (i)) {
				m_upgradeListController.resource_list.Remove (temp_dict[i]);
			}
			Debug.Log ("素材ID" + i);
			m_resourceManager.my_otogami_list.Remove (i);
			// Nodes are found by name, which NodeController sets to monster_id.
			Destroy (myotogami_node_Parent.FindChild (i).gameObject);
			yield return new WaitForEndOfFrame ();
			Transform temp = upgrade_node_Parent.FindChild (i);
			if (temp != null) {
				Destroy (temp.gameObject);
			}
		}
		yield return 0;
	}


	public void prePostMyOtogami(){
		m_selectPost.last_post = 8;
		StartCoroutine (RequestMyOtogami ());	
	}

}
