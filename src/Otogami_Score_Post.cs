/*
 * Loads the user's recipe list on Start. post_make posts the user id and StartPost waits for the
 * reply. set_parametor then copies each myrecipe entry into Otogami_Score_DATA, and only after
 * that are the score nodes built, the box limit applied and the loading fade run. sort_otogami_id
 * is rebuilt from scratch in reply order, while the per-recipe dictionaries are filled by
 * recipe_id and are not cleared here.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Otogami_Score_Post : MonoBehaviour
{
    public SelectPost _SelectPost;

    public Otogami_Score_DATA _Otogami_Score_DATA;

    public User_DATA _User_DATA;

    public Make_Node_Score _Make_Node_Score;

    public Score_boxlimit _Score_boxlimit;

    public LoadingAnimation _LoadingAnimation;

    public GameObject nowLoading;

    public Postrequests post;

    private void Start()
    {
        this.post_make();
    }

    public void post_make()
    {
        this._SelectPost.last_post = 16;
        WWWForm form = new WWWForm();
        string url = "https://game-server.example/myrecipe/mylist/index";
        // Reads the stored user id, falling back to "2" when PlayerPrefs has no entry.
        form.AddField("user_id", PlayerPrefs.GetString("user_id", "2"));
        byte[] rawData = form.data;
        base.StartCoroutine(this.StartPost(rawData, url));
    }

    private IEnumerator StartPost(byte[] rawData, string url)
    {
        this.nowLoading.SetActive(true);
        IEnumerator Post_Corutine = this.post.Post(rawData, url);
        Coroutine coroutine = base.StartCoroutine(Post_Corutine);
        yield return coroutine;
        JsonData jsondata;
        try
        {
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        {
            // A reply that fails to parse stops here, leaving nowLoading on and skipping node
            // building, the box limit and FadeOut.
            yield break;
        }
        this.set_parametor(jsondata);
        this.nowLoading.SetActive(false);
        // Runs after set_parametor so the nodes are built from the freshly filled sort_otogami_id.
        this._Make_Node_Score.make_node_score();
        this._Score_boxlimit.boxlimit();
        this._LoadingAnimation.FadeOut();
    }

    private void set_parametor(JsonData jsondata)
    {
        // A new list discards ids from earlier calls, so the order matches this reply alone; for
        // example, a reply with ids A then B gives [A, B].
        this._Otogami_Score_DATA.sort_otogami_id = new List<string>();
        int i = 0;
        while (i < jsondata["myrecipe"].Count)
        {
            this._Otogami_Score_DATA.sort_otogami_id.Add((string)jsondata["myrecipe"][i]["recipe_id"]);
            // monster_number, rank and cost arrive as strings and go through int.Parse, which
            // throws on non-numeric text and ends the coroutine before the nodes are built.
            this._Otogami_Score_DATA.monster_number.AddIfNotExists((string)jsondata["myrecipe"][i]["recipe_id"], int.Parse((string)jsondata["myrecipe"][i]["monster_number"]));
            this._Otogami_Score_DATA.recipe_name.AddIfNotExists((string)jsondata["myrecipe"][i]["recipe_id"], (string)jsondata["myrecipe"][i]["recipe_name"]);
            this._Otogami_Score_DATA.rank.AddIfNotExists((string)jsondata["myrecipe"][i]["recipe_id"], int.Parse((string)jsondata["myrecipe"][i]["rank"]));
            this._Otogami_Score_DATA.cost.AddIfNotExists((string)jsondata["myrecipe"][i]["recipe_id"], int.Parse((string)jsondata["myrecipe"][i]["cost"]));
            this._Otogami_Score_DATA.protect.AddIfNotExists((string)jsondata["myrecipe"][i]["recipe_id"], (string)jsondata["myrecipe"][i]["protect"]);
            this._Otogami_Score_DATA.regdate.AddIfNotExists((string)jsondata["myrecipe"][i]["recipe_id"], (string)jsondata["myrecipe"][i]["regdate"]);
            i++;
        }
    }
}
