/*
 * Lets the player pick one character from a snapping scroll view and registers that pick with the
 * server. Update polls the view's current index every frame, and when the index changes,
 * ChangeData refreshes the text, sprite, type label and highlight. Submit starts a chain of posts.
 * The character number returns a monster_id, and that id returns detail data, which is saved to a
 * per-user file. A partner post follows, and a reply that parses starts the login bonus check.
 * Each step sets a code in m_selectPost.last_post before posting, and a reply that fails to parse
 * ends the chain there.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class SelectOtogami : MonoBehaviour {

    [SerializeField]
    private Sprite[] otogami_sprite;
    [SerializeField]
    private string[] flavor_list;
    [SerializeField]
    private string[] name_list;
    [SerializeField]
    private Text flavor;
    [SerializeField]
    private Image otogami_image;
    [SerializeField]
    private Text otogami_name;
    [SerializeField]
    private ChangeScenes m_changeScene;
    [SerializeField]
    private Postrequests m_postRequests;
    [SerializeField]
    private GameObject m_nowloading;
    [SerializeField]
    private SelectPost m_selectPost;
    [SerializeField]
    private TitleController m_titleControlelr;

    public User_DATA _User_DATA;
    public PATH_DATA _PATH_DATA;
    public FixedScrollRect _Otogami_view_Mask;

    private string url_get = "https://game-api.example/myrecipe/tutorial/index";
    private string url_detail = "https://game-api.example/myotogami/detail/index";

    private string monster_id;
    /// <summary>
    /// Starting at -1 makes the first Update differ from any non-negative index, so the panel is
    /// filled on the first frame.
    /// </summary>
    public int org_id = -1;
    public string m_otogami_name;

    private int otogami_number;
    public GameObject[] OrgNode;
    public Text Otogami_type;

    void Update()
    {
        // ChangeData runs only on a change, so the UI is rebuilt once per new selection rather
        // than every frame.
        if (org_id != _Otogami_view_Mask.crrent_world)
        {
            ChangeData(_Otogami_view_Mask.crrent_world);
        }
    }

    private void ChangeData(int curIndex)
    {
        org_id = curIndex;
        flavor.text = flavor_list[curIndex];
        otogami_image.sprite = otogami_sprite[curIndex];
        otogami_name.text = name_list[curIndex];
        m_otogami_name = name_list[curIndex];
        // The number sent to the server is the index plus five, e.g. index 2 gives 7. It feeds the
        // request form and both icon path suffixes.
        otogami_number = curIndex + 5;
        // Index 4 clears the label and keeps its previous color. An index outside 0 to 4 changes
        // neither.
        switch (curIndex)
        {
            case 3: //ろーと
                Otogami_type.color = new Color(3.0f / 255, 144.0f / 255, 229.0f / 255);
                Otogami_type.text = "TENOR";
                break;
            case 1: //うらら
                Otogami_type.color = new Color(255.0f / 255, 64.0f / 255, 129.0f / 255);
                Otogami_type.text = "ALTO";
                break;
            case 0: //みかん
                Otogami_type.color = new Color(242.0f / 255, 147.0f / 255, 18.0f / 255);
                Otogami_type.text = "SOPRANO";
                break;
            case 2:  //だいこん
                Otogami_type.color = new Color(0.0f, 200.0f / 255, 83.0f / 255);
                Otogami_type.text = "BASS";
                break;
            case 4: //こぶみどり
                Otogami_type.text = "";
                break;
        }

        // This loop covers only nodes 0 to 3, so when org_id is 4 every node gets the unselected
        // look.
        for (int i = 0; i < 4; i++)
        {
            Image monster = OrgNode[i].transform.FindChild("Avater").GetComponent<Image>();
            Image frame = OrgNode[i].transform.FindChild("frame").GetComponent<Image>();
            if (i == org_id)
            {
                // The selected node is enlarged to 1.2 and drawn at full brightness. The others go
                // back to scale 1 and are dimmed.
                OrgNode[i].transform.localScale = new Vector3(1.2f, 1.2f, 1);
                monster.color = new Color(1, 1, 1, 1);
                frame.color = new Color(1, 1, 1, 1);
            }
            else
            {
                OrgNode[i].transform.localScale = new Vector3(1, 1, 1);
                monster.color = new Color(0.9f, 0.9f, 0.9f, 1);
                frame.color = new Color(0.8f, 0.8f, 0.8f, 1);
            }
        }

    }

    public void Submit()
    {
        prepostGetOtogami();
    }

    public void prepostGetOtogami()
    {
        // The codes 24, 25 and 31 record which step of the chain was posted last.
        m_selectPost.last_post = 24;
        // StartCoroutine returns at the request's first yield, so the icon data below is saved
        // before any reply arrives, whether or not the request succeeds.
        StartCoroutine(RequestGetOtogami());

        _User_DATA.Menu_back_otogami_image = _PATH_DATA.Tex_Otogami_Icon + otogami_number.ToString();
        _User_DATA.User_Icon_Pass = _PATH_DATA.Tex_Otogami_Thum + otogami_number.ToString();
        _User_DATA.User_Icon_Frame_name = "sprite_frame_0";
        
        // Loading the file, editing three keys and writing it back keeps any other keys in
        // User_icon.
        string json_string = Save_Json.FileLoad("User_icon");
        JsonData json = JsonMapper.ToObject(json_string);

        json["image"] = _User_DATA.Menu_back_otogami_image;
        json["icon"] = _User_DATA.User_Icon_Pass;
        json["frame"] = _User_DATA.User_Icon_Frame_name;

        Save_Json.FileWrite("User_icon", JsonMapper.ToJson(json));
    }

    public void prepostGetDetail()
    {
        m_selectPost.last_post = 25;
        StartCoroutine(RequestGetDetail());
    }

    public void prepostpartoner()
    {
        m_selectPost.last_post = 31;

        WWWForm form = new WWWForm();
        string url = "https://game-api.example/myotogami/detail/partner";

        form.AddField("monster_id", monster_id);

        byte[] rawData = form.data;

        StartCoroutine(StartPost(rawData, url));
    }

    IEnumerator StartPost(byte[] rawData, string url)
    {
        // Once the nested coroutine finishes, its Current holds the last yielded value, which is
        // read as the reply string.
        IEnumerator Post_Corutine = m_postRequests.Post(rawData, url);
        yield return StartCoroutine(Post_Corutine);
        // The parse only checks the reply. If it throws, the login bonus check is not started.
        try {
            JsonData jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        } catch {
            yield break;
        }
        StartCoroutine(m_titleControlelr.CheckLoginBonus());
    }

    private IEnumerator RequestGetDetail()
    {
        WWWForm form = new WWWForm();

        form.AddField("monster_id", monster_id);

        byte[] rawData = form.data;

        IEnumerator post_coroutine = m_postRequests.Post(rawData, url_detail);
        yield return StartCoroutine(post_coroutine);
        API_Detail_info info;
        try 
        {
            // Only the otogami_info part of the reply is kept. A parse failure ends the chain
            // before anything is saved.
            info = JsonMapper.ToObject<API_Detail>((string)post_coroutine.Current).otogami_info;
        } 
        catch 
        {
            yield break;
        }
        string filename = "Otogami_Org_" + _User_DATA.user_id;

        // A new organization object holds just this monster in slot 0, and writing it replaces
        // this user's whole file.
        JSON_Organization org_info = new JSON_Organization();
        org_info.otogami_list[0] = monster_id;
        org_info.detail_list.Add(monster_id, info);
        Save_Json.FileWrite(filename, JsonMapper.ToJson(org_info));
        // Calling this here makes the partner post run only after the detail has been saved.
        prepostpartoner();
    }

    private IEnumerator RequestGetOtogami()
    {
        // The loading overlay is shown here. Within this class, only ChangeScene hides it.
        m_nowloading.SetActive(true);
        WWWForm form = new WWWForm();

        form.AddField("monster_number", otogami_number.ToString());

        byte[] rawData = form.data;

        IEnumerator post_coroutine = m_postRequests.Post(rawData, url_get);
        yield return StartCoroutine(post_coroutine);
        try 
        {
            JsonData json = JsonMapper.ToObject((string)post_coroutine.Current);
            // The id is kept in a field because the detail post and the partner post both send it
            // later.
            monster_id = (string)json["monster_id"];
        } 
        catch
        {
            yield break;
        }
        prepostGetDetail();
    }

    private void ChangeScene()
    {
        m_nowloading.SetActive(false);
        m_changeScene.ChangeScene("Menu");
    }
}
