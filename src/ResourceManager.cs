/*
 * Keeps the owned otogami for the owned-list screen, caches their sprites, then has NodeController
 * build the nodes. SetMyOtogamiList fills my_otogami_list by monster_id and waits on CacheTexture,
 * which loads each missing thumbnail and the rarity frame sprites and then waits on
 * view_otogamiList. A caller awaiting SetMyOtogamiList therefore resumes only after every node
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
   
	[SerializeField]
	private NodeController m_nodeController;
	[SerializeField]
	private Postrequests m_postRequests;
	[SerializeField]
	private PATH_DATA m_path_data;

	//キャッシュを保存する辞書
	public Sprite[] cache_frame_rearity;								//背景
	public Dictionary<string,Sprite> cache_otogami_thum = new Dictionary<string, Sprite>();		//おとがみサムネ画像	Dictionary<おとがみ番号,Sprite>

	public Dictionary<string,Sprite> cache_material = new Dictionary<string, Sprite>();			//おとがみ画像	Dictionary<おとがみ番号,Sprite


	public Dictionary<string,API_MyList_info> my_otogami_list = new Dictionary<string, API_MyList_info>();		//所持おとがみ情報


	/// <summary>
	/// リスト取得後素材キャッシュ
	/// </summary>
	/// <param name="list">List.</param>
	public IEnumerator SetMyOtogamiList(API_MyList list){				//所持おとがみ取得

		foreach(API_MyList_info info in list.mylist){				//辞書データに変換
			my_otogami_list.AddIfNotExists (info.monster_id, info);
		}

		Coroutine coroutine = StartCoroutine (CacheTexture ());		//キャッシュ
		yield return coroutine;
		yield return 0;

	}




	public IEnumerator CacheTexture(){									//おとがみの画像をキャッシュ

		foreach (API_MyList_info info in my_otogami_list.Values) {

			string otogami_no = info.monster_number;
			if (!cache_otogami_thum.ContainsKey (otogami_no)) {
				Debug.Log (m_path_data.Tex_Otogami_Thum + otogami_no);
				// A missing sprite path gives null from Resources.Load, and that null stays
				// cached, so the number is not loaded again.
				cache_otogami_thum.Add (otogami_no, Resources.Load<Sprite> (m_path_data.Tex_Otogami_Thum + otogami_no));
			}

		}


		cache_frame_rearity = Resources.LoadAll<Sprite> (m_path_data.Tex_Frame_Rearity);
		Debug.Log (cache_frame_rearity.Length);

		// Nodes are built only after both caches are filled, since view_otogamiList reads them.
		Coroutine coroutine = StartCoroutine (m_nodeController.view_otogamiList());
		yield return coroutine;


		yield return 0;
	}
}
