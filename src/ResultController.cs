/*
 * Drives the result screen one step at a time. Start fills the fixed texts, the sliders and the
 * clear rank. Each public step method is called by Result_Events.NextPhase and starts an animation
 * that ends by calling NextPhase again. CountUP animates numbers one digit place at a time,
 * CountSlider fills experience sliders through level-ups, and dilay just waits. The responce_
 * fields must be filled before the experience, money and fragment steps run, and those steps also
 * write the new values into User_DATA.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultController : MonoBehaviour
{
    public Score_DATA _Score_DATA;

    public MUSIC_DATA _MUSIC_DATA;

    public User_DATA _User_DATA;

    public Otogami_DATA _Otogami_DATA;

    public Result_Events _Result_Events;

    public Popups Get_Item_Menu;

    public Text Difficult;

    public Text Title;

    public Text Score;

    public Text HIScore;

    public Text[] Disition;

    public Text MaxCombo;

    public GameObject[] Review;

    public GameObject FULL_combo;

    public GameObject PERF_FULL_combo;

    public GameObject New_Best;

    public GameObject NextPhaseButton;

    public Slider User_EXP_Slider;

    public Text User_Rank;

    public Text Next_Rankup_EXP;

    public Text Get_User_EXP;

    public Text money;

    public Text get_money;

    public Text fragment;

    public Text get_fragment;

    public GameObject Otogami_Score;

    public GameObject[] Otogami_Score_parent;

    public Text Otogami_name;

    public Text Otogami_Level;

    public Slider Otogami_EXP_Slider;

    public Text Otogami_EXP;

    public Text Get_Otogami_EXP;

    public GameObject MAP_Button;

    public GameObject Return_Button;

    /// <summary>
    /// Index into Review, from 0 for a perfect score to 4 for a score below 800000.
    /// </summary>
    private int Rank;

    /// <summary>
    /// Sum of all decision counts, compared with Max_Combo to detect a full combo.
    /// </summary>
    private int Note_Num;

    /// <summary>
    /// Holds only the last coroutine started; stopping goes through stop_coroutine, which stops all
    /// of them.
    /// </summary>
    public IEnumerator now_coroutine;

    public AudioSource[] _AudioSource;

    public AudioClip[] soundeffects;

    public int responce_money;

    public int responce_get_experinece;

    public int responce_experinece;

    public int responce_experinece_next;

    public int responce_life;

    public int responce_rank;

    public int responce_fragment;

    public int responce_Otogami_get_experinece;

    public int responce_Otogami_experinece;

    public int responce_Otogami_experinece_next;

    public int responce_Otogami_level;

    public int responce_Otogami_level_delta;

    public string recipe_image_path;

    private void Start()
    {
        switch (this._MUSIC_DATA.now_select_difficult)
        {
            case "NORMAL":
                this.Difficult.text = this._MUSIC_DATA.now_select_difficult;
                this.Difficult.color = new Color(0f, 0.78431374f, 0.3254902f);
                break;
            case "HARD":
                this.Difficult.text = this._MUSIC_DATA.now_select_difficult;
                this.Difficult.color = new Color(0.9490196f, 0.5764706f, 0.07058824f);
                break;
            case "EXPERT":
                this.Difficult.text = this._MUSIC_DATA.now_select_difficult;
                this.Difficult.color = new Color(1f, 0.2509804f, 0.5058824f);
                break;
            // Any other difficulty name leaves the text and colour unchanged and is only logged.
            default:
                Debug.Log("missあるで");
                break;
        }
        this.Title.text = this._MUSIC_DATA._Music_Title;
        // Loops over Disition.Length, so My_Decision_Count needs at least that many entries.
        for (int i = 0; i < this.Disition.Length; i++)
        {
            this.Note_Num += this._Score_DATA.My_Decision_Count[i];
        }
        // Later checks overwrite earlier ones. For example, a score of 850000 gives 3, but if
        // Max_Combo equals Note_Num the rank becomes 1 even below 800000, and exactly 1000000
        // gives 0.
        this.Rank = 4;
        if (this._Score_DATA.My_Score >= 800000)
        {
            this.Rank = 3;
        }
        if (this._Score_DATA.My_Score >= 900000)
        {
            this.Rank = 2;
        }
        if (this._Score_DATA.Max_Combo == this.Note_Num)
        {
            this.Rank = 1;
        }
        if (this._Score_DATA.My_Score == 1000000)
        {
            this.Rank = 0;
        }
        this.User_Rank.text = "" + this._User_DATA.rank;
        // Casting to float keeps the ratio fractional; for example, 30/120 gives 0.25 instead of
        // integer 0.
        this.User_EXP_Slider.value = (float)this._User_DATA.experience / this._User_DATA.max_experience;
        this.Next_Rankup_EXP.text = string.Empty;
        this.Get_User_EXP.text = string.Empty;
        this.money.text = "" + this._User_DATA.money;
        this.get_money.text = string.Empty;
        this.fragment.text = "" + this._User_DATA.piece;
        this.get_fragment.text = string.Empty;
        this.Otogami_name.text = "" + this._Otogami_DATA.My_Otogami_Name;
        this.Otogami_Level.text = "" + this._Otogami_DATA.Otogami_Level;
        this.Otogami_EXP_Slider.value = (float)this._Otogami_DATA.experience / this._Otogami_DATA.max_experience;
        this.Otogami_EXP.text = this._Otogami_DATA.experience + "/" + this._Otogami_DATA.max_experience;
        this.Get_Otogami_EXP.text = string.Empty;
    }

    public void Disition_countUP()
    {
        for (int i = 0; i < this.Disition.Length; i++)
        {
            this.Disition[i].text = "" + 0;
            // One counter per decision type runs at the same time, and each calls NextPhase when
            // it finishes.
            this.now_coroutine = this.CountUP(this._Score_DATA.My_Decision_Count[i], this.Disition[i]);
            base.StartCoroutine(this.now_coroutine);
        }
    }

    public void Combo_countUP()
    {
        this.MaxCombo.text = "" + 0;
        this.now_coroutine = this.CountUP(this._Score_DATA.Max_Combo, this.MaxCombo);
        base.StartCoroutine(this.now_coroutine);
    }

    public void Score_countUP()
    {
        this.Score.text = "" + 0;
        this.now_coroutine = this.CountUP(this._Score_DATA.My_Score, this.Score);
        base.StartCoroutine(this.now_coroutine);
        this.HIScore.text = "" + this._MUSIC_DATA.Hight_score;
        // New_Best shows only for a strictly higher score; a tie does not count.
        if (this._MUSIC_DATA.Hight_score < this._Score_DATA.My_Score)
        {
            this.New_Best.SetActive(true);
        }
    }

    public void set_rank()
    {
        // Review needs at least five entries, one for each rank from 0 to 4.
        this.Review[this.Rank].SetActive(true);
        // A perfect score shows only the perfect full-combo badge; otherwise a full combo shows
        // FULL_combo.
        if (this._Score_DATA.My_Score == 1000000)
        {
            this.PERF_FULL_combo.SetActive(true);
        }
        else if (this.Note_Num == this._Score_DATA.Max_Combo)
        {
            this.FULL_combo.SetActive(true);
        }
        // After the rank is shown, waits two seconds before the next phase.
        this.dilay(2f);
    }

    public void popUp_getitem()
    {
        this.Get_Item_Menu.OtherOpen();
        this.dilay(0.5f);
    }

    public void User_EXP_countUP()
    {
        // responce_life is passed as the number of level-ups to animate, and the level text counts
        // up from the current User_DATA.rank.
        this.now_coroutine = this.CountSlider(this.responce_life, this.User_EXP_Slider, this.responce_experinece, this.responce_experinece_next, this.User_Rank, this._User_DATA.rank);
        base.StartCoroutine(this.now_coroutine);
    }

    public void User_coin_countUP()
    {
        // The reply values are committed to User_DATA here, after the slider step has already read
        // the old rank.
        this.Next_Rankup_EXP.text = this.responce_experinece + "/" + this.responce_experinece_next;
        this.Get_User_EXP.text = "+" + this.responce_get_experinece;
        this._User_DATA.rank = this.responce_rank;
        this._User_DATA.experience = this.responce_experinece;
        this._User_DATA.max_experience = this.responce_experinece_next;
        // The target is computed before money is increased, so it equals the new total; for
        // example, 500 plus 120 counts up to 620.
        this.now_coroutine = this.CountUP(this._User_DATA.money + this.responce_money, this.money);
        base.StartCoroutine(this.now_coroutine);
        this._User_DATA.money += this.responce_money;
        this.get_money.text = "+ " + this.responce_money;
    }

    public void User_fragment_countUP()
    {
        this.now_coroutine = this.CountUP(this._User_DATA.piece + this.responce_fragment, this.fragment);
        base.StartCoroutine(this.now_coroutine);
        this._User_DATA.piece += this.responce_fragment;
        this.get_fragment.text = "+ " + this.responce_fragment;
    }

    public void instantiate_recipe()
    {
        // An empty path skips the recipe image, and the step then moves on at once with no delay.
        if (this.recipe_image_path != string.Empty)
        {
            GameObject recipe = (GameObject)UnityEngine.Object.Instantiate(this.Otogami_Score, this.Otogami_Score_parent[0].transform.position, Quaternion.identity);
            Image recipe_image = recipe.GetComponent<Image>();
            // Setting the parent after Instantiate keeps the world position taken from
            // Otogami_Score_parent[0].
            recipe.transform.parent = this.Otogami_Score_parent[0].transform;
            recipe_image.sprite = Resources.Load<Sprite>(this.recipe_image_path);
        }
        this._Result_Events.NextPhase();
    }

    public void popUp_getitem_EXP_countUP()
    {
        this.now_coroutine = this.CountSlider(this.responce_Otogami_level_delta, this.Otogami_EXP_Slider, this.responce_Otogami_experinece, this.responce_Otogami_experinece_next, this.Otogami_Level, this._Otogami_DATA.Otogami_Level);
        base.StartCoroutine(this.now_coroutine);
        // The button appears as the slider starts; when the slider finishes it also calls
        // NextPhase.
        this.NextPhaseButton.SetActive(true);
    }

    public void return_button_On()
    {
        // When responce_Otogami_level is 0, the stored Otogami_DATA values are shown instead of
        // the reply's.
        if (this.responce_Otogami_level == 0)
        {
            this.Otogami_Level.text = "" + this._Otogami_DATA.Otogami_Level;
            this.Otogami_EXP.text = this._Otogami_DATA.experience + "/" + this._Otogami_DATA.max_experience;
        }
        else
        {
            this.Otogami_Level.text = "" + this.responce_Otogami_level;
            this.Otogami_EXP.text = this.responce_Otogami_experinece + "/" + this.responce_Otogami_experinece_next;
        }
        this.Get_Otogami_EXP.text = "+" + this.responce_Otogami_get_experinece;
        this.MAP_Button.SetActive(true);
        this.Return_Button.SetActive(true);
    }

    /// <summary>
    /// Adds 0.01 per frame until the slider reads exactly 1, then wraps to 0 and raises level_int,
    /// repeating this life times. This relies on the slider capping its value at its maximum of 1
    /// so the equality is met. It then fills at 0.005 per frame up to next/next_max (for example,
    /// 45/100 stops at or just above 0.45) and waits 0.5 seconds before calling NextPhase.
    /// </summary>
    private IEnumerator CountSlider(int life, Slider _slider, int next, int next_max, Text level, int level_int)
    {
        yield return new WaitForSeconds(0.5f);
        int count = 0;
        // With life 0 the level loop is skipped and only the final fill runs.
        while (count != life)
        {
            _slider.value += 0.01f;
            if (_slider.value == 1f)
            {
                _slider.value = 0f;
                level_int++;
                level.text = "" + level_int;
                this._AudioSource[0].PlayOneShot(this.soundeffects[1]);
                count++;
            }
            // Only one fill sound plays at a time; a new one starts only after the previous one
            // ends.
            if (!this._AudioSource[1].isPlaying)
            {
                this._AudioSource[1].PlayOneShot(this.soundeffects[2]);
            }
            yield return 0;
        }
        level.text = "" + level_int;
        // The float cast avoids integer division, which would give 0 for any next below next_max.
        while (_slider.value < (float)next / next_max)
        {
            _slider.value += 0.005f;
            if (!this._AudioSource[1].isPlaying)
            {
                this._AudioSource[1].PlayOneShot(this.soundeffects[2]);
            }
            yield return 0;
        }
        yield return new WaitForSeconds(0.5f);
        this._Result_Events.NextPhase();
    }

    /// <summary>
    /// Counts up one decimal place at a time, lowest first. For num 345, the ones pass adds 1 five
    /// times (5), the tens pass adds 10 four times (45) and the hundreds pass adds 100 three times
    /// (345), while each frame shows a random number of that digit width. A num of 0 or less goes
    /// straight to the final text.
    /// </summary>
    private IEnumerator CountUP(int num, Text text_int)
    {
        float pow = 1f;
        int out_put = 0;
        int remains = num;
        while (remains > 0)
        {
            // range is the part of remains in the current place, for example 340 % 100 = 40,
            // stepped through in units of 10^(pow-1).
            int range = remains % (int)Mathf.Pow(10f, pow);
            int i = 0;
            while (i < range)
            {
                out_put += (int)Mathf.Pow(10f, pow) / 10;
                // Random.Range with ints excludes the upper bound, so the ones pass shows 1 to 8.
                text_int.text = "" + UnityEngine.Random.Range((int)Mathf.Pow(10f, pow) / 10, (int)Mathf.Pow(10f, pow) - 1);
                if (!this._AudioSource[0].isPlaying)
                {
                    this._AudioSource[0].PlayOneShot(this.soundeffects[0]);
                }
                // Yielding a plain value waits one frame.
                yield return 2f;
                i += (int)Mathf.Pow(10f, pow) / 10;
            }
            pow += 1f;
            // Removing the handled place leaves a multiple of the next power of ten for the next
            // pass.
            remains -= range;
        }
        text_int.text = "" + out_put;
        yield return new WaitForSeconds(0.5f);
        this._Result_Events.NextPhase();
    }

    /// <summary>
    /// Waits the given number of seconds, then advances the phase.
    /// </summary>
    public void dilay(float time)
    {
        base.StartCoroutine(this.dilay_col(time));
    }

    private IEnumerator dilay_col(float time)
    {
        yield return new WaitForSeconds(time);
        this._Result_Events.NextPhase();
    }

    public void stop_coroutine()
    {
        // Stops every coroutine on this component, including counters still running from the
        // current phase.
        base.StopAllCoroutines();
    }
}
