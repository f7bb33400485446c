/*
 * Called by Play_game right after StaminaController.consume_stamina(): starts the play scene when the
 * selected mode costs nothing (Normal) or the stamina covered the song's cost, otherwise opens the
 * stamina popup (Buy_stage_stamina_PostReqest message 7). consume_stamina spends only when the
 * stamina covers the cost, and then lowers it by one each frame, so stamina still going down two
 * frames later means it was paid (one frame might not be enough, as the order of coroutines within
 * a frame isn't fixed).
 */
using UnityEngine;
using System.Collections;

public class Cheack_Stamina : MonoBehaviour {

	public World_Config _Config;
	public ChangeScenes _ChangeScenes;
	public Buy_stage_stamina_PostReqest _Buy_stage_stamina_PostReqest;

	public void cheack_Stamina() {
		if (_Config._MUSIC_DATA.now_selet_Mode == "Normal") {
			_ChangeScenes.ChangeScene("Main");
			return;
		}
		StartCoroutine(cheack());
	}

	IEnumerator cheack() {
		int stamina = _Config._User_DATA.stamina;
		yield return null;
		yield return null;
		if (_Config._User_DATA.stamina < stamina) {
			_ChangeScenes.ChangeScene("Main");
		} else {
			//スタミナが足りない
			_Buy_stage_stamina_PostReqest.massage_button_onoff(7);
			_Buy_stage_stamina_PostReqest._Popup.OtherOpen();
		}
	}
}
