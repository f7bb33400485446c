/*
 * Keeps one music player alive across scene loads and switches or pauses its track to suit the
 * active scene. Update polls the scene name each frame and calls changeBGM when it changes, and
 * changeBGM starts a coroutine for that scene. change_bgm either fades the shared AudioSource out
 * and hands off to load_music, or resumes a paused clip with the same name. load_music loads the
 * new clip asynchronously, plays it and fades it up to 0.3. Every coroutine writes the same
 * volume, so a fade started while another is running competes with it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameBGM : MonoBehaviour
{
    private AudioClip AudioClip;

    private string sceneName = string.Empty;

    private AudioSource _AudioSource;
    public MUSIC_DATA _MUSIC_DATA;

    public PATH_DATA PATH_DATA;

    // Use this for initialization
    void Start()
    {
        // Without this, the object would be destroyed with the first scene, and both the music and
        // the scene polling would stop.
        DontDestroyOnLoad(this);

        _AudioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (sceneName != SceneManager.GetActiveScene().name)
        {
            sceneName = SceneManager.GetActiveScene().name;

            changeBGM(sceneName);
        }
    }

    private void changeBGM(string sceneName)
    {
        // Scenes without a case leave the music as it is. Moving between scenes that share a clip
        // name, such as Title to Menu, keeps the track playing without restarting it.
        switch (sceneName)
        {
            case "Title":
                StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
                break;

            case "Menu":
                StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
                break;

            case "Store":
                StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
                break;

            case "Achievement":
                StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
                break;

            case "OtogamiTop":
                StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
                break;

            case "Config":
                StartCoroutine(change_bgm("Otogami_Game_BGM_Loop", "GameBGM/Otogami_Game_BGM_Loop"));
                break;

            case "Story":
                StartCoroutine(change_bgm("Otogami_Game_BGM_Inst", "GameBGM/Otogami_Game_BGM_Inst"));
                break;

            case "World":
                StartCoroutine(bgm_pause());
                break;

            case "Main":

                if (_AudioSource.isPlaying)
                {
                    _AudioSource.Pause();
                }
                break;
            case "Result":
                StartCoroutine(change_bgm(_MUSIC_DATA.Music_Demo_Path[_MUSIC_DATA.now_select_Music], _MUSIC_DATA.Music_Demo_Path[_MUSIC_DATA.now_select_Music]));
                break;
        }
    }

    private IEnumerator bgm_pause()
    {
        // Volume drops 0.05 per frame, so from 0.3 it takes about six frames to reach the pause.
        while (_AudioSource.volume != 0)
        {
            _AudioSource.volume -= 0.05f;
            yield return 0;
        }

        _AudioSource.Pause();
    }

    private IEnumerator change_bgm(string bgm_name, string bgm_path)
    {
        // A clip with another name is faded out at 0.01 per frame, about thirty frames from 0.3.
        // load_music then runs as its own coroutine, so this one can end without waiting for the
        // load.
        if (_AudioSource.clip.name != bgm_name)
        {
            while (_AudioSource.volume != 0)
            {
                _AudioSource.volume -= 0.01f;
                yield return 0;
            }

            StartCoroutine(load_music(bgm_path));
        }
        else
        {
            // When the clip is the same, a stopped or paused source is resumed and faded back up,
            // and a playing one is left alone.
            if (!_AudioSource.isPlaying)
            {
                _AudioSource.UnPause();
                while (_AudioSource.volume < 0.3f)
                {
                    _AudioSource.volume += 0.01f;
                    yield return 0;
                }
            }
        }

        yield return 0;
    }

    private IEnumerator load_music(string bgm_path)
    {
        yield return new WaitForSeconds(0.5f);

        ResourceRequest Audio = Resources.LoadAsync<AudioClip>(bgm_path);
        while (!Audio.isDone)
        {
            yield return 0;
        }

        _AudioSource.clip = Audio.asset as AudioClip;
        _AudioSource.Play();

        while (_AudioSource.volume < 0.3f)
        {
            _AudioSource.volume += 0.01f;
            yield return 0;
        }
    }
}
