/*
 * Creature data for a play: the partner taken into the song (set by Play_game), the enemy and its
 * mission, and the per-song enemy tables World_PostReqest fills (keyed by music_id); encount is keyed
 * by monster_number.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class Otogami_DATA : ScriptableObject {

	//パートナー
	public string My_Otogami_ID;
	public string My_Otogami_Name;
	public string My_Icon_Pass;
	public string My_Image_Pass;
	public string My_Icon_Frame_name;
	public int My_Stamina;
	public int My_Attack;
	public int My_Defence;
	public int Otogami_Level;
	public int experience;
	public int max_experience;

	//エネミー
	public int Enemy_Otogami_Number;
	public string Enemy_Otogami_Name;

	//選択中のミッション
	public int mission_grope;
	public int mission_value;

	//楽曲ごと(music_id)
	public Dictionary<string, int> mission_grope_N = new Dictionary<string, int>();
	public Dictionary<string, int> mission_grope_H = new Dictionary<string, int>();
	public Dictionary<string, int> mission_grope_E = new Dictionary<string, int>();
	public Dictionary<string, int> mission_value_N = new Dictionary<string, int>();
	public Dictionary<string, int> mission_value_H = new Dictionary<string, int>();
	public Dictionary<string, int> mission_value_E = new Dictionary<string, int>();
	public Dictionary<string, int> monster_number = new Dictionary<string, int>();
	public Dictionary<string, int> monster_rarity = new Dictionary<string, int>();
	public Dictionary<string, string> monster_name_dic = new Dictionary<string, string>();
	public Dictionary<string, string> monster_icon_PATH = new Dictionary<string, string>();
	public Dictionary<string, string> monster_image_PATH = new Dictionary<string, string>();
	public Dictionary<string, string> monster_rarity_img = new Dictionary<string, string>();

	//出会ったおとがみ(monster_number)
	public Dictionary<string, int> encount = new Dictionary<string, int>();
}
