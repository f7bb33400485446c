/*
 * Steps the note speed up or down by one. The stored value is shown minus 2, and the buttons keep
 * the shown value between 1 and 5; for example, stored 7 shows 5 and OnUP does nothing.
 */
using LitJson;
using UnityEngine;


public class ChangeSpeed : MonoBehaviour {
    public World_Config _World_Config;

	// Use this for initialization
	void Start () {
        _World_Config.speed.text = "" + (_World_Config._MUSIC_DATA.now_select_Note_Speed - 2);
    }

    public void OnUP() {

      

        if (_World_Config._MUSIC_DATA.now_select_Note_Speed - 2 < 5f)
        {

            _World_Config._MUSIC_DATA.now_select_Note_Speed += 1;
            _World_Config.speed.text = "" + (_World_Config._MUSIC_DATA.now_select_Note_Speed - 2);
        }
    }
    public void OnDown() {

        

        if (_World_Config._MUSIC_DATA.now_select_Note_Speed - 2 > 1f)
        {

            _World_Config._MUSIC_DATA.now_select_Note_Speed -= 1;
            _World_Config.speed.text = "" + (_World_Config._MUSIC_DATA.now_select_Note_Speed - 2);
        }
    }
}
