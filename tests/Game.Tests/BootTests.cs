/*
 * Drives the game's boot flow end to end through the Host stubs: splash, title registration and
 * login, the first partner choice with its login bonus, the menu header and buttons, scene music,
 * and the gift box. Tests either build a scene directly or register a builder with
 * Host.RegisterScene and load it. They then advance simulated time with RunFrames, RunSeconds or
 * RunUntil and assert on game state. The private builders wire game components by hand, using
 * Field and F to reach non-public fields. State carries between steps through U, PlayerPrefs and
 * the Save_Json files, which later assertions read back.
 */
using System;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1-5: boot, log in / register, first partner, menu, gift box.</summary>
public class BootTests : GameTest
{
    TitleController title;
    SelectOtogami select;
    FixedScrollRect scroll;
    Menu_Start menu;
    UserSetting setting;
    OtogamiTopController top;
    Present_PostReqest box;
    /// <summary>
    /// U and Scene are expression-bodied, so they are re-evaluated on every use and each assertion
    /// sees the current User_DATA asset and the current active scene's name.
    /// </summary>
    static User_DATA U => Asset<User_DATA>();
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Looks up an instance field of any visibility on the object's runtime type, but not private
    /// fields declared on a base class. A name that is not found gives null, and F then throws on
    /// it.
    /// </summary>
    static FieldInfo Field(object o, string f) => o.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    static T F<T>(object o, string f) => (T)Field(o, f).GetValue(o);
    static void F(object o, string f, object v) => Field(o, f).SetValue(o, v);
    /// <summary>
    /// Parents with worldPositionStays false, so the child keeps its default local position,
    /// rotation and scale under the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
    GameObject NameView => F<GameObject>(title, "m_nameView");
    GameObject BonusView => F<GameObject>(title, "m_bonusView");
    /// <summary>
    /// Reads the Text that TitleScene places at Background/message under the Popups object; it
    /// throws when no Popups object exists.
    /// </summary>
    static Text RetryMessage => UnityEngine.Object.FindObjectOfType<Popups>().transform.Find("Background/message").GetComponent<Text>();

    // The Title scene as its scene file holds it: controller, name entry, the partner choice on a
    // five-page scroll, the bonus row prefab, the retry popup and a SelectPost that knows this scene's posts.
    void TitleScene()
    {
        // SelectPost is made first and handed the TitleController and SelectOtogami as each is
        // created, so it holds both.
        var retry = new GameObject("SelectPost").AddComponent<SelectPost>();
        retry._TitleController = title = Make<TitleController>();
        var bonus = Host.Prefab("BonusNode");
        Wire(bonus.AddComponent<NodeBonus>());
        F(title, "m_bonusNode", bonus);
        // The first three sprites of the rarity frame folder; the bonus-row assertion later
        // expects sprite names sprite_frame_0 and sprite_frame_1.
        F(title, "item_sprite", Resources.LoadAll<Sprite>(Asset<PATH_DATA>().Tex_Frame_Rearity).Take(3).ToArray());
        var view = F<GameObject>(title, "m_selectOtogamiView");
        // All three views start hidden; the tests then wait for the game itself to show the name
        // view and the partner choice.
        foreach (var v in new[] { view, NameView, BonusView }) v.SetActive(false);
        retry._SelectOtogami = select = Make<SelectOtogami>("SelectOtogami", view.transform);
        F(select, "flavor_list", new[] { "f0", "f1", "f2", "f3", "f4" });
        F(select, "name_list", new[] { "みかん", "うらら", "だいこん", "ろーと", "こぶみどり" });
        // Icons 5 to 9, one per page. Page 0 gives sprite 5, page 1 gives 6 and page 2 gives 7,
        // which later tests assert.
        F(select, "otogami_sprite", Enumerable.Range(5, 5).Select(i => Resources.Load<Sprite>(Asset<PATH_DATA>().Tex_Otogami_Icon + i)).ToArray());
        // Four party slots, each with an Avater and a frame Image child; after Choose(1) the test
        // expects slot 1 alone scaled to 1.2.
        select.OrgNode = Enumerable.Range(0, 4).Select(i =>
        {
            var n = Child(view, "Node" + i);
            Child(n, "Avater", typeof(Image));
            Child(n, "frame", typeof(Image));
            return n;
        }).ToArray();
        scroll = select._Otogami_view_Mask;
        var content = Child(scroll.gameObject, "Content");
        // Five horizontal pages, one for each name and flavour set above; map_jump in Choose
        // scrolls between them.
        content.AddComponent<InfiniteScroll>().direction = InfiniteScroll.DIRECTION.Horizontal;
        for (int i = 0; i < 5; i++) Child(content, "Page" + i);
        scroll.content = (RectTransform)content.transform;
        // Gives the Retry popup the Background/message Text that RetryMessage reads.
        Child(Child(F<Postrequests>(title, "m_postRequests").Retry.gameObject, "Background"), "message", typeof(Text));
        Activate();
    }

