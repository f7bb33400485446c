/*
 * Fetches the current details of the player's own Otogami from the server and copies them into a
 * per-user local save. post_make builds the form with My_Otogami_ID, and StartPost sends it
 * through Postrequests and parses the reply. set_parametor loads the file named "Otogami_Org_"
 * plus user_id, replaces seven fields under detail_list for that id, and writes the whole file
 * back.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Update_orgOtogami : MonoBehaviour
{
    public SelectPost _SelectPost;
    public Otogami_DATA _Otogami_DATA;
    public User_DATA _User_DATA;

    public GameObject nowLoading;

    public Postrequests post;

    public void post_make()
    {
        _SelectPost.last_post = 28;

        WWWForm form = new WWWForm();
        string url = "https://game-api.example/myotogami/detail/index";

        form.AddField("monster_id", _Otogami_DATA.My_Otogami_ID);

        var rawData = form.data;

        StartCoroutine(StartPost(rawData, url));
    }

    private IEnumerator StartPost(byte[] rawData, string url)
    {
        nowLoading.SetActive(true);

        var Post_Corutine = post.Post(rawData, url);
        // Waits for Post to finish, then reads its last yielded value as the reply text.
        yield return StartCoroutine(Post_Corutine);

        JsonData jsondata;
        try
        {
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        {
            // An unreadable reply ends the coroutine here, leaving nowLoading active and the save
            // file untouched.
            yield break;
        }

        set_parametor(jsondata);

        nowLoading.SetActive(false);
    }

    private void set_parametor(JsonData json_data)
    {
        string json = Save_Json.FileLoad("Otogami_Org_"+_User_DATA.user_id);

        JsonData jsonObj = JsonMapper.ToObject(json);

        // Values are stored as the reply's strings, and other entries and fields in the file are
        // kept as loaded.
        jsonObj["detail_list"][_Otogami_DATA.My_Otogami_ID]["curLv"] = (string)json_data["otogami_info"]["curLv"];
        jsonObj["detail_list"][_Otogami_DATA.My_Otogami_ID]["attack"] = (string)json_data["otogami_info"]["attack"];
        jsonObj["detail_list"][_Otogami_DATA.My_Otogami_ID]["defense"] = (string)json_data["otogami_info"]["defense"];
        jsonObj["detail_list"][_Otogami_DATA.My_Otogami_ID]["hp"] = (string)json_data["otogami_info"]["hp"];
        jsonObj["detail_list"][_Otogami_DATA.My_Otogami_ID]["skill_point"] = (string)json_data["otogami_info"]["skill_point"];
        jsonObj["detail_list"][_Otogami_DATA.My_Otogami_ID]["nextExp"] = (string)json_data["otogami_info"]["nextExp"];
        jsonObj["detail_list"][_Otogami_DATA.My_Otogami_ID]["curExp"] = (string)json_data["otogami_info"]["curExp"];

        Save_Json.FileWrite("Otogami_Org_" + _User_DATA.user_id, JsonMapper.ToJson(jsonObj));
    }
}
