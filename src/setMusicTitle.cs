/*
 * Each frame, shows a song's title and sets its lock icon from clear and purchase data.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class setMusicTitle : MonoBehaviour {
	public World_Config _Config;
	public Text this_title;
	public Image lock_icon;
	public int music_id;
	void Update () {
		// Any exception, such as a missing key, is swallowed, so the title and icon keep their
		// last values for that frame.
		try{
			this_title.text = _Config._MUSIC_DATA.Music_Title[""+music_id];
			// Songs other than the first of each five unlock once the previous id has any clear
			// flag set; for example music_id 7 checks id 6. Ids 1, 6, 11 go by stage purchase
			// instead, using index music_id / 5, so id 6 reads entry 1.
			if((music_id % 5) != 1){
				if( _Config._MUSIC_DATA.standard_normal_clear_flag[""+(music_id - 1)] == 0
				   && _Config._MUSIC_DATA.standard_hard_clear_flag[""+(music_id - 1)] == 0
				   && _Config._MUSIC_DATA.standard_expert_clear_flag[""+(music_id - 1)] == 0
				   && _Config._MUSIC_DATA.normal_clear_flag[""+(music_id - 1)] == 0
				   && _Config._MUSIC_DATA.hard_clear_flag[""+(music_id - 1)] == 0
				   && _Config._MUSIC_DATA.expert_clear_flag[""+(music_id - 1)] == 0)
				{
					lock_icon.enabled = true;
				}else{
					lock_icon.enabled = false;
				}
			}else{
				if(_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[music_id / 5]] == 1){
					lock_icon.enabled = false;
				}else{
					lock_icon.enabled = true;
				}
			}
		}catch{}
	}
}
