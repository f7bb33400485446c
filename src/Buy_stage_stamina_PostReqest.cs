/*
 * Spends the stone currency on two things: unlocking a stage for 50 stones or refilling stamina
 * for 1. massage_button_onoff sets the popup message and chooses which of the buy, store and yes
 * buttons is shown. The two *_post_make methods check the local balance and post a form through
 * Postrequests. set_parametor then applies the server reply to User_DATA, MUSIC_DATA, the header
 * and StaminaController.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Buy_stage_stamina_PostReqest : MonoBehaviour
{

    public World_Config _Config;
    public User_DATA _User_DATA;
    public GameObject nowLoading;
    public  Postrequests post;

    public FixedScrollRect _FixedScrollRect;
    public Popups _Popup;
    public Unzip_Files _Unzip_Files;
    public Download_PostReqest _Download_PostReqest;
    public StaminaController _StaminaController;
    public Text buy_massage;
    public UserSetting _UserSetting;
    public SelectPost _SelectPost;
    /// <summary>
    /// Stage ID cached by message type 1 and sent by Buy_post_make, so the confirm message must be
    /// shown before buying.
    /// </summary>
    string crrent_stage;

    public GameObject buy_button;
    public GameObject store_button;
    public GameObject yes_button;
    /// <summary>
    /// The type picks both the text and the buttons. The texts are: 1 confirm unlock, 2 confirm
    /// refill, 3 unlocked, 4 no stones, 5 refilled, 6 already full, 7 out of stamina. Buy shows
    /// only for 1, yes for 2 and 7, store for 4, and none otherwise. Values outside 1 to 7 change
    /// nothing.
    /// </summary>
    public void massage_button_onoff(int type)
    {

    
      

        switch (type) {
            case 1:
                buy_massage.text = "オトダマを50個消費して\n"+ _Config._MUSIC_DATA.stage_name[_Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world]] + "を解放しますか？";
                crrent_stage = _Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world];
                break;
            case 2:
                buy_massage.text = "オトダマを1個消費してスタミナを全回復させますか？";
                break;
            case 3:
                buy_massage.text = _Config._MUSIC_DATA.stage_name[_Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world]] + "を解放しました。";
                break;
            case 4:
                buy_massage.text = "オトダマがありませんストアへ移動しますか？";
                break;
            case 5:
                buy_massage.text = "スタミナを全回復しました。";
                break;
            case 6:
                buy_massage.text = "これ以上スタミナを回復することはできません。";
                break;

            case 7:
                buy_massage.text = "スタミナがありません。オトダマを1個消費してスタミナを全回復させますか？";
                break;
        }

        switch (type)
        {

            case 1:
                buy_button.SetActive(true);
                store_button.SetActive(false);
                yes_button.SetActive(false);
                break;
            case 2:
                buy_button.SetActive(false);
                store_button.SetActive(false);
                yes_button.SetActive(true);
                break;
            case 3:
                buy_button.SetActive(false);
                store_button.SetActive(false);
                yes_button.SetActive(false);
                break;
            case 4:
                buy_button.SetActive(false);
                store_button.SetActive(true);
                yes_button.SetActive(false);
                break;

            case 5:
                buy_button.SetActive(false);
                store_button.SetActive(false);
                yes_button.SetActive(false);
                break;
            case 6:
                buy_button.SetActive(false);
                store_button.SetActive(false);
                yes_button.SetActive(false);
                break;
            case 7:
                buy_button.SetActive(false);
                store_button.SetActive(false);
                yes_button.SetActive(true);
                break;

        }



    }



    public void stamina_post_make() {

        // Checks the stone balance first and then whether stamina is already full. In either case
        // it opens an info popup and sends nothing.
        if (_User_DATA.stone < 1 ) {

          
            massage_button_onoff(4);
            _Popup.OtherOpen();
            return;
        }

        if (_User_DATA.stamina >= _User_DATA.max_stamina)
        {


            massage_button_onoff(6);
            _Popup.OtherOpen();
            return;
        }

        // last_post records which request was sent: 3 here and 2 for a stage purchase.
        _SelectPost.last_post = 3;
        WWWForm form = new WWWForm();
        string burl = "https://game-server.example/user/stone/used";
        form.AddField("user_id", PlayerPrefs.GetString("user_id", "1"));
        byte[] rawData = form.data;
        StartCoroutine(StartPost(rawData, burl));

    }



    public void Buy_post_make()
    {

        // Fewer than 50 stones shows the store prompt instead of posting.
        if (_Config._User_DATA.stone < 50)
        {

            
            massage_button_onoff(4);
            _Popup.OtherOpen();
            return;
        }

        _SelectPost.last_post = 2;
        WWWForm form = new WWWForm();
        string burl= "https://game-server.example/user/purchase/stage";
        Debug.Log(crrent_stage);
        form.AddField("stage_id", crrent_stage);
        byte[] rawData = form.data;
        StartCoroutine(StartPost(rawData, burl));

    }




    private IEnumerator StartPost(byte[] rawData,string url) {

       

        nowLoading.SetActive(true);
        var returnData = post.Post(rawData,url);

        // Runs the Post enumerator as a nested coroutine. Once it ends, its Current holds the last
        // value it yielded, which is read as the JSON reply.
        var coroutine = StartCoroutine(returnData);
        yield return coroutine;

        JsonData jsondata;

        try
        {
            jsondata = JsonMapper.ToObject((string)returnData.Current);
        }
        catch
        {          

            // If the reply is not valid JSON, the coroutine ends here without applying anything.
            yield break;
        }

        set_parametor(jsondata);
        nowLoading.SetActive(false);

    }

    /// <summary>
    /// Tells the two replies apart only by their content. A non-empty message field is treated as a
    /// stamina refill. Anything else, including a missing field that throws, is treated as a stage
    /// purchase.
    /// </summary>
    void set_parametor(JsonData jsondata) {


        //message
        try {
            if ((string)jsondata["message"] != string.Empty)
            {

              
                massage_button_onoff(5);
                _Popup.OtherOpen();
                // The stone is deducted before the refresh calls, so it stays deducted even when
                // the inner catch swallows a failure in change or recoverMax.
                _User_DATA.stone--;
                try {
                   
                    _UserSetting.change();
                    _StaminaController.recoverMax();
                } catch { }
                return;
            }

        }
        catch { }


        massage_button_onoff(3);
        _Popup.OtherOpen();
        // Marks the cached stage as bought and takes 50 stones. IndexWorld reads this flag to hide
        // the lock and the buy button.
        _Config._MUSIC_DATA.Stage_purchase[crrent_stage] = 1;
        _User_DATA.stone -= 50; 
        _UserSetting.change();


    }


}
