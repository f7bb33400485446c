using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 13-15: play a chart, pause and resume, battle mode.</summary>
public class PlayTests : GameTest
{
    public PlayTests() : base(false) { }

    // One chart note as the player sees it: kind, lane, hit time (timing plus the default "timing"
    // offset of 8 frames), hold length; off / endOff move the touch, skip leaves the note alone.
    class N { public string kind; public float lane, t, hold, off, endOff; public bool skip; }

    Game_Config cfg;
    List<N> notes;
    static Score_DATA S => Asset<Score_DATA>();
    static string Scene => SceneManager.GetActiveScene().name;

    static GameObject[] Objs(int n) => Enumerable.Range(0, n).Select(i => { var g = new GameObject("o" + i); g.SetActive(false); return g; }).ToArray();
    static List<ParticleSystem> Effects(int n) => Enumerable.Range(0, n).Select(i => new GameObject("fx").AddComponent<ParticleSystem>()).ToList();
    static FieldInfo Places = typeof(NumSprite).GetField("_valueListList", BindingFlags.Instance | BindingFlags.NonPublic);
    // A digit sprite: per place ten objects, "0" shown; places above the first sit in digits[place - 1].
    static NumSprite Digits(string name, int places, bool fill = false)
    {
        var d = Make<NumSprite>(name);
        d.fill_flag = fill;
        d.digits = Enumerable.Range(1, places - 1).Select(p => new GameObject("place" + p)).ToArray();
        Places.SetValue(d, Enumerable.Range(0, places).Select(p => new NumSprite.ValueList(Enumerable.Range(0, 10).Select(i =>
        {
            var g = new GameObject(i.ToString());
            g.SetActive(i == 0);
            if (p > 0) g.transform.SetParent(d.digits[p - 1].transform, false);
            return g;
        }).ToList())).ToList());
        return d;
    }
    static string Shown(NumSprite d) => string.Concat(((List<NumSprite.ValueList>)Places.GetValue(d)).Select((p, k) => k > 0 && !d.digits[k - 1].activeSelf ? ""
        : string.Concat(Enumerable.Range(0, 10).Where(i => p.Numbers[i].activeSelf))).Reverse());

