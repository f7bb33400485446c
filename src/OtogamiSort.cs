/*
 * Reorders the owned otogami nodes under a parent to follow a sort key picked from a dropdown.
 * setParent must run first; MyOtogamiController calls it once the nodes exist. SortOtogami builds
 * an id-to-key dictionary for the chosen key and lets SortDictionary order the ids, then
 * DoSortObject moves each active node to its position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class OtogamiSort : MonoBehaviour {

	[SerializeField]
	private GameObject parent;
	[SerializeField]
	private Dropdown m_dropdown;			//ドロップ
	public Dictionary<string, API_MyList_info> info_dict;

	public void setParent(GameObject rt, Dropdown dd, Dictionary<string, API_MyList_info> info){
		parent = rt;
		m_dropdown = dd;
		info_dict = info;
	}

	public void DoSortObject(){
		List<string> sortedList = SortOtogami();

		Dictionary<string, Transform> children = new Dictionary<string, Transform>();
		// GetComponentInChildren returns the parent's own Transform here, and enumerating a
		// Transform yields its direct children.
		foreach (Transform child in parent.GetComponentInChildren<Transform>()) {
			if (child.gameObject.activeSelf) {		//非表示の残りノードは同じidを持つことがある
				children.Add (child.name, child);
			}
		}
		for (int i = 0; i < sortedList.Count; i++) {
			// The id at position i becomes sibling i; an id with no active child throws
			// KeyNotFoundException.
			children [sortedList [i]].SetSiblingIndex (i);
		}
			
		
	}

	public List<string> SortOtogami(){
		int sort_type = m_dropdown.value;
		Dictionary<string,string> dict_str = new Dictionary<string,string>();
		Dictionary<string,int> dict_int = new Dictionary<string, int>();
		Debug.Log (sort_type);
		// Dropdown values 0 to 5 pick regdate (kept as text), then level, attack, defense, hp or
		// monster_number (parsed as integers); int.Parse throws on a non-numeric value.
		switch(sort_type){		//ドロップダウンの値によって処理
		case 0:
			foreach(string key in info_dict.Keys){
				dict_str.Add (key, info_dict[key].regdate);
			}
			return SortDictionary.SortDictStr (dict_str);
		case 1:
			foreach(string key in info_dict.Keys){
				dict_int.Add (key, int.Parse(info_dict[key].level));
			}
			return SortDictionary.SortDictInt (dict_int);
		case 2:
			foreach(string key in info_dict.Keys){
				dict_int.Add (key, int.Parse(info_dict[key].attack));
			}
			return SortDictionary.SortDictInt (dict_int);
		case 3:
			foreach(string key in info_dict.Keys){
				dict_int.Add (key, int.Parse(info_dict[key].defense));
			}
			return SortDictionary.SortDictInt (dict_int);
		case 4:
			foreach(string key in info_dict.Keys){
				dict_int.Add (key, int.Parse(info_dict[key].hp));
			}
			return SortDictionary.SortDictInt (dict_int);
		case 5:
			foreach(string key in info_dict.Keys){
				dict_int.Add (key, int.Parse(info_dict[key].monster_number));
			}
			return SortDictionary.SortDictInt (dict_int);

		default:
			Debug.Log ("しっぱい");
			return null;
		}
	}

}
