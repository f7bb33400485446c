/*
 * Builds and manages the resource selection list for the upgrade screen. Nodes are pooled in
 * resource_list: existing ones are reused and refreshed, extra entries get new nodes, and surplus
 * nodes are hidden. selected_num counts checked toggles. Once it reaches select_limit, unchecked
 * toggles are locked until one is unchecked. submit_resource collects checked ids and posts them
 * for an estimate, which goes back to UpgradeController.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UpgradeListController : MonoBehaviour {
	
	public List <RectTransform> resource_list = new List <RectTransform> ();
	[SerializeField] Canvas upgradeListCanvas;
	[SerializeField] Canvas upgradeCanvas;
	[SerializeField] RectTransform prefab;
	[SerializeField] GameObject content;
	[SerializeField] ResourceManager resource;
	[SerializeField] UpgradeController _upgradeController;
	[SerializeField] Text text_checked_num;
	[SerializeField] Text text_select_limit;
	[SerializeField] MyOtogamiController m_o_controller;
	List <string> checked_resource_id;
	[SerializeField] int select_limit;
	int selected_num;
	bool flag_OVC;

	readonly string url_estimation = "https://game.example/myotogami/synthesis/estimation";
	
	string otogami_id;
	
	[SerializeField] OtogamiSort m_otogamiSort;
	[SerializeField] SelectPost m_selectPost;
	[SerializeField] Dropdown m_dropdown;

	/// <summary>
	/// Clears the selection for a new target; the target's id is used to leave it out of the list.
	/// </summary>
	public void init ( string o_id) {
		otogami_id = o_id;
		checked_resource_id = new List <string> ();
		text_select_limit.text = "/ " + select_limit.ToString () + " 個選択中" ;
	}
	
	/// <summary>
	/// Takes the caller's list as the selection, which stays in use until submit_resource replaces
	/// it.
	/// </summary>
	public void view ( List <string> r_resource_info )  {
		checked_resource_id = r_resource_info;
		StartCoroutine (WaitCreateNode());
	}
	
	IEnumerator WaitCreateNode () {
		Coroutine coroutine = StartCoroutine (setNode ());
		yield return coroutine;
		// The count text is updated only after setNode has finished.
		text_checked_num.text = selected_num.ToString ();
	}
	
	RectTransform setContent ( RectTransform node, API_MyList_info info ) {
		node.GetComponent <ResourceInfo> ().info = info;
		Image otogami_img = node.GetComponent <Image> ();
		otogami_img.sprite = resource.cache_otogami_thum [info.monster_number];
		Image rearity_image = node.transform.Find ("frame").gameObject.GetComponent <Image> ();
		rearity_image.sprite = resource.cache_frame_rearity [int.Parse (info.rank)];
		return node;
	}
	
	IEnumerator setNode () {
		// While flag_OVC is false, check_count ignores calls, so toggles switched on here are
		// counted only by the increments below.
		flag_OVC = false;
		selected_num = 0;
		int resource_list_num = resource_list.Count;
		int resource_list_index = 0;
		foreach (API_MyList_info info in resource.my_otogami_list.Values) {
			
			//ノード表示不必要なオトガミ
			if (info.protect == "2" || info.monster_id == otogami_id) {
				continue;
			}
			
			
			// While pooled nodes remain, each is reactivated, unlocked, reset to off, and refilled
			// only if it held a different entry. Past the pool, new nodes are created.
			if (resource_list_num > resource_list_index) {
				if (!resource_list [resource_list_index].gameObject.activeInHierarchy) {
					resource_list [resource_list_index].gameObject.SetActive (true);
				}
				
				// A node locked by the last limit is unlocked here through change_view, so its
				// disabled image is hidden too.
				if (!resource_list [resource_list_index].gameObject.GetComponent<Toggle> ().interactable) {
					resource_list [resource_list_index].gameObject.GetComponent<ResourceInfo> ().change_view ();
				}
				
				resource_list [resource_list_index].gameObject.GetComponent <Toggle> ().isOn = false;
				
				if (info.monster_id != resource_list [resource_list_index].GetComponent<ResourceInfo> ().info.monster_id) {
					resource_list [resource_list_index].name = info.monster_id;
					resource_list [resource_list_index].GetComponent<ResourceInfo> ().info = info;
					
					Image otogami_img = resource_list [resource_list_index].GetComponent <Image> ();
					otogami_img.sprite = resource.cache_otogami_thum [info.monster_number];
					Image frame_img = resource_list [resource_list_index].transform.FindChild ("frame").GetComponent <Image> ();
					frame_img.sprite = resource.cache_frame_rearity [int.Parse (info.rank)];
				}
				
				// Previously selected ids come back checked and counted.
				if (checked_resource_id.Contains (info.monster_id)) {
					resource_list [resource_list_index].GetComponent <Toggle> ().isOn = true;
					selected_num++;
				}
				
				resource_list_index++;
			} else {
				RectTransform node = Instantiate (prefab) as RectTransform;
				resource_list.Add (node);
				node.SetParent (content.transform, false);
				node.name = info.monster_id;
				node.GetComponent<ResourceInfo> ().info = info;
				Image otogami_img = node.GetComponent <Image> ();
				otogami_img.sprite = resource.cache_otogami_thum [info.monster_number];
				Image rearity_image = node.transform.Find ("frame").gameObject.GetComponent <Image> ();
				rearity_image.sprite = resource.cache_frame_rearity [int.Parse (info.rank)];
				
				if (checked_resource_id.Contains (info.monster_id)) {
					node.GetComponent <Toggle> ().isOn = true;
					selected_num++;
				}
				resource_list_index++;
			}
		}
		// Pooled nodes beyond the shown entries are deactivated but kept for reuse.
		if (resource_list.Count > resource_list_index) {
			for (int i = resource_list_index; i < resource_list.Count; i++) {
				if (resource_list [i].gameObject.activeInHierarchy) {
					resource_list [i].gameObject.SetActive (false);
				}
			}
		}
		// If the incoming selection already fills select_limit, unchecked nodes start locked.
		if (checked_resource_id.Count == select_limit) {
			change_active_toggle (false);
		}

		Dictionary <string, API_MyList_info> temp_dict = new Dictionary<string, API_MyList_info> ();
		// Only the first resource_list_index nodes are shown, so only those go to the sort.
		foreach (RectTransform node in resource_list.GetRange (0, resource_list_index)) {		//表示中のノードのみ
			API_MyList_info temp = node.GetComponent <ResourceInfo> ().info;
			temp_dict.Add (temp.monster_id, temp);
		}
		m_otogamiSort.setParent (content, m_dropdown, temp_dict);
		
		flag_OVC = true;
		yield return 0;
	}
	
	/// <summary>
	/// With select_limit 5: the fifth check locks every unchecked toggle, and unchecking from 5
	/// back to 4 unlocks them.
	/// </summary>
	public void check_count ( GameObject t_obj ) {
		if (!flag_OVC) {
			return;
		}
		Toggle toggle = t_obj.GetComponent <Toggle> ();
		if ( toggle.isOn ) {
			selected_num ++;
			text_checked_num.text = selected_num.ToString ();
			if (selected_num == select_limit) {
				change_active_toggle (false);
			}
		} else {
			selected_num --;
			text_checked_num.text = selected_num.ToString ();
			if (selected_num == select_limit - 1) {
				change_active_toggle (true);
			}
		}
	}
	
	/// <summary>
	/// Only unchecked toggles change, so a locked list still lets the user uncheck selections.
	/// </summary>
	void change_active_toggle ( bool flag ) {
		foreach (RectTransform node in resource_list ) {
			Toggle toggle = node.GetComponent <Toggle> ();
			if (!toggle.isOn) {
				toggle.interactable = flag;
				node.transform.FindChild ("Disabled_Image").GetComponent <Image> ().enabled = ! flag;
			}
		}
	}
	
	/// <summary>
	/// Hidden pooled nodes count too if their toggle is still on; setNode turns all reused nodes
	/// off before refilling.
	/// </summary>
	public void submit_resource () {
		checked_resource_id = new List <string> ();
		foreach (RectTransform node in resource_list) {
			if (node.GetComponent <Toggle> ().isOn) {
				ResourceInfo info = node.GetComponent <ResourceInfo> ();
				checked_resource_id.Add (info.info.monster_id);
			}
		}
		prePostEstimation ();
	}
	
	public IEnumerator RequestEstimation ( ) {
		m_o_controller.nowLoading.SetActive (true);
		WWWForm form = new WWWForm();
		form.AddField ("target_id", otogami_id);
		form.AddField ("resource_id", string.Join (",", checked_resource_id.ToArray ()));
		Debug.Log (string.Join (",", checked_resource_id.ToArray()));
		//生成したWWWFormからdataを作る。このdataをPostのときに渡します。
		byte[] rawData = form.data;
		// As in the upgrade request, the response string is the Post coroutine's last yielded
		// value. A parse failure hides the loading overlay and stays on this list.
		IEnumerator post_coroutine = m_o_controller.m_postrequests.Post (rawData, url_estimation);
		Coroutine coroutine = StartCoroutine (post_coroutine);
		yield return coroutine;
		
		API_Upgrade_Estimation result;
		try {
		result = JsonMapper.ToObject <API_Upgrade_Estimation> ((string)post_coroutine.Current);
		} catch {
			m_o_controller.nowLoading.SetActive (false);
			yield break;
		}
		
		// The estimate and the submitted ids go back to the upgrade screen, which is shown again.
		_upgradeController.set_est_result (result, checked_resource_id);
		upgradeListCanvas.enabled = false;
		upgradeCanvas.enabled = true;
		m_o_controller.nowLoading.SetActive (false);
		yield return 0;
	}
	
	public void ret_to_upgradeDetail () {
		upgradeListCanvas.enabled = false;
		upgradeCanvas.enabled = true;
	}
	public void prePostEstimation () {
		// Records 13 in last_post before the request starts.
		m_selectPost.last_post = 13;
		StartCoroutine (RequestEstimation ());
	}
}
