/*
 * Sets the result screen's icons on Start and sequences the result steps. NextPhase raises Phase,
 * stops every coroutine on ResultController and calls the step for the new phase.
 * ResultController's animations call NextPhase when they end, so the steps chain from
 * Disition_countUP at phase 0 to return_button_On at phase 10.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Result_Events : MonoBehaviour
{
    public PATH_DATA _PATH_DATA;

    public User_DATA _User_DATA;

    public Otogami_DATA _Otogami_DATA;

    public ResultController _ResultController;

    public Image My_Icon;

    public Image My_Icon_Frame;

    public Image My_Image;

    public Image User_Icon;

    public Image User_Icon_Frame;

    /// <summary>
    /// Starts at -1 so the first NextPhase call runs phase 0.
    /// </summary>
    private int Phase = -1;

    private void Start()
    {
        // One frame sheet serves both icons, and each frame is picked by sprite name; Array.Find
        // gives null when no name matches.
        Sprite[] Sprites_frame = Resources.LoadAll<Sprite>(this._PATH_DATA.Tex_Frame_Rearity);
        this.My_Icon.sprite = Resources.Load<Sprite>(this._Otogami_DATA.My_Icon_Pass);
        this.My_Icon_Frame.sprite = Array.Find<Sprite>(Sprites_frame, (Sprite sprite) => sprite.name.Equals(this._Otogami_DATA.My_Icon_Frame_name));
        this.My_Image.sprite = Resources.Load<Sprite>(this._Otogami_DATA.My_Image_Pass);
        this.User_Icon.sprite = Resources.Load<Sprite>(this._User_DATA.User_Icon_Pass);
        this.User_Icon_Frame.sprite = Array.Find<Sprite>(Sprites_frame, (Sprite sprite) => sprite.name.Equals(this._User_DATA.User_Icon_Frame_name));
    }

    public void NextPhase()
    {
        this.Phase++;
        // Stopping first ends any counters left from the previous phase, such as the remaining
        // decision counters, before the next step starts.
        this._ResultController.stop_coroutine();
        switch (this.Phase)
        {
            case 0:
                this._ResultController.Disition_countUP();
                return;
            case 1:
                this._ResultController.Combo_countUP();
                return;
            case 2:
                this._ResultController.Score_countUP();
                return;
            case 3:
                this._ResultController.set_rank();
                return;
            case 4:
                this._ResultController.popUp_getitem();
                return;
            case 5:
                this._ResultController.User_EXP_countUP();
                return;
            case 6:
                this._ResultController.User_coin_countUP();
                return;
            case 7:
                this._ResultController.User_fragment_countUP();
                return;
            case 8:
                this._ResultController.instantiate_recipe();
                return;
            case 9:
                this._ResultController.popUp_getitem_EXP_countUP();
                return;
            case 10:
                this._ResultController.return_button_On();
                return;
            // Calls after phase 10 only raise Phase and stop coroutines.
            default:
                return;
        }
    }
}
