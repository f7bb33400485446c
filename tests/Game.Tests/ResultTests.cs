/*
 * Checks the Result scene by first building the state that earlier scenes would leave in the
 * assets and save files. Player registers a player through TitleController, submits a party
 * through SelectOtogami and loads the song index in World. Select copies the chosen song's best
 * score, mission and enemy for that difficulty, and the partner from the party file. Play sets the
 * score, combo and decision counts, and Result builds the controller and waits for its return
 * button. Player has to run before Select, and Select and Play before Result, because each one
 * reads what the step before it wrote.
 */
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResultTests : GameTest
{
    /// <summary>
    /// Each property fetches the shared asset through Asset, so the tests and the scene code read
    /// and write the same data.
    /// </summary>
    static MUSIC_DATA M => Asset<MUSIC_DATA>();
    static Otogami_DATA O => Asset<Otogami_DATA>();
    static Score_DATA S => Asset<Score_DATA>();
    static User_DATA U => Asset<User_DATA>();

    /// <summary>
    /// Adds the component to a new, bare GameObject that is named after the type unless a name is
    /// given.
    /// </summary>
    static T Plain<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    static GameObject Off(GameObject go) { go.SetActive(false); return go; }
    /// <summary>
    /// Reads a saved file by name and parses it as JSON.
    /// </summary>
    static JsonData File(string name) => JsonMapper.ToObject(Save_Json.FileLoad(name));

    // A new player (TitleController), its partner and party file (SelectOtogami.Submit), the song index (World_PostReqest).
    static void Player()
    {
        Plain<SelectPost>();
        Make<TitleController>();
        var sel = Make<SelectOtogami>();
        // These fields are private, so reflection gives them arrays of five before the scene
        // starts.
        foreach (var (f, v) in new (string, object)[] { ("otogami_sprite", new Sprite[5]), ("flavor_list", new string[5]), ("name_list", new string[5]) })
            typeof(SelectOtogami).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sel, v);
        // Four party nodes, each with the Avater and frame Image children that the script looks
        // up.
        sel.OrgNode = Enumerable.Range(0, 4).Select(i =>
        {
            var n = new GameObject("node");
            Plain<Image>("Avater").transform.SetParent(n.transform);
            Plain<Image>("frame").transform.SetParent(n.transform);
            return n;
        }).ToArray();
        sel._Otogami_view_Mask.enabled = false;
        Activate();
        // Login has finished once the user_id is no longer empty.
        RunUntil(() => U.user_id != "", "login");
        sel.Submit();
        // Submit has written the party file once loading it returns something other than empty.
        RunUntil(() => Save_Json.FileLoad("Otogami_Org_" + U.user_id) != "", "party file");

        Host.LoadScene("World");
        Plain<SelectPost>();
        var cfg = Plain<World_Config>();
        (cfg._MUSIC_DATA, cfg._Otogami_DATA, cfg._User_DATA, cfg._PATH_DATA) = (M, O, U, Asset<PATH_DATA>());
        var w = Make<World_PostReqest>();
        Make<InfiniteScroll>("content", w._IndexWorld._FixedScrollRect);
        Activate();
        // The song index has arrived once compoer holds entries.
        RunUntil(() => M.compoer.Count > 0, "song index");
    }

    // What Attach_Music and Play_game leave for the play: the song, difficulty, mode, mission, enemy and partner.
    static void Select(string music, string mode, string diff)
    {
        // Maps the difficulty to an index: NORMAL is 0, HARD is 1 and anything else is 2, so
        // "EXPERT" gives 2.
        int d = diff == "NORMAL" ? 0 : diff == "HARD" ? 1 : 2;
        (M.now_select_Music, M.now_selet_Mode, M.now_select_difficult, M._Music_Title) = (music, mode, diff, M.Music_Title[music]);
        // The same index picks the per-difficulty dictionary, and each dictionary is keyed by
        // music id.
        M.Hight_score = new[] { M.Normal_Hight_Score, M.Hard_Hight_Score, M.Expert_Hight_Score }[d][music];
        O.mission_grope = new[] { O.mission_grope_N, O.mission_grope_H, O.mission_grope_E }[d][music];
        O.mission_value = new[] { O.mission_value_N, O.mission_value_H, O.mission_value_E }[d][music];
        (O.Enemy_Otogami_Number, O.Enemy_Otogami_Name) = (O.monster_number[music], O.monster_name_dic[music]);
        var org = File("Otogami_Org_" + U.user_id);
        // The partner is the creature in party slot 0, and its stats are read from detail_list,
        // where the party file stores them as strings.
        O.My_Otogami_ID = (string)org["otogami_list"][0];
        var p = org["detail_list"][O.My_Otogami_ID];
        O.My_Otogami_Name = (string)p["monster_name"];
        (O.Otogami_Level, O.experience, O.max_experience) = (int.Parse((string)p["curLv"]), int.Parse((string)p["curExp"]), int.Parse((string)p["nextExp"]));
    }

    /// <summary>
    /// counts become the decision counts, one for each of the five decision texts.
    /// </summary>
    static void Play(int score, int combo, params int[] counts) { (S.My_Score, S.Max_Combo, S.My_Decision_Count) = (score, combo, counts); }

    // The Result scene's ResultController as the scene holds it: five decision texts, five ranks, marks and buttons hidden.
    static ResultController Controller(ResultController rc)
    {
        rc.Disition = Enumerable.Range(0, 5).Select(i => Plain<Text>("decision" + i)).ToArray();
        rc.Review = Enumerable.Range(0, 5).Select(i => Off(new GameObject("review" + i))).ToArray();
        // Every mark and button starts hidden, so a test can tell which ones the controller turned
        // on.
        foreach (var g in new[] { rc.FULL_combo, rc.PERF_FULL_combo, rc.New_Best, rc.NextPhaseButton, rc.MAP_Button, rc.Return_Button }) g.SetActive(false);
        rc._AudioSource = new[] { Plain<AudioSource>(), Plain<AudioSource>() };
        rc.soundeffects = new AudioClip[3];
        rc.Otogami_Score = Host.Prefab("Otogami_Score", typeof(Image));
        // Captured recipe images are added as children of this single parent.
        rc.Otogami_Score_parent = new[] { new GameObject("recipes") };
        return rc;
    }

    static ResultController Result()
    {
        Host.LoadScene("Result");
        Plain<SelectPost>();
        var rc = Controller(Make<Result_PostReqest>()._ResultController);
        Activate();
        // The return button turning active marks the end of the result count-up.
        RunUntil(() => rc.Return_Button.activeSelf, "return buttons", 60);
        return rc;
    }

    [Fact]
    public void TunePlayCapturesEnemyAndCountsUpRewards()
    {
        Player();
        Select("1", "Tune", "NORMAL");
        Play(950000, 350, 300, 50, 0, 0, 0);
        // Records money, pieces and the recipe count before the result, so the rewards can be
        // checked as differences.
        int money = U.money, piece = U.piece, recipes = Asset<Otogami_Score_DATA>().sort_otogami_id.Count;
        var rc = Result();

        Assert.Equal(1, S.capture);
        Assert.Equal(new[] { "300", "50", "0", "0", "0" }, rc.Disition.Select(t => t.text));
        Assert.Equal(("350", "950000", "0"), (rc.MaxCombo.text, rc.Score.text, rc.HIScore.text));
        // Rank index 1 goes with a full combo that is not perfect, and the score beats the old
        // best of 0.
        Assert.True(rc.New_Best.activeSelf && rc.Review[1].activeSelf && rc.FULL_combo.activeSelf && !rc.PERF_FULL_combo.activeSelf);
        // 経験値 10+950000/20000, コイン 50+950000/10000, かけら 1
        Assert.Equal(("+57", "57/100", "1"), (rc.Get_User_EXP.text, rc.Next_Rankup_EXP.text, rc.User_Rank.text));
        Assert.Equal(("+ 145", "" + (money + 145), money + 145), (rc.get_money.text, rc.money.text, U.money));
        Assert.Equal(("+ 1", "" + (piece + 1), piece + 1), (rc.get_fragment.text, rc.fragment.text, U.piece));
        Assert.Equal(("+57", "57/100", "1"), (rc.Get_Otogami_EXP.text, rc.Otogami_EXP.text, rc.Otogami_Level.text));
        Assert.True(rc.MAP_Button.activeSelf && rc.NextPhaseButton.activeSelf);

        // 楽譜: Otogami_Score_DATA と絵
        var sd = Asset<Otogami_Score_DATA>();
        // The capture adds exactly one recipe, and it is the newest id in sort_otogami_id.
        Assert.Equal(recipes + 1, sd.sort_otogami_id.Count);
        var rid = sd.sort_otogami_id.Last();
        Assert.Equal((1, "ぴこ"), (sd.monster_number[rid], sd.recipe_name[rid]));
        Assert.Equal("1", rc.Otogami_Score_parent[0].transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal(1, O.encount["1"]);

        // ハイスコア・クリア・次の敵
        Assert.Equal((950000, 1, 0), (M.Normal_Hight_Score["1"], M.normal_clear_flag["1"], M.standard_normal_clear_flag["1"]));
        // After the capture, song 1's enemy moves on to the next creature.
        Assert.Equal((2, "もこ"), (O.monster_number["1"], O.monster_name_dic["1"]));

        // ファイル: Achievement, stamina, パーティ(Update_orgOtogami)
        var ach = File("Achievement");
        Assert.Equal((1, 950000), ((int)ach["Play_count"][0]["value"], (int)ach["Score_num"][0]["value"]));
        Assert.Equal("57", (string)File("stamina")["exp"]);
        // The party file is polled because its update can land after the result screen has
        // finished counting.
        RunUntil(() => (string)File("Otogami_Org_" + U.user_id)["detail_list"][O.My_Otogami_ID]["curExp"] == "57", "party file updated");
    }

    [Fact]
    public void CaptureFollowsTheFiveMissionGroups()
    {
        // Each group is tested with a pass case and a fail case at its boundary. Group 0 compares
        // score with value (300000 passes, 299999 fails). Group 1 compares combo (100 passes, 99
        // fails). Group 2 compares the first count's share (60 of 100 passes, 59 fails). Group 3
        // needs the fifth count below value (4 passes, 5 fails). Group 4 passes only when the
        // third to fifth counts are all zero.
        var cases = new (int group, int value, int score, int combo, int[] counts, int capture)[]
        {
            (0, 300000, 300000, 0, new[] { 1, 0, 0, 0, 0 }, 1), (0, 300000, 299999, 0, new[] { 1, 0, 0, 0, 0 }, 0),
            (1, 100, 0, 100, new[] { 1, 0, 0, 0, 0 }, 1), (1, 100, 0, 99, new[] { 1, 0, 0, 0, 0 }, 0),
            (2, 60, 0, 0, new[] { 60, 40, 0, 0, 0 }, 1), (2, 60, 0, 0, new[] { 59, 41, 0, 0, 0 }, 0),
            (3, 5, 0, 0, new[] { 90, 0, 0, 0, 4 }, 1), (3, 5, 0, 0, new[] { 90, 0, 0, 0, 5 }, 0),
            (4, 0, 0, 0, new[] { 90, 10, 0, 0, 0 }, 1), (4, 0, 0, 0, new[] { 90, 9, 1, 0, 0 }, 0), (4, 0, 0, 0, new[] { 90, 9, 0, 0, 1 }, 0),
        };
        foreach (var c in cases)
            foreach (var mode in new[] { "Tune", "Buttle" })
            {
                Host.LoadScene("Result");
                (M.now_selet_Mode, O.mission_grope, O.mission_value, S.capture) = (mode, c.group, c.value, 7);
                Play(c.score, c.combo, c.counts);
                Plain<SelectPost>();
                Make<Result_PostReqest>();
                Activate();
                Host.RunFrames(1);
                Assert.True(c.capture == S.capture, $"{mode} group {c.group}: {string.Join(",", c.counts)}");
            }
    }

    [Fact]
    public void RankComesFromScoreAndCombo()
    {
        // Counts of 90, 9 and 1 make 100 notes. A combo of 100 gives a full combo, and a score of
        // 1000000 on top of that gives a perfect. With a combo of 99 the rank falls to 2 or 3
        // depending on 800000, and to 4 below it.
        foreach (var (score, combo, rank, mark) in new[] { (1000000, 100, 0, "perfect"), (850000, 100, 1, "full"), (950000, 99, 2, ""), (800000, 99, 3, ""), (799999, 99, 4, "") })
        {
            Host.LoadScene("Result");
            Play(score, combo, 90, 9, 1, 0, 0);
            var rc = Controller(Make<ResultController>());
            Activate();
            Host.RunFrames(1);
            // set_rank is called directly, so only the rank marks are under test, not the whole
            // result flow.
            rc.set_rank();
            // The rank is the index of the single active review object.
            Assert.Equal(rank, System.Array.FindIndex(rc.Review, g => g.activeSelf));
            Assert.Equal((mark == "perfect", mark == "full"), (rc.PERF_FULL_combo.activeSelf, rc.FULL_combo.activeSelf));
        }
    }

    [Fact]
    public void AchievementCountsPlaysBestsRankAndStages()
    {
        Player();
        int max = U.max_stamina;
        // Plays one song and returns the saved Achievement file. It reuses Player's save, so the
        // runs add up in order.
        JsonData Run(string music, string diff, int score)
        {
            // The mode is "Normal", so none of these runs is a Tune capture.
            Select(music, "Normal", diff);
            Play(score, 10, 10, 0, 0, 0, 0);
            Result();
            return File("Achievement");
        }
        // 1面の5曲目を初めてクリア: Clear_stage +1
        var a = Run("5", "NORMAL", 900000);
        Assert.Equal((1, 900000, "1"), ((int)a["Play_count"][0]["value"], (int)a["Score_num"][0]["value"], "" + a["Clear_stage"][0]["value"]));
        Assert.Equal(1, M.standard_normal_clear_flag["5"]);
        // HARD: 経験値 55+60 でランク2、スタミナ上限+1; 5曲目はクリア済み
        a = Run("5", "HARD", 800000);
        Assert.Equal((1, 800000, 2, "1"), ((int)a["Play_count"][1]["value"], (int)a["Score_num"][1]["value"], (int)a["User_rank"][0]["value"], "" + a["Clear_stage"][0]["value"]));
        // Raising the rank lifts max stamina by 1, refills stamina to the new maximum and saves
        // it.
        Assert.Equal((max + 1, max + 1, "" + (max + 1)), (U.max_stamina, U.stamina, (string)File("stamina")["stamina"]));
        // ベストに届かない: 回数だけ
        a = Run("5", "NORMAL", 500000);
        Assert.Equal((2, 900000), ((int)a["Play_count"][0]["value"], (int)a["Score_num"][0]["value"]));
        // 5曲目以外は数えない; 2面の5曲目で2つ目
        Assert.Equal("1", "" + Run("4", "EXPERT", 100000)["Clear_stage"][0]["value"]);
        a = Run("10", "NORMAL", 100000);
        // Song 10 counts as a second stage clear.
        Assert.Equal(("2", 1), ("" + a["Clear_stage"][0]["value"], (int)a["Play_count"][2]["value"]));
    }
}
