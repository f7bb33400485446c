/*
 * Keeps the score, combo and per-decision counts for a play. cal_Note_pra_socre splits 1,000,000
 * points evenly over the chart's notes. Each scoring call then adds that share weighted by the
 * decision, updates the combo and the max combo, and either updates the on-screen labels or
 * forwards the result to battle components.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class ScoringManager : MonoBehaviour{
    public Game_Config _Config;
	public GameObject comboObj;//comboオブジェクト
	public NumSprite ComboLabel;//コンボ文字スコア
	public GameObject[] timing;
	Animator comboAnimator;//コンボアニメーション用
	public Animator timingAnimation;
	int combo = 0;
	public GameObject[] otogami_reaction;
	//判定格納リスト
	//Order List [Fast critical, Fast,Slow,Late,miss]
	List<int> DecissionCount = new List<int> () { 0, 0, 0, 0, 0 };

	/// <summary>
	/// Score multipliers indexed by decision 0–3. Decision 4, a miss, never reads this list.
	/// </summary>
	List<double> DecissionTimes = new List<double>{ 1.0, 0.7, 0.5, 0.2 }; // 掛け算で利用する

	double score;
	double scorePerNote;
	private int note_sum = 0;

	void Awake () {
		comboAnimator = comboObj.GetComponent<Animator> ();
		_Config._Score_DATA.Max_Combo = 0;
		_Config._Score_DATA.My_Score = 0;
		comboObj.SetActive (false);
		for(int i = 0;i < _Config._Score_DATA.My_Decision_Count.Length;i ++){
			_Config._Score_DATA.My_Decision_Count[i]=0;
		}
	}

	public void cal_Note_pra_socre(List<Frame_score> Music_Frame_list){
		for (int i = 0; i < Music_Frame_list.Count; i++) {
			//Listから情報取得
			for (int j = 0; j < Music_Frame_list [i].note_type.Count; j++) {
				switch (Music_Frame_list [i].note_type [j]) {
					case "Single":
						note_sum++;
						break;
					case "HoldStart":
						note_sum++;
						break;
					case "Slide":
						note_sum++;
						break;
				}
			}
		}
		// Each hold counts once, through its HoldStart. For example, 400 notes gives 2,500 per
		// note. With zero notes, double division gives infinity. Repeated calls keep adding to
		// note_sum.
		scorePerNote = 1000000.0 / note_sum;
	}

	public bool fullcombflag=true;

	public void scoring(int decision, float diffculty){

		//----Score_Update----//
		if (decision < 4) {				
			_Config._Score_DATA.My_Decision_Count[decision ]++;
			score+=scorePerNote * DecissionTimes [decision];

			combo++;

			if (_Config._Score_DATA.Max_Combo < combo) {
				
				_Config._Score_DATA.Max_Combo = combo;
			}

			// Decisions 2 and 3 still add score and can raise Max_Combo before the combo is reset.
			if(decision>=2){
				combo=0;
				comboObj.SetActive (false);
				fullcombflag=false;
			}

		} else {
			_Config._Score_DATA.My_Decision_Count[decision ]++;
			combo=0;
			comboObj.SetActive (false);
			fullcombflag=false;
		}
		//----End-----------//

		//----Combo----///
	if (combo == 1) {
			ComboLabel.setnumber (combo);
			comboObj.SetActive (true);
		} else if (combo>1) {
			ComboLabel.setnumber (combo);
			comboAnimator.Play ("ComboAnimation", 0, 0.0f);
			
			// Every 50th consecutive hit shows a random reaction for 1.5 s.
			if (combo%50 == 0) {
				StartCoroutine(reaction());
			}
		}
		//---End--//

		///--判定Text----//
		if (_Config._MUSIC_DATA.now_selet_Mode != "Buttle") {
			for (int i = 0; i < timing.Length; i++) {
				timing [i].SetActive (false);
			}

			_Config.ScoreLabel.setnumber ((int)System.Math.Round(score));
			timing [decision].SetActive (true);
			timingAnimation.Play ("TimingAnimation", 0, 0.0f);
			_Config._Score_DATA.My_Score=(int)System.Math.Round(score);
		} else {
			_Config._Enemy.Enemy_NoteDecison (diffculty);
			_Config._SkillManager.Skill_charge (decision);
			_Config._Gauge_controller.change_slider (1, decision);
		}
		//---End---------//
	}

	IEnumerator reaction(){
		// The integer Random.Range excludes its maximum and returns 0–2, so otogami_reaction needs
		// at least three entries.
		int label=Random.Range(0,3);
		otogami_reaction[label].SetActive(true);
		yield return new WaitForSeconds(1.5f);
		otogami_reaction[label].SetActive(false);
	}
}
