/*
 * Keeps the world-select header in step with scrolling. Each frame it maps the current world index
 * to a stage ID, shows that stage's name, shows the buy button for an unpurchased stage and
 * updates the icon and lock images.
 */
using UnityEngine;
using UnityEngine.UI;


public class IndexWorld : MonoBehaviour {
    public Text World_title;
    public FixedScrollRect _FixedScrollRect;
    public World_Config _Config;
    public Image[] stage_icons;
    public Image[] crrent_stage_icons;

    public Image[] lock_icons;

    public GameObject Stage_Buy_Button;

    public string stageID;
    

    public void init() {

        // Scrolls to the saved stage at 2208 units per world; for example, stage "3" gives -4416.
        _FixedScrollRect.AnchoredPosition = (int.Parse( _Config._MUSIC_DATA.now_select_stage_id) -1) * -2208f;

    }
    void Update()
    {
        // Any failed lookup, such as an index past the stage list, is swallowed and skips the rest
        // of that frame's update.
        try
        {


            stageID= _Config._MUSIC_DATA.Music_in_Stage_list[_FixedScrollRect.crrent_world];
            World_title.text = _Config._MUSIC_DATA.stage_name[stageID];



            if (_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[(_FixedScrollRect.crrent_world)]] == 1)
            {

                Stage_Buy_Button.SetActive(false);
            }
            else
            {


                Stage_Buy_Button.SetActive(true);
            }

            for (int i = 0; i < stage_icons.Length; i++) {
                if (i == _FixedScrollRect.crrent_world)
                {

                    // The current world gets its highlighted icon only when purchased; otherwise
                    // its icons are left as they were.
                    if (_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[(i)]] == 1)
                    {
                        stage_icons[i].enabled = false;
                        crrent_stage_icons[i].enabled = true;
                    }

                }
                else {

                    stage_icons[i].enabled = true;
                    crrent_stage_icons[i].enabled = false;

                } 

                if (_Config._MUSIC_DATA.Stage_purchase[_Config._MUSIC_DATA.Music_in_Stage_list[(i)]] == 1)
                {
                    lock_icons[i].enabled = false;
                }
                else {
                
                    lock_icons[i].enabled = true;
                }

            }

           


        }
        catch {

            


        }

    }
}
