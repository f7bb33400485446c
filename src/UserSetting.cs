/*
 * Fills the player header from User_DATA: name, rank, icon and frame, the experience bar, and the
 * stone, money and piece counts. Start also loads experience from the "stamina" save file. change
 * redraws the same fields without reloading, after other code has edited User_DATA.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UserSetting : MonoBehaviour {

  
    public Text UserName;
    public Text Rank;
    public Image User_Icon;
    public Image User_Icon_Frame;
    public User_DATA _User_DATA;
    public Otogami_DATA _Otogami_DATA;
    public PATH_DATA _PATH_DATA;
    public Text exp_text;
    public Slider exp_slider;
    public Text stone;
    public Text money;
    public Text piace;

    // Use this for initialization
    void Start () {


        Sprite[] Tex_frame_arths = Resources.LoadAll<Sprite>(_PATH_DATA.Tex_Frame_Rearity);
        UserName.text = _User_DATA.user_name;
        Rank.text = _User_DATA.rank + "";
        User_Icon.sprite = Resources.Load<Sprite>(_User_DATA.User_Icon_Pass);
        // Picks the sprite in the frame folder whose name matches User_Icon_Frame_name; with no
        // match the sprite is null.
        User_Icon_Frame.sprite = System.Array.Find<Sprite>(Tex_frame_arths, sprite => sprite.name.Equals(_User_DATA.User_Icon_Frame_name));


       string jsonString = Save_Json.FileLoad("stamina");

       JsonData readfile_json_datas = JsonMapper.ToObject(jsonString);

        // A missing or unparsable exp entry sets experience to 0.
        try
        {
            _User_DATA.experience = int.Parse(readfile_json_datas["exp"].ToString());
        }
        catch {

            _User_DATA.experience = 0;

        }
        exp_text.text = _User_DATA.experience + "/" + _User_DATA.max_experience;
        // Float division gives the bar fill; for example, 30 of 120 gives 0.25.
        exp_slider.value = (float)_User_DATA.experience / _User_DATA.max_experience;


        stone.text = _User_DATA.stone + ""; ;
        money.text = _User_DATA.money + "";
        piace.text = _User_DATA.piece + "";


    }

    public void change()
    {
        Sprite[] Tex_frame_arths = Resources.LoadAll<Sprite>(_PATH_DATA.Tex_Frame_Rearity);
        UserName.text = _User_DATA.user_name;
        Rank.text = _User_DATA.rank + "";
        User_Icon.sprite = Resources.Load<Sprite>(_User_DATA.User_Icon_Pass);
        User_Icon_Frame.sprite = System.Array.Find<Sprite>(Tex_frame_arths, sprite => sprite.name.Equals(_User_DATA.User_Icon_Frame_name));




        exp_text.text = _User_DATA.experience + "/" + _User_DATA.max_experience;
        exp_slider.value = (float)_User_DATA.experience / _User_DATA.max_experience;

        stone.text = _User_DATA.stone + "";
        money.text = _User_DATA.money + "";
        piace.text = _User_DATA.piece + "";





    }
}
