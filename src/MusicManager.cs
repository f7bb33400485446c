/*
 * Owns the song. Start loads the clip from Resources and initialises the progress bar,
 * PlayMusicFromStart plays it when the count-in ends, and Update ends the game once the music time
 * is within 0.5 s of the clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MusicManager : MonoBehaviour
{



    public Game_Config _Config;
    public bool music_is_playing;
    public float now_time;
    public float music;
    private bool flag;

    public void PlayMusicFromStart()
    {

        music_is_playing = true;
        _Config._AudioSource.Play();
    }
    void Start()
    {
        _Config._AudioSource.clip = Resources.Load<AudioClip>(_Config._MUSIC_DATA.now_select_audio_path);
        music = _Config._AudioSource.clip.length;
        _Config._Music_progress.init();

    }
    IEnumerator load()
    {
        WWW wwwFile = new WWW(@"file://" + _Config._MUSIC_DATA.now_select_audio_path + "wav");
        yield return wwwFile;

        _Config._AudioSource.clip = wwwFile.GetAudioClip(false, false, AudioType.WAV);
        music = _Config._AudioSource.clip.length;

    }
    // Update is called once per frame
    void Update()
    {

        if (Mathf.Abs((float)_Config._TimeManager.Music_Time - _Config._AudioSource.clip.length) < 0.5f)
        {
            music_is_playing = false;
            _Config._GameController.SetPhase("GameOver");
        }
    }

    }
