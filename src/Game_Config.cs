/*
 * Central hub that every gameplay component holds. It links the shared data assets, managers and
 * UI elements assigned in the Inspector, and Start copies the selected note speed from MUSIC_DATA.
 */
using UnityEngine;
using UnityEngine.UI;


public class Game_Config : MonoBehaviour
{

    public MUSIC_DATA _MUSIC_DATA;
    public Otogami_DATA _Otogami_DATA;
    public Score_DATA _Score_DATA;
    public User_DATA _User_DATA;
    public PATH_DATA _PATH_DATA;
    public AudioSource _AudioSource;
    public TimeManager _TimeManager;
    public GameController _GameController;
    public NoteManager _NoteManager;
    public ScoringManager _ScoringManager;
    public MusicManager _MusicManager;
    public Gauge_controller _Gauge_controller;
    public SkillManager _SkillManager;


    

    public float bps = 2.5f;
    public float note_speed=5;
    /// <summary>
    /// Judgement window unit in frames. InputManager multiplies it by one 60 fps frame, so 4 gives
    /// tap windows of about 0.067, 0.133, 0.2 and 0.267 s.
    /// </summary>
    public float decision = 4;

    public Image My_Icon;
    public Image My_Icon_Frame;
    public Image My_Image;
    public Text My_Otogami_Name;

    public Image User_Icon;
    public Image User_Icon_Frame;

    public Text User_Name;
    public Text User_Rank;

    public Music_progress _Music_progress;
    
    public NumSprite ScoreLabel;
    public Enemy _Enemy;


    public Slider slider_gameobj;

    public Slider Skill_gauge;
    public GameObject[] My_Skills;
    public int Skill_count;

    void Start() {
        note_speed = _MUSIC_DATA.now_select_Note_Speed;
    }



}
