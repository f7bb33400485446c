/*
 * Hides the loading animation, then shows the menu picture whose path is stored under "image" in
 * the saved User_icon file, keeping that path on User_DATA too.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Menu_Start : MonoBehaviour {

    public Image Otogami;
    public User_DATA _User_DATA;
    public LoadingAnimation _LoadingAnimation;

	// Use this for initialization
	void Start () {
        _LoadingAnimation.FadeOut();
        var file = Save_Json.FileLoad("User_icon");
        var icon = JsonMapper.ToObject(file);
        _User_DATA.Menu_back_otogami_image = (string)icon["image"];
        Otogami.sprite = Resources.Load<Sprite>(_User_DATA.Menu_back_otogami_image);
	}
}
