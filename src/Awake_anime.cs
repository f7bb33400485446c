/*
 * Plays an awakening sequence for one score entry. The entry's recipe picture appears at once;
 * after timed waits, a particle effect plays, the picture switches to the entry's icon, and the
 * return button appears. Both sprites come from Resources by the entry's monster number.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class Awake_anime : MonoBehaviour {

	/*必須インスペクター*/
	public PATH_DATA _PATH_DATA;
	
	public Image Otogami_image;

	public ParticleSystem Awake_particle;

	public Otogami_Score_DATA _Otogami_Score_DATA;
	
	public GameObject return_button;


	/// <summary>
	/// score_ID must be a key of monster_number, or the dictionary lookup throws before the
	/// coroutine starts.
	/// </summary>
	public void awake_anime(string score_ID){//awake_recipe_node.csからの呼び出し
		
		Otogami_image.sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Otogami_recipe + _Otogami_Score_DATA.monster_number[score_ID]);//最初の画像の登録
		
		StartCoroutine(awake(score_ID));//アニメーション開始
		
	}

	/// <summary>
	/// The steps take 1.9 seconds in total (1 s, then 0.4 s, then 0.5 s). The particle object is
	/// hidden again once the button is shown.
	/// </summary>
	private IEnumerator awake(string score_ID){
		
		//初めの待ち時間
		yield return new WaitForSeconds(1);
		
		//パーティクル登場
		Awake_particle.gameObject.SetActive(true);
		
		Awake_particle.Play();
		
		yield return new WaitForSeconds(0.4f);
		
		//画像切り替え(アイコンの画像に切り替え)
		Otogami_image.sprite = Resources.Load<Sprite>(_PATH_DATA.Tex_Otogami_Icon + _Otogami_Score_DATA.monster_number[score_ID]);
		
		yield return new WaitForSeconds(0.5f);
		
		//最後にreturn_buttonを表示
		return_button.SetActive(true);
		Awake_particle.gameObject.SetActive(false);
	}
}
