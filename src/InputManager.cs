/*
 * Turns touches into note judgements. Each frame, every touch casts a ray along z through a short
 * window centred on the judgement line at z -7.5. A hit note is dispatched by its GameObject name
 * to the single, hold or slide check. That check compares the note's timing with the music time
 * against windows built from Game_Config.decision, plays a pooled hit effect and reports the
 * judgement to ScoringManager. In battle mode, a held or moving touch on any note also lets the
 * Enemy roll its own hit.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;



public class InputManager : MonoBehaviour
{
    public Game_Config _Config;


    /// <summary>
    /// Indexed by judgement 0–3. Each list needs at least three ParticleSystems, which are used in
    /// turn.
    /// </summary>
    [SerializeField]
    private List<effectlist> Effects = new List<effectlist>();

    /// <summary>
    /// One list per touch index 0–2, each needing at least eight ParticleSystems that are cycled
    /// for the hold glow.
    /// </summary>
    public List<hold_effectlist> holde_effect = new List<hold_effectlist>();

    [Serializable]
    public class effectlist
    {
        public List<ParticleSystem> Effect = new List<ParticleSystem>();
        public effectlist(List<ParticleSystem> effect)
        {
            Effect = effect;
        }
    }

    [Serializable]
    public class hold_effectlist
    {
        public List<ParticleSystem> Hold_Effect = new List<ParticleSystem>();
        public hold_effectlist(List<ParticleSystem> hold_effect)
        {
            Hold_Effect = hold_effect;
        }
    }
    public GameObject Destroyer;
    public Text test;
    public Enemy _Enemy;


    int Began_Layer_Mask = 1 << 8;
    int Stationary_Layer_Mask = 1 << 9;
    int Hold_Layer_Mask = 1 << 10;

    float ray_long;
    float slide_ray_long;
    float ray_start_position_z;
    /// <summary>
    /// One frame at 60 fps, the unit all judgement windows are built from.
    /// </summary>
    float frame_time = 0.0166667f;

    /// <summary>
    /// Running counter whose value modulo 3 picks the next effect instance, so rapid hits don't
    /// restart one system.
    /// </summary>
    int effect_last_play;
    int[] holde_last_play = new int[3];










    /// <summary>
    /// Scores the first window that contains the timing error |timing − music time|, with window i
    /// spanning i × decision frames for i = 1 to 4. Example: with decision 4, an error of 0.1 s
    /// misses 0.067 s but fits 0.133 s, so it scores judgement 1. An error past the last window
    /// does nothing and leaves the note active.
    /// </summary>
    void timingcheck_single(GameObject note, Note _Note)//判定処理用
    {//シングル
        var time = _Config._TimeManager.Music_Time;
        var timing = _Note.timing;
        var v_time = Mathf.Abs(timing - (float)time);

        for (float i = 1; i <= 4; i++)
        {
            if (v_time <= (i * _Config.decision * frame_time))
            {
                Effects[(int)i - 1].Effect[effect_last_play % 3].gameObject.SetActive(true);
                Effects[(int)i - 1].Effect[effect_last_play % 3].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
                Effects[(int)i - 1].Effect[effect_last_play % 3].Play(true);
                effect_last_play++;
                _Config._ScoringManager.scoring((int)i - 1, _Note.difficulty);
                note.SetActive(false);
                return;
            }

        }

    }





    void timingcheck_Holde(GameObject note, Note _Note, TouchPhase touchphase, int touch_count)//判定処理用
    {//ホールド
        bool flag=true;

        // Caps the index at 2 to stay inside holde_effect and holde_last_play.
        if (touch_count > 2)
        {
            touch_count = 2;
        }
        // A missed or released hold (false) ignores further touches, while null still allows a
        // Began.
        if (_Note.touch_flag==false)
        {

            return;
        }
        float time = (float)_Config._TimeManager.Music_Time;
        float timing = _Note.timing;
        float v_time = Mathf.Abs(timing - time);


        switch (touchphase)
        {
            // Hold windows are twice the single ones. A Began inside any of them arms the hold
            // (true) and plays the hit effect without scoring yet.
            case TouchPhase.Began:
                for (float i = 1; i <= 4; i++)
                {
                    if (v_time <= (i * _Config.decision * 2 * frame_time))
                    {
                        _Note.touch_flag=true;
                        Effects[(int)i - 1].Effect[effect_last_play % 3].gameObject.SetActive(true);
                        Effects[(int)i - 1].Effect[effect_last_play % 3].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
                        Effects[(int)i - 1].Effect[effect_last_play % 3].Play(true);
                        effect_last_play++;
                        return;
                    }
                }
                break;
            case TouchPhase.Stationary:
                if(_Note.touch_flag==flag){
                
                // Starts the next glow for this touch only when the current one has stopped, so a
                // held finger plays them one after another.
                if (!holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].isPlaying)
                {
                    holde_last_play[touch_count]++;
                    holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].gameObject.SetActive(true);
                    holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
                    holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].Play(true);
                }

            }
                break;

            case TouchPhase.Moved:

                if(_Note.touch_flag==flag){
                if (!holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].isPlaying)
                {
                    holde_last_play[touch_count]++;
                    holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].gameObject.SetActive(true);
                    holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
                    holde_effect[touch_count].Hold_Effect[holde_last_play[touch_count] % 8].Play(true);
                }

            }
                break;

            // Release judges the end note's timing. Inside a window, the hold scores with that
            // judgement and both notes are moved away and deactivated. At five windows or more,
            // the hold turns missed and is dimmed. Between four and five windows, nothing changes.
            case TouchPhase.Ended:
                if(_Note.touch_flag==flag){
                var hold_timingline = note.GetComponent<HoldLineRenderer>();
                var end = hold_timingline.EndPosition;
                var _note = end.GetComponent<Note>();
                v_time = Mathf.Abs(_note.timing - time);
                MeshRenderer mes_start = note.GetComponent<MeshRenderer>();
                MeshRenderer mes_end = end.GetComponent<MeshRenderer>();

                for (float i = 1; i <= 4; i++)
                {
                    if (v_time <= (i * _Config.decision * 2 * frame_time))
                    {
                        _Config._ScoringManager.scoring((int)i - 1, _Note.difficulty);

                        mes_start.material.color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1.0f);
                        note.transform.position = new Vector3(10.0f, 10.0f, 10.0f);
                        end.transform.position = new Vector3(10.0f, 10.0f, 10.0f);
                        note.SetActive(false);
                        end.SetActive(false);
                        return;
                    }
                }
                if (v_time >= (5 * _Config.decision * 2 * frame_time))
                {
                    _Note.touch_flag=false;
                    mes_start.material.color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.5f);
                }

            }
                break;
        }
    }

    /// <summary>
    /// Uses the signed error, so any touch from two decision-widths before the timing onward,
    /// including late touches, scores judgement 0.
    /// </summary>
    void timingcheck_Slide(GameObject note, Note _Note)//判定処理用
    {//シングル

        float time = (float)_Config._TimeManager.Music_Time;
        float timing = _Note.timing;
        float v_time = timing - time;

        if (v_time <= _Config.decision * 2 * frame_time)
        {
            note.SetActive(false);
            Effects[0].Effect[effect_last_play % 3].gameObject.SetActive(true);
            Effects[0].Effect[effect_last_play % 3].transform.position = new Vector3(note.transform.position.x, 0.52f, -7.5f);
            Effects[0].Effect[effect_last_play % 3].Play(true);
            effect_last_play++;
            _Config._ScoringManager.scoring(0, _Note.difficulty);
        }

    }

    void NoteDecison(GameObject note, TouchPhase touchphase, int touch_count)
    {
        Note _Note = note.GetComponent<Note>();
        // Dispatch relies on the note GameObject's name. Singles are judged only on Began, slides
        // only on Moved or Stationary, and holds on every phase.
        switch (note.name)
        {
            case "Single":
                if (touchphase == TouchPhase.Began)
                {
                    timingcheck_single(note, _Note);

                }
                break;

            case "HoldStart":
                timingcheck_Holde(note, _Note, touchphase, touch_count);
                break;

            case "Slide":
                if (touchphase == TouchPhase.Moved || touchphase == TouchPhase.Stationary)
                {
                    timingcheck_Slide(note, _Note);
                }
                break;

        }

        // Fires on every Moved or Stationary frame over a hit note, so the enemy can roll many
        // times during one hold.
        if (_Config._MUSIC_DATA.now_selet_Mode == "Buttle")
        {
            if (touchphase == TouchPhase.Moved || touchphase == TouchPhase.Stationary)
            {
                _Enemy.Enemy_NoteDecison(_Note.difficulty);
            }
        }
    }


    // Use this for initialization
    void Start()
    {
        // The window length is the distance a note travels in 16 frames, centred on -7.5. Example:
        // note_speed 5 gives 1.333, so the ray starts at -8.167 and the Destroyer is placed 0.52
        // further back, at -8.687.
        ray_long = frame_time * 16 * _Config.note_speed;
        slide_ray_long = frame_time * 10 * _Config.note_speed;
        ray_start_position_z = -7.5f - ray_long / 2;
        Destroyer.transform.position = new Vector3(Destroyer.transform.position.x, Destroyer.transform.position.y, ray_start_position_z - 0.52f);
    }




    // Update is called once per frame
    void Update()
    {
        int touch_count = 0;
        foreach (Touch touch in Input.touches)
        {
            Vector3 tapPoint = touch.position;
            tapPoint.z = 3.16f;
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(tapPoint);
            test.text = worldPoint + "  :  " + tapPoint;

            // The ray starts at the touch's x and note height 0.52. Raycast normalises the
            // direction, so ray_long matters only as the maximum distance.
            Ray ray = new Ray(new Vector3(worldPoint.x, 0.52f, ray_start_position_z), new Vector3(0, 0, ray_long));

            RaycastHit hit = new RaycastHit();

            
            if (Physics.Raycast(ray, out hit, ray_long))
            {
                GameObject note = hit.collider.gameObject;

                NoteDecison(note, touch.phase, touch_count);
            }
            // Counts every touch, hit or not, so the index matches the touch's order in
            // Input.touches.
            touch_count++;
        }
    }
}
