/*
 * Fills the Content container with one clickable node per id in the sorted score list and then
 * refreshes the count display. Each node gets the entry's recipe sprite and stores its id in a
 * ScoreID component. Clicking the node hands that id to set_Score_data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Make_Node_Score : MonoBehaviour {

	/*必須インスペクター*/
	public Otogami_Score_DATA _Otogami_Score_DATA;

	public PATH_DATA _PATH_DATA;

	public set_Score_data _set_Score_data;

	public Score_boxlimit _Score_boxlimit;
	
	public GameObject Content;
	
	public GameObject score_node_prefab;

	public void make_node_score(){

		make_node(_Otogami_Score_DATA.sort_otogami_id);

	}

	public void make_node(List<string> list){

		// Destroy takes effect at the end of the frame, so old nodes stay in the hierarchy
		// alongside the new ones until then. boxlimit counts list entries, not children, so its
		// number is unaffected.
		reset_content ();

		foreach (string node_id in list) {

			GameObject Temp_node = (GameObject) Instantiate (score_node_prefab, transform.position, Quaternion.identity);//node　ようのprefab
			
			Image Otogami_image = Temp_node.transform.FindChild ("Node_Score").GetComponent<Image>();//スプラとyぷライトを登録
			
			Button _button = Temp_node.transform.FindChild ("Node_Score").GetComponent<Button>();//ボタンのコンポーネント
			
			ScoreID _scoreID = Temp_node.transform.FindChild ("Node_Score").GetComponent<ScoreID>();//スコアIDを知るためのスクリプト取得
			
			// node_id must be a key of monster_number, or this throws and the remaining ids get no
			// node.
			Otogami_image.sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Otogami_recipe + _Otogami_Score_DATA.monster_number[node_id]);//オトガミの画像の登録
			
			_scoreID.score_id = node_id;//ここでスコアIDの登録
			
			// The lambda reads score_id from this node's own ScoreID when clicked, so each button
			// reports its own id.
			_button.onClick.AddListener(() => _set_Score_data.set_data(_scoreID.score_id));//クリックをしたときの処理
			
			Temp_node.transform.SetParent (Content.transform,false);//Consntentのに登録

		}

		// The count is refreshed after the whole list is built, including when the list is empty.
		_Score_boxlimit.boxlimit ();

	}

	public void reset_content(){
		
		foreach (Transform child in Content.transform) {
						
			Destroy(child.gameObject);
			
		}
		
	}
}
