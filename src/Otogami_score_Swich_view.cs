/*
 * Switches between the menu, score and awake panels by sliding one out and, after a short delay,
 * the next one in. view_menu records which side is current, so repeated Onclick calls alternate.
 */
using UnityEngine;
using System.Collections;

public class Otogami_score_Swich_view : MonoBehaviour {

	/*必須のインスペクター*/
	public SlideInMenu _MenuView;
	
	public SlideInMenu _ScoreView;

	public SlideInMenu _AwakeView;
	
	//boolean値
	public bool view_menu = true;//trueがメニューを表示させてるとき

	/// <summary>
	/// The flag flips as soon as the coroutine starts, so a second click during the 0.3–0.4 s
	/// animation starts the opposite sequence.
	/// </summary>
	public void Onclick(){

		if (view_menu) {//メニューを表示しているとき

			StartCoroutine(wait_menuSlideOut());

			view_menu = false;

		}else{

			StartCoroutine(wait_menuSlideIn());
			
			view_menu = true;
		}

	}

	/// <summary>
	/// true moves from scores to the awake panel and leaves view_menu unchanged; false leaves the
	/// awake panel for the menu and resets view_menu to true.
	/// </summary>
	public void Onclick_awake(bool flag){//awakeの実行/結果返却ここも使う

		if (flag) {
			
			StartCoroutine(wait_Awake_anime());
			
		}else{

			StartCoroutine(return_Awake_anime());
			
			view_menu = true;
		}

	}



	/*menu*/
	private IEnumerator wait_Awake_anime(){
		
		//score_viewを消す
		_ScoreView.SlideOut ();

		//その後
		yield return new WaitForSeconds (0.4f);

		//awakeViewを表示させる
		_AwakeView.SlideIn ();

		yield return 0;

	}

	/*manu*/
	private IEnumerator return_Awake_anime(){
		
		//awakeViewを消す
		_AwakeView.SlideOut ();
		
		//その後
		yield return new WaitForSeconds (0.4f);
		
		//manuViewを表示させる
		_MenuView.SlideOut ();

		yield return 0;
		
	}

	/*menu*/
	private IEnumerator wait_menuSlideOut(){

		//menuを表示してる

		_MenuView.SlideIn ();

		//手法待つ
		yield return new WaitForSeconds (0.4f);

		//その後Scoreを表示

		_ScoreView.SlideIn ();

		yield return 0;

	}

	/*menu_view*/
	private IEnumerator wait_menuSlideIn(){
		
		//menuを表示してる
		//までのあいだにscoreを消す
		_ScoreView.SlideOut ();
		
		//手法待つ
		yield return new WaitForSeconds (0.3f);
		
		//その後menuを表示
		
		_MenuView.SlideOut ();

		yield return 0;
		
	}

}
