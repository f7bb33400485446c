/*
 * Called by Play_game right after StaminaController.consume_stamina(): starts the play scene when the
 * selected mode costs nothing or the stamina covered the song's cost, otherwise opens the stamina
 * popup (Buy_stage_stamina_PostReqest message 7). The cost is consume_stamina's own table.
 */
using UnityEngine;

public class Cheack_Stamina : MonoBehaviour {

	public World_Config _Config;
	public ChangeScenes _ChangeScenes;
	public Buy_stage_stamina_PostReqest _Buy_stage_stamina_PostReqest;

	public void cheack_Stamina() {

		int cost = 0;
		if (_Config._MUSIC_DATA.now_selet_Mode != "Normal") {
			switch (_Config._MUSIC_DATA.now_select_difficult) {
			case "EXPERT":
				cost = 20; break;
			case "HARD":
				cost = 10; break;
			case "NORMAL":
				cost = 5; break;
			}
		}

		//払えたときは消費のコルーチンがもう1つ減らしているので、その1を足して比べる
		if (cost == 0 || _Config._User_DATA.stamina + 1 >= cost) {
			_ChangeScenes.ChangeScene("Main");
		} else {
			_Buy_stage_stamina_PostReqest.massage_button_onoff(7);
			_Buy_stage_stamina_PostReqest._Popup.OtherOpen();
		}
	}
}
