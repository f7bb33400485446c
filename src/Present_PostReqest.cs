/*
 * Sends the gift box requests and feeds the replies to PresentNode. Listing and claiming both go
 * through StartPost, which shows the loading view, waits for the post, copies the reply's
 * present_list into PresentNode through set_parametor and then rebuilds the rows, so the receive
 * reply is read as a fresh present list as well.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Present_PostReqest : MonoBehaviour
{
    public PresentNode _PresentNode;
    public Postrequests post;
    public GameObject nowLoading;
    public SelectPost _SelectPost;

    public void post_make()
    {
        // Records the list request as the last post on SelectPost; get_Item leaves that value
        // unchanged.
        _SelectPost.last_post = 5;
        WWWForm form = new WWWForm();

        string url = "https://game-api.example/user/present/index";
        form.AddField("offset", 0);
        var rawData = form.data;
        StartCoroutine(StartPost(rawData,url));
    }
    
    public void get_Item(string present_id)
    {
        //プレゼントのアイテムを受け取る
        _PresentNode.reset_content();
        WWWForm form = new WWWForm();
        string url = "https://game-api.example/user/present/receive";

        form.AddField("present_id", present_id);
        var rawData = form.data;
        StartCoroutine(StartPost(rawData, url));
    }

    IEnumerator StartPost(byte[] rawData, string url)
    {
        JsonData jsondata;
        nowLoading.SetActive(true);
        var post_coroutine = post.Post(rawData, url);
        yield return StartCoroutine(post_coroutine);

        try
        {
            // If the reply doesn't parse as JSON, the coroutine stops here and the rows aren't
            // rebuilt.
            jsondata = JsonMapper.ToObject((string)post_coroutine.Current);
        }
        catch { yield break; }
        
        set_parametor(jsondata);
        yield return new WaitForSeconds(1.0f);
        _PresentNode.make_nodes();
        nowLoading.SetActive(false);
        
    }

    void set_parametor(JsonData jsondata)
    {
        //jsonをパース

        _PresentNode.Present_ID = new System.Collections.Generic.List<string>();
        // Every collection is replaced, so entries from an earlier reply never remain.
        _PresentNode.item_id    = new System.Collections.Generic.Dictionary<string, string>();
        _PresentNode.item_name  = new System.Collections.Generic.Dictionary<string, string>();
        _PresentNode.item_type  = new System.Collections.Generic.Dictionary<string, string>();
        _PresentNode.stock      = new System.Collections.Generic.Dictionary<string, string>();
        _PresentNode.expire     = new System.Collections.Generic.Dictionary<string, string>();
        try
        {
            // A reply without a readable message keeps the previous text.
            _PresentNode.message = (string)jsondata["message"];
        }
        catch { }
        // Each entry is keyed by its present_id; a repeated id makes Dictionary.Add throw and
        // stops the loop partway.
        for (int i = 0; i < jsondata["present_list"].Count; i++)
        {
            _PresentNode.Present_ID.Add((string)jsondata["present_list"][i]["present_id"]);
            _PresentNode.item_id.Add((string)jsondata["present_list"][i]["present_id"],(string)jsondata["present_list"][i]["item_id"]);
            _PresentNode.item_name.Add((string)jsondata["present_list"][i]["present_id"],(string)jsondata["present_list"][i]["item_name"]);
            _PresentNode.item_type.Add((string)jsondata["present_list"][i]["present_id"],(string)jsondata["present_list"][i]["item_type"]);
            _PresentNode.stock.Add((string)jsondata["present_list"][i]["present_id"],(string)jsondata["present_list"][i]["stock"]);
            _PresentNode.expire.Add((string)jsondata["present_list"][i]["present_id"],(string)jsondata["present_list"][i]["expire"]);
        }
    }
}
