/*
 * Drives one play session. Awake loads the note chart into NoteManager, sets up the mode-specific
 * UI and the otogami and user icons, and fades out the loading screen. Start then enters the phase
 * machine, which counts in, starts the music, and at the end shows a result label and loads the
 * Result scene. Pause is a phase that freezes time scale and audio, and restart undoes it. All
 * shared objects are reached through the Game_Config reference.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public Game_Config _Config;
    string currentPhase = "StartUp";

    public Text title, difficult;

    // Play
    public GameObject Noemal;
    public GameObject Buttle;
    public ChangeScenes _ChangeScenes;
    public LoadingAnimation _LoadingAnimation;

    void Awake()
    {
        Application.targetFrameRate = 60;
        // This runs in Awake, so the chart is read before Start launches ShowReady and the music.
        get_Music_resouce();

        Modesellect();
        set_Icons();
        _LoadingAnimation.FadeOut();

    }



    IEnumerator waittime(GameObject obj)
    {
        yield return new WaitForSeconds(0.3f);   // 0.3秒待つ
        obj.SetActive(false);
    }

    /// <summary>
    /// Hides obj after 0.3 s. WaitForSeconds counts scaled time, so while POSE holds timeScale at 0
    /// the object stays visible until play resumes.
    /// </summary>
    public void waitPopup(GameObject obj)
    {
        StartCoroutine(waittime(obj));
    }



    public GameObject Pose;
    public Button button;
    public Text Otogaminame;
    /// <summary>
    /// Unity passes true when the app goes to the background. Only a running song (time scale 1 and
    /// music time past 0) is paused, by showing the pause panel, firing the button's click handlers
    /// and entering POSE.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true
            && Time.timeScale == 1
            && _Config._TimeManager.Music_Time > 0)
        {
            Pose.SetActive(true);
            button.onClick.Invoke();
            SetPhase("POSE");
        }
        else
        {
            Debug.Log("applicationDidBecomeActive or onResume");
        }
    }

    //アイコンなどセット
    void set_Icons()
    {


        // All frame sprites come from one resource path. Array.Find picks the first sprite whose
        // name matches and yields null when none does.
        Sprite[] sprites = Resources.LoadAll<Sprite>(_Config._PATH_DATA.Tex_Frame_Rearity);
        _Config.My_Icon.sprite = Resources.Load<Sprite>(_Config._Otogami_DATA.My_Icon_Pass);
        _Config.My_Icon_Frame.sprite = Array.Find(sprites, (Sprite sprite) =>
        {
            return sprite.name.Equals(_Config._Otogami_DATA.My_Icon_Frame_name);
        });
        _Config.My_Image.sprite = Resources.Load<Sprite>(_Config._Otogami_DATA.My_Image_Pass);
        _Config.My_Otogami_Name.text = _Config._Otogami_DATA.My_Otogami_Name;



        _Config.User_Icon.sprite = Resources.Load<Sprite>(_Config._User_DATA.User_Icon_Pass);
        _Config.User_Icon_Frame.sprite = Array.Find(sprites, (Sprite sprite) =>
        {
            return sprite.name.Equals(_Config._User_DATA.User_Icon_Frame_name);
        });
        _Config.User_Name.text = _Config._User_DATA.user_name;
        _Config.User_Rank.text = "Rank " + _Config._User_DATA.rank;

        Otogaminame.text = _Config._Otogami_DATA.My_Otogami_Name;
    }

    void Start()
    {

        SetPhase("StartUp");
    }

    /// <summary>
    /// Normal and Tune hide the battle UI and show the title plus a difficulty label. Each level
    /// gets a colour whose RGB components are divided by 255 into Unity's 0–1 range. Buttle instead
    /// hides the normal UI, and any other mode changes nothing.
    /// </summary>
    void Modesellect()
    {
        switch (_Config._MUSIC_DATA.now_selet_Mode)
        {
            case "Normal":
                Buttle.SetActive(false);
                title.text = _Config._MUSIC_DATA._Music_Title;
                switch (_Config._MUSIC_DATA.now_select_difficult)
                {

                    case "NORMAL":
                        difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                        difficult.color = new Color(0f / 255f, 200f / 255f, 83f / 255f);
                        break;

                    case "HARD":
                        difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                        difficult.color = new Color(242f / 255f, 147f / 255f, 18f / 255f);
                        break;

                    case "EXPERT":
                        difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                        difficult.color = new Color(255f / 255f, 64f / 255f, 129f / 255f);
                        break;

                    default:
                        Debug.Log("missあるで");
                        break;
                }
                break;
            case "Tune":
                Buttle.SetActive(false);
                title.text = _Config._MUSIC_DATA._Music_Title;
                switch (_Config._MUSIC_DATA.now_select_difficult)
                {

                    case "NORMAL":
                        difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                        difficult.color = new Color(0f / 255f, 200f / 255f, 83f / 255f);
                        break;

                    case "HARD":
                        difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                        difficult.color = new Color(242f / 255f, 147f / 255f, 18f / 255f);
                        break;

                    case "EXPERT":
                        difficult.text = _Config._MUSIC_DATA.now_select_difficult;
                        difficult.color = new Color(255f / 255f, 64f / 255f, 129f / 255f);
                        break;

                    default:
                        Debug.Log("missあるで");
                        break;
                }
                break;

            case "Buttle":
                Noemal.SetActive(false);
                break;


        }


    }
    public void ReturnToSelect()
    {
        _ChangeScenes.ChangeScene("World");
    }


    /// <summary>
    /// Count-in: after 1 s it shows game_label[0], and after 2.5 s more it starts the music and
    /// sets the phase to Play.
    /// </summary>
    System.Collections.IEnumerator ShowReady()
    {
        yield return new WaitForSeconds(1f);
        game_label[0].SetActive(true);
        yield return new WaitForSeconds(2.5f);
        _Config._MusicManager.PlayMusicFromStart();
        currentPhase = "Play";
    }

    /// <summary>
    /// Reverses POSE by restoring time scale, resuming the audio source and setting the playing
    /// flag again.
    /// </summary>
    IEnumerator Restart()
    {
        Time.timeScale = 1;
        _Config._AudioSource.UnPause();
        _Config._MusicManager.music_is_playing = true;
        yield return null;
    }

    public void restart()
    {
        StartCoroutine(Restart());

    }

    void get_Music_resouce()
    {
        // Reads the chart TextAsset at the selected path, decodes its bytes as UTF-8 and gives
        // NoteManager a reader over the text. A missing asset fails with a NullReferenceException
        // on .bytes.
        TextReader reader = new StringReader(Encoding.UTF8.GetString(((TextAsset)Resources.Load(_Config._MUSIC_DATA.now_select_source_path)).bytes));
        _Config._NoteManager.ReadCSV(reader);
        _Config._NoteManager.readCSV_flag = true;
    }

    public GameObject[] game_label;
    /// <summary>
    /// StartUp falls straight through to Play, NowLoding does nothing, and unknown phase names are
    /// ignored.
    /// </summary>
    public void SetPhase(string nextPhase)
    {
        switch (nextPhase)
        {
            case "NowLoding":
                break;

            case "StartUp":
                SetPhase("Play");
                break;

            case "Play":
                StartCoroutine(ShowReady());
                break;

            case "POSE":
                Time.timeScale = 0;
                _Config._AudioSource.Pause();
                _Config._MusicManager.music_is_playing = false;
                break;

            case "GameOver":
                StartCoroutine(gameover());
                break;
        }
    }

    /// <summary>
    /// Shows game_label[1] on a full combo and game_label[2] otherwise, then switches to the Result
    /// scene after 2 s.
    /// </summary>
    IEnumerator gameover()
    {
        if (_Config._ScoringManager.fullcombflag)
        {
            game_label[1].SetActive(true);
        }
        else
        {
            game_label[2].SetActive(true);
        }
        yield return new WaitForSeconds(2f);
        _ChangeScenes.ChangeScene("Result");
    }


}
