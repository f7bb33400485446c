/*
 * Loads the user's saved organization of five otogami from JSON and builds a detail panel for
 * whichever slot the scroll view points at. Start fills one string table per stat, sets each
 * slot's icon, thumbnail and rarity frame, and then sets load_flag. Update polls the scroll view
 * every frame and calls id_isChanced whenever its index differs from org_id. That call refreshes
 * the large thumbnail, stat texts, EXP bar and coloured type label, and enlarges the selected slot
 * node.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;
public class set_Organization_Otogami : MonoBehaviour {
	public PATH_DATA _PATH_DATA;
	public Otogami_DATA _Otogami_DATA;
	public User_DATA		_User_DATA;

	public Image[] Otogami_image;
	public Image Otogami_Icon_Avater;
	public Image Otogami_Icon_frame;
	public Image[] Organization_Icon_Avater;
	public Image[] Organization_Icon_frame;
	
	public Text otogami_HP, otogami_SP, otogami_ATK, otogami_DEF;
	public Text Otogami_name, Otogami_type, Otogami_level;
	public FixedScrollRect _Otogami_view_Mask;
	public GameObject[] OrgNode;
	public Slider otogamiEXP;
	public Sprite[] dummy_icon;
	public GameObject _Otogami_view_Mask_obj;

	/// <summary>
	/// These parallel tables are keyed by slot 0–4 and hold raw string values; numeric stats are
	/// parsed only where the EXP bar needs them.
	/// </summary>
	public Dictionary<int,string> otogami_id = new Dictionary<int,string>();
	public Dictionary<int,string> otogami_name = new Dictionary<int, string> ();
	public Dictionary<int,string> otogami_max_lv = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_cur_lv = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_next_exp = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_cur_exp = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_number = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_attak = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_defense = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_hp = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_skill_point = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_rank = new Dictionary<int, string>();
	public Dictionary<int,string> otogami_type = new Dictionary<int, string>();
	
	/// <summary>
	/// Starting at -1 means no scroll index equals it, so the first Update after loading always
	/// builds the panel.
	/// </summary>
	public	int org_id = -1;
	
	/// <summary>
	/// Blocks id_isChanced until Start has filled every table, so an early index change is not lost
	/// but retried on the next frame.
	/// </summary>
	bool load_flag = false;
	private Sprite[] Icon_Frame;
	void Start () {
		// The file is expected to hold an "otogami_list" array of ids and a "detail_list" object
		// keyed by those ids, whose fields are read with string casts.
		string json = Save_Json.FileLoad("Otogami_Org_"+_User_DATA.user_id);
		Debug.Log(json);
		JsonData itemData = JsonMapper.ToObject(json);

		// A slot with no list entry, a missing detail, or a field that is not a JSON string throws
		// and falls into the defaults below.
		for(int i=0; i<5; i++)
		{
			try
			{
				otogami_id.AddIfNotExists(i,(string)itemData["otogami_list"][i]);
				otogami_name.AddIfNotExists(i,(string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["monster_name"]);
				otogami_max_lv.AddIfNotExists(i,(string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["maxLv"]);
				otogami_cur_lv.AddIfNotExists(i, (string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["curLv"]);
				otogami_number.AddIfNotExists(i, (string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["monster_number"]);
				otogami_attak.AddIfNotExists(i, (string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["attack"]);
				otogami_defense.AddIfNotExists(i,(string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["defense"]);
				otogami_hp.AddIfNotExists(i,(string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["hp"]);
				otogami_skill_point.AddIfNotExists(i,(string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["skill_point"]);
				otogami_rank.AddIfNotExists(i, (string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["rank"]);
				otogami_type.AddIfNotExists(i,(string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["monster_type"]);
				otogami_next_exp.AddIfNotExists(i,(string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["nextExp"]);
				otogami_cur_exp.AddIfNotExists(i,(string)itemData["detail_list"][(string)itemData["otogami_list"][i]]["curExp"]);
			}catch{
				// The "null" id marks an empty slot; rank "3" and type "4" give it a frame and a
				// blank type label.
				otogami_id.AddIfNotExists(i,"null");
				otogami_name.AddIfNotExists(i ,string.Empty);
				otogami_max_lv.AddIfNotExists(i ,"0");
				otogami_cur_lv.AddIfNotExists(i ,"0");
				otogami_number.AddIfNotExists(i ,"0");
				otogami_attak.AddIfNotExists(i ,"0");
				otogami_defense.AddIfNotExists(i ,"0");
				otogami_hp.AddIfNotExists(i ,"0");
				otogami_skill_point.AddIfNotExists(i ,"0");
				otogami_rank.AddIfNotExists(i ,"3");
				otogami_type.AddIfNotExists(i ,"4");
				otogami_next_exp.AddIfNotExists(i ,"0");
				otogami_cur_exp.AddIfNotExists(i ,"0");
			}
		}
		load_flag = true;
		
		// All rarity frames are loaded once here and matched by name, "sprite_frame_" plus the
		// slot's rank.
		Icon_Frame = Resources.LoadAll<Sprite>(_PATH_DATA.Tex_Frame_Rearity);
		
		for(int i =0; i <5; i++)
		{
			// Filled slots load their sprites by monster number; empty slots use dummy_icon[0] and
			// dummy_icon[1] but still get a frame from their default rank.
			if(otogami_id[i] != "null")
			{
				Otogami_image [i].sprite = Resources.Load<Sprite> (_PATH_DATA.Tex_Otogami_Icon + otogami_number[i]);
				Organization_Icon_Avater [i].sprite = Resources.Load<Sprite> (_PATH_DATA.Tex_Otogami_Thum + otogami_number[i]);
				Organization_Icon_frame[i].sprite = System.Array.Find (
				Icon_Frame
				, delegate (Sprite sprite) {
				return sprite.name.Equals ("sprite_frame_" + otogami_rank [i]);
				}
				);
			}else{
				Otogami_image [i].sprite = dummy_icon[0];
				Organization_Icon_Avater [i].sprite = dummy_icon[1];
				Organization_Icon_frame[i].sprite = System.Array.Find (
				Icon_Frame
				, delegate (Sprite sprite) {
				return sprite.name.Equals ("sprite_frame_" + otogami_rank [i]);
				}
				);
			}
		}
		_Otogami_view_Mask_obj.SetActive (true);
	
	}

	void Update(){
		// crrent_world is the scroll view's index and is used directly as a slot key.
		if(org_id != _Otogami_view_Mask.crrent_world )
			id_isChanced(_Otogami_view_Mask.crrent_world );
	
	}
	/// <summary>
	/// The id must be 0–4, since every table is read with it as the key.
	/// </summary>
	void id_isChanced(int id)
	{
		if(load_flag)
		{
			org_id = id;
			if(otogami_id[org_id] != "null"){
				Otogami_Icon_Avater.sprite = Resources.Load <Sprite> (_PATH_DATA.Tex_Otogami_Thum + otogami_number[org_id]);
				Otogami_Icon_frame.sprite = System.Array.Find (
				Icon_Frame
				, delegate (Sprite sprite) {
				return sprite.name.Equals ("sprite_frame_" + otogami_rank [org_id]);
				}
				);
			}else{
				Otogami_Icon_Avater.sprite = dummy_icon[1];
				Otogami_Icon_frame.sprite = System.Array.Find (
				Icon_Frame
				, delegate (Sprite sprite) {
				return sprite.name.Equals ("sprite_frame_" + otogami_rank [org_id]);
				}
				);
			}
			
			otogami_HP.text = otogami_hp[org_id];
			otogami_SP.text = otogami_skill_point [org_id];
			otogami_ATK.text = otogami_attak [org_id];
			otogami_DEF.text = otogami_defense [org_id];
			Otogami_name.text = otogami_name [org_id];
			Otogami_level.text = "Lv " + otogami_cur_lv [org_id] +"/" + otogami_max_lv [org_id];
			// The bar shows curExp divided by nextExp, so 30 of 120 gives 0.25. A nextExp of "0"
			// shows an empty bar and avoids dividing by zero.
			otogamiEXP.value = otogami_next_exp [org_id] == "0" ? 0f : float.Parse(otogami_cur_exp [org_id]) / float.Parse(otogami_next_exp [org_id]);
			
			// The type colour persists from the last selected slot, since type "4" only clears the
			// text.
			switch(otogami_type [org_id])
			{
			case "0":
				Otogami_type.color = new Color(0.011764706f,0.56470590f,0.898039200f,1.00f);
				Otogami_type.text = "TENOR";
				break;
			case "1":
				Otogami_type.color = new Color(1.0f,0.250980370f,0.5058824f,1.0f);
				Otogami_type.text = "ALTO";
				break;
			case "2":
				Otogami_type.color = new Color(0.949019610f,0.57647060f,0.07058824f,1.0f);
				Otogami_type.text = "SOPRANO";
				break;
			case "3":
				Otogami_type.color = new Color(0.000000000f,0.78431374f,0.3254902f,1.0f);
				Otogami_type.text = "BASS";
				break;
			case "4":
				Otogami_type.text = string.Empty;
				break;
			}

			// The selected node is scaled to 1.2 with white tint, and the others are reset to
			// normal size and dimmed. Each node needs children named "Avater" and "frame".
			for(int i = 0; i<5; i++)
			{
				Image Avater = OrgNode[i].transform.FindChild ("Avater").GetComponent<Image> ();
				Image Frame = OrgNode[i].transform.FindChild ("frame").GetComponent<Image> ();
				if(i==org_id){
					OrgNode[i].transform.localScale = new Vector3(1.2f,1.2f,1.0f);
					Avater.color = new Color(1.0f,1.0f,1.0f,1.00f);
					Frame.color = new Color(1.0f,1.0f,1.0f,1.00f);
				}else{
					OrgNode[i].transform.localScale = new Vector3(1.0f,1.0f,1.0f);
					Avater.color = new Color(0.9f,0.9f,0.9f,1.00f);
					Frame.color = new Color(0.8f,0.8f,0.8f,1.00f);
				}
			}

//			0 tenor blue
//			1 alto pink
//			2 soprano orange
//			3 bass green
		}
	}
}