    // A new player named through the title screen, left at the partner choice.
    void Register(string name)
    {
        TitleScene();
        // Registration runs before the name view shows. The name is then sent through
        // prePostChangeName, and Register returns once SelectOtogami is active.
        RunUntil(() => NameView.activeSelf, "name entry");
        F<InputField>(title, "m_nameField").text = name;
        title.prePostChangeName();
        RunUntil(() => select.isActiveAndEnabled, "partner choice");
    }

    void Choose(int page)
    {
        // Jumps the scroll to the page, lets 1.5 s of play pass, then submits that page as the
        // partner.
        scroll.map_jump(page);
        Host.RunSeconds(1.5f);
        select.Submit();
    }

    void MenuScene()
    {
        menu = Make<Menu_Start>();
        setting = Make<UserSetting>();
        top = Make<OtogamiTopController>();
        Activate();
    }

    // The gift box beside the header: rows from a prefab with Item_name, rimit and a Get button.
    void GiftBox()
    {
        // The box is handed to the title's SelectPost, so GiftBox only works after TitleScene has
        // run.
        F<SelectPost>(title, "m_selectPost")._Present_PostReqest = box = Make<Present_PostReqest>();
        var row = Host.Prefab("PresentRow");
        Child(row, "Item_name", typeof(Text));
        Child(row, "rimit", typeof(Text));
        Child(row, "Get", typeof(Button), typeof(GetPresent));
        box._PresentNode.present_prefab = row;
        box._PresentNode.message_prefab = Host.Prefab("Message", typeof(Text));
        // The header used in gift tests is the box's own UserSetting, whose money text the claim
        // test checks.
        setting = box._PresentNode._UserSetting;
        Activate();
    }

    void ListGifts()
    {
        // Requests the list, then waits for the loading overlay to hide.
        box.post_make();
        RunUntil(() => !box.nowLoading.activeSelf, "gift list");
    }

    Transform Gifts => box._PresentNode.Content.transform;
    /// <summary>
    /// Each row's Item_name text. A row without that child, such as one made from the message
    /// prefab, is read as a Text itself; that is how an empty box or a claim message appears here.
    /// </summary>
    string[] Rows() => Enumerable.Range(0, Gifts.childCount).Select(i => (Gifts.GetChild(i).Find("Item_name") ?? Gifts.GetChild(i)).GetComponent<Text>().text).ToArray();

    void Claim(int row)
    {
        // Invokes the row's Get listeners directly, then waits for loading to end. Indexes shift
        // as claimed rows leave the list.
        Gifts.GetChild(row).Find("Get").GetComponent<Button>().onClick.Invoke();
        RunUntil(() => !box.nowLoading.activeSelf, "claim");
    }

