using System.IO;
using System.Linq;
using System.Reflection;
using Fabric.Twitter;
using Facebook.Unity;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// Jobs 22-27: story, config, account link, serial code, store, web pages.
public class ConfigTests : GameTest
{
    /// <summary>
    /// Looks up the User_DATA asset on every access, so each read sees whatever the screens under
    /// test have just written.
    /// </summary>
    static User_DATA User => Asset<User_DATA>();

    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts signed out of both Twitter
    /// and Facebook.
    /// </summary>
    public ConfigTests() { Twitter.LogOut(); FB.LogOut(); }


    // A new player registered through TitleController; gives the Retry popup.
    static Popups Login(string name = null)
    {
        // The Retry popup is created here and returned, so a test can read the message it shows
        // when the server refuses a request.
        var retry = Popup("Retry");
        var title = Make<TitleController>();
        Activate();
        // Registration has finished once the server has handed out a non-empty user_id.
        RunUntil(() => User.user_id != "", "log-in");
        if (name != null)
        {
            ((InputField)typeof(TitleController).GetField("m_nameField", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(title)).text = name;
            title.prePostChangeName();
            RunUntil(() => User.user_name == name, "name change");
        }
        return retry;
    }
    /// <summary>
    /// Parses one save file written by Save_Json into a JsonData object, so a test can index into
    /// it by key.
    /// </summary>
    static JsonData Saved(string file) { return JsonMapper.ToObject(Save_Json.FileLoad(file)); }

    static Story_lock_onoff Chapters()
    {
        var s = Make<Story_lock_onoff>();
        // Builds 13 lock icons, buttons and avatars to match the 13 chapters; the tests index them
        // from 0.
        s.lock_icons = Enumerable.Range(0, 13).Select(i => Obj("lock" + i, s)).ToArray();
        s.act_Buttons = Enumerable.Range(0, 13).Select(i => Add<Button>("act" + i, s)).ToArray();
        s.avaters = Enumerable.Range(0, 13).Select(i => Add<Image>("avater" + i, s)).ToArray();
        // Every chapter starts out shut, with its button disabled and its avatar greyed, so any
        // chapter that shows enabled and white was opened by the component itself.
        foreach (var b in s.act_Buttons) b.enabled = false;
        foreach (var a in s.avaters) a.color = new Color(0.46f, 0.46f, 0.46f);
        return s;
    }
    static Story_create_node Acts()
    {
        var s = Make<Story_create_node>();
        s.node_act = Host.Prefab("node_act", typeof(bookdata));
        foreach (var (n, t) in new[] { ("ActName", typeof(Text)), ("Button", typeof(Button)), ("Image", typeof(Image)), ("Lock", typeof(Image)) })
            Obj(n, s.node_act.transform).AddComponent(t);
        s.node_act.transform.Find("Lock").GetComponent<Image>().enabled = false;
        s._Story_text_set.Story_background.SetActive(false);
        // Loads the scene's blank per-chapter background sheet; every one of the 14 slots cycles
        // through it with i % bg.Length, so a sheet of 5 sprites fills slot 7 with sprite 2.
        var bg = Resources.LoadAll<Sprite>("Texture/image/frame/sprite_frame_bg");   // the scene's blank background per chapter
        s._Story_text_set.Story_background_splites = Enumerable.Range(0, 14).Select(i => bg[i % bg.Length]).ToArray();
        return s;
    }
    /// <summary>
    /// Each child of the act list's parent object is one act node, returned in list order.
    /// </summary>
    static Transform[] Nodes(Story_create_node s) { return s.parent.transform.Cast<Transform>().ToArray(); }
    /// <summary>
    /// Throws a NullReferenceException when the node has no child with that name, so a missing node
    /// part fails the test outright.
    /// </summary>
    static T At<T>(Transform n, string child) where T : Component { return n.Find(child).GetComponent<T>(); }

    [Fact]
    public void Story_opens_chapters_by_rank_lists_acts_and_shows_an_acts_text()
    {
        // A newly registered player opens only chapter 0; the Achievement save file then records
        // that 1 chapter is open.
        Login();
        var chapters = Chapters();
        var acts = Acts();
        Activate();
        Host.RunFrames(2);
        Assert.False(chapters.lock_icons[0].activeSelf);
        Assert.True(chapters.act_Buttons[0].enabled);
        Assert.Equal(Color.white, chapters.avaters[0].color);
        Assert.True(chapters.lock_icons[1].activeSelf);
        Assert.False(chapters.act_Buttons[1].enabled);
        Assert.Equal(1, (int)Saved("Achievement")["Open_Story"][0]["value"]);

        // Chapter 1 lists 3 acts. The first two are open, while the third stays locked and its
        // button is disabled.
        acts.OnClick("1");
        var nodes = Nodes(acts);
        Assert.Equal(3, nodes.Length);
        Assert.Equal("第1幕  森のうたごえ", At<Text>(nodes[0], "ActName").text);
        Assert.False(At<Image>(nodes[1], "Lock").enabled);
        Assert.True(At<Image>(nodes[2], "Lock").enabled);
        Assert.False(At<Button>(nodes[2], "Button").enabled);

        At<Button>(nodes[0], "Button").onClick.Invoke();
        var text = acts._Story_text_set;
        Assert.Equal("森のうたごえ", acts.Title.text);
        Assert.True(text.Story_background.activeSelf);
        // Opening act 1 of chapter 1 shows the sprite in background slot 1.
        Assert.Equal("sprite_frame_bg_1", text.Story_background_image.sprite.name);
        Assert.StartsWith("森の奥から", text.Story_text.text);

        // chapters 3 to 13 each list an act, open at the rank that opens the chapter, with a text of its own
        int[] opens = { 11, 16, 21, 26, 31, 36, 41, 46, 51, 56, 62 };
        for (int chapter = 3; chapter <= 13; chapter++)
        {
            // Each rank in opens is the lowest rank that opens its chapter, so chapter 3 is set to
            // rank opens[0] = 11.
            User.rank = opens[chapter - 3];
            acts.OnClick(chapter.ToString());
            // One frame runs before the count, so the list holds only this chapter's nodes when
            // Single runs.
            Host.RunFrames(1);
            var act = Nodes(acts).Single();
            Assert.False(At<Image>(act, "Lock").enabled);
            At<Button>(act, "Button").onClick.Invoke();
            // This check stops the equality below from passing when both texts are empty.
            Assert.NotEqual("", text.Story_text.text);
            Assert.Equal(Resources.Load<TextAsset>("Database/Story/text/story" + chapter + "_1").text, text.Story_text.text);
        }
    }

    [Fact]
    public void Story_rank_locks_of_chapters_and_acts()
    {
        // Starts every case from a newly written Achievement file, so the Open_Story value is only
        // what the Chapters component records.
        Save_Json.FileWrite("Achievement", Achievement_load_json.MakeFile(new int[3], new int[3], 1, "0", 0));
        // Each pair of ranks sits on either side of a chapter's opening rank: rank 5 opens 1
        // chapter and rank 6 opens 2, while rank 61 opens 12 and rank 62 opens all 13.
        foreach (var (rank, open) in new[] { (5, 1), (6, 2), (61, 12), (62, 13) })
        {
            User.rank = rank;
            var c = Chapters();
            Activate();
            Host.RunFrames(1);
            Assert.Equal(open, c.lock_icons.Count(l => !l.activeSelf));
            Assert.Equal(open, c.act_Buttons.Count(b => b.enabled));
            Assert.Equal(open, (int)Saved("Achievement")["Open_Story"][0]["value"]);
        }
        var acts = Acts();
        Activate();
        Host.RunFrames(1);
        // The last act of chapter 1 is locked at rank 2 and open at rank 3.
        foreach (var (rank, locked) in new[] { (2, true), (3, false) })
        {
            User.rank = rank;
            acts.OnClick("1");
            Assert.Equal(locked, At<Image>(Nodes(acts).Last(), "Lock").enabled);
            Host.RunFrames(1);
        }
    }

    [Fact]
    public void Menus_slide_in_and_out_and_the_tab_bar_scroll_resets()
    {
        var story = Make<Story_swich_view>();
        var config = Make<Config_swich_view>();
        var acts = Make<SlideInMenu>("acts");
        var buttons = Make<SlideInMenu>("buttons");
        var reset = Make<Story_scroll_reset>();
        Activate();
        Host.RunFrames(1);
        // One click slides a menu out to x = -2208, and a second click on the same menu brings it
        // back to 0.
        story.Onclick(acts.gameObject);
        config.Onclick(buttons.gameObject);
        Host.RunSeconds(1.5f);
        Assert.Equal(-2208, acts.transform.localPosition.x);
        Assert.Equal(-2208, buttons.transform.localPosition.x);
        story.Onclick(acts.gameObject);
        Host.RunSeconds(1.5f);
        Assert.Equal(0, acts.transform.localPosition.x);

        // Moves the tab bar's content out of place, so the reset can be seen to return it to zero.
        reset.content.localPosition = new Vector3(-500, 0, 0);
        reset.Onclick();
        Assert.Equal(Vector3.zero, reset.content.localPosition);
    }

    [Fact]
    public void Config_timing_offset_is_saved_and_the_demo_plays_on_it()
    {
        var speed = Make<Config_change_speed>();
        Activate();
        Host.RunFrames(1);
        Assert.Equal("0", speed.Timing.text);
        // The shown offset goes up by 1 for each call. PlayerPrefs stores the offset plus 8, so 12
        // steps show "12" and save 20; a missing key would read as the default 8.
        for (int i = 0; i < 12; i++) speed.OnTimingChanged(1);
        Assert.Equal("12", speed.Timing.text);
        Assert.Equal(20, PlayerPrefs.GetInt("timing", 8));

        var demo = Make<Config_timing_demo>();
        demo.note = Enumerable.Range(0, 4).Select(i => Add<Note>("note" + i, demo).gameObject).ToArray();
        foreach (var n in demo.note) n.SetActive(false);
        // The demo's audio source needs a clip to play before its isPlaying can become true.
        demo.sound01.clip = Resources.Load<AudioClip>("GameBGM/Otogami_Game_BGM_Inst");
        Activate();
        float start = Time.time, shown = 0;
        // Records the time at which the first note first turns active, and returns true once the
        // sound starts playing.
        RunUntil(() => { if (shown == 0 && demo.note[0].activeSelf) shown = Time.time - start; return demo.sound01.isPlaying; }, "demo sound");
        // notes take 10.5 / 5 = 2.1 s to the line; the sound comes at 4 s + 20 frames
        Assert.InRange(shown, 4f + 40 / 60f - 2.1f, 4f + 40 / 60f - 2.1f + 0.05f);
        // The sound should start at 4 + 20/60 ≈ 4.333 s after the demo starts.
        Assert.InRange(Time.time - start, 4f + 20 / 60f, 4f + 20 / 60f + 0.05f);
        RunUntil(() => !demo.note[0].activeSelf, "note reset");
        // Once a note is put back, it is inactive again and sits at z = 3.
        Assert.Equal(3f, demo.note[0].transform.position.z);
    }

    [Fact]
    public void Config_timing_stays_within_20_frames_either_way()
    {
        var speed = Make<Config_change_speed>();
        Activate();
        Host.RunFrames(1);
        // Each step is clamped to ±20: 25 steps up stop at "20", stored as 28, and 50 steps down
        // stop at "-20", stored as −12.
        for (int i = 0; i < 25; i++) speed.OnTimingChanged(1);
        Assert.Equal("20", speed.Timing.text);
        Assert.Equal(28, PlayerPrefs.GetInt("timing", 8));
        for (int i = 0; i < 50; i++) speed.OnTimingChanged(-1);
        Assert.Equal("-20", speed.Timing.text);
        Assert.Equal(-12, PlayerPrefs.GetInt("timing", 8));
    }

    [Fact]
    public void Config_shows_each_help_text()
    {
        var explain = Make<Config_explain_set>();
        var texts = new[] { "note", "otodama", "otogami_org", "partner", "play", "score", "timing", "tune" }
            .Select(k => { explain.OnSelect(k); return explain.explain_text.text; }).ToList();
        // Counts the distinct non-empty texts, so an empty text or a text shared by two keys
        // brings the count below 8.
        Assert.Equal(8, texts.Distinct().Count(t => t != ""));
        // Index 6 in the list is the "timing" key.
        Assert.Contains("タイミング", texts[6]);
    }

    [Fact]
    public void Config_shows_the_profile_and_the_link_buttons_of_a_new_player()
    {
        Login("ハナ");
        var profile = Make<Config_Profile_set>();
        // Logout_Button starts hidden, so the checks below show the state that Config_Profile_set
        // itself sets.
        profile.Logout_Button.SetActive(false);
        var start = Make<Config_Start>();
        Activate();
        // Waits out the config screen's loading fade, which ends with the fade-out object
        // inactive.
        Host.RunSeconds(1.2f);
        Assert.Equal("ID " + User.user_code, profile.user_code.text);
        Assert.Equal("ハナ", profile.name.text);
        Assert.True(profile.Twitter_Button.activeSelf && profile.Facebook_Button.activeSelf);
        Assert.False(profile.Logout_Button.activeSelf);
        Assert.True(start.serial_code.activeSelf);
        Assert.False(start._LoadingAnimation._FadeOut.activeSelf);
    }

    [Fact]
    public void Config_hides_serial_code_for_data_0_0_0()
    {
        User.data_version = "0.0.0";
        var start = Make<Config_Start>();
        Activate();
        Host.RunFrames(2);
        Assert.False(start.serial_code.activeSelf);
    }

    [Fact]
    public void Config_log_out_clears_the_account_and_both_sign_ins()
    {
        Login();
        Twitter.LogIn(null, null);
        FB.LogInWithReadPermissions();
        string save = Path.Combine(dataDir, "Database", "savedata.json");
        Assert.True(File.Exists(save));
        User.lastlogin = "2";   // linked through Twitter
        Make<Config_LogOut>().Onclick();
        // The joined string is empty only when both user_id and the common key are empty.
        Assert.Equal("", User.user_id + User.user_common_key);
        Assert.False(File.Exists(save));
        // Logging out also ends the Twitter and Facebook sessions.
        Assert.Null(Twitter.Session);
        Assert.False(FB.IsLoggedIn);
        // the profile screen opened again offers the link buttons, not Log out
        var profile = Make<Config_Profile_set>();
        profile.Logout_Button.SetActive(false);
        Activate();
        Host.RunFrames(2);
        Assert.True(profile.Twitter_Button.activeSelf && profile.Facebook_Button.activeSelf);
        Assert.False(profile.Logout_Button.activeSelf);
    }

    [Fact]
    public void Account_links_through_Twitter_and_Facebook_a_cancel_sends_nothing()
    {
        Login();
        var tw = Make<Twitter_login>();
        var fb = Make<Facebook_login>();
        var link = tw._profile_link_Post;
        link.nowLoading.SetActive(false);
        // The link screen expects its buttons in this order: Log out, Twitter, Facebook.
        link.buttons = new[] { Obj("Logout", link), Obj("Twitter", link), Obj("Facebook", link) };
        link.buttons[0].SetActive(false);
        Activate();
        var sp = Object.FindObjectOfType<SelectPost>();
        int last = sp.last_post;
        try
        {
            // The finally block resets the static flag even if the call throws, so a later test
            // never meets a cancel it did not ask for.
            StandInFacebook.Cancel = true;
            fb.OnFacebook();
        }
        finally { StandInFacebook.Cancel = false; }
        Host.RunFrames(10);
        // A cancelled Facebook sign-in leaves last_post unchanged, so nothing was posted, and
        // savedata gets no "type" key.
        Assert.Equal(last, sp.last_post);
        Assert.False(Saved("savedata").ContainsKey("type"));

        tw.OnTwitter();
        RunUntil(() => link.buttons[0].activeSelf, "Twitter link");
        // Once linked through Twitter, the save file's type is "2" and both link buttons are
        // hidden; a later Facebook link changes the type to "1".
        Assert.Equal("2", (string)Saved("savedata")["type"]);
        Assert.False(link.buttons[1].activeSelf || link.buttons[2].activeSelf);
        Assert.False(link.nowLoading.activeSelf);
        fb.OnFacebook();
        RunUntil(() => (string)Saved("savedata")["type"] == "1", "Facebook link");

        // logged in again, the config screen offers Log out instead of the link buttons
        Object.FindObjectOfType<TitleController>().prePostLogin();
        // After the Facebook link, the next log-in sets lastlogin to "1".
        RunUntil(() => User.lastlogin == "1", "log-in");
        var profile = Make<Config_Profile_set>();
        profile.Logout_Button.SetActive(false);
        Activate();
        Host.RunFrames(2);
        Assert.True(profile.Logout_Button.activeSelf);
        Assert.False(profile.Twitter_Button.activeSelf || profile.Facebook_Button.activeSelf);
    }

    [Fact]
    public void Serial_code_shows_the_servers_message_empty_sends_nothing_refusals_show_in_Retry()
    {
        var retry = Login();
        var s = Make<serial_code_Post>();
        s._serial_code_confirme = Popup("confirm");
        s.nowLoading.SetActive(false);
        Activate();
        var sp = Object.FindObjectOfType<SelectPost>();
        int last = sp.last_post;
        // With an empty code, post_make sends nothing and leaves the loading indicator hidden.
        s.post_make();
        Host.RunFrames(10);
        Assert.Equal(last, sp.last_post);
        Assert.False(s.nowLoading.activeSelf);

        s._serial_code.text = "WELCOME2016";
        s.post_make();
        // A non-empty code is posted at once, and SelectPost records post number 26.
        Assert.Equal(26, sp.last_post);
        RunUntil(() => s.serial_code_message.text != "", "serial reply");
        Assert.Equal("オトダマ×20をプレゼントボックスに送りました。", s.serial_code_message.text);
        Host.RunSeconds(0.2f);
        // After 0.2 s the confirm popup has grown to full scale.
        Assert.Equal(Vector3.one, s._serial_code_confirme.transform.localScale);
        Assert.False(s.nowLoading.activeSelf);

        // The same code a second time is refused, and the refusal shows in the Retry popup.
        s.post_make();
        RunUntil(() => Message(retry) == "このシリアルコードは入力済みです。", "second use refused");
        s._serial_code.text = "NO-SUCH-CODE";
        s.post_make();
        RunUntil(() => Message(retry) == "シリアルコードが正しくありません。", "unknown code refused");
        Host.RunSeconds(0.2f);
        Assert.Equal(Vector3.one, retry.transform.localScale);
    }

    [Fact]
    public void Store_buy_unpaid_credits_nothing_paid_credits_once_the_receipt_is_verified()
    {
        var retry = Login();
        var store = Object.FindObjectOfType<StoreController>();
        store.infoView.SetActive(false);
        var buy = Make<IAPButton>("otodama_10");
        buy.productId = "otodama_10";
        var button = buy.gameObject.AddComponent<Button>();
        // The button only records the amount of 10, while the IAPButton carries out the purchase
        // and reports success or failure to the store.
        button.onClick.AddListener(() => store.setNum(10));
        buy.onPurchaseComplete.AddListener(store.PurchaseSuccesss);
        buy.onPurchaseFailed.AddListener(store.PurchaseFailed);
        Activate();
        Host.RunFrames(1);
        var sp = Object.FindObjectOfType<SelectPost>();
        int stone = User.stone, last = sp.last_post;

        button.onClick.Invoke();
        Host.RunFrames(10);
        // An unpaid purchase credits no stone and posts nothing.
        Assert.Equal((stone, last), (User.stone, sp.last_post));

        try
        {
            StandInStore.Paid = true;
            button.onClick.Invoke();
        }
        finally { StandInStore.Paid = false; }
        RunUntil(() => store.infoView.activeSelf, "purchase message");
        Assert.Equal("オトダマを購入しました", store.info.text);
        // The paid purchase is credited only after the receipt has been verified, adding exactly
        // 10 stones.
        Assert.Equal(stone + 10, User.stone);

        // the same receipt again is refused: nothing credited
        store.infoView.SetActive(false);
        // retry sends the last post again with the same receipt, which the server refuses.
        sp.retry();
        RunUntil(() => Message(retry) == "このレシートは処理済みです。", "refusal");
        Assert.Equal(stone + 10, User.stone);
        Assert.False(store.infoView.activeSelf);

        // the server agrees at the next log-in
        User.stone = -1;
        Object.FindObjectOfType<TitleController>().prePostLogin();
        RunUntil(() => User.stone != -1, "log-in");
        Assert.Equal(stone + 10, User.stone);
    }

    [Fact]
    public void Web_pages_open_in_the_web_view_and_addresses_open_outside()
    {
        Make<NewsWebview>();
        var web = Make<WebDisplay>();
        web.Button.SetActive(false);
        Activate();
        Host.RunFrames(1);
        var view = Object.FindObjectOfType<WebViewObject>();
        // The news page opens at once in a visible web view with zero margins.
        Assert.Equal(("http://news.example/", true, (0, 0, 0, 0)), (view.Url, view.Visible, view.Margins));

        web.tos_swich();
        // tos_swich opens a second web view on the terms page, with margins and a close button.
        view = Object.FindObjectsOfType<WebViewObject>().Single(v => v.Url == "https://terms.example/term.php");
        Assert.True(web.Button.activeSelf && view.Visible);
        Assert.Equal((220, 207, 220, 85), view.Margins);
        web.closeWebView();
        Assert.False(view.Visible);

        Make<OpenURL>().Link("https://help.example/");
        Make<OpenAppGoogleStore>().Onclick();
        // Filtering out the store link leaves just the address passed to Link, and exactly 2 URLs
        // were opened in all.
        Assert.Equal("https://help.example/", Application.openedURLs.Single(u => !u.StartsWith("market://details?id=")));
        Assert.Equal(2, Application.openedURLs.Count);
    }
}