    // The "Main" scene as its file holds it: the camera, the config with its managers, the note pools
    // (6 pooled notes under each pool parent, colliders tagged "Note"), the input with its effects and
    // the destroyer trigger behind the judge line, the labels and digit sprites.
    void Main(string mode, string chart = "Normal/sample_songn")
    {
        var m = Asset<MUSIC_DATA>();
        m.now_selet_Mode = mode; m._Music_Title = "サンプルソング";
        m.now_select_source_path = "MusicalScores/" + chart; m.now_select_audio_path = "Sounds/sample_song";
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        cfg = Make<Game_Config>();
        cfg.ScoreLabel = Digits("ScoreLabel", 7);
        cfg.My_Skills = Objs(3);
        cfg._GameController.game_label = Objs(3);
        cfg._GameController.Pose.SetActive(false);
        var sm = cfg._ScoringManager;
        sm.ComboLabel = Digits("ComboLabel", 3, true);
        sm.timing = Objs(5); sm.otogami_reaction = Objs(3);
        sm.comboObj.AddComponent<Animator>();
        var nm = cfg._NoteManager;
        foreach (var pool in new[] { nm.Single, nm.Hold_Start, nm.Hold_end, nm.Slide, nm.Single_double, nm.Hold_Start_duble })
            for (int i = 0; i < 6; i++)
            {
                var n = new GameObject("n", typeof(Note), typeof(BoxCollider), typeof(MeshRenderer)) { tag = "Note" };
                n.transform.SetParent(pool.transform, false);
                n.SetActive(false);
                if (pool == nm.Hold_Start || pool == nm.Hold_Start_duble)
                    n.AddComponent<LineRenderer>().gameObject.AddComponent<HoldLineRenderer>()._ScoringManager = sm;
            }
        var im = Make<InputManager>();
        typeof(InputManager).GetField("Effects", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(im,
            Enumerable.Range(0, 4).Select(i => new InputManager.effectlist(Effects(3))).ToList());
        im.holde_effect = Enumerable.Range(0, 3).Select(i => new InputManager.hold_effectlist(Effects(8))).ToList();
        im.Destroyer.transform.position = new Vector3(0, 0.52f, 0);
        im.Destroyer.transform.localScale = new Vector3(10, 1, 0.1f);
        im.Destroyer.AddComponent<BoxCollider>().isTrigger = true;
        im.Destroyer.AddComponent<NoteDestroyer>()._ScoringManager = sm;
        Activate();
        notes = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/MusicalScores", chart + ".csv")).Select(l => l.Split(','))
            .SelectMany(v => new[] { 1, 2 }.Where(j => v[j] != "none").Select(j => new N
            { kind = v[j], t = float.Parse(v[0]) + 8 / 60f, lane = float.Parse(v[j + 2]), hold = float.Parse(v[j + 4]) })).ToList();
    }

    // The touch a player gives a note in the coming frame (music time was last, is now): Began on
    // the frame reaching its time, a hold held (Stationary) then Ended at its end, a slide touched
    // (Stationary) around its time; at the note's x on the screen.
    static TouchPhase? Phase(N n, double last, double now)
    {
        bool at(double t) => last < t - 0.02 && t - 0.02 <= now;
        double e = n.t + n.hold + n.endOff;
        if (n.skip) return null;
        if (n.kind == "Slide") return now >= n.t - 0.12 && now <= n.t + 0.02 ? TouchPhase.Stationary : (TouchPhase?)null;
        if (at(n.t + n.off)) return TouchPhase.Began;
        if (n.kind != "HoldStart") return null;
        if (at(e)) return TouchPhase.Ended;
        return now > n.t + n.off - 0.02 && now < e - 0.02 ? TouchPhase.Stationary : (TouchPhase?)null;
    }

    double last;
    int resting;   // fingers resting off the lanes, before the notes' touches
    void Play(Func<bool> until = null)
    {
        float ppu = Screen.height / (2 * Camera.main.orthographicSize);
        RunUntil(() =>
        {
            double now = cfg._TimeManager.Music_Time;
            Host.SetTouches(Enumerable.Range(0, resting).Select(i => new Touch { fingerId = i, phase = TouchPhase.Stationary, position = Vector2.zero })
                .Concat(notes.Select(n => (n, p: Phase(n, last, now))).Where(x => x.p != null)
                .Select((x, i) => new Touch { fingerId = resting + i, phase = x.p.Value, position = new Vector2(Screen.width / 2f + (x.n.lane - 2) * ppu, 300) })).ToArray());
            last = now;
            return until?.Invoke() ?? Scene == "Result";
        }, "the play to go on");
    }

    [Fact]
    public void Play_EveryNoteOnTime_FullComboAndResult()
    {
        Asset<MUSIC_DATA>().now_select_difficult = "EXPERT";
        Main("Normal", "Expart/sample_songe");
        resting = 2;   // a hold is then held by the third finger
        var gc = cfg._GameController;
        Assert.Equal("サンプルソング", gc.title.text);
        Assert.Equal("EXPERT", gc.difficult.text);
        Play(() => cfg._MusicManager.music_is_playing);
        Assert.True(gc.game_label[0].activeSelf);
        Play(() => cfg._TimeManager.Music_Time > 6);
        Assert.Contains(UnityEngine.Object.FindObjectOfType<InputManager>().holde_effect[2].Hold_Effect, p => p.isPlaying);
        Assert.InRange(cfg._Music_progress.fill.value, 0.4f, 0.5f);
        Play();
        Assert.Equal(new[] { 29, 0, 0, 0, 0 }, S.My_Decision_Count);
        Assert.Equal(1000000, S.My_Score);
        Assert.Equal("1000000", Shown(cfg.ScoreLabel));
        Assert.Equal(29, S.Max_Combo);
        Assert.Equal("29", Shown(cfg._ScoringManager.ComboLabel));
        Assert.True(gc.game_label[1].activeSelf);
        Assert.False(gc.game_label[2].activeSelf);
        Assert.InRange(cfg._Music_progress.fill.value, 0.95f, 1f);
    }

    // Decision windows of a tap (early by 0.1 / 0.167 s) and of a hold's release (0.45 s early),
    // their weights, and misses: a tap and a slide left alone (destroyer), a hold let go far too
    // early and a hold never touched (hold line). Expert chart, 29 notes.
    [Fact]
    public void Play_TimingAndMisses_ScoreWeightsAndNoFullCombo()
    {
        Main("Normal", "Expart/sample_songe");
        notes[1].off = -0.1f; notes[2].off = -0.167f; notes[5].endOff = -0.45f; notes[18].endOff = -0.75f;
        foreach (var i in new[] { 6, 12, 28 }) notes[i].skip = true;
        Play();
        Assert.Equal(new[] { 22, 1, 1, 1, 4 }, S.My_Decision_Count);
        Assert.Equal(806897, S.My_Score); // 1,000,000 / 29 * (22 + 0.7 + 0.5 + 0.2)
        Assert.Equal(7, S.Max_Combo);
        Assert.False(cfg._ScoringManager.fullcombflag);
        Assert.False(cfg._GameController.game_label[1].activeSelf);
        Assert.True(cfg._GameController.game_label[2].activeSelf);
    }

    // The combo breaks on decisions 2, 3 and 4 (after adding the hit), and the score is split over
    // the chart's 23 notes (Hard).
    [Fact]
    public void Scoring_ComboResetsAndScorePerNote()
    {
        Main("Normal", "Hard/sample_songh");
        var sm = cfg._ScoringManager;
        foreach (var d in new[] { 0, 0, 2 }) sm.scoring(d, 1);
        Assert.Equal(3, S.Max_Combo);
        Assert.False(sm.comboObj.activeSelf);
        foreach (var d in new[] { 0, 0, 3, 0, 0, 4, 0, 0 }) sm.scoring(d, 1);
        Assert.True(sm.comboObj.activeSelf);
        Assert.Equal("2", Shown(sm.ComboLabel));
        Assert.Equal(3, S.Max_Combo);
        Assert.Equal(new[] { 8, 0, 1, 1, 1 }, S.My_Decision_Count);
        Assert.Equal(378261, S.My_Score); // 1,000,000 / 23 * (8 + 0.5 + 0.2)
        Assert.True(cfg._GameController.game_label.All(l => !l.activeSelf));
    }

    // Rows of one note use the first pools, rows of two the _double ones (slides always the one
    // pool); each hold start takes a hold end further back by its length; untouched notes are misses.
    [Fact]
    public void ChartRows_LandInTheirPools()
    {
        Main("Normal", "Hard/sample_songh");
        notes.ForEach(n => n.skip = true);
        Play(() => cfg._TimeManager.Music_Time >= 3.6);
        var nm = cfg._NoteManager;
        string pool(GameObject p) => string.Join(" ", Enumerable.Range(0, 4).Select(i => p.transform.GetChild(i).gameObject)
            .Select(n => n.name == "n" ? "-" : (n.activeSelf ? "+" : "") + n.name[0] + n.transform.position.x.ToString("0.##")));
        Assert.Equal("S-1 S1 - -", pool(nm.Single));
        Assert.Equal("S-2 S2 - -", pool(nm.Single_double));
        Assert.Equal("+H0 - - -", pool(nm.Hold_Start));
        Assert.Equal("- +H-2 +H2 -", pool(nm.Hold_Start_duble));
        Assert.Equal("+H-0.01 +H-2.01 +H1.99 -", pool(nm.Hold_end));
        Assert.Equal("+S-1 +S0 +S1 -", pool(nm.Slide));
        Assert.Equal(3.75f, nm.Hold_end.transform.GetChild(0).position.z - nm.Hold_Start.transform.GetChild(0).position.z, 3);
        Assert.Equal(new[] { 0, 0, 0, 0, 4 }, S.My_Decision_Count);
    }

    [Fact]
    public void Pause_StopsTimeAndMusic_RestartPlaysOn()
    {
        Main("Normal");
        Play(() => cfg._TimeManager.Music_Time > 5);
        Host.SetTouches();
        Host.SendApplicationPause(true);
        var gc = cfg._GameController;
        double t = cfg._TimeManager.Music_Time;
        Host.RunFrames(120);
        Assert.True(gc.Pose.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(cfg._AudioSource.isPlaying);
        Assert.Equal(t, cfg._TimeManager.Music_Time);
        gc.restart();
        gc.waitPopup(gc.Pose);
        Play();
        Assert.False(gc.Pose.activeSelf);
        Assert.Equal(1000000, S.My_Score);
        Assert.True(gc.game_label[1].activeSelf);
    }

    [Fact]
    public void Battle_DecisionsMoveGaugeHpAndSkill()
    {
        S.My_Score = 790909;   // the last play's score, which the battle must not send as its own
        Main("Buttle", "Expart/sample_songe");
        notes[6].skip = notes[7].skip = true;
        Assert.False(cfg._GameController.Noemal.activeSelf);
        Assert.True(cfg._GameController.Buttle.activeSelf);
        Play(() => S.My_Decision_Count.Sum() == 10);
        // each of the player's decisions moves one HP by 5: the 8 hits the enemy's, the 2 misses the
        // player's; the enemy's turns (every decision and every frame a note is held) miss and move none
        Assert.Equal(new[] { 8, 0, 0, 0, 2 }, S.My_Decision_Count);
        Assert.Equal(90, S.My_Otogami_HP);
        Assert.Equal(60, S.Enemy_Otogami_HP);
        Assert.Equal(0.6f, cfg.slider_gameobj.value, 4);
        Assert.Equal(0.42f, cfg.Skill_gauge.value, 4);
        cfg._SkillManager.OnClickSkill();
        Assert.Equal(0, cfg.Skill_count);
        Play(() => cfg.Skill_gauge.value >= 1);
        cfg._SkillManager.duration = 0.3f;
        cfg._SkillManager.OnClickSkill();
        cfg._SkillManager.OnClickSkill();   // tapped again while the panels slide
        Play(() => cfg.Skill_count > 0);
        Assert.Equal(1, cfg.Skill_count);
        Assert.Equal(0, cfg._SkillManager.skill_gauge);
        Play();
        Assert.Equal(0, S.My_Score);
        // the next battle, a poor play: 2 of 10 notes hit
        Host.ResetAll();
        last = 0;
        Main("Buttle");
        notes.Skip(2).ToList().ForEach(n => n.skip = true);
        Play(() => S.My_Decision_Count.Sum() == 10);
        Assert.Equal(60, S.My_Otogami_HP);
        Assert.Equal(90, S.Enemy_Otogami_HP);
        Assert.Equal(0.4f, cfg.slider_gameobj.value, 4);
    }

    [Fact]
    public void NumSprite_ShowsDigitsLowestFirst()
    {
        var d = Digits("Num", 4, true);
        var zeros = Digits("Zeros", 4);
        Activate();
        d.setnumber(305);
        Assert.Equal("305", Shown(d));
        d.setnumber(7);
        Assert.Equal("7", Shown(d));
        d.setnumber(1090);
        Assert.Equal("1090", Shown(d));
        // without fill, the places a smaller number leaves show 0
        zeros.setnumber(305);
        zeros.setnumber(7);
        Assert.Equal("0007", Shown(zeros));
        zeros.setnumber(0);
        Assert.Equal("0000", Shown(zeros));
    }
}
