/*
 * Sends the outcome of a finished play to the server and applies the reply to game data and local
 * save files. For Tune and Buttle modes, Start first runs chack_capture, so capture is set before
 * post_make adds it to the form. StartPost sends the form through Postrequests, parses the reply
 * with LitJson and passes it to set_parametor. set_parametor fills ResultController, updates the
 * Achievement and stamina files, clear flags, recipe and enemy records, and may trigger
 * Update_orgOtogami.post_make. ResultController.dilay runs only after all of that has succeeded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;


public class Result_PostReqest : MonoBehaviour
{
    public MUSIC_DATA _MUSIC_DATA;
    public Score_DATA _Score_DATA;
    public User_DATA _User_DATA;
    public PATH_DATA _PATH_DATA;
    public Otogami_DATA _Otogami_DATA;
    public Otogami_Score_DATA _Otogami_Score_DATA;
    public Update_orgOtogami _Update_orgOtogami;
    public SelectPost _SelectPost;
    public ResultController _ResultController;

    /// <summary>
    /// The last value yielded by its Post coroutine is read back as the reply text.
    /// </summary>
    public Postrequests post;

    public LoadingAnimation _LoadingAnimation;
    public GameObject nowLoading;

    private void Start()
    {
        if (_MUSIC_DATA.now_selet_Mode == "Tune" || _MUSIC_DATA.now_selet_Mode == "Buttle")
        {
            chack_capture();
        }

        post_make();
    }

    private void chack_capture()
    {
        // Capture is reset first, so a missed mission, or a mission group outside 0 to 4, reports
        // no capture.
        _Score_DATA.capture = 0;

        // mission_grope picks the test made against mission_value: 0 checks score, 1 checks max
        // combo, 2 checks the percentage of decision index 0 among all decisions, 3 needs fewer
        // index-4 decisions than the value, and 4 needs no decisions at indexes 2, 3 or 4.
        switch (_Otogami_DATA.mission_grope)
        {
            case 0:
                if (_Score_DATA.My_Score >= _Otogami_DATA.mission_value)
                {
                    _Score_DATA.capture = 1;
                }
                break;

            case 1:
                if (_Score_DATA.Max_Combo >= _Otogami_DATA.mission_value)
                {
                    _Score_DATA.capture = 1;
                }
                break;

            case 2:
                float notes = 0;
                for (int i = 0; i < _Score_DATA.My_Decision_Count.Length; i++)
                {
                    notes += _Score_DATA.My_Decision_Count[i];
                }

                // notes is a float, so the ratio is a percentage that can have a fraction. Counts
                // {80, 15, 5, 0, 0} give 80 * 100 / 100 = 80, which captures when mission_value is
                // 80 or less.
                if (_Score_DATA.My_Decision_Count[0] * 100f / notes >= _Otogami_DATA.mission_value)
                {
                    _Score_DATA.capture = 1;
                }
                break;

            case 3:
                // The test is strictly fewer: with mission_value 3, two index-4 decisions capture
                // and three do not.
                if (_Score_DATA.My_Decision_Count[4] < _Otogami_DATA.mission_value)
                {
                    _Score_DATA.capture = 1;
                }
                break;

            case 4:
                if (_Score_DATA.My_Decision_Count[2] == 0 &&
                    _Score_DATA.My_Decision_Count[3] == 0 &&
                    _Score_DATA.My_Decision_Count[4] == 0)
                {
                    _Score_DATA.capture = 1;
                }
                break;
        }
    }

    public void post_make()
    {
        _SelectPost.last_post = 15;

        WWWForm form = new WWWForm();
        // This is the default endpoint for other modes; Tune and Buttle switch to the tune
        // endpoint below and also add capture and monster_number.
        string url = "https://game-api.example/music/result/normal";

        form.AddField("stage_id", _MUSIC_DATA.now_select_stage_id);
        form.AddField("music_id", _MUSIC_DATA.now_select_Music);
        form.AddField("monster_id", _Otogami_DATA.My_Otogami_ID);

        // A difficulty other than these three strings sends no rank field.
        switch (_MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                form.AddField("rank", 0);
                break;

            case "HARD":
                form.AddField("rank", 1);
                break;

            case "EXPERT":
                form.AddField("rank", 2);
                break;
        }

        form.AddField("score", _Score_DATA.My_Score);

        if (_MUSIC_DATA.now_selet_Mode == "Tune" || _MUSIC_DATA.now_selet_Mode == "Buttle")
        {
            form.AddField("capture", _Score_DATA.capture);
            form.AddField("monster_number", _Otogami_DATA.Enemy_Otogami_Number);

            url = "https://game-api.example/music/result/tune";
        }

        var rawData = form.data;

        StartCoroutine(StartPost(rawData, url));
    }

    private IEnumerator StartPost(byte[] rawData, string url)
    {
        nowLoading.SetActive(true);

        var Post_Corutine = post.Post(rawData, url);
        // Yielding the started coroutine waits until Post finishes, and Current still holds its
        // last yielded value afterwards.
        yield return StartCoroutine(Post_Corutine);

        JsonData jsondata;
        try
        {
            // If the reply cannot be read as JSON, the coroutine ends here: nowLoading stays
            // active, and FadeOut and dilay never run.
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        {
            yield break;
        }

        set_parametor(jsondata);

        nowLoading.SetActive(false);

        _LoadingAnimation.FadeOut();

        _ResultController.dilay(0f);
    }

    private void set_parametor(JsonData jsondata)
    {
        // These six reward values are parsed from strings without a guard. A missing key or
        // non-numeric text throws out of set_parametor and ends StartPost before nowLoading is
        // hidden.
        _ResultController.responce_rank = int.Parse((string)jsondata["reward"]["rank"]);
        _ResultController.responce_money = int.Parse((string)jsondata["reward"]["money"]);
        _ResultController.responce_get_experinece = int.Parse((string)jsondata["reward"]["get_experience"]);
        _ResultController.responce_experinece = int.Parse((string)jsondata["reward"]["experience"]);
        _ResultController.responce_experinece_next = int.Parse((string)jsondata["reward"]["experience_next"]);
        _ResultController.responce_life = int.Parse((string)jsondata["reward"]["life"]);

        // A missing or unreadable high_score is ignored, and the stored high score is kept.
        try
        {
            switch (_MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    _MUSIC_DATA.Normal_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["reward"]["high_score"]);
                    break;
                case "HARD":
                    _MUSIC_DATA.Hard_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["reward"]["high_score"]);
                    break;
                case "EXPERT":
                    _MUSIC_DATA.Expert_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["reward"]["high_score"]);
                    break;
            }
        }
        catch
        { }

        // The Achievement file is loaded, edited in memory and written back in full further down.
        string json = Save_Json.FileLoad("Achievement");

        JsonData jsonObj = JsonMapper.ToObject(json);

        // Play_count entries 0, 1 and 2 count plays of NORMAL, HARD and EXPERT.
        switch (_MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                jsonObj["Play_count"][0]["value"] = (int)jsonObj["Play_count"][0]["value"] + 1;
                break;
            case "HARD":
                jsonObj["Play_count"][1]["value"] = (int)jsonObj["Play_count"][1]["value"] + 1;
                break;
            case "EXPERT":
                jsonObj["Play_count"][2]["value"] = (int)jsonObj["Play_count"][2]["value"] + 1;
                break;
        }

        // Score_num swaps the old high score for the new one inside a running total: a total of
        // 5000, Hight_score 1200 and My_Score 1500 give 5000 - 1200 + 1500 = 5300. A score that is
        // not higher leaves the total unchanged.
        if (_MUSIC_DATA.Hight_score < _Score_DATA.My_Score)
        {
            switch (_MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    jsonObj["Score_num"][0]["value"] = (int)jsonObj["Score_num"][0]["value"] - _MUSIC_DATA.Hight_score + _Score_DATA.My_Score;
                    break;
                case "HARD":
                    jsonObj["Score_num"][1]["value"] = (int)jsonObj["Score_num"][1]["value"] - _MUSIC_DATA.Hight_score + _Score_DATA.My_Score;
                    break;
                case "EXPERT":
                    jsonObj["Score_num"][2]["value"] = (int)jsonObj["Score_num"][2]["value"] - _MUSIC_DATA.Hight_score + _Score_DATA.My_Score;
                    break;
            }
        }

        // The saved User_rank is refreshed only when the reply grants a nonzero life.
        if (_ResultController.responce_life != 0)
        {
            jsonObj["User_rank"][0]["value"] = _ResultController.responce_rank;
        }

        // Clear_stage rises only when the music number is a multiple of 5, such as "10", and none
        // of its six clear flags is set yet. The flags are set further down, so this check must
        // stay before them. The value is stored as a string, so it is parsed, incremented and
        // turned back into text.
        if (int.Parse(_MUSIC_DATA.now_select_Music) % 5 == 0 && 
            _MUSIC_DATA.standard_normal_clear_flag[_MUSIC_DATA.now_select_Music] == 0 &&
            _MUSIC_DATA.standard_hard_clear_flag[_MUSIC_DATA.now_select_Music] == 0 &&
            _MUSIC_DATA.standard_expert_clear_flag[_MUSIC_DATA.now_select_Music] == 0 &&
            _MUSIC_DATA.normal_clear_flag[_MUSIC_DATA.now_select_Music] == 0 &&
            _MUSIC_DATA.hard_clear_flag[_MUSIC_DATA.now_select_Music] == 0 &&
            _MUSIC_DATA.expert_clear_flag[_MUSIC_DATA.now_select_Music] == 0)
        {
            jsonObj["Clear_stage"][0]["value"] = "" + (1 + int.Parse((string)jsonObj["Clear_stage"][0]["value"]));
        }

        Save_Json.FileWrite("Achievement", JsonMapper.ToJson(jsonObj));

        // Each life point raises max_stamina by one and refills stamina to it: stamina 3 and max
        // 10 with a life of 2 end as 12 and 12.
        for (int i = 0; i < _ResultController.responce_life; i++)
        {
            _User_DATA.max_stamina++;

            if (_User_DATA.stamina < _User_DATA.max_stamina)
            {
                _User_DATA.stamina = _User_DATA.max_stamina;
            }
        }

        // Both values are written into the stamina file as strings.
        Dictionary<string, string> stamina_data = new Dictionary<string, string>
        {
            { "stamina" , "" + _User_DATA.stamina },
            { "exp", "" + _ResultController.responce_experinece }
        };

        string stamina = JsonMapper.ToJson(stamina_data);
        Save_Json.FileWrite("stamina", stamina);

        // Normal mode marks the standard clear flags, and every other mode marks the plain ones.
        if (_MUSIC_DATA.now_selet_Mode == "Normal")
        {
            switch (_MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    _MUSIC_DATA.standard_normal_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
                case "HARD":
                    _MUSIC_DATA.standard_hard_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
                case "EXPERT":
                    _MUSIC_DATA.standard_expert_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
            }
        }
        else
        {
            switch (_MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    _MUSIC_DATA.normal_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
                case "HARD":
                    _MUSIC_DATA.hard_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
                case "EXPERT":
                    _MUSIC_DATA.expert_clear_flag[_MUSIC_DATA.now_select_Music] = 1;
                    break;
            }
        }

        // If any step here throws, the catch still reads otogami_piece for modes other than
        // Normal, and a failure in that catch is not caught.
        try
        {
            _Otogami_Score_DATA.sort_otogami_id.Add((string)jsondata["recipe_info"]["recipe_id"]);
            _Otogami_Score_DATA.monster_number.AddIfNotExists((string)jsondata["recipe_info"]["recipe_id"], int.Parse((string)jsondata["recipe_info"]["monster_number"]));
            _Otogami_Score_DATA.recipe_name.AddIfNotExists((string)jsondata["recipe_info"]["recipe_id"], _Otogami_DATA.Enemy_Otogami_Name);
            _Otogami_Score_DATA.rank.AddIfNotExists((string)jsondata["recipe_info"]["recipe_id"], int.Parse((string)jsondata["recipe_info"]["rank"]));
            _Otogami_Score_DATA.cost.AddIfNotExists((string)jsondata["recipe_info"]["recipe_id"], int.Parse((string)jsondata["recipe_info"]["cost"]));

            _ResultController.recipe_image_path = _PATH_DATA.Tex_Otogami_recipe + (string)jsondata["recipe_info"]["monster_number"];
            _ResultController.responce_fragment = int.Parse((string)jsondata["reward"]["otogami_piece"]);

            try
            {
                // The indexer set is tried first; if it throws, the number is added with
                // AddIfNotExists instead.
                _Otogami_DATA.encount[(string)jsondata["recipe_info"]["monster_number"]] = 1;
            }
            catch
            {
                _Otogami_DATA.encount.AddIfNotExists((string)jsondata["recipe_info"]["monster_number"], 1);
            }
        }
        catch
        {
            if(_MUSIC_DATA.now_selet_Mode != "Normal")
            {
                _ResultController.responce_fragment = int.Parse((string)jsondata["reward"]["otogami_piece"]);
            }
        }

        // Partner values are assigned one by one, so a failure partway through keeps the earlier
        // ones. Only a complete read leads to Update_orgOtogami.post_make.
        try
        {
            _ResultController.responce_Otogami_get_experinece = int.Parse((string)jsondata["partner_info"]["get_experience"]);
            _ResultController.responce_Otogami_experinece = int.Parse((string)jsondata["partner_info"]["experience"]);
            _ResultController.responce_Otogami_experinece_next = int.Parse((string)jsondata["partner_info"]["next_experience"]);
            _ResultController.responce_Otogami_level = int.Parse((string)jsondata["partner_info"]["level"]);
            _ResultController.responce_Otogami_level_delta = int.Parse((string)jsondata["partner_info"]["level_delta"]);

            _Update_orgOtogami.post_make();
        }
        catch { }

        // new_enemy replaces the selected music's high scores, missions and enemy data for all
        // three difficulties, overwriting the high score set above. A failure partway through
        // keeps the fields set before it.
        try
        {
            _MUSIC_DATA.Normal_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["normal"]["score"]);
            _Otogami_DATA.mission_grope_N[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["normal"]["mission_group"]);
            _Otogami_DATA.mission_value_N[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["normal"]["mission_value"]);

            _MUSIC_DATA.Hard_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["hard"]["score"]);
            _Otogami_DATA.mission_grope_H[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["hard"]["mission_group"]);
            _Otogami_DATA.mission_value_H[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["hard"]["mission_value"]);

            _MUSIC_DATA.Expert_Hight_Score[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["expert"]["score"]);
            _Otogami_DATA.mission_grope_E[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["expert"]["mission_group"]);
            _Otogami_DATA.mission_value_E[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["expert"]["mission_value"]);


            _Otogami_DATA.monster_number[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["monster_number"]);
            _Otogami_DATA.monster_name_dic[_MUSIC_DATA.now_select_Music] = (string)jsondata["new_enemy"]["enemy_info"]["monster_name"];
            _Otogami_DATA.monster_rarity[_MUSIC_DATA.now_select_Music] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["monster_rarity"]);

            try
            {
                _Otogami_DATA.encount[(string)jsondata["new_enemy"]["enemy_info"]["monster_number"]] = int.Parse((string)jsondata["new_enemy"]["enemy_info"]["encount"]);
            }
            catch
            {
                _Otogami_DATA.encount.AddIfNotExists((string)jsondata["new_enemy"]["enemy_info"]["monster_number"], int.Parse((string)jsondata["new_enemy"]["enemy_info"]["encount"]));
            }

            // The icon and image paths both join Tex_Otogami_Icon with the monster number.
            _Otogami_DATA.monster_icon_PATH[_MUSIC_DATA.now_select_Music] = System.IO.Path.Combine(_PATH_DATA.Tex_Otogami_Icon, (string)jsondata["new_enemy"]["enemy_info"]["monster_number"]);
            _Otogami_DATA.monster_image_PATH[_MUSIC_DATA.now_select_Music] = System.IO.Path.Combine(_PATH_DATA.Tex_Otogami_Icon, (string)jsondata["new_enemy"]["enemy_info"]["monster_number"]);
        }
        catch
        { }
    }
}
