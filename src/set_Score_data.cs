/*
 * Fills the recipe detail view. set_data records the chosen id both locally and in
 * Otogami_Score_DATA.now_select_score_id, which the awake, sale and lock requests read. It also
 * shows the recipe's image, name, piece count, cost and lock icon. The two popup methods reuse the
 * last selected id to build the confirmation text and to choose between the awake and sale
 * buttons, so set_data must run before them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class set_Score_data : MonoBehaviour
{
    public Otogami_Score_DATA _Otogami_Score_DATA;

    public User_DATA _User_DATA;

    public PATH_DATA _PATH_DATA;

    public Image Otogami_score;

    public Text Score_name;

    public Text My_piace;

    public Text cost_piase;

    public Image lock_Icon;

    public Text Awake_wards;

    public GameObject Awake_Button;

    public GameObject Sale_Button;

    private string last_select_ID;

    private Sprite[] resourece_lock;

    private void Start()
    {
        // Loaded once here; set_data picks the lock sprites from this array by name.
        this.resourece_lock = Resources.LoadAll<Sprite>("Texture/image/MyOtogami/monster_detail_menu");
    }

    public void set_data(string score_ID)
    {
        this.last_select_ID = score_ID;
        this._Otogami_Score_DATA.now_select_score_id = score_ID;
        // The image path is Tex_Otogami_recipe with the monster number appended.
        this.Otogami_score.sprite = Resources.Load<Sprite>(this._PATH_DATA.Tex_Otogami_recipe + this._Otogami_Score_DATA.monster_number[score_ID]);
        this.Score_name.text = this._Otogami_Score_DATA.recipe_name[score_ID];
        this.My_piace.text = "" + this._User_DATA.piece;
        this.cost_piase.text = "- " + this._Otogami_Score_DATA.cost[score_ID];
        string protect;
        if ((protect = this._Otogami_Score_DATA.protect[score_ID]) != null)
        {
            // "0" shows monster_detail_menu_1 and "2" shows monster_detail_menu_0; any other value
            // leaves the previous icon.
            if (protect == "0")
            {
                this.lock_Icon.sprite = Array.Find<Sprite>(this.resourece_lock, (Sprite sprite) => sprite.name.Equals("monster_detail_menu_1"));
                return;
            }
            if (protect == "2")
            {
                this.lock_Icon.sprite = Array.Find<Sprite>(this.resourece_lock, (Sprite sprite) => sprite.name.Equals("monster_detail_menu_0"));
            }
        }
    }

    public void Awake_popup_massage()
    {
        // A protected recipe leaves the sale button disabled and dimmed to 0.8 alpha.
        // Sale_popup_massage does not change this, so the sale button keeps whatever state this
        // method last set.
        if (this._Otogami_Score_DATA.protect[this.last_select_ID] == "2")
        {
            this.Sale_Button.GetComponent<Button>().enabled = false;
            this.Sale_Button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.8f);
        }
        else
        {
            this.Sale_Button.GetComponent<Button>().enabled = true;
            this.Sale_Button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        this.Awake_Button.SetActive(true);
        this.Sale_Button.SetActive(false);
        // The prompt combines the cost and the recipe name of the last selected id.
        this.Awake_wards.text = "オトガミのかけらを" + this._Otogami_Score_DATA.cost[this.last_select_ID] + "個消費して\n" + this._Otogami_Score_DATA.recipe_name[this.last_select_ID] + "を演奏しますか？";
    }

    public void Sale_popup_massage()
    {
        this.Awake_Button.SetActive(false);
        this.Sale_Button.SetActive(true);
        this.Awake_wards.text = this._Otogami_Score_DATA.recipe_name[this.last_select_ID] + "を返還しますか？";
    }
}
