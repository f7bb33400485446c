/*
 * Shows the number of score entries against the user's box limit as "count / limit".
 */
using UnityEngine;
using UnityEngine.UI;

public class Score_boxlimit : MonoBehaviour {

	/*必須インスペクター*/
	public User_DATA _User_DATA;

	public Otogami_Score_DATA _Otogami_Score_DATA;

	public Text box_lim;

	public void boxlimit(){

		int now_box = _Otogami_Score_DATA.sort_otogami_id.Count;//今現在の数
		
		int destruction = _User_DATA.box_limit;//解体所の登録数

		// For example, 42 entries with a limit of 40 turn the text red. The colour is only set
		// here, never reset.
		if (now_box > destruction) {//今現在の数が解体所より多かった場合

			box_lim.color = new Color(255f,0f,0f);//赤に表示する

		}

		box_lim.text = now_box + " / " + destruction;//表示
		
	}

}
