/*
 * Requests the leaderboard for the selected stage, song and difficulty, waits for the response,
 * loads its entries into RankingNode's collections and then has RankingNode build the rows. The
 * stage id is read from the stage list that World_PostReqest fills, at the index of the world
 * FixedScrollRect currently shows.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Ranking_PostReqest : MonoBehaviour {

    public World_Config _Config;
    public FixedScrollRect _FixedScrollRect;
    public RankingNode _RankingNode;
    public Postrequests post;
    public GameObject nowLoading;
    public SelectPost _SelectPost;

    void Start () 
    {
        // The fixed user_id and common_key player prefs are written only when running inside the
        // editor.
        if (Application.isEditor)
        {
            PlayerPrefs.SetString("user_id", "2");
            PlayerPrefs.SetString("common_key", "abcdefghijklmnop");
        }
    }

    public void post_make()
    {
        _SelectPost.last_post = 4;
        WWWForm myform = new WWWForm();
        string url = "https://game-server.example//music/select/lanking";
        
        myform.AddField("stage_id", _Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world]);
        myform.AddField("music_id", _Config._MUSIC_DATA.now_select_Music);
        // Difficulty is sent as 0, 1 or 2 for NORMAL, HARD and EXPERT; any other value sends no
        // difficulty field at all.
        switch (_Config._MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                myform.AddField("difficulty", 0);
                break;
            case "HARD":
                myform.AddField("difficulty", 1);
                break;
            case "EXPERT":
                myform.AddField("difficulty", 2);
                break;

        }

        byte[] rawData = myform.data;
        StartCoroutine(StartPost(rawData, url));



    }


    IEnumerator StartPost(byte[] rawData, string url)
    {

        nowLoading.SetActive(true);
        // The request runs as a nested coroutine. After it ends, its Current holds the last value
        // it yielded, which is then read as the response text.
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
            // If the text is not valid JSON, the coroutine stops here and none of the steps below
            // run.
            yield break;
        }

        set_parametor(jsondata);
        nowLoading.SetActive(false);
        _RankingNode.make_nodes();
    }

    void set_parametor(JsonData jsondata)
    {

        // New collections replace the old ones, so each response fully defines the next set of
        // rows.
        _RankingNode.Ranking_ID = new System.Collections.Generic.List<string>();
        _RankingNode.user_name = new System.Collections.Generic.Dictionary<string, string>();
        _RankingNode.score = new System.Collections.Generic.Dictionary<string, string>();
        _RankingNode.lank = new System.Collections.Generic.Dictionary<string, string>();
        _RankingNode.otogami_number = new System.Collections.Generic.Dictionary<string, string>();
        _RankingNode.otogami_rarity = new System.Collections.Generic.Dictionary<string, string>();

        for (int i = 0; i < jsondata["lanking"].Count; i++)
        {
            // Entries keep the server's order. A user_id repeated within one response makes
            // Dictionary.Add throw ArgumentException, which ends the fill at that entry.
            _RankingNode.Ranking_ID.Add((string)jsondata["lanking"][i]["user_id"]);
            _RankingNode.user_name.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["user_name"]);
            _RankingNode.score.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["score"]);
            _RankingNode.lank.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["rank"]);
            _RankingNode.otogami_number.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["partner_otogami_number"]);
            _RankingNode.otogami_rarity.Add((string)jsondata["lanking"][i]["user_id"], (string)jsondata["lanking"][i]["rarity"]);
        }
    }
}
