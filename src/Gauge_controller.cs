/*
 * Tracks both characters' HP in battle and turns each judgement into a 5-point hit. It then shows
 * the player's share of the combined HP on the slider and writes both totals into Score_DATA.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gauge_controller : MonoBehaviour {

    public Game_Config _Config;

    public Gauge_controller(){
        My_character_hp = 100.0f; 
        Enemy_character_hp = 100.0f; 
        My_character_ATK = 10.0f; 
        MEnemy_character_ATK = 10.0f; 
        My_character_DEF = 10.0f; 
        MEnemy_character_DEF = 10.0f;

        var damage = new List<float>();
        damage.Add(1.0f);
        damage.Add(0.8f);
        damage.Add(0.5f);
        this.damage = damage;
    }



    float My_character_hp;
    float Enemy_character_hp;
    float My_character_ATK;
    float MEnemy_character_ATK;
    float My_character_DEF;
    float MEnemy_character_DEF;

    List<float> damage;

    float _hp;

    /// <summary>
    /// With char_kind 1, and only while enemy HP is above 1, a judgement below 3 hits the enemy and
    /// a judgement of 3 hits the player. With char_kind -1, a judgement below 3 hits the player
    /// while its HP is above 1, and 3 does nothing.
    /// </summary>
    public void change_slider(int char_kind, int dicision) {
        if (char_kind == 1)
        {
            if (Enemy_character_hp > 1.0f)
            {
                if(dicision<3){
                Enemy_character_hp -= 5.0f;
                }else{
                    My_character_hp -= 5.0f;
                }
            }
        }
        if (char_kind == -1)
        {
            if (My_character_hp > 1.0f)
            {
                 if(dicision<3){
                My_character_hp -= 5.0f;
                }
            }
        
        
        
        }
        // Example: player 90 and enemy 70 give 90 / 160 = 0.5625.
        _hp = My_character_hp / (My_character_hp + Enemy_character_hp);
        _Config.slider_gameobj.value = _hp;

        _Config._Score_DATA.My_Otogami_HP = (int)My_character_hp;
        _Config._Score_DATA.Enemy_Otogami_HP = (int)Enemy_character_hp;
    
    
    
    }






}
