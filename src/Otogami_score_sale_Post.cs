/*
 * Returns the selected recipe to the server unless it is protected. On a reply that parses, it
 * adds the reply's money to User_DATA, removes the recipe from the sorted list, rebuilds the nodes
 * from that list, switches the view and closes the confirmation popup.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Otogami_score_sale_Post : MonoBehaviour
{
    public SelectPost _SelectPost;

    public Otogami_Score_DATA _Otogami_Score_DATA;

    public User_DATA _User_DATA;

    public Make_Node_Score _Make_Node_Score;

    public GameObject nowLoading;

    public Postrequests post;

    public Otogami_score_Swich_view _swich_view;

    public Popups _confirem_view;

    public void post_make()
    {
        // A protect value of "2" blocks the request; for such a recipe post_make does nothing, not
        // even open a popup.
        if ("2" != this._Otogami_Score_DATA.protect[this._Otogami_Score_DATA.now_select_score_id])
        {
            this._SelectPost.last_post = 19;
            WWWForm form = new WWWForm();
            string url = "https://game-server.example/myrecipe/mylist/release";
            form.AddField("recipe_id", this._Otogami_Score_DATA.now_select_score_id);
            byte[] rawData = form.data;
            base.StartCoroutine(this.StartPost(rawData, url));
        }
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
            // An unparsable reply ends the coroutine without changing money or the list, and
            // nowLoading stays active.
            yield break;
        }
        this.set_parametor(jsondata);
        this.nowLoading.SetActive(false);
    }

    private void set_parametor(JsonData jsondata)
    {
        // The reply's money field is a string that is parsed and added; for example, 1200 plus
        // "300" gives 1500.
        this._User_DATA.money += int.Parse((string)jsondata["money"]);
        // Only the sort list loses the id; the dictionaries keep it, which is why sorting later
        // filters against this list.
        this._Otogami_Score_DATA.sort_otogami_id.Remove(this._Otogami_Score_DATA.now_select_score_id);
        this._Make_Node_Score.make_node(this._Otogami_Score_DATA.sort_otogami_id);
        this._swich_view.Onclick();
        this._confirem_view.Close();
    }
}
