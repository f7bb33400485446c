/*
 * Loads the song-select index (stages, songs, scores, clear flags, enemies and missions) and
 * stores it in World_Config's MUSIC_DATA and Otogami_DATA. Start asks the server only when the
 * cache is stale or empty; otherwise it reuses the stored data. Either way the path ends in
 * IndexWorld.init and the loading fade-out, which run only once the data is in place.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using LitJson;
using System;

public class World_PostReqest : MonoBehaviour {

    public World_Config _Config;
    public SelectPost _SelectPost;
    public LoadingAnimation _LoadingAnimation;
    public GameObject nowLoading;
    public Postrequests post;
    public IndexWorld _IndexWorld;
    void Start () 
    {
      
        // The int cast truncates the minutes, so 9.9 minutes counts as 9 and keeps the cache,
        // while 10.0 triggers a refetch. An empty compoer or mission_grope_H map also forces a
        // request, because only set_parametor fills them.
        if ((int)(DateTime.Now - _Config._MUSIC_DATA.lastAcsses).TotalMinutes >= 10 
            || _Config._MUSIC_DATA.compoer.Count == 0 
            || _Config._Otogami_DATA.mission_grope_H.Count == 0)
        {
            post_make();
            // The timestamp is taken as soon as the request starts, not when its response arrives.
            _Config._MUSIC_DATA.lastAcsses = DateTime.Now;
           
        }
        else
        {

            _IndexWorld.init();
            _LoadingAnimation.FadeOut();
        }

    }

    
    public void post_make()
    {
        _SelectPost.last_post = 1;
        WWWForm myform = new WWWForm();
        string url = "https://game-server.example/music/select/index";
        // The body carries only user_id; the response is then parsed below as the full list of
        // stages and their songs.
        myform.AddField("user_id", _Config._User_DATA.user_id);
    
        byte[] rawData = myform.data;
        StartCoroutine(StartPost(rawData, url));



    }


    IEnumerator StartPost(byte[] rawData, string url)
    {
        nowLoading.SetActive(true);
        // The response text is the last value the nested Post coroutine yielded, read from its
        // Current after it ends.
        var Post_Corutine = post.Post(rawData, url);
        var coroutine = StartCoroutine(Post_Corutine);
        yield return coroutine;


        JsonData jsondata;
        try
        {
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        {
            // On invalid JSON the coroutine ends here, so set_parametor, init and the fade-out are
            // all skipped.
            yield break;
        }

        // Data is stored before _IndexWorld.init runs, the same order as Start's cached branch,
        // where init works on data from an earlier load.
        set_parametor(jsondata);
        _IndexWorld.init();
        nowLoading.SetActive(false);
        _LoadingAnimation.FadeOut();
    }

    //ステージ->ミュージックを作る関数
    void set_parametor(JsonData jsondata)
    {

        // Only the stage list is rebuilt on each load, and it keeps the server's order, so its
        // positions line up with the world index the ranking request uses. Every other map is only
        // passed to AddIfNotExists and is never cleared here.
        _Config._MUSIC_DATA.Music_in_Stage_list = new System.Collections.Generic.List<string>();

        for (int i = 0; i < jsondata["stage"].Count; i++)
        {
            _Config._MUSIC_DATA.Music_in_Stage_list.Add((string)jsondata["stage"][i]["stage_id"]);
            _Config._MUSIC_DATA.Stage_purchase.AddIfNotExists((string)jsondata["stage"][i]["stage_id"], int.Parse((string)jsondata["stage"][i]["purchase"]));
            _Config._MUSIC_DATA.stage_name.AddIfNotExists((string)jsondata["stage"][i]["stage_id"], (string)jsondata["stage"][i]["stage_name"]);
            for (int j = 0; j < jsondata["stage"][i]["music"].Count; j++)
            {
                
                // Each song's three score paths, audio path and demo path all combine a PATH_DATA
                // folder with game_title, so one title names all of a song's files.
                _Config._MUSIC_DATA.Expert_Music_Score_Path.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], Path.Combine(_Config._PATH_DATA.Score_E, (string)jsondata["stage"][i]["music"][j]["game_title"]));
                _Config._MUSIC_DATA.Hard_Music_Score_Path.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], Path.Combine(_Config._PATH_DATA.Score_H, (string)jsondata["stage"][i]["music"][j]["game_title"]));
                _Config._MUSIC_DATA.Normal_Music_Score_Path.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], Path.Combine(_Config._PATH_DATA.Score_N, (string)jsondata["stage"][i]["music"][j]["game_title"]));
                _Config._MUSIC_DATA.Music_Title.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], (string)jsondata["stage"][i]["music"][j]["music_title"]);//曲名
                _Config._MUSIC_DATA.Music_Audio_Path.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], Path.Combine(_Config._PATH_DATA.Sounds, (string)jsondata["stage"][i]["music"][j]["game_title"]));
                // The demo folder is appended by concatenation before Path.Combine. For example,
                // with Sounds set to "Sound/" and the title "abc", the result is
                // "Sound/Demo/abc_short".
                _Config._MUSIC_DATA.Music_Demo_Path.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], Path.Combine(_Config._PATH_DATA.Sounds + "Demo/", (string)jsondata["stage"][i]["music"][j]["game_title"] + "_short"));//音楽のフォルダ
                // Scores and difficulties go through a (string) cast first. In LitJson that cast
                // throws InvalidCastException when the field arrives as a JSON number rather than
                // a string.
                _Config._MUSIC_DATA.Expert_Hight_Score.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse((string)jsondata["stage"][i]["music"][j]["expert"]["score"]));//ハイスコア
                _Config._MUSIC_DATA.Expert_Difficulty.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse((string)jsondata["stage"][i]["music"][j]["expert"]["difficulty"]));
                _Config._MUSIC_DATA.Hard_Hight_Score.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse((string)jsondata["stage"][i]["music"][j]["hard"]["score"]));
                _Config._MUSIC_DATA.Hard_difficulty.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse((string)jsondata["stage"][i]["music"][j]["hard"]["difficulty"]));
                _Config._MUSIC_DATA.Normal_Hight_Score.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse((string)jsondata["stage"][i]["music"][j]["normal"]["score"]));
                _Config._MUSIC_DATA.Normal_difficulty.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse((string)jsondata["stage"][i]["music"][j]["normal"]["difficulty"]));
                _Config._MUSIC_DATA.compoer.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], (string)jsondata["stage"][i]["music"][j]["composer"]);
                // Here string concatenation turns the JsonData into text through ToString, so the
                // clear flags, enemy fields and mission fields parse whether the server sends them
                // as numbers or as strings.
                _Config._MUSIC_DATA.normal_clear_flag.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["normal"]["clear"]));
                _Config._MUSIC_DATA.hard_clear_flag.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["hard"]["clear"]));
                _Config._MUSIC_DATA.expert_clear_flag.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["expert"]["clear"]));
                _Config._MUSIC_DATA.standard_normal_clear_flag.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["normal"]["clear_normal"]));
                _Config._MUSIC_DATA.standard_hard_clear_flag.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["hard"]["clear_normal"]));
                _Config._MUSIC_DATA.standard_expert_clear_flag.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["expert"]["clear_normal"]));
                _Config._Otogami_DATA.monster_number.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["enemy_info"]["monster_number"]));
                _Config._Otogami_DATA.monster_rarity.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["enemy_info"]["monster_rarity"]));
                // encount is keyed by monster_number rather than music_id, so songs that share an
                // enemy share one entry.
                _Config._Otogami_DATA.encount.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["enemy_info"]["monster_number"], int.Parse("" + jsondata["stage"][i]["music"][j]["enemy_info"]["encount"]));
                // monster_icon_PATH and monster_image_PATH are built from the same folder and the
                // same monster number.
                _Config._Otogami_DATA.monster_icon_PATH.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], Path.Combine(_Config._PATH_DATA.Tex_Otogami_Icon, (string)jsondata["stage"][i]["music"][j]["enemy_info"]["monster_number"]));
                // Rarity images combine the frame folder with the raw rarity number, whereas
                // RankingNode names frames "sprite_frame_" followed by the rarity.
                _Config._Otogami_DATA.monster_rarity_img.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], Path.Combine(_Config._PATH_DATA.Tex_Frame_Rearity, (string)jsondata["stage"][i]["music"][j]["enemy_info"]["monster_rarity"]));
                _Config._Otogami_DATA.monster_image_PATH.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], Path.Combine(_Config._PATH_DATA.Tex_Otogami_Icon, (string)jsondata["stage"][i]["music"][j]["enemy_info"]["monster_number"]));
                _Config._Otogami_DATA.monster_name_dic.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], (string)jsondata["stage"][i]["music"][j]["enemy_info"]["monster_name"]);
                // Each difficulty's mission group and mission value are stored per song in
                // separate N, H and E maps.
                _Config._Otogami_DATA.mission_grope_N.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["normal"]["mission_group"]));
                _Config._Otogami_DATA.mission_value_N.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["normal"]["mission_value"]));
                _Config._Otogami_DATA.mission_grope_H.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["hard"]["mission_group"]));
                _Config._Otogami_DATA.mission_value_H.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["hard"]["mission_value"]));
                _Config._Otogami_DATA.mission_grope_E.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["expert"]["mission_group"]));
                _Config._Otogami_DATA.mission_value_E.AddIfNotExists((string)jsondata["stage"][i]["music"][j]["music_id"], int.Parse("" + jsondata["stage"][i]["music"][j]["expert"]["mission_value"]));
            }
        }
    }
}
