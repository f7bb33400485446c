/*
 * Shared holder through which other scripts reach the music, user, monster and path data, the
 * common audio source, the stamina controller and the shared header texts.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class World_Config : MonoBehaviour {
    public MUSIC_DATA _MUSIC_DATA;
    public User_DATA  _User_DATA;
    public Otogami_DATA _Otogami_DATA;
    public PATH_DATA _PATH_DATA;


    public Text Hight_score;
    public Text Music_title;
    public Text Compoer;
    private AudioClip Audio;
    public AudioSource _AudioSource;

    public StaminaController _StaminaController;

    public Text speed;

    public ChangeSpeed _ChangeSpeed;
}
