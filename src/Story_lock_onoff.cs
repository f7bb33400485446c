/*
 * At start, unlocks each story act whose rank threshold the user has reached and saves the
 * unlocked count to the Achievement file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// ストーリーのボタンを解放条件に合わせてロック解除するスクリプト
/// </summary>
public class Story_lock_onoff : MonoBehaviour
{
    public GameObject[] lock_icons;
    public Button[] act_Buttons;
    public Image[] avaters;

    private List<int> open_rank;

    public User_DATA _User_DATA;

    /// <summary>
    /// Thirteen thresholds, one per act: every five ranks from 1 to 56, then 62.
    /// </summary>
    public Story_lock_onoff()
    {
        List<int> rank = new List<int>();
        rank.Add(1);
        rank.Add(6);
        rank.Add(11);
        rank.Add(16);
        rank.Add(21);
        rank.Add(26);
        rank.Add(31);
        rank.Add(36);
        rank.Add(41);
        rank.Add(46);
        rank.Add(51);
        rank.Add(56);
        rank.Add(62);
        open_rank = rank;
    }

    void Start()
    {
        string json_string = Save_Json.FileLoad("Achievement");
        JsonData json = JsonMapper.ToObject(json_string);

        for (int i = 0; i < 13; i++)
        {
            if (_User_DATA.rank >= open_rank[i])
            {
                lock_icons[i].SetActive(false);
                act_Buttons[i].enabled = true;
                avaters[i].color = new Color(1.0f, 1.0f, 1.0f);
                // The thresholds rise, so the last write is the count reached, e.g. rank 12 meets
                // 1, 6 and 11 and stores 3.
                json["Open_Story"][0]["value"] = i + 1;
            }
        }

        Save_Json.FileWrite("Achievement", JsonMapper.ToJson(json));

    }
}