    /// <summary>
    /// Timing traced by the asserts: the first object shows after one frame and the second appears
    /// between 2.4 s and 2.6 s. The scene changes to Title between 4.9 s and 5.1 s.
    /// </summary>
    [Fact]
    public void SplashShowsEachObjectInTurnThenTitle()
    {
        GameObject[] splash = null;
        Host.RegisterScene("Splash", () =>
        {
            var s = Make<Splash_Start>();
            s.Splash = splash = new[] { Child(s.gameObject, "Logo"), Child(s.gameObject, "Studio") };
            foreach (var o in splash) o.SetActive(false);
            Activate();
        });
        Host.RegisterScene("Title", () => { });
        Host.LoadScene("Splash");
        Host.RunFrames(1);
        Assert.Equal(new[] { true, false }, splash.Select(o => o.activeSelf));
        Host.RunSeconds(2.4f);
        Assert.False(splash[1].activeSelf);
        Host.RunSeconds(0.2f);
        Assert.True(splash[1].activeSelf);
        Host.RunSeconds(2.3f);
        Assert.Equal("Splash", Scene);
        Host.RunSeconds(0.2f);
        Assert.Equal("Title", Scene);
    }

    /// <summary>
    /// Registration stores the new id in U, PlayerPrefs and the savedata file, and starts the
    /// player at 1000 coins, 60 stones and 10 pieces. A blank name is refused without any retry
    /// message.
    /// </summary>
    [Fact]
    public void TitleRegistersNamesThenLogsTheSavedPlayerIn()
    {
        Host.RegisterScene("Menu", () => { });
        TitleScene();
        RunUntil(() => NameView.activeSelf, "name entry");
        string id = U.user_id;
        Assert.Equal(("", 1000, 60, 10), (U.user_name, U.money, U.stone, U.piece));
        Assert.Equal((id, U.user_common_key), (PlayerPrefs.GetString("user_id"), PlayerPrefs.GetString("common_key")));
        Assert.Equal(id, (string)JsonMapper.ToObject(Save_Json.FileLoad("savedata"))["user_id"]);
        title.prePostChangeName();
        Host.RunSeconds(1);
        Assert.True(NameView.activeSelf);
        Assert.Equal("", RetryMessage.text);
        F<InputField>(title, "m_nameField").text = "Taro";
        title.prePostChangeName();
        RunUntil(() => select.isActiveAndEnabled, "partner choice");
        Assert.Equal("Taro", U.user_name);
        Assert.False(NameView.activeSelf);
        Choose(0);
        RunUntil(() => Scene == "Menu", "menu");

        // Clears U and PlayerPrefs, so the second boot must log in from the savedata file alone.
        // The expected 1300 coins are the 1000 start plus the 300-coin login bonus, and icon 5 is
        // page 0's creature.
        U.user_id = U.user_name = U.user_common_key = U.Menu_back_otogami_image = "";
        U.money = 0;
        PlayerPrefs.DeleteAll();
        Host.RegisterScene("Title", TitleScene);
        Host.LoadScene("Title");
        RunUntil(() => Scene == "Menu", "menu after login");
        Assert.Equal((id, "Taro", 1300, "Texture/image/otogami/icon/5"), (U.user_id, U.user_name, U.money, U.Menu_back_otogami_image));
        Assert.Equal(id, PlayerPrefs.GetString("user_id"));
    }

    /// <summary>
    /// An unknown id and a wrong common key must both show the same message, keep the name view
    /// hidden and leave the save file as written. Restoring the good save and calling retry then
    /// logs in.
    /// </summary>
    [Fact]
    public void LoginWithAMissingOrRefusedAccountShowsTheServersMessageAndRetries()
    {
        Host.RegisterScene("Title", TitleScene);
        Host.LoadScene("Title");
        RunUntil(() => NameView.activeSelf, "registered");
        string save = Save_Json.FileLoad("savedata");
        foreach (var bad in new[] { "{\"user_id\":\"0\",\"common_key\":\"x\"}", save.Replace(U.user_common_key, "wrong") })
        {
            Save_Json.FileWrite("savedata", bad);
            Host.LoadScene("Title");
            RunUntil(() => RetryMessage.text != "", "retry popup");
            Assert.Equal("アカウント情報が見つかりません。", RetryMessage.text);
            Assert.False(NameView.activeSelf);
            Assert.Equal(bad, Save_Json.FileLoad("savedata"));
        }
        Save_Json.FileWrite("savedata", save);
        F<SelectPost>(title, "m_selectPost").retry();
        RunUntil(() => NameView.activeSelf, "logged in on retry");
    }

