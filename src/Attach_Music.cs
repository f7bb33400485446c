/*
 * Drives the song detail panel on the stage-select screen. Onselect first checks that the song is
 * unlocked. It then fills the shared MUSIC_DATA selection fields and the panel texts from
 * dictionaries keyed by the song ID, slides the panel in and starts a demo-playback coroutine,
 * which OnClose stops. OndifficulteSelect switches the high score, score path, mission and label
 * for one difficulty, and it relies on Music_ID already being set. set_items_text formats the
 * mission, and enemy_set fills the enemy and reward area according to the current mode.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;


public class Attach_Music : MonoBehaviour {


    public World_Config _World_Config;
    private AudioClip Audio;

    public IndexWorld _IndexWorld;


    public Text item;
    public Text mission;
    public Text enemy_name;
    public Text reward;
    public Image enemy;
    public SlideInMenu _SlideInMenu;

    public Text Hight_score_ranking;

    //選択された楽曲の番号を格納する変数
    public string Music_ID;

    /// <summary>
    /// Holds the running demo coroutine so that OnClose can stop this same instance.
    /// </summary>
    IEnumerator coroutine;

    public Text Music_title;
    public Text Music_diff;
    public Text Ranking_Music_title;

    public Text[] difficculties;

    public FixedScrollRect _FixedScrollRect;

    public InfiniteScroll _InfiniteScroll;

    /// <summary>
    /// Writes the mission text for a mission type and stores the type and value in Otogami_DATA.
    /// For example, type 2 with value 90 gives a PERFECT rate of 90% or more. Types outside 0 to 4
    /// leave the text as it was, but the type and value are still stored.
    /// </summary>
    private void set_items_text(int grope, int value) {

        switch (grope) {
            case 0:
                mission.text = "スコア" + value + "点以上";
                break;
            case 1:
                mission.text = value + "コンボ以上";
                break;
            case 2:
                mission.text = "PERFECT率" + value + "%以上";
                break;
            case 3:
                mission.text = "MISS" + value + "回以下";
                break;
            case 4:
                mission.text = "フルコンボ";
                break;

        }
        _World_Config._Otogami_DATA.mission_grope = grope;
        _World_Config._Otogami_DATA.mission_value = value;

    }

	/// <summary>
	/// Applies one difficulty to the song in Music_ID: both high-score texts, the current high
	/// score, the score path, the mission and the coloured label. Any string other than NORMAL,
	/// HARD or EXPERT changes nothing.
	/// </summary>
	public void OndifficulteSelect(string difficlt){

		switch (difficlt) {
            case "NORMAL":
                _World_Config.Hight_score.text = "" + _World_Config._MUSIC_DATA.Normal_Hight_Score[Music_ID];
                Hight_score_ranking.text = "" + _World_Config._MUSIC_DATA.Normal_Hight_Score[Music_ID];
                _World_Config._MUSIC_DATA.Hight_score = _World_Config._MUSIC_DATA.Normal_Hight_Score[Music_ID];
                // The suffix letter (n, h or e) is added to the stored path, so each difficulty
                // points at its own score resource.
                _World_Config._MUSIC_DATA.now_select_source_path = _World_Config._MUSIC_DATA.Normal_Music_Score_Path[Music_ID] + "n";
                _World_Config._MUSIC_DATA.now_select_difficult = "NORMAL";
                set_items_text(_World_Config._Otogami_DATA.mission_grope_N[Music_ID], _World_Config._Otogami_DATA.mission_value_N[Music_ID]);
                Music_diff.text = "NORMAL";
                // Colour channels are written as 0-255 values divided by 255 to fit Unity's 0-1
                // range.
                Music_diff.color = new Color(0f / 255f, 200.0f / 255f, 83.0f / 255.0f);
                break;
            case "HARD":
                _World_Config.Hight_score.text = "" + _World_Config._MUSIC_DATA.Hard_Hight_Score[Music_ID];
                Hight_score_ranking.text = "" + _World_Config._MUSIC_DATA.Hard_Hight_Score[Music_ID];
                _World_Config._MUSIC_DATA.Hight_score = _World_Config._MUSIC_DATA.Hard_Hight_Score[Music_ID];
                _World_Config._MUSIC_DATA.now_select_source_path = _World_Config._MUSIC_DATA.Hard_Music_Score_Path[Music_ID] + "h";
                _World_Config._MUSIC_DATA.now_select_difficult = "HARD";
                set_items_text(_World_Config._Otogami_DATA.mission_grope_H[Music_ID], _World_Config._Otogami_DATA.mission_value_H[Music_ID]);
                Music_diff.text = "HARD";
                Music_diff.color = new Color(242.0f / 255f, 147.0f / 255f, 18.0f / 255.0f);
                break;
            case "EXPERT":
                _World_Config.Hight_score.text = "" + _World_Config._MUSIC_DATA.Expert_Hight_Score[Music_ID];
                Hight_score_ranking.text = "" + _World_Config._MUSIC_DATA.Expert_Hight_Score[Music_ID];
                _World_Config._MUSIC_DATA.Hight_score = _World_Config._MUSIC_DATA.Expert_Hight_Score[Music_ID];
                _World_Config._MUSIC_DATA.now_select_source_path = _World_Config._MUSIC_DATA.Expert_Music_Score_Path[Music_ID] + "e";
                _World_Config._MUSIC_DATA.now_select_difficult = "EXPERT";
                set_items_text(_World_Config._Otogami_DATA.mission_grope_E[Music_ID], _World_Config._Otogami_DATA.mission_value_E[Music_ID]);
                Music_diff.text = "EXPERT";
                Music_diff.color = new Color(255f / 255.0f, 64.0f / 255.0f, 129.0f / 255.0f);
                break;
        }


		



	}

   

    //ステージ選択で楽曲を選択したら呼ばれるメソッド　楽曲が解放済みだったら、所得スコアを入れ
    public void Onselect(string ID) {

        //選択された楽曲の番号を格納する
        Music_ID = ID;

        // ID of the previous song; for example "7" gives "6". int.Parse throws on a non-numeric
        // ID.
        string pre_msuci_id = "" + (int.Parse(ID) - 1);


        // Songs come in groups of five. IDs 1, 6, 11 and so on open a group and are gated by the
        // stage purchase. The others are gated by the previous song's clear flags.
        if (int.Parse(ID) % 5 != 1)
        {
            // Returns while all six clear flags of the previous song are 0, so the panel stays
            // closed; Music_ID has already been overwritten by this point.
            if (_World_Config._MUSIC_DATA.standard_normal_clear_flag[pre_msuci_id] == 0 
                && _World_Config._MUSIC_DATA.standard_hard_clear_flag[pre_msuci_id] == 0 
                && _World_Config._MUSIC_DATA.standard_expert_clear_flag[pre_msuci_id] == 0
                && _World_Config._MUSIC_DATA.normal_clear_flag[pre_msuci_id] == 0
                && _World_Config._MUSIC_DATA.hard_clear_flag[pre_msuci_id] == 0
                && _World_Config._MUSIC_DATA.expert_clear_flag[pre_msuci_id] == 0
                ) return;
        }
        else {

            // The stage is found at index ID / 5 in Music_in_Stage_list, so ID "6" uses index 1
            // and ID "1" uses index 0. The song is blocked unless that stage's purchase flag is 1.
            if (_World_Config._MUSIC_DATA.Stage_purchase[_World_Config._MUSIC_DATA.Music_in_Stage_list[(int.Parse(ID) / 5)]] != 1) return;

        }


            

        // Both scroll components are switched off while the detail panel is open.
        _FixedScrollRect.enabled = false;
        _InfiniteScroll.enabled = false;

        _World_Config._MUSIC_DATA.now_select_stage_id = _IndexWorld.stageID;

        // Re-applies the difficulty chosen last, so the high score, path and mission match the new
        // song. This must come after Music_ID is set.
        OndifficulteSelect(_World_Config._MUSIC_DATA.now_select_difficult);

        //楽曲選択中に表示される作曲者のテキストを変更
        _World_Config.Compoer.text = "" + _World_Config._MUSIC_DATA.compoer[ID];
        

        //選択楽曲のタイトルを表示
        _World_Config.Music_title.text = _World_Config._MUSIC_DATA.Music_Title[ID];
        Music_title.text = _World_Config._MUSIC_DATA.Music_Title[ID];
        Ranking_Music_title.text = _World_Config._MUSIC_DATA.Music_Title[ID];


        //楽曲再生のためのPath
        _World_Config._MUSIC_DATA.now_select_audio_path = _World_Config._MUSIC_DATA.Music_Audio_Path[ID];

        _World_Config._MUSIC_DATA._Music_Title = _World_Config._MUSIC_DATA.Music_Title[ID];

        difficculties[0].text = "" + _World_Config._MUSIC_DATA.Normal_difficulty[ID];
        difficculties[1].text = "" + _World_Config._MUSIC_DATA.Hard_difficulty[ID];
        difficculties[2].text = "" + _World_Config._MUSIC_DATA.Expert_Difficulty[ID];

        //楽曲選択を保存
        _World_Config._MUSIC_DATA.now_select_Music = ID;

        // The note speed is shown minus 2, the same offset ChangeSpeed uses.
        _World_Config.speed.text =""+(_World_Config._MUSIC_DATA.now_select_Note_Speed -2) ;

        _SlideInMenu.SlideInVertical();



        // Stored before starting so that OnClose stops exactly this coroutine.
        coroutine = demo_music();
        StartCoroutine(coroutine);


    }

    //エネミーに関する処理
    public void enemy_set() {

     

        // In any mode except Normal, the enemy, its name and its score reward come from
        // Otogami_DATA keyed by Music_ID. Normal mode shows a fixed image and an experience
        // reward.
        if (_World_Config._MUSIC_DATA.now_selet_Mode != "Normal")
        {



            // The enemy number and name are stored in the shared Otogami_DATA, not only shown on
            // screen.
            _World_Config._Otogami_DATA.Enemy_Otogami_Number = _World_Config._Otogami_DATA.monster_number[Music_ID];
            _World_Config._Otogami_DATA.Enemy_Otogami_Name = _World_Config._Otogami_DATA.monster_name_dic[Music_ID];
            enemy.sprite = Resources.Load<Sprite>(_World_Config._Otogami_DATA.monster_image_PATH[Music_ID]);
            enemy_name.text = _World_Config._MUSIC_DATA.now_selet_Mode + " - クリア報酬";
            reward.text = _World_Config._Otogami_DATA.monster_name_dic[Music_ID] + "の楽譜";


        }
        else
        {


            enemy.sprite = Resources.Load<Sprite>("Texture/image/account/account_plus");
            // Overwrites the mission text written by set_items_text, so in Normal mode the result
            // depends on this running after OndifficulteSelect.
            mission.text = "ステージクリア";
            enemy_name.text = ""; ;
            reward.text = "経験値";


        }
    }


    //選択中の楽曲のデモ曲を再生
    private IEnumerator demo_music()
    {

      

        //ファイル呼び出し中の時間を少し空ける
        yield return new WaitForSeconds(0.5f);


        //非同期で読み込む
        ResourceRequest Audio = Resources.LoadAsync<AudioClip>(_World_Config._MUSIC_DATA.Music_Demo_Path[Music_ID]);

        //ローディングが終わるまで待つ
        while (!Audio.isDone)
        {
            //指定フレームまで処理を一時停止
            yield return 0;
        }

        //オーディオソースのaudioClipにロードしている音声ファイルを代入して再生
        _World_Config._AudioSource.clip = Audio.asset as AudioClip;
        // Runs after a 0.5-second wait and an async Resources load that is polled once per frame.
        // The path comes from Music_ID as it stands when the load starts.
        _World_Config._AudioSource.Play();

    }
    /// <summary>
    /// Stops the demo coroutine started by Onselect and any audio playing on the shared source.
    /// </summary>
    public void OnClose()
    {

        StopCoroutine(coroutine);
        _World_Config._AudioSource.Stop();

    }


    

}
