/*
 * Sets up the ranking panel from the stored selection: it shows the label for any mode other than
 * "Normal" and titles the panel with the selected difficulty.
 */
using UnityEngine;
using UnityEngine.UI;

public class get_Item_view_setactive : MonoBehaviour {
    public MUSIC_DATA _MUSIC_DATA;
    public GameObject label;
    public Text ranking_title;

    void Start()
    {

        
		if(_MUSIC_DATA.now_selet_Mode != "Normal")
		{
			label.SetActive(true);
		}

        // An unrecognised difficulty leaves the title text as it was set in the scene.
        switch (_MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                ranking_title.text = "NORMAL - RANKING";
                break;
            case "HARD":
                ranking_title.text = "HARD - RANKING";
                break;
            case "EXPERT":
                ranking_title.text = "EXPERT - RANKING";
                break;
        }
    }

  
}