    /// <summary>
    /// Page 1 is the second creature, whose icon is 6. The bonus adds 5 stones and 300 coins, so 60
    /// and 1000 become 65 and 1300, and the saved party holds that creature alone in slot 0.
    /// </summary>
    [Fact]
    public void PartnerChoiceGetsTheCreatureAndLeadsThroughTheBonusToTheMenu()
    {
        Host.RegisterScene("Menu", () => { });
        Register("Taro");
        Choose(1);
        Assert.Equal(("f1", "うらら", "ALTO", "6"), (F<Text>(select, "flavor").text, F<Text>(select, "otogami_name").text, select.Otogami_type.text, F<Image>(select, "otogami_image").sprite.name));
        Assert.Equal(new Color(1f, 64f / 255, 129f / 255), select.Otogami_type.color);
        Assert.Equal(new[] { 1f, 1.2f, 1f, 1f }, select.OrgNode.Select(n => n.transform.localScale.x));
        RunUntil(() => BonusView.activeSelf, "login bonus");
        var rows = F<Transform>(title, "m_bonusContent").GetComponentsInChildren<NodeBonus>();
        Assert.Equal(new[] { "ログインボーナス オトダマ×5/5/sprite_frame_0", "ログインボーナス 300コイン/300/sprite_frame_1" },
            rows.Select(r => r.ItemName.text + "/" + r.ItemStock.text + "/" + r.ItemImage.sprite.name));
        Assert.Equal((65, 1300), (U.stone, U.money));
        RunUntil(() => Scene == "Menu", "menu");
        var party = JsonMapper.ToObject(Save_Json.FileLoad("Otogami_Org_" + U.user_id));
        string mon = (string)party["otogami_list"][0];
        Assert.Equal("6", (string)party["detail_list"][mon]["monster_number"]);
        // The other four party slots must be empty; a null entry counts as the empty string.
        Assert.Equal(new[] { "", "", "", "" }, Enumerable.Range(1, 4).Select(i => party["otogami_list"][i]?.ToString() ?? ""));
        Assert.Equal(int.Parse(mon), F<int>(title, "partner_id"));
        var icon = JsonMapper.ToObject(Save_Json.FileLoad("User_icon"));
        Assert.Equal(("Texture/image/otogami/icon/6", "Texture/image/otogami/thum/6", "sprite_frame_0"), ((string)icon["image"], (string)icon["icon"], (string)icon["frame"]));
    }

    /// <summary>
    /// Choosing page 2 makes icon 7 the menu partner, and halving experience shows the slider at
    /// 0.5. Each menu button must load its own scene, which is registered just before the press.
    /// </summary>
    [Fact]
    public void MenuShowsPartnerAndHeaderAndItsButtonsChangeScenes()
    {
        Host.RegisterScene("Menu", MenuScene);
        Register("Taro");
        Choose(2);
        RunUntil(() => Scene == "Menu", "menu");
        Host.RunFrames(1);
        Assert.Equal("Texture/image/otogami/icon/7", U.Menu_back_otogami_image);
        Assert.Equal("7", menu.Otogami.sprite.name);
        Assert.Equal(("Taro", "1", "7", "sprite_frame_0"), (setting.UserName.text, setting.Rank.text, setting.User_Icon.sprite.name, setting.User_Icon_Frame.sprite.name));
        Assert.Equal(("0/" + U.max_experience, 0f, "65", "1300", "10"), (setting.exp_text.text, setting.exp_slider.value, setting.stone.text, setting.money.text, setting.piace.text));
        U.stone = 64;
        U.experience = U.max_experience / 2;
        setting.change();
        Assert.Equal(("64", 0.5f), (setting.stone.text, setting.exp_slider.value));
        foreach (var (go, scene) in new (Action, string)[] { (() => top.GoToRecipe(), "MyOtogami_Score"), (() => top.GoToOrganization(), "Organization"), (() => top.GoToMyOtogami(), "MyOtogami"), (() => top.GoToAlbum(), "Album") })
        {
            Host.RegisterScene(scene, MenuScene);
            go();
            RunUntil(() => Scene == scene, scene);
        }
    }

