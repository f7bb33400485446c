/*
 * Builds the World scene by hand and checks song select against it. World sets up two pages of
 * five songs each, the index icons, the difficulty row, the stage and stamina purchase post, the
 * ranking post with a row prefab, and the five-slot party view. It then waits until the loading
 * fade and the stamina loader show that the index has arrived. Enter registers a player, can
 * rename it, saves a party with creature 1 in slot 0 and calls World, so every test starts from
 * that saved state. Drag feeds pointer events straight into a FixedScrollRect and then gives the
 * snap two seconds. The last test checks the stamina catch-up on a bare StaminaController.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Song select (jobs 6 to 12) in the World scene, built as its scene file would be.</summary>
public class WorldTests : GameTest
{
    static MUSIC_DATA M => Asset<MUSIC_DATA>();
    static User_DATA U => Asset<User_DATA>();
    static Otogami_DATA O => Asset<Otogami_DATA>();
    /// <summary>
    /// World assigns every one of these fields, so calling World again replaces them with the new
    /// scene's objects.
    /// </summary>
    World_PostReqest world; World_Config cfg; FixedScrollRect scroll; IndexWorld index; setMusicTitle[] songs;
    Attach_Music attach; Buy_stage_stamina_PostReqest buy; StaminaController stamina; set_Organization_Otogami org; Play_game play;

    /// <summary>
    /// Returns the first loaded component of the type, so it fits objects that the scene holds only
    /// one of.
    /// </summary>
    static T One<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }
    static T Node<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
    /// <summary>
    /// Creates n children named name0 to name(n-1), each with a T component.
    /// </summary>
    static T[] Many<T>(Component parent, string name, int n) where T : Component { return Enumerable.Range(0, n).Select(i => Node<T>(parent, name + i)).ToArray(); }
    static string Scene => SceneManager.GetActiveScene().name;

    // A paging list: the scroll, its content with InfiniteScroll and one child per page.
    static FixedScrollRect Scroll(string name, int pages, out Transform[] page)
    {
        // The content's InfiniteScroll is set horizontal and becomes the scroll's content. Its n
        // RectTransform children are the pages that the snap steps between.
        var s = Make<FixedScrollRect>(name);
        var content = Make<InfiniteScroll>(name + "Content", s);
        content.direction = InfiniteScroll.DIRECTION.Horizontal;
        s.content = (RectTransform)content.transform;
        page = Many<RectTransform>(content, "Page", pages);
        return s;
    }

    // a player the Title scene registers (and names), with a saved party, in the World scene
    void Enter(string name = null)
    {
        new GameObject("SelectPost").AddComponent<SelectPost>();
        var title = Make<TitleController>();
        Activate();
        RunUntil(() => U.user_id != "", "login");
        // The rename goes through the title's m_nameField and prePostChangeName, and then waits
        // until the server's name reaches U.
        if (name != null)
        {
            title.transform.Find("m_nameField").GetComponent<InputField>().text = name;
            title.prePostChangeName();
            RunUntil(() => U.user_name == name, "name");
        }
        // the party file as the tutorial writes it: creature 1 in slot 0
        var party = new JSON_Organization();
        // curExp 30 against nextExp 100 is what later shows as an experience bar of 0.3.
        party.otogami_list[0] = "1";
        party.detail_list.Add("1", new API_Detail_info { monster_number = "1", monster_name = "ぴこ", monster_type = "2", rank = "0", nextExp = "100", curExp = "30",
            attack = "100", defense = "80", hp = "500", skill_point = "2", maxLv = "20", curLv = "3" });
        Save_Json.FileWrite("Otogami_Org_" + U.user_id, JsonMapper.ToJson(party));
        World();
    }

    void World()
    {
        Host.LoadScene("World");
        new GameObject("SelectPost").AddComponent<SelectPost>();
        scroll = Scroll("WorldScroll", 2, out var pages);
        // Songs 1 to 10 go onto the pages by (i - 1) / 5: songs 1 to 5 on page 0 and songs 6 to 10
        // on page 1, for example i = 6 gives 5 / 5 = 1.
        songs = Enumerable.Range(1, 10).Select(i => { var s = Make<setMusicTitle>("Music" + i, pages[(i - 1) / 5]); s.music_id = i; return s; }).ToArray();
        world = Make<World_PostReqest>();
        cfg = world._Config;
        stamina = cfg._StaminaController;
        index = world._IndexWorld;
        // One stage icon, one current-stage marker and one lock icon for each of the two pages.
        index.stage_icons = Many<Image>(index, "stage", 2);
        index.crrent_stage_icons = Many<Image>(index, "crrent", 2);
        index.lock_icons = Many<Image>(index, "lock", 2);
        attach = Make<Attach_Music>();
        attach.difficculties = Many<Text>(attach, "difficulty", 3);
        var row = Make<hover_on>("DifficultyRow");
        row.hover_icon = Many<Image>(row, "hover", 3);
        row.difficult_text = Many<Text>(row, "text", 3);
        buy = Make<Buy_stage_stamina_PostReqest>();
        Make<Ranking_PostReqest>()._RankingNode.User_Ranking_prefab = RowPrefab();
        org = Make<set_Organization_Otogami>();
        // The party view pages with its own five-slot scroll, and each slot holds the image that
        // shows its creature.
        org._Otogami_view_Mask = Scroll("PartyScroll", 5, out var slots);
        org.Otogami_image = slots.Select(s => Node<Image>(s, "image")).ToArray();
        org.Organization_Icon_Avater = Many<Image>(org, "avater", 5);
        org.Organization_Icon_frame = Many<Image>(org, "frame", 5);
        org.OrgNode = Many<RectTransform>(org, "OrgNode", 5).Select(n => { Node<Image>(n, "Avater"); Node<Image>(n, "frame"); return n.gameObject; }).ToArray();
        // Two placeholder sprites, so an empty slot shows account_plus.
        org.dummy_icon = Enumerable.Repeat(Resources.Load<Sprite>("Texture/image/account/account_plus"), 2).ToArray();
        play = Make<Play_game>();
        Make<setMode>();
        Make<set_loss_life>();
        Activate();
        Host.RunFrames(1);
        // The index is ready when the fade's Speed is back to 1 and the stamina loader has hidden
        // itself. Two more frames then let the icons and locks update.
        RunUntil(() => world._LoadingAnimation.Fade.GetFloat("Speed") == 1 && !stamina.nowLoading.activeSelf, "song index");
        Host.RunFrames(2);
    }

    static GameObject RowPrefab()
    {
        // The row gets children at Frame/ranking, Score, Name, UserIcon/Avatar and UserIcon/frame,
        // which are the paths that Job11's Col reads.
        var p = Host.Prefab("User_Ranking").transform;
        Node<Text>(Node<Image>(p, "Frame"), "ranking");
        Node<Text>(p, "Score");
        Node<Text>(p, "Name");
        var icon = Node<RectTransform>(p, "UserIcon");
        Node<Image>(icon, "Avatar");
        Node<Image>(icon, "frame");
        return p.gameObject;
    }

    // moves the finger dx (and dy) over some frames, holds it still and lets go
    static void Drag(FixedScrollRect s, float dx, int frames, float dy = 0)
    {
        var p = new Vector2(1000, 600);
        var e = new PointerEventData(null) { pressPosition = p, position = p };
        s.OnBeginDrag(e);
        // Each frame moves the pointer by dx / frames, so -300 over 6 frames is 50 per frame. The
        // same distance spread over 60 frames is a much slower drag, which is how the tests tell a
        // flick from a slow pull.
        for (int i = 1; i <= frames; i++) { e.position = new Vector2(1000 + dx * i / frames, 600 + dy * i / frames); s.OnDrag(e); Host.RunFrames(1); }
        // A last OnDrag at the same position adds no movement before the release.
        s.OnDrag(e);
        s.OnEndDrag(e);
        // Two seconds let the snap animation settle before the test reads the position.
        Host.RunSeconds(2);
    }

    [Fact]
    public void Job6_SongIndex()
    {
        Enter();
        Assert.Equal(new[] { "1", "2" }, M.Music_in_Stage_list);
        Assert.Equal(new[] { "MusicalScores/Normal/sample_song", "ぴこ", "はじまりの森", "サンプルソング", "波音ラプソディ" },
            new[] { M.Normal_Music_Score_Path["1"], O.monster_name_dic["1"], index.World_title.text, songs[0].this_title.text, songs[5].this_title.text });
        // On page 0 the buy button is hidden, the current-stage marker is on stage 1, and only
        // stage 2 shows a lock.
        Assert.Equal(new[] { false, true, true, true }, new[] { index.Stage_Buy_Button.activeSelf, index.crrent_stage_icons[0].enabled, index.lock_icons[1].enabled, !index.lock_icons[0].enabled });
        // At the start only song 1 is unlocked.
        Assert.Equal(new[] { false }.Concat(Enumerable.Repeat(true, 9)), songs.Select(s => s.lock_icon.enabled));
    }

    [Fact]
    public void Job7_StageBrowsing()
    {
        Enter();
        Drag(scroll, -300, 6);
        // A quick 300-pixel flick turns to page 1, which sits at about -2208, one page width.
        Assert.InRange(scroll.AnchoredPosition, -2209f, -2207f);
        Assert.Equal(new object[] { 1, "うたかたの海", true }, new object[] { scroll.crrent_world, index.World_title.text, index.Stage_Buy_Button.activeSelf });
        // icon_jump and map_jump move straight to a page without a drag.
        scroll.icon_jump(0);
        Host.RunSeconds(2);
        Assert.Equal(0, scroll.crrent_world);
        Assert.InRange(scroll.AnchoredPosition, -1f, 1f);
        scroll.map_jump(1);
        Host.RunSeconds(2);
        Assert.Equal(new object[] { 1, "うたかたの海" }, new object[] { scroll.crrent_world, index.World_title.text });
    }

    [Fact]
    public void Job8_SongAndDifficulty()
    {
        Enter();
        // Song 2 is still locked, so selecting it leaves the title empty.
        attach.Onselect("2");
        Assert.Equal("", cfg.Music_title.text);
        attach.Onselect("1");
        Assert.Equal(new[] { "サンプルソング", "サンプル作曲者", "2 5 8", "0", "スコア300000点以上", "3" },
            new[] { cfg.Music_title.text, cfg.Compoer.text, string.Join(" ", attach.difficculties.Select(t => t.text)), cfg.Hight_score.text, attach.mission.text, cfg.speed.text });
        Assert.NotNull(Resources.Load<TextAsset>(M.now_select_source_path));
        Host.RunSeconds(1);
        // The preview clip for song 1 is playing after a second.
        Assert.Equal("sample_song_short", cfg._AudioSource.isPlaying ? cfg._AudioSource.clip.name : "");
        attach.OndifficulteSelect("HARD");
        Assert.Equal(new[] { "MusicalScores/Hard/sample_songh", "100コンボ以上", "HARD" }, new[] { M.now_select_source_path, attach.mission.text, attach.Music_diff.text });
        // Called before and after Tune mode is chosen, because the reward text depends on the
        // mode.
        attach.enemy_set();
        Assert.Equal("経験値", attach.reward.text);
        One<setMode>().OnClick("Tune");
        attach.enemy_set();
        Assert.Equal(new[] { "Tune - クリア報酬", "ぴこの楽譜" }, new[] { attach.enemy_name.text, attach.reward.text });
        attach.OnClose();
        Assert.False(cfg._AudioSource.isPlaying);
        One<set_loss_life>().set_tune();
        Assert.Equal("- 10", One<set_loss_life>().loss.text);
        var diff = One<hover_on>();
        Assert.Equal(new[] { true, false, false }, diff.hover_icon.Select(i => i.enabled));
        diff.Onclick(1);
        Assert.Equal(new[] { false, true, false }, diff.hover_icon.Select(i => i.enabled));
        Assert.Equal(Color.white, diff.difficult_text[1].color);
        // Created after HARD was picked, this label shows the HARD ranking as soon as it starts.
        var label = Make<get_Item_view_setactive>();
        Activate();
        Host.RunFrames(1);
        Assert.Equal(new object[] { true, "HARD - RANKING" }, new object[] { label.label.activeSelf, label.ranking_title.text });
        // Five presses up from 3 stop at 5, while the note speed reads 7. Six presses down then
        // stop at 1.
        for (int i = 0; i < 5; i++) cfg._ChangeSpeed.OnUP();
        Assert.Equal(new[] { "5", "7" }, new[] { cfg.speed.text, "" + M.now_select_Note_Speed });
        for (int i = 0; i < 6; i++) cfg._ChangeSpeed.OnDown();
        Assert.Equal("1", cfg.speed.text);
    }

    [Fact]
    public void Job9_StageUnlockAndStaminaWithStones()
    {
        Enter();
        // Stamina is full, so buying stamina is refused.
        buy.stamina_post_make();
        Assert.StartsWith("これ以上", buy.buy_massage.text);
        scroll.map_jump(1);
        Host.RunSeconds(2);
        // Opens the buy prompt for stage 2, which costs 50 stones.
        buy.massage_button_onoff(1);
        Assert.Equal("オトダマを50個消費して\nうたかたの海を解放しますか？", buy.buy_massage.text);
        Assert.True(buy.buy_button.activeSelf);
        buy.Buy_post_make();
        // Waits for the server to mark stage 2 bought. After that the stones read 10 and song 6 is
        // unlocked.
        RunUntil(() => M.Stage_purchase["2"] == 1, "stage bought");
        Host.RunFrames(1);
        Assert.Equal(new object[] { "うたかたの海を解放しました。", "10", false, false },
            new object[] { buy.buy_massage.text, buy._UserSetting.stone.text, index.Stage_Buy_Button.activeSelf, songs[5].lock_icon.enabled });
        // A second purchase fails for lack of stones and offers the store button instead.
        buy.Buy_post_make();
        Assert.StartsWith("オトダマがありません", buy.buy_massage.text);
        Assert.True(buy.store_button.activeSelf);
        M.now_selet_Mode = "Tune";
        // A Tune start costs 5 stamina, taking it from 100 to 95.
        stamina.consume_stamina();
        Host.RunFrames(6);
        Assert.Equal(95, U.stamina);
        buy.stamina_post_make();
        RunUntil(() => buy.buy_massage.text == "スタミナを全回復しました。", "stamina recovered");
        Host.RunFrames(200);
        // The full recovery cost one stone, taking the count from 10 to 9.
        Assert.Equal("9", buy._UserSetting.stone.text);
        Assert.True(U.stamina >= U.max_stamina);
        // the server agrees in the next index
        M.Stage_purchase.Clear();
        world.post_make();
        RunUntil(() => M.Stage_purchase.Count == 2, "index again");
        Assert.Equal(1, M.Stage_purchase["2"]);
    }

    [Fact]
    public void Job10_Stamina()
    {
        Enter();
        // One stamina point per 10 seconds, so the wait times below stay short.
        stamina.recoveryTimePerStamina = 10;
        Host.RunSeconds(1.1f);
        Assert.Equal(new object[] { "100/100", "", false }, new object[] { stamina.Stamina.text, stamina.Time.text, stamina.ato.activeSelf });
        M.now_selet_Mode = "Tune";
        U.experience = 40;
        stamina.consume_stamina();
        Host.RunFrames(6);
        Assert.Equal(95, U.stamina);
        var spent = JsonMapper.ToObject(Save_Json.FileLoad("stamina"));
        // The stamina file saves the new stamina and the current experience together.
        Assert.Equal(new[] { "95", "40" }, new[] { (string)spent["stamina"], (string)spent["exp"] });
        U.experience = 0;
        Host.RunSeconds(3);
        // After 3 of the 10 seconds, a countdown starting "00:0" is shown along with the ato
        // marker.
        Assert.Equal(new object[] { 95, "00:0", true }, new object[] { U.stamina, stamina.Time.text.Substring(0, 4), stamina.ato.activeSelf });
        // 3 + 8 = 11 seconds passes one full period, so one point is restored: 95 becomes 96.
        Host.RunSeconds(8);
        Assert.Equal("96/100", stamina.Stamina.text);
        // an absence the server counts (game time stopped)
        stamina.recoveryTimePerStamina = 1;
        // With timeScale at 0 the in-game timer cannot restore stamina, so anything gained has to
        // come from the pause and resume path.
        Time.timeScale = 0;
        Host.SendApplicationPause(true);
        RunUntil(() => !stamina.nowLoading.activeSelf, "inactive");
        System.Threading.Thread.Sleep(2200);
        Host.SendApplicationPause(false);
        RunUntil(() => !stamina.nowLoading.activeSelf, "active");
        // About 2.2 seconds away at 1 second per point is worth 2 points, so 96 becomes at least
        // 98, capped at 100.
        Assert.InRange(U.stamina, 98, 100);
        Time.timeScale = 1;
        // OnChangeSceane saves the stamina with an experience of 0 and leaves OngameStart false.
        stamina.OnChangeSceane();
        var saved = JsonMapper.ToObject(Save_Json.FileLoad("stamina"));
        Assert.Equal(new[] { "" + U.stamina, "0" }, new[] { (string)saved["stamina"], (string)saved["exp"] });
        Assert.False(U.OngameStart);
    }

    [Fact]
    public void Job11_Ranking()
    {
        OwnServer();
        // Registers the player under a name, so the ranking header can show it.
        Enter("テスト");
        var ranking = One<Ranking_PostReqest>();
        var rows = ranking._RankingNode;
        var t = rows.Content.transform;
        Assert.Equal("テスト", rows.UserName.text);
        attach.Onselect("1");
        ranking.post_make();
        // Song 1 on NORMAL returns four ranking rows.
        RunUntil(() => t.childCount == 4, "ranking rows");
        // For each row, reads the Graphic at path: its text if it is a Text, otherwise its Image's
        // sprite name.
        string[] Col(string path) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).Find(path).GetComponent<Graphic>())
            .Select(g => g is Text x ? x.text : ((Image)g).sprite.name).ToArray();
        Assert.Equal(new[] { "1", "2", "3", "4" }, Col("Frame/ranking"));
        // Rows get badges 0 to 3 in rank order.
        Assert.Equal(Enumerable.Range(0, 4).Select(i => "ranking_badge_" + i), Col("Frame"));
        Assert.Equal(new[] { "レン", "ハルカ", "ソウタ", "ミオ" }, Col("Name"));
        Assert.Equal(new[] { "990000", "912000", "780000", "655000" }, Col("Score"));
        Assert.Equal(new[] { "9", "4", "3", "5" }, Col("UserIcon/Avatar"));
        Assert.Equal(new[] { 3, 2, 1, 0 }.Select(i => "sprite_frame_" + i), Col("UserIcon/frame"));
        // The rows are cleared before the EXPERT request, so the wait for two children counts only
        // the new list.
        rows.reset_content();
        attach.OndifficulteSelect("EXPERT");
        ranking.post_make();
        RunUntil(() => t.childCount == 2, "expert rows");
        Assert.Equal(new[] { "950000", "701000" }, Col("Score"));
    }

    [Fact]
    public void Job12_StartASong()
    {
        Enter();
        Assert.True(org._Otogami_view_Mask_obj.activeSelf);
        Assert.Equal(new[] { "ぴこ", "Lv 3/20", "SOPRANO", "500", "100", "80" }, new[] { org.Otogami_name.text, org.Otogami_level.text, org.Otogami_type.text, org.otogami_HP.text, org.otogami_ATK.text, org.otogami_DEF.text });
        // The experience bar reads 30 / 100 = 0.3.
        Assert.Equal(0.3f, org.otogamiEXP.value, 3);
        // Slot 0 shows creature 1, and the empty slot 1 shows the placeholder sprite.
        Assert.Equal(new[] { "1", "account_plus" }, org.Otogami_image.Take(2).Select(i => i.sprite.name));
        attach.Onselect("1");
        One<setMode>().OnClick("Tune");
        // Moving to the empty slot 1 clears the partner name, so Onclick below stays in World and
        // spends no stamina.
        org._Otogami_view_Mask.map_jump(1);
        Host.RunSeconds(2);
        Assert.Equal("", org.Otogami_name.text);
        play.Onclick();
        Host.RunSeconds(1);
        Assert.Equal(new object[] { 100, "", "World" }, new object[] { U.stamina, O.My_Otogami_Name, Scene });
        org._Otogami_view_Mask.icon_jump(0);
        Host.RunSeconds(2);
        // 3 stamina is less than Tune's cost of 5, so play is refused with a message and a yes
        // button.
        U.stamina = 3;
        play.Onclick();
        Host.RunSeconds(1);
        Assert.StartsWith("スタミナがありません。", buy.buy_massage.text);
        Assert.Equal(new object[] { 3, "World", true }, new object[] { U.stamina, Scene, buy.yes_button.activeSelf });
        U.stamina = 100;
        play.Onclick();
        // With 100 stamina the Main scene loads and 5 stamina is spent.
        RunUntil(() => Scene == "Main", "play scene");
        Assert.Equal(95, U.stamina);
        // Checks everything Play_game passes on: the enemy, the partner's stats and level, its
        // experience 30 of 100, and its icon path and frame.
        Assert.Equal(new object[] { 1, "ぴこ", "1", "ぴこ", 500, 100, 80, 3, 30, 100, "Texture/image/otogami/thum/1", "sprite_frame_0" },
            new object[] { O.Enemy_Otogami_Number, O.Enemy_Otogami_Name, O.My_Otogami_ID, O.My_Otogami_Name, O.My_Stamina, O.My_Attack, O.My_Defence,
                O.Otogami_Level, O.experience, O.max_experience, O.My_Icon_Pass, O.My_Icon_Frame_name });
    }

    [Fact]
    public void LockRules_PreviousSongClearedOrStageBought()
    {
        Enter();
        // A clear on any difficulty, whether from the standard or the regular flag, unlocks the
        // next song. That unlocks songs 2 and 3 while 4 to 7 stay locked.
        M.hard_clear_flag["1"] = 1;
        M.standard_expert_clear_flag["2"] = 1;
        Host.RunFrames(1);
        Assert.Equal(new[] { false, false, false, true, true, true, true }, songs.Take(7).Select(s => s.lock_icon.enabled));
        // Selecting a locked song leaves now_select_Music empty.
        attach.Onselect("4");
        Assert.Equal("", M.now_select_Music);
        attach.Onselect("3");
        Assert.Equal("3", M.now_select_Music);
        // Buying stage 2 unlocks its first song, 6, while 7 still needs song 6 to be cleared.
        M.Stage_purchase["2"] = 1;
        Host.RunFrames(1);
        Assert.Equal(new[] { false, true }, songs.Skip(5).Take(2).Select(s => s.lock_icon.enabled));
        attach.Onselect("6");
        Assert.Equal("6", M.now_select_Music);
    }

    [Fact]
    public void CacheAge_TenMinutes()
    {
        Enter();
        M.Music_Title["1"] = "古い";
        // An index fetched 9.9 minutes ago is still used, so the altered title stays.
        M.lastAcsses = DateTime.Now.AddMinutes(-9.9);
        World();
        Assert.Equal("古い", songs[0].this_title.text);
        // At 10 minutes the index is fetched again, the server title returns and lastAcsses resets
        // to now.
        M.lastAcsses = DateTime.Now.AddMinutes(-10);
        World();
        Assert.Equal("サンプルソング", songs[0].this_title.text);
        Assert.True((DateTime.Now - M.lastAcsses).TotalMinutes < 1);
        M.Music_Title["1"] = "古い";
        // An empty compoer forces a new fetch even when the cache is fresh.
        M.compoer.Clear();
        World();
        Assert.Equal("サンプルソング", songs[0].this_title.text);
    }

    [Fact]
    public void Snapping_AndPageIndex()
    {
        Enter();
        // A slow pull of 300, less than half of a 2208-pixel page, springs back to page 0. A slow
        // pull of 1300 passes half and moves on to page 1.
        Drag(scroll, -300, 60);
        Assert.Equal(0, scroll.crrent_world);
        Assert.InRange(scroll.AnchoredPosition, -1f, 1f);
        Drag(scroll, -1300, 60);
        Assert.Equal(1, scroll.crrent_world);
        Assert.InRange(scroll.AnchoredPosition, -2209f, -2207f);
        // Quick 300-pixel flicks turn the page each time. The second one, from page 0, lands at
        // +2208 with page index 1, so the list wraps around.
        Drag(scroll, 300, 6);
        Assert.Equal(0, scroll.crrent_world);
        Drag(scroll, 300, 6);
        Assert.InRange(scroll.AnchoredPosition, 2207f, 2209f);
        Assert.Equal(1, scroll.crrent_world);

        // a vertical list snaps along y: a slow drag up past half an item goes on to the next one
        var list = Scroll("List", 3, out _);
        list.horizontal = false;
        list.content.GetComponent<InfiniteScroll>().direction = InfiniteScroll.DIRECTION.Vertical;
        Activate();
        // A slow 1300-pixel drag upward passes half an item and settles one item on, at about
        // -2208.
        Drag(list, 0, 60, 1300);
        Assert.InRange(list.AnchoredPosition, -2209f, -2207f);
        Assert.Equal(1, list.crrent_world);
    }

    [Fact]
    public void SetLastAccess_Arithmetic()
    {
        var s = Make<StaminaController>();
        int[] Now() => new[] { U.stamina, PlayerPrefs.GetInt("restStaminaTime") };
        // Starts from 50 stamina and 100 seconds left on the current point.
        U.stamina = 50;
        PlayerPrefs.SetInt("restStaminaTime", 100);
        s.setLastAccess(1);
        Assert.Equal(new[] { 50, 100 }, Now());
        s.setLastAccess(650);
        // A 650-second gap restores 2 points and leaves 50 seconds on the next one.
        Assert.Equal(new[] { 52, 50 }, Now());
        s.setLastAccess(370);
        Assert.Equal(new[] { 54, 300 }, Now());
        // A very long gap fills stamina to 100 and no further.
        s.setLastAccess(30000);
        Assert.Equal(new[] { 100, 300 }, Now());
        // At full stamina, a further gap keeps it at 100.
        s.setLastAccess(900);
        Assert.Equal(100, U.stamina);
    }
}
