/*
 * Song-select data: what the player has chosen (song, stage, difficulty, mode, note speed) and the
 * per-song and per-stage tables World_PostReqest fills, keyed by the music_id and stage_id strings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The instance can be made as an asset from the editor's Create menu and is shared by every
/// component that references it.
/// </summary>
[CreateAssetMenu]
public class MUSIC_DATA : ScriptableObject {

	//選択中
	public string now_select_Music;
	public string now_select_stage_id = "1";
	/// <summary>
	/// Difficulty values are upper case ("NORMAL"), unlike the mode values such as "Normal".
	/// </summary>
	public string now_select_difficult = "NORMAL";
	/// <summary>
	/// Cheack_Stamina compares this with "Normal" and then starts the play scene without checking
	/// stamina.
	/// </summary>
	public string now_selet_Mode = "Normal";
	public float now_select_Note_Speed = 5;
	public string now_select_source_path;
	public string now_select_audio_path;
	public string _Music_Title;
	public int Hight_score;
	public int loss_stamina;

	//最後に一覧を取得した時刻
	public DateTime lastAcsses;

	//ステージ(stage_id)
	public List<string> Music_in_Stage_list = new List<string>();
	/// <summary>
	/// Unity doesn't serialize Dictionary fields, so these tables hold data only in memory and are
	/// empty again once the asset is reloaded.
	/// </summary>
	public Dictionary<string, int> Stage_purchase = new Dictionary<string, int>();
	public Dictionary<string, string> stage_name = new Dictionary<string, string>();

	//楽曲(music_id)
	public Dictionary<string, string> Music_Title = new Dictionary<string, string>();
	public Dictionary<string, string> compoer = new Dictionary<string, string>();
	public Dictionary<string, string> Music_Audio_Path = new Dictionary<string, string>();
	public Dictionary<string, string> Music_Demo_Path = new Dictionary<string, string>();
	public Dictionary<string, string> Normal_Music_Score_Path = new Dictionary<string, string>();
	public Dictionary<string, string> Hard_Music_Score_Path = new Dictionary<string, string>();
	public Dictionary<string, string> Expert_Music_Score_Path = new Dictionary<string, string>();

	/// <summary>
	/// High scores are kept per difficulty, each keyed by the music_id string.
	/// </summary>
	public Dictionary<string, int> Normal_Hight_Score = new Dictionary<string, int>();
	public Dictionary<string, int> Hard_Hight_Score = new Dictionary<string, int>();
	public Dictionary<string, int> Expert_Hight_Score = new Dictionary<string, int>();
	public Dictionary<string, int> Normal_difficulty = new Dictionary<string, int>();
	public Dictionary<string, int> Hard_difficulty = new Dictionary<string, int>();
	public Dictionary<string, int> Expert_Difficulty = new Dictionary<string, int>();

	//クリアフラグ(Tune/Buttle と Normal モード)
	public Dictionary<string, int> normal_clear_flag = new Dictionary<string, int>();
	public Dictionary<string, int> hard_clear_flag = new Dictionary<string, int>();
	public Dictionary<string, int> expert_clear_flag = new Dictionary<string, int>();
	/// <summary>
	/// Kept apart from normal_clear_flag and its siblings so the two kinds of flags can differ for
	/// the same key.
	/// </summary>
	public Dictionary<string, int> standard_normal_clear_flag = new Dictionary<string, int>();
	public Dictionary<string, int> standard_hard_clear_flag = new Dictionary<string, int>();
	public Dictionary<string, int> standard_expert_clear_flag = new Dictionary<string, int>();
}
