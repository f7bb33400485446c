/*
 * Charges a skill gauge from judgements. When the button is pressed with a full gauge, it slides
 * the skill panels down along an animation curve, then empties the gauge and counts the use in
 * Game_Config.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillManager : MonoBehaviour
{

    public Game_Config _Config;
    private Vector3[] Target_position = new Vector3[3];//目標地点
    private bool OnClick_SkillBtton;
    private float movement;

    public float skill_gauge;
    public float skill_cost=100;



    public float duration = 0f;               // アニメーションにかける時間
    public AnimationCurve animCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);    // 任意の動き

    // Use this for initialization
    void Start()
    {
        movement = 230.333f;
        skill_cost = 100.0f;
        skill_gauge = 0f;
    }


    /// <summary>
    /// Ignored while an animation runs, once Skill_count exceeds 3, or while the gauge is below
    /// cost. The current positions are saved as start points, so each use moves the panels a
    /// further 230.333 down. Target_position holds three entries, so My_Skills needs at most three.
    /// </summary>
    public void OnClickSkill()
    {
        // 呼び出し
        if(OnClick_SkillBtton||_Config.Skill_count>3||(1.0f>skill_gauge/skill_cost)) return;
        OnClick_SkillBtton = true;
        for (int i = 0; i < _Config.My_Skills.Length; i++)
        {
            Target_position[i] = _Config.My_Skills[i].transform.localPosition; 
        }
        StartCoroutine(StartSlidePanel());
    }

    //-----------スキル
    public void Skill_charge(int decision){
        
        // Adds 5 / (decision + 1): 5 for judgement 0, 2.5 for 1, 1.67 for 2 and 1.25 for 3. At
        // cost 100, twenty judgement-0 hits fill the gauge.
        skill_gauge+=((1.0f/(decision+1))*5.0f);


        

        _Config.Skill_gauge.value=skill_gauge/skill_cost;

    }


   

    // アニメーション開始
    IEnumerator StartSlidePanel()
    {
        float startTime = Time.time;
        // With duration 0 the loop is skipped and the panels snap straight to the end position.
        while (Time.time - startTime < duration)
        {
            for (int i = 0; i < _Config.My_Skills.Length; i++)
            {
                _Config.My_Skills[i].transform.localPosition = Target_position [i] - new Vector3(0, movement, 0) * animCurve.Evaluate((Time.time - startTime) / duration);
            }
                yield return 0;
        }
        for (int i = 0; i < _Config.My_Skills.Length; i++)
        {
            _Config.My_Skills[i].transform.localPosition = Target_position [i] - new Vector3(0, movement, 0) * animCurve.Evaluate(1f);
        }

        _Config.Skill_count++;
        skill_gauge=0;
        OnClick_SkillBtton = false;
        
    }

}
