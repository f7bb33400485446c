/*
 * Highlights the selected button in a row. With more than two icons it marks the stored
 * difficulty, otherwise the stored mode, and Onclick moves the highlight to the clicked index.
 */
using UnityEngine;
using UnityEngine.UI;

public class hover_on : MonoBehaviour {

    public Image[] hover_icon;
    public Text[] difficult_text;
    public World_Config _Config;

    void Start () {


        for (int i = 0; i < hover_icon.Length; i++)
        {
            hover_icon[i].enabled = false;
        }

        // Three or more icons mean the difficulty row, whose selected text turns white; the
        // two-icon mode row gets no text colouring here.
        if (hover_icon.Length > 2)
        {
            switch (_Config._MUSIC_DATA.now_select_difficult)
            {
                case "NORMAL":
                    hover_icon[0].enabled = true;
                    difficult_text[0].color = new Color(1, 1, 1);
                    break;
                case "HARD":
                    hover_icon[1].enabled = true;
                    difficult_text[1].color = new Color(1, 1, 1);
                    break;
                case "EXPERT":
                    hover_icon[2].enabled = true;
                    difficult_text[2].color = new Color(1, 1, 1);
                    break;
            }

        }
        else
        {
            switch (_Config._MUSIC_DATA.now_selet_Mode)
            {
                case "Normal":
                    hover_icon[0].enabled = true;
                    break;

                case "Tune":
                    hover_icon[1].enabled = true;
                    break;
            }
        }
    }

    public void Onclick(int button_number)
    {

        for (int i = 0; i < hover_icon.Length; i++)
        {
            hover_icon[i].enabled = false;
            // Unselected texts take the blue (3, 155, 229) tint. The try blocks swallow the
            // IndexOutOfRangeException raised when difficult_text is shorter than hover_icon, for
            // example when it is empty.
            try { difficult_text[i].color = new Color(3.0f / 255, 155.0f / 255, 229.0f / 255); } catch { }

            // A button_number outside the array leaves every icon switched off.
            if (i == button_number)
            {
                hover_icon[i].enabled = true;
                try { difficult_text[i].color = new Color(1, 1, 1); } catch { }

            }
        }


    }
}
