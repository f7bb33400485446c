/*
 * Drives the upgrade screen for one target. init shows the target's current stats, and
 * set_est_result shows the server's estimate for the chosen resources. Upgrade posts target,
 * resource ids, money and experience to the synthesis endpoint. On success it removes the consumed
 * entries and re-runs init with the returned status. The resource choice itself happens in
 * UpgradeListController, which receives r_otogami_list and returns the new list through
 * set_est_result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class UpgradeController : MonoBehaviour {
	
	[SerializeField] PATH_DATA m_path_data;
	API_Upgrade_Estimation otogami_info_cur;
	API_Upgrade_Estimation otogami_info_est;
	[SerializeField] MyOtogamiController m_o_controller;
	
	public List <string> r_otogami_list;
	[SerializeField] ResourceManager resource;
	[SerializeField] UpgradeListController _upgradeListController;
	[SerializeField] Button button_resource;
	[SerializeField] Button button_confirm;
	
	[SerializeField] Text curLV;
	[SerializeField] Text nextLv;
	[SerializeField] Text curATK;
	[SerializeField] Text nextATK;
	[SerializeField] Text curDEF;
	[SerializeField] Text nextDEF;
	[SerializeField] Text curHP;
	[SerializeField] Text nextHP;
	[SerializeField] Text curEXP;
	[SerializeField] Text maxEXP;
	[SerializeField] Text getExp;
	[SerializeField] Text text_money;
	[SerializeField] Text text_name;
	[SerializeField] Text text_confirm;
	
	[SerializeField] Slider slideEXP;
	
	[SerializeField] RectTransform node_content;
	[SerializeField] Canvas menuCanvas;
	[SerializeField] Canvas o_detailCanvas;
	[SerializeField] Canvas upgradeCanvas;
	[SerializeField] Canvas upgradeListCanvas;
	[SerializeField] List <RectTransform> node_list;
	
	[SerializeField] Image otogami_img;	
	[SerializeField] GameObject confirm_view;
	string otogami_id;
	[SerializeField] string confirm_normal;
	[SerializeField] string confirm_rea;
		
	readonly string url_upgrade = "https://game.example/myotogami/synthesis/index";
	
	[SerializeField] SelectPost m_selectPost;
	
	//Detailから強化画面への遷移時に初期化
	public void init ( API_Detail_info info, string o_id) {
		otogami_info_cur = new API_Upgrade_Estimation ();
		otogami_info_est = new API_Upgrade_Estimation ();
		otogami_info_cur.otogami_status = info;
		otogami_info_est.otogami_status = info;
		
		otogami_id = o_id;
		button_confirm.interactable = false;
		text_name.text = info.monster_name;
		Debug.Log (info.monster_number);
		otogami_img.sprite = Resources.Load <Sprite> ( m_path_data.Tex_Otogami_Icon + info.monster_number);
		r_otogami_list = new List <string> ();
		view_UpgradeDetail_cur();
		view_UpgradeDetail_est();
		view_ResourceList();
		_upgradeListController.init (otogami_id);
		upgradeCanvas.enabled = true;
	}
	
	void view_UpgradeDetail_cur ( ) {
		//現状表示
		API_Detail_info info = otogami_info_cur.otogami_status;
		// curExp and nextExp must be numeric strings, or double.Parse throws. For curExp 30 and
		// nextExp 70 the maximum shown is 100.
		double max_exp = double.Parse (info.curExp) + double.Parse (info.nextExp);
		
		curLV.text = info.curLv;
		maxEXP.text = max_exp.ToString ();
		nextLv.text = info.curLv + "/" + info.maxLv;
		curATK.text = info.attack;
		curDEF.text = info.defense;
		curHP.text = info.hp;
		curEXP.text = info.curExp;
		// The slider is curExp over nextExp as a percentage; 30 and 70 give about 42.9.
		slideEXP.value = (float)(double.Parse(info.curExp) / double.Parse(info.nextExp) * 100d );
	}
	
	void view_UpgradeDetail_est () {
		//素材選択後表示
		API_Detail_info info = otogami_info_est.otogami_status;
		
		// The level cap comes from the current status, not the estimate.
		nextLv.text = info.curLv + "/" + otogami_info_cur.otogami_status.maxLv;
		nextATK.text = info.attack;
		nextDEF.text = info.defense;
		nextHP.text = info.hp;
		curEXP.text = info.curExp;//変更分加算
		
		double max_exp = double.Parse (info.curExp) + double.Parse (info.nextExp);
		maxEXP.text = max_exp.ToString ();
		
		text_money.text = otogami_info_est.money;//変更分で加算
		getExp.text = otogami_info_est.exp;//変更で加算
		// Here the slider divides by curExp + nextExp; 30 and 70 give 30.
		slideEXP.value = (float)(double.Parse(info.curExp) / max_exp * 100d );
	}
	
	//予想結果を受け取り、表示画面の値を変更
	public void set_est_result ( API_Upgrade_Estimation info, List<string> r_list) {
		otogami_info_est = info;
		r_otogami_list = r_list;
		view_ResourceList();
		view_UpgradeDetail_est();
		if (r_list.Count != 0) {
			button_confirm.interactable = true;
		} else {
			button_confirm.interactable = false;
		}
	}
	
	//素材選択リストでnodeに表示
	void view_ResourceList ( ) {
		
		//リストの最大まで強化
		if (otogami_info_cur.otogami_status.curLv == otogami_info_cur.otogami_status.maxLv) {
			button_resource.enabled = false;
		}else {
			button_resource.enabled = true;
		}
		
		//リストの設定
		Sprite temp_sprite = null;
		for (int i = 0; i < node_list.Count; i++) {
			temp_sprite = null;
			Image temp_image = node_list [i].FindChild ("Otogami_Image").GetComponentInChildren<Image> ();
			// Slots beyond the chosen count are cleared to no sprite; with 3 resources and 5
			// slots, slots 3 and 4 are blank. Each chosen id must exist in my_otogami_list.
			if (i < r_otogami_list.Count) {
				string otogami_number = resource.my_otogami_list [r_otogami_list [i]].monster_number;
				temp_image.sprite = Resources.Load<Sprite> ( m_path_data.Tex_Otogami_Icon + otogami_number );
			} else {
				temp_image.sprite = temp_sprite;
			}
		}
	}
	
	//素材選択画面のリストへ
	public void to_UpgradeList () {
		m_o_controller.nowLoading.SetActive (true);
		_upgradeListController.view (r_otogami_list);
		upgradeCanvas.enabled = false;
		upgradeListCanvas.enabled = true;
		m_o_controller.nowLoading.SetActive (false);
	}
	
	//Detail画面へ戻る
	public void ret_to_o_detail () {
		m_o_controller.setSortParent();
		upgradeCanvas.enabled = false;
		menuCanvas.enabled = true;
		o_detailCanvas.enabled = false;
	}
	
	//強化確認画面を表示する
	public void upgrade_confirm_view () {
		text_confirm.text = confirm_normal;
		// Any chosen resource with a rank other than "0" switches the text to confirm_rea; the
		// first match ends the search.
		foreach (string id in r_otogami_list) {
			string rea = resource.my_otogami_list [id].rank;
			if (rea != "0") {
				text_confirm.text = confirm_rea;
				break;
			}
		}
		confirm_view.SetActive  (true);
	}
	
	//強化実行
	public void Upgrade () {
		prePostUpgrade ();
	}
	
	//受け取ったw強化素材で合成実行
	IEnumerator RequestUpgrade ( ) {
		m_o_controller.nowLoading.SetActive (true);
		WWWForm form = new WWWForm();
		form.AddField ("target_id", otogami_id);
		// Resource ids are sent as one comma-joined string.
		form.AddField ("resource_id", string.Join (",", r_otogami_list.ToArray()));
		form.AddField ("money", otogami_info_est.money);
		form.AddField ("experience", otogami_info_est.exp);
		
		//生成したWWWFormからdataを作る。このdataをPostのときに渡します。
		byte[] rawData = form.data;
		// After the Post coroutine finishes, its last yielded value is read from Current and
		// treated as the JSON response string.
		IEnumerator post_coroutine = m_o_controller.m_postrequests.Post (rawData, url_upgrade);
		Coroutine coroutine = StartCoroutine (post_coroutine);
		yield return coroutine;

		API_Upgrade_Estimation result;

		try {
			result = JsonMapper.ToObject <API_Upgrade_Estimation> ((string)post_coroutine.Current);
		}catch {
			m_o_controller.nowLoading.SetActive (false);
			yield break;
		}

		//人数分のオトガミ削除
		coroutine = StartCoroutine (m_o_controller.RemoveOtogami (r_otogami_list));
		yield return coroutine;

		//情報リセット
		r_otogami_list = new List<string> ();
		// init rebuilds every display from the returned status and clears the button and list
		// state.
		init (result.otogami_status, otogami_id);
		confirm_view.SetActive (false);
		m_o_controller.nowLoading.SetActive (false);
	}

	//確認画面でキャンセルボタンを押したとき
	public void Cancel_Upgrade () {
		confirm_view.SetActive  (false);
	}

	public void prePostUpgrade () {
		// Records 12 in last_post before the request starts; the estimation path records 13.
		m_selectPost.last_post = 12;
		StartCoroutine (RequestUpgrade ());
	}
}