    /// <summary>
    /// The one AudioSource, made only by the Title builder, is checked after every later load.
    /// Title and Menu expect the Loop clip, and Story, World and Main the Inst clip, with World and
    /// Main left paused.
    /// </summary>
    [Fact]
    public void GameBgmPlaysEachScenesMusicAndPausesOnWorldAndMain()
    {
        AudioSource audio = null;
        Host.RegisterScene("Title", () =>
        {
            audio = Make<GameBGM>().gameObject.AddComponent<AudioSource>();
            audio.clip = Resources.Load<AudioClip>("GameBGM/Otogami_Game_BGM_Loop");
            audio.loop = true;
            audio.volume = 0.3f;
            audio.Play();
            Activate();
        });
        foreach (var (scene, clip, playing) in new[] { ("Title", "Loop", true), ("Story", "Inst", true), ("World", "Inst", false), ("Story", "Inst", true), ("Main", "Inst", false), ("Menu", "Loop", true) })
        {
            Host.LoadScene(scene);
            Host.RunSeconds(3);
            Assert.Equal((scene, "Otogami_Game_BGM_" + clip, playing), (scene, audio.clip.name, audio.isPlaying));
        }
        // The volume is compared to one decimal place.
        Assert.Equal(0.3f, audio.volume, 1);
    }

    /// <summary>
    /// Claiming row 1, the 500-coin gift, takes money from 1000 to 1500 in both U and the header
    /// text and removes that row.
    /// </summary>
    [Fact]
    public void GiftBoxListsPresentsAndClaimsOne()
    {
        TitleScene();
        RunUntil(() => NameView.activeSelf, "registered");
        GiftBox();
        ListGifts();
        Assert.Equal(new[] { "オトダマ 10個", "コイン 500コイン", "楽譜のかけら 5個" }, Rows());
        Assert.Equal("2099-12-31 23:59", Gifts.GetChild(0).Find("rimit").GetComponent<Text>().text);
        Claim(1);
        Assert.Equal((1500, "1500"), (U.money, setting.money.text));
        Assert.Equal(new[] { "オトダマ 10個", "楽譜のかけら 5個" }, Rows());
    }

    /// <summary>
    /// After the serial code adds two gifts, row 0 is claimed five times. The 10 stones give 70,
    /// the 500 coins 1500, the 5 pieces 15 and the 1000 coins 2500. The experience gift changes
    /// none of these and leaves a message row, and listing again shows the empty-box message.
    /// </summary>
    [Fact]
    public void GiftTypesAddToTheirTotalsAndAnEmptyBoxShowsTheServersMessage()
    {
        TitleScene();
        RunUntil(() => NameView.activeSelf, "registered");
        GiftBox();
        var serial = Make<serial_code_Post>();
        Activate();
        serial._serial_code.text = "MUSICFES";
        serial.post_make();
        RunUntil(() => serial.serial_code_message.text != "", "serial code");
        ListGifts();
        Assert.Equal(new[] { "オトダマ 10個", "コイン 500コイン", "楽譜のかけら 5個", "コイン 1000コイン", "経験値 150EXP" }, Rows());
        var totals = Enumerable.Range(0, 5).Select(i => { Claim(0); return (U.stone, U.money, U.piece); }).ToArray();
        Assert.Equal(new[] { (70, 1000, 10), (70, 1500, 10), (70, 1500, 15), (70, 2500, 15), (70, 2500, 15) }, totals);
        Assert.Equal(new[] { "経験値を受け取りました。" }, Rows());
        ListGifts();
        Assert.Equal(new[] { "プレゼントはありません" }, Rows());
    }
}
