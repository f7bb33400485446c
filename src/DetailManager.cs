/*
 * Runs the creature detail screen: it fetches one creature's profile from the server and fills the
 * detail canvas, and it lets the player toggle the protect lock, release the creature, set it as
 * partner or open the upgrade screen. Each public action sets m_selectPost.last_post to a
 * CLASS_SETUP value, then starts a coroutine that shows the loading view, posts a form and parses
 * the JSON reply. RequestOtogamiDetail stores otogami_id and otogami_info, which every other
 * action reads, so View must have finished first. The detail view enables release only when the
 * creature is unlocked, isn't in the saved party and isn't the player's last creature.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DetailManager : MonoBehaviour
{
    [SerializeField] private ResourceManager resource;
    [SerializeField] private MyOtogamiController m_o_Controlelr;
    [SerializeField] private Image tex_Nor_Otogami;
    [SerializeField] private Image tex_icon;
    [SerializeField] private Image tex_frame;
    [SerializeField] private Image tex_partner_icon;
    [SerializeField] private Image tex_partner_frame;
    [SerializeField] private Image tex_conf_partner_icon;
    [SerializeField] private Image tex_conf_partner_frame;
    [SerializeField] private Image tex_release_icon;
    [SerializeField] private Image tex_release_frame;

    [SerializeField] private Button b_Protect;
    [SerializeField] private Button b_Upgrade;
    [SerializeField] private Button b_Skill;
    [SerializeField] private Button b_Escape;

    [SerializeField] private Text t_Name_label;
    [SerializeField] private Text t_Name;
    [SerializeField] private Text t_Level;
    [SerializeField] private Text t_HP;
    [SerializeField] private Text t_ATK;
    [SerializeField] private Text t_DEF;
    [SerializeField] private Text t_SP;
    
    [SerializeField] private Sprite s_Lock;
    [SerializeField] private Sprite s_UnLock;

    [SerializeField] private Slider gauge_exp;

    /// <summary>
    /// Id of the creature currently drawn; compared with a new request to skip reloading sprites.
    /// </summary>
    private string otogami_id;
    /// <summary>
    /// Last profile parsed from the detail reply; its protect value is updated locally when a lock
    /// change succeeds.
    /// </summary>
    private API_Detail_info otogami_info;

    [SerializeField] Canvas detailCanvas;
    [SerializeField] Canvas menuCanvas;
    [SerializeField] UpgradeController _upgradeController;

    [SerializeField] GameObject ConfirmReleaseView;
    [SerializeField] GameObject ReleaseView;
    [SerializeField] Text t_confirm;
    [SerializeField] GameObject view_partner;
    [SerializeField] GameObject view_confirmPartner;
    [SerializeField] PATH_DATA m_path_data;
    [SerializeField] User_DATA m_user_data;

    /// <summary>
    /// Id passed to View, read when the detail request starts.
    /// </summary>
    private string m_id;

    [SerializeField] SelectPost m_selectPost;

    //オトガミプロフィール取得APIのURL
    private string url_detail = "https://game-api.example/myotogami/detail/index";

    //守護設定の変更のAPIのURL
    private string url_protect = "https://game-api.example/myotogami/detail/protect";

    //放流
    private string url_release = "https://game-api.example/myotogami/detail/release";

    void Start()
    {
        // The canvas and release views stay hidden until a detail reply has been drawn.
        detailCanvas.enabled = false;
        ConfirmReleaseView.SetActive(false);
        ReleaseView.SetActive(false);
    }

    public void View(string id)
    {
        m_id = id;

        prePostOtogamiDetail();
    }

    public void changeProtect()
    {
        prePostProtect();
    }

    public void releaseOtogami()
    {
        prePostRelease();
    }

    public void ViewUpgrade()
    {
        // Both canvases are hidden and the current profile and id go to the upgrade controller, so
        // a View must have completed first.
        detailCanvas.enabled = false;
        menuCanvas.enabled = false;
        _upgradeController.init(otogami_info, otogami_id);
    }

    IEnumerator RequestOtogamiDetail(string id)
    {
        m_o_Controlelr.nowLoading.SetActive(true);
        WWWForm form = new WWWForm();

        form.AddField("monster_id", id);
        Debug.Log(id);
        var rawData = form.data;

        var post_coroutine = m_o_Controlelr.m_postrequests.Post(rawData, url_detail);
        yield return StartCoroutine(post_coroutine);

        API_Detail result;
        try
        {
            // On a reply that doesn't parse, loading is hidden and the canvas is left as it was.
            result = JsonMapper.ToObject<API_Detail>((string)post_coroutine.Current);
        }
        catch
        {
            m_o_Controlelr.nowLoading.SetActive(false);
            yield break;
        }

        otogami_info = result.otogami_info;

        // Sprites change only for a different creature; viewing the same id again refreshes only
        // the texts, gauge and buttons.
        if (otogami_id != id)
        {
            otogami_id = id;

            // monster_number is the key into the cached thumbnails, and rank, parsed as an
            // integer, is the index into the rarity frames; the same pair fills all four icon
            // slots.
            tex_icon.sprite = resource.cache_otogami_thum[otogami_info.monster_number];
            tex_frame.sprite = resource.cache_frame_rearity[int.Parse(otogami_info.rank)];

            tex_Nor_Otogami.sprite = Resources.Load<Sprite>(m_path_data.Tex_Otogami_Icon + otogami_info.monster_number);

            tex_partner_frame.sprite = resource.cache_frame_rearity[int.Parse(otogami_info.rank)];
            tex_partner_icon.sprite  = resource.cache_otogami_thum[otogami_info.monster_number];

            tex_release_frame.sprite = resource.cache_frame_rearity[int.Parse(otogami_info.rank)];
            tex_release_icon.sprite = resource.cache_otogami_thum[otogami_info.monster_number]; 

            tex_conf_partner_frame.sprite = resource.cache_frame_rearity[int.Parse(otogami_info.rank)];
            tex_conf_partner_icon.sprite = resource.cache_otogami_thum[otogami_info.monster_number];
        }

        t_Name.text = otogami_info.monster_name;
        t_Name_label.text = otogami_info.monster_name;
        t_Level.text = otogami_info.curLv + " / " + otogami_info.maxLv;
        t_HP.text = otogami_info.hp;
        t_ATK.text = otogami_info.attack;
        t_DEF.text = otogami_info.defense;
        t_SP.text = otogami_info.skill_point;

        // The gauge shows the share of experience already gained: curExp 30 and nextExp 70 give 30
        // / 100 * 100 = 30.
        var exp = double.Parse(otogami_info.curExp) + double.Parse(otogami_info.nextExp);
        gauge_exp.value = (float)((double.Parse(otogami_info.curExp) / exp) * 100);

        Image protect_img = b_Protect.transform.GetComponent<Image>();

        // Protect "2" means locked: the lock sprite shows and release is disabled.
        if (otogami_info.protect == "2")
        {
            protect_img.sprite = s_Lock;
            b_Escape.interactable = false;
        }
        else
        {
            protect_img.sprite = s_UnLock;
            b_Escape.interactable = true;
        }
        // From here on the checks only disable release, so any one of them is enough to block it.
        if (resource.my_otogami_list.Count <= 1) { b_Escape.interactable = false; }
        //パーティ編成済みならば逃がせない
        string jsontext = Save_Json.FileLoad("Otogami_Org_" + m_user_data.user_id);
        Debug.Log(jsontext);
        // The party is read from this user's saved organization file; the first five slots are
        // checked, and the catch skips a slot that is missing or not a string.
        JsonData jsondata = JsonMapper.ToObject(jsontext);
        for (int i = 0; i < 5; ++i)
        {
            try
            {
                if (otogami_id == (string)jsondata["otogami_list"][i]) { b_Escape.interactable = false; }
            }
            catch
            { }
        }

        detailCanvas.enabled = true;
        m_o_Controlelr.nowLoading.SetActive(false);
    }

    IEnumerator RequestChangeProtect()
    {
        m_o_Controlelr.nowLoading.SetActive(true);

        WWWForm form = new WWWForm();

        form.AddField("monster_id", otogami_id);
        string p = "0";
        // p is the opposite lock state: "0" becomes "2", and any other value becomes "0".
        if (otogami_info.protect == "0")
        {
            p = "2";
        }
        form.AddField("protect", p);

        var rawData = form.data;

        var post_coroutine = m_o_Controlelr.m_postrequests.Post(rawData, url_protect);
        yield return StartCoroutine(post_coroutine);

        JsonData result;
        try
        {
            result = JsonMapper.ToObject((string)post_coroutine.Current);
        }
        catch
        {
            m_o_Controlelr.nowLoading.SetActive(false);
            yield break;
        }

        // The local state and the sprite flip only when the server answers result 0.
        if ((int)result["result"] == 0)
        {
            Image protect_img = b_Protect.transform.GetComponent<Image>();

            if (otogami_info.protect == "2")
            {
                protect_img.sprite = s_UnLock;
                otogami_info.protect = "0";
            }
            else
            {
                protect_img.sprite = s_Lock;
                otogami_info.protect = "2";
            }
        }
        //守護設定変更したら編成してあるか否か
        //オトガミを1匹もってたらパーティ編成してない
        if (resource.my_otogami_list.Count != 1)
        {
            // Unless exactly one creature is owned, release is worked out again here: locked means
            // disabled, otherwise the party check below decides; with exactly one it keeps its
            // earlier state.
            if(otogami_info.protect == "2")
            {
                b_Escape.interactable = false;
            }
            else
            {
                //パーティ編成済みならば逃がせない
                string jsontext = Save_Json.FileLoad("Otogami_Org_" + m_user_data.user_id);
                Debug.Log(jsontext);

                JsonData jsondata = JsonMapper.ToObject(jsontext);
                // The loop enables release for each slot that doesn't match and stops at the first
                // match with release disabled; for party a, b, c and id b, slot 0 enables, then
                // slot 1 disables and breaks.
                for (int i = 0; i < 5; ++i)
                {
                    try
                    {
                        if (otogami_id == (string)jsondata["otogami_list"][i])
                        {
                            b_Escape.interactable = false;
                            break;
                        }
                        b_Escape.interactable = true;
                    }
                    catch
                    { }
                }
            }
        }

        // Stores the lock state now in force on this creature's entry in the shared owned list.
        resource.my_otogami_list[otogami_id].protect = otogami_info.protect;
        m_o_Controlelr.nowLoading.SetActive(false);
    }

    IEnumerator RequestReleaseOtogami()
    {
        m_o_Controlelr.nowLoading.SetActive(true);
        WWWForm form = new WWWForm();

        form.AddField("monster_id", otogami_id);

        var rawData = form.data;

        var post_coroutine = m_o_Controlelr.m_postrequests.Post(rawData, url_release);
        yield return StartCoroutine(post_coroutine);

        JsonData result;
        try
        {
            result = JsonMapper.ToObject((string)post_coroutine.Current);
        }
        catch
        {
            m_o_Controlelr.nowLoading.SetActive(false);
            yield break;
        }

        // On result 0 the creature is removed through the controller with a one-item list, and
        // this coroutine waits for that before switching views.
        if ((int)result["result"] == 0)
        {
            var temp = new List<string>();
            temp.Add(otogami_id);
            yield return StartCoroutine(m_o_Controlelr.RemoveOtogami(temp));
            // The confirm view closes and the release view opens only once the creature is gone.
            ConfirmReleaseView.SetActive(false);
            ReleaseView.SetActive(true);
        }
        m_o_Controlelr.nowLoading.SetActive(false);
    }
    
    public void SetPartner()
    {
        
        m_o_Controlelr.nowLoading.SetActive(true);
        // Paths join PATH_DATA prefixes with monster_number, and the frame name appends rank.
        m_user_data.Menu_back_otogami_image = m_path_data.Tex_Otogami_Icon + otogami_info.monster_number;
        m_user_data.User_Icon_Pass = m_path_data.Tex_Otogami_Thum + otogami_info.monster_number;
        m_user_data.User_Icon_Frame_name = "sprite_frame_" + otogami_info.rank;
        Dictionary<string, string> icondata = new Dictionary<string, string>();
        icondata.Add("image",m_user_data.Menu_back_otogami_image);
        icondata.Add("icon", m_user_data.User_Icon_Pass);
        icondata.Add("frame",m_user_data.User_Icon_Frame_name);
        // Menu_Start reads the "image" key of this User_icon file to draw the menu picture.
        Save_Json.FileWrite("User_icon", JsonMapper.ToJson(icondata));
        // Release is turned off once this creature is set as partner.
        b_Escape.interactable = false;
        Debug.Log(m_user_data.User_Icon_Pass);
        Debug.Log(m_user_data.User_Icon_Frame_name);
        view_confirmPartner.SetActive(false);
        view_partner.SetActive(true);
        // The partner post starts here and keeps running after this method returns.
        post_make();
        m_o_Controlelr.nowLoading.SetActive(false);
        
    }

    public void post_make()
    {
        // Marks the partner request as the last post before sending monster_id.
        m_selectPost.last_post = (int)CLASS_SETUP.DETAIL_PARTNER;
        WWWForm form = new WWWForm();

        string url = "https://game-api.example/myotogami/detail/partner";
        form.AddField("monster_id", otogami_id);
        var rawData = form.data;
        StartCoroutine(StartPost(rawData, url));
    }

    IEnumerator StartPost(byte[] rawData, string url)
    {
        // Sends through the shared post routine and waits for it to finish; the reply is parsed
        // inside a try, so bad JSON is ignored.
        var Post_Corutine = m_o_Controlelr.m_postrequests.Post(rawData, url);
        yield return StartCoroutine(Post_Corutine);
        JsonData jsondata;
        try
        {
            jsondata = JsonMapper.ToObject((string)Post_Corutine.Current);
        }
        catch
        { }
    }

    public void prePostOtogamiDetail()
    {
        // Each prePost method records its CLASS_SETUP value before starting its coroutine.
        m_selectPost.last_post = (int)CLASS_SETUP.DETAIL_OTOGAMI;
        StartCoroutine(RequestOtogamiDetail(m_id));
    }

    public void prePostProtect()
    {
        m_selectPost.last_post = (int)CLASS_SETUP.DETAIL_PROTECT;
        StartCoroutine(RequestChangeProtect());
    }

    public void prePostRelease()
    {
        m_selectPost.last_post = (int)CLASS_SETUP.DETAIL_RELEASE;
        StartCoroutine(RequestReleaseOtogami());
    }
}
