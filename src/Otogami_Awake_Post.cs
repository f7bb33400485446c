/*
 * Spends pieces to use the selected recipe. post_make compares User_DATA.piece with the recipe's
 * cost, then posts the user and recipe ids. On a reply that parses, set_parametor drops the recipe
 * from the sorted list, rebuilds the nodes, switches the view, deducts the cost and plays the
 * awake animation. The recipe comes from Otogami_Score_DATA.now_select_score_id, so that must be
 * set before post_make runs.
 */
using LitJson;
using System.Collections;
using UnityEngine;

public class Otogami_Awake_Post : MonoBehaviour
{
    public SelectPost _SelectPost;

    public Otogami_Score_DATA _Otogami_Score_DATA;

    public User_DATA _User_DATA;

    public Make_Node_Score _Make_Node_Score;

    public Otogami_score_Swich_view _Swich_view;

    public Awake_anime _Awake_anime;

    public GameObject nowLoading;

    public Postrequests post;

    public Popups popup_less_piace;

    public void post_make()
    {
        // Equal counts pass: with piece 5 and cost 5 the request is sent and 0 is left afterwards.
        // Otherwise only the popup opens and nothing is sent.
        if (this._User_DATA.piece >= this._Otogami_Score_DATA.cost[this._Otogami_Score_DATA.now_select_score_id])
        {
            this._SelectPost.last_post = 17;
            WWWForm form = new WWWForm();
            string url = "https://game-server.example/myrecipe/mylist/used";
            form.AddField("user_id", this._User_DATA.user_id);
            form.AddField("recipe_id", this._Otogami_Score_DATA.now_select_score_id);
            byte[] rawData = form.data;
            base.StartCoroutine(this.StartPost(rawData, url));
            return;
        }
        this.popup_less_piace.OtherOpen();
    }

    private IEnumerator StartPost(byte[] rawData, string url)
    {
        this.nowLoading.SetActive(true);
        IEnumerator Post_Corutine = this.post.Post(rawData, url);
        // Waiting on the nested coroutine leaves Post_Corutine.Current holding Post's last yielded
        // value, which is read here as the response text.
        yield return base.StartCoroutine(Post_Corutine);
        JsonData jsondata;
        try
        {
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        {
            // A reply that fails to parse ends the coroutine here, so no data changes and
            // nowLoading stays active.
            yield break;
        }
        this.set_parametor(jsondata);
        this.nowLoading.SetActive(false);
    }

    private void set_parametor(JsonData jsondata)
    {
        this._Otogami_Score_DATA.sort_otogami_id.Remove(this._Otogami_Score_DATA.now_select_score_id);
        this._Make_Node_Score.make_node_score();
        this._Swich_view.Onclick_awake(true);
        // The cost is looked up in the cost dictionary, which the earlier Remove on
        // sort_otogami_id does not touch, so the lookup still finds the id.
        this._User_DATA.piece -= this._Otogami_Score_DATA.cost[this._Otogami_Score_DATA.now_select_score_id];
        this._Awake_anime.awake_anime(this._Otogami_Score_DATA.now_select_score_id);
    }
}
