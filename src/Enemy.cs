/*
 * Simulates the opponent's hit for each note in battle play. The note difficulty, scaled by the
 * selected mode, gives a success chance, and a random roll is graded into a judgement from 0 to 3.
 * The result goes to the gauge as an enemy action.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{


    public Game_Config _Config;
    float Enemy_power;
    float sucsses_probability;
    float miss_probability;//グレー含む
    float enemy_input;
    int decision;

    // Use this for initialization
    void Start()
    {
        switch (_Config._MUSIC_DATA.now_selet_Mode)
        {
            case "Hard":
                Enemy_power = 1.0f;
                break;
            case "Normal":
                Enemy_power = 0.9f;
                break;
            case "Easy":
                Enemy_power = 0.8f;
                break;
        }


    }

    public void Enemy_NoteDecison(float diffculty)
    {


        sucsses_probability = diffculty * Enemy_power;
        miss_probability = 1.0f - sucsses_probability;
        enemy_input = Random.Range(0.0f, 1.0f);

        // Example: difficulty 0.5 on Hard gives a 0.5 chance. Rolls below 0.4 give 0, below 0.45
        // give 1, below 0.5 give 2, and anything higher gives 3.
        if (enemy_input < sucsses_probability)
        {
            if (enemy_input < sucsses_probability * 0.8f)
            {
                decision = 0;
            }
            else if (enemy_input < sucsses_probability * 0.9f)
            {
                decision = 1;
            }
            else if (enemy_input < sucsses_probability)
            {
                decision = 2;
            }
        }
        else
        {
            decision = 3;
        }

        _Config._Gauge_controller.change_slider(-1, decision);
        
    }

}
