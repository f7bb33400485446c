/*
 * Builds one UI node per owned otogami under this object, using the dictionary and sprite caches
 * that ResourceManager fills before it calls view_otogamiList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NodeController : MonoBehaviour {

	//ノードのプレハブ
	[SerializeField]
	private RectTransform prefab;		
	[SerializeField]
	private ResourceManager resource;
	[SerializeField]
	private DetailManager _detailManager;
	[SerializeField]
	private MyOtogamiController m_myotogamiController;

	public IEnumerator view_otogamiList(){		

		foreach (API_MyList_info info in resource.my_otogami_list.Values) {	//所持リストの数だけノード生成
			// Two frames pass before each node is made, so the nodes appear one by one rather than
			// all in one frame.
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
			RectTransform node = Instantiate<RectTransform> (prefab);
			node.SetParent (this.transform, false);
			// The name is the monster_id, which RemoveOtogami and OtogamiSort use to find the
			// node.
			node.name = info.monster_id;

			NodeInfo c_node = node.GetComponent<NodeInfo> ();
			c_node.SetId (info.monster_id);

			Image otogami_img = node.GetComponent<Image> ();
			otogami_img.sprite = resource.cache_otogami_thum [info.monster_number];

			Image rearity_img = node.FindChild ("frame").gameObject.GetComponent<Image> ();
			Debug.Log (info.rank);
			// rank must parse as an integer within the bounds of cache_frame_rearity, or this
			// throws.
			rearity_img.sprite = resource.cache_frame_rearity [int.Parse (info.rank)];

		}

		yield return 0;
	}

	private void SortNode(string type,string view){
		int temp = -1;
	}
}
