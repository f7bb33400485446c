/*
 * Toggles the lock state of the selected recipe. post_make sends the flipped protect value and
 * StartPost waits for the server. After a reply that parses, set_parametor flips the local protect
 * entry the same way and swaps the lock icon. Only the values "0" and "2" are handled, and the
 * reply's contents are never read.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Otogami_sore_lock_Post : MonoBehaviour
{
    public SelectPost _SelectPost;

    public Otogami_Score_DATA _Otogami_Score_DATA;

    public GameObject nowLoading;

    public Postrequests post;

    public Image lock_Icon;

    public void post_make()
    {
        this._SelectPost.last_post = 22;
        WWWForm form = new WWWForm();
        string url = "https://game-server.example/myrecipe/mylist/protect";
        form.AddField("recipe_id", this._Otogami_Score_DATA.now_select_score_id);
        string protect;
        // Sends "2" for a "0" entry and "0" for a "2" entry; for any other non-null value the form
        // carries no protect field.
        if ((protect = this._Otogami_Score_DATA.protect[this._Otogami_Score_DATA.now_select_score_id]) != null)
        {
            if (protect == "0")
            {
                form.AddField("protect", "2");
            }
            else if (protect == "2")
            {
                form.AddField("protect", "0");
            }
        }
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
            yield break;
        }
        this.set_parametor(jsondata);
        this.nowLoading.SetActive(false);
    }

    private void set_parametor(JsonData jsondata)
    {
        // Sprites are loaded again on each reply; Array.Find gives null, clearing the icon, if no
        // sprite has the expected name.
        Sprite[] resourece_lock = Resources.LoadAll<Sprite>("Texture/image/MyOtogami/monster_detail_menu");
        string protect;
        if ((protect = this._Otogami_Score_DATA.protect[this._Otogami_Score_DATA.now_select_score_id]) != null)
        {
            if (protect == "0")
            {
                this._Otogami_Score_DATA.protect[this._Otogami_Score_DATA.now_select_score_id] = "2";
                // The newly locked state shows monster_detail_menu_0, the same sprite
                // set_Score_data uses for "2".
                this.lock_Icon.sprite = Array.Find<Sprite>(resourece_lock, (Sprite sprite) => sprite.name.Equals("monster_detail_menu_0"));
                return;
            }
            // Values other than "0" and "2" leave both the data and the icon unchanged.
            if (protect != "2")
            {
                return;
            }
            this._Otogami_Score_DATA.protect[this._Otogami_Score_DATA.now_select_score_id] = "0";
            this.lock_Icon.sprite = Array.Find<Sprite>(resourece_lock, (Sprite sprite) => sprite.name.Equals("monster_detail_menu_1"));
        }
    }
}
