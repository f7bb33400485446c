/*
 * Regenerates stamina by one point every recoveryTimePerStamina seconds. updateStamina runs a
 * one-second Invoke loop that counts down a timer kept in PlayerPrefs, adds a point when it runs
 * out and redraws the text and bar. setLastAccess credits time spent away, using the timestamp
 * returned by the active call. Stamina is saved to the "stamina" file when leaving the scene and
 * after spending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;


public class StaminaController : MonoBehaviour {
	public User_DATA _User_DATA;
	public Slider staminaBar;
    public Text Time;
    public Text Stamina;

    public int spendStaminaNum;
    public World_Config _Config;

    public Postrequests post;
    public GameObject nowLoading;
    public GameObject ato;

    bool isChangeSceane;

    public int recoveryTimePerStamina=300;

    private int timestamp;

    // Use this for initialization
    void Start () {


        string jsonString = Save_Json.FileLoad("stamina");

		if (jsonString != string.Empty) {
            
            JsonData readfile_json_datas = JsonMapper.ToObject (jsonString);

            // A saved value replaces the current stamina; with no save file, stamina starts at
            // max_stamina.
            saveStamina = int.Parse(readfile_json_datas ["stamina"].ToString ());

		} else {

			saveStamina = _User_DATA.max_stamina;
		}

         // When OngameStart is already true, the active call is posted so that its reply can
         // credit elapsed time; otherwise only the flag is set. Both paths start the tick loop.
         if (_User_DATA.OngameStart) {


            WWWForm form = new WWWForm();
            string burl = "https://game-server.example/user/time/active";
            form.AddField("user_id", PlayerPrefs.GetString("user_id", "1"));
            byte[] rawData = form.data;
            StartCoroutine(StartPost(rawData, burl));

            isChangeSceane = false;
            updateStamina();

        } else {

            _User_DATA.OngameStart = true;
            isChangeSceane = false;
			updateStamina ();

		}

	}
    void inactive()
    {
        WWWForm form = new WWWForm();
        string burl = "https://game-server.example/user/time/inactive";
        form.AddField("user_id", PlayerPrefs.GetString("user_id", "1"));
        byte[] rawData = form.data;
        StartCoroutine(StartPost(rawData, burl));

    }
    /// <summary>
    /// Pausing posts the inactive call. Resuming posts active, whose reply reaches setLastAccess
    /// through set_parametor.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {

            inactive();
        }
        else
        {

            WWWForm form = new WWWForm();
            string burl = "https://game-server.example/user/time/active";
            form.AddField("user_id", PlayerPrefs.GetString("user_id", "1"));
            byte[] rawData = form.data;
            StartCoroutine(StartPost(rawData, burl));
        }
    }

    /// <summary>
    /// Ends the tick loop and saves stamina and experience so that the next Start can reload them.
    /// </summary>
    public void OnChangeSceane() {

        isChangeSceane = true;

   

        _User_DATA.OngameStart = false;

        Dictionary<string, string> dic = new Dictionary<string, string>{
                { "stamina", "" + saveStamina } ,{ "exp", "" + _User_DATA.experience }
            };
        string dic_string = JsonMapper.ToJson(dic);
        Save_Json.FileWrite("stamina", dic_string);


        inactive();

    }

    private IEnumerator StartPost(byte[] rawData, string url)
    {

       
        nowLoading.SetActive(true);
        var returnData = post.Post(rawData, url);

        var coroutine = StartCoroutine(returnData);
        yield return coroutine;

        JsonData jsondata;

        try
        {
            jsondata = JsonMapper.ToObject((string)returnData.Current);
        }
        catch
        {          

            yield break;
        }

        // Hides the loading object before the reply is applied.
        nowLoading.SetActive(false);
        set_parametor(jsondata);
       
        

    }

    void set_parametor( JsonData jsondata) {

        try
        {
            // The timestamp is used as seconds away; a missing or non-integer value is ignored.
            setLastAccess((int)jsondata["timestamp"]);
        }
        catch {

           
        }

    }




	/// <summary>
	/// One tick per second. The checks run in order: full stamina hides the timer, a remaining time
	/// of 1 or less grants a point, and otherwise the time is shown and counted down. For example,
	/// 125 seconds shows "02:05". The stored timer defaults to 0, so the first tick below max
	/// grants a point at once.
	/// </summary>
	void updateStamina(){

        if (isChangeSceane) return;

        int Minute = restStaminaTime / 60;

		int Second = restStaminaTime % 60;

        string Only_time = string.Format("{0:D2}", Minute) + ":" + string.Format("{0:D2}", Second) + "   ";

		string Only_sutamina = _User_DATA.stamina + "/" + _User_DATA.max_stamina;



		if (_User_DATA.stamina >= _User_DATA.max_stamina)
        {

            staminaMax();

            return;
        } 

        if (restStaminaTime <= 1) {

            resetRestStaminaTime(Only_time,Only_sutamina);

			return;

		} 


        ato.SetActive(true);
        showStaminaText(Only_time, Only_sutamina);
        restStaminaTime--;

        PlayerPrefs.SetInt("restStaminaTime", restStaminaTime);

        Invoke("updateStamina", 1);

        
    }

    /// <summary>
    /// Shows the text built before the point was added, then restarts the countdown at
    /// recoveryTimePerStamina.
    /// </summary>
    void resetRestStaminaTime(string timeText,string staminaText) {
        restStaminaTime = recoveryTimePerStamina;
        showStaminaText(timeText, staminaText);
        _User_DATA.stamina++;
        saveStamina = _User_DATA.stamina;

        Invoke("updateStamina", 1);


    }

    void staminaMax()
    {
        string showText = _User_DATA.stamina + "/" + _User_DATA.max_stamina;
        string timetext = string.Empty;
        // Resetting here means regeneration starts a full interval after stamina next drops below
        // max.
        restStaminaTime = recoveryTimePerStamina;
        ato.SetActive(false);
        showStaminaText(timetext, showText);
        Invoke("updateStamina", 1);
    }

    void showStaminaText(string time,string stamina) {
        Stamina.text = stamina;
        Time.text = time;
        updateStaminaBar();

    }

    /// <summary>
    /// Kept in PlayerPrefs so the countdown survives scene changes and restarts.
    /// </summary>
    private int restStaminaTime
    {
        get
        {
            return PlayerPrefs.GetInt("restStaminaTime", 0);
        }

        set
        {
            PlayerPrefs.SetInt("restStaminaTime", value);
        }
    }

    private int saveStamina
    {
        get
        {
            return _User_DATA.stamina;
        }

        set
        {
            _User_DATA.stamina = value;

        }
    }

    /// <summary>
    /// Returns true as soon as the cost is affordable. The stamina then drops one point per frame
    /// and is saved once it reaches the target.
    /// </summary>
    public bool spendStamina(int spendStaminaNum) {

       
        bool isSucsess = false;

        if (_User_DATA.stamina < spendStaminaNum) {

            Debug.Log("スタミナが足りません");
            return isSucsess;
        }

        StartCoroutine(staminadown(spendStaminaNum));

        isSucsess = true;

        return isSucsess;
	}

    IEnumerator staminadown(int spendStaminaNum) {


       int Target_value = _User_DATA.stamina - spendStaminaNum;

        while (Target_value != _User_DATA.stamina) {

            _User_DATA.stamina--;
            Stamina.text = _User_DATA.stamina + "/" + _User_DATA.max_stamina;
            staminaBar.value = (float)_User_DATA.stamina / _User_DATA.max_stamina ;

            yield return 0;
        }

        saveStamina = _User_DATA.stamina;

        Dictionary<string, string> dic = new Dictionary<string, string>{
                { "stamina", "" + saveStamina }, { "exp", "" + _User_DATA.experience }
            };
        string dic_string = JsonMapper.ToJson(dic);
        Save_Json.FileWrite("stamina", dic_string);


    }

    IEnumerator staminaup() {

       


        // Adds max_stamina on top of the current value, one point per frame; for example, 3 of 50
        // climbs to 53. The bar only moves while the ratio is at most 1, so it stays full.
        int Target_value = _User_DATA.stamina + _User_DATA.max_stamina;

        while (Target_value != _User_DATA.stamina)
        {

            _User_DATA.stamina++;
            Stamina.text = _User_DATA.stamina + "/" + _User_DATA.max_stamina;

            if ((float)_User_DATA.stamina / _User_DATA.max_stamina <= 1.0f) {
                staminaBar.value = (float)_User_DATA.stamina / _User_DATA.max_stamina;
            } 
			

			yield return 0;
        }

        saveStamina = _User_DATA.stamina;

    }



    /// <summary>
    /// diffTime is seconds away: whole intervals become points and the remainder comes off the
    /// timer. With 300-second intervals, 700 seconds gives 2 points and 100 off the timer. A timer
    /// of 120 becomes 20, while a timer of 80 goes to -20, which restarts it at 300 and adds one
    /// more point. The result is clamped to max_stamina.
    /// </summary>
    public void setLastAccess(int diffTime) {

        if (diffTime <= 1) { return; }


        if (_User_DATA.stamina >= _User_DATA.max_stamina) return;

        int recoveryStamina = diffTime / recoveryTimePerStamina;
        int remainingTime = diffTime % recoveryTimePerStamina;

        _User_DATA.stamina += recoveryStamina;
        restStaminaTime -= remainingTime;

        if (restStaminaTime <= 0)
        {

            restStaminaTime = recoveryTimePerStamina;
            _User_DATA.stamina++;

          
        }

        if (_User_DATA.max_stamina < _User_DATA.stamina)
        {

            _User_DATA.stamina = _User_DATA.max_stamina;
            restStaminaTime = recoveryTimePerStamina;

        }

    }

    public void recoverMax() {

        if (_User_DATA.stamina >= _User_DATA.max_stamina) { return; }
        StartCoroutine(staminaup());
	}


	private void updateStaminaBar(){

        // Stamina above max, for example after recoverMax, draws a full bar.
        if (_User_DATA.stamina > _User_DATA.max_stamina) {
            staminaBar.value = 1.0f;
        } else {

            staminaBar.value = (float)_User_DATA.stamina / _User_DATA.max_stamina;
        }



	}

    public void consume_stamina() {

        int s = 0;

        // Normal mode costs nothing. Otherwise EXPERT costs 20, HARD costs 10, NORMAL costs 5, and
        // any other difficulty costs 0.
        if (_Config._MUSIC_DATA.now_selet_Mode == "Normal") return;

        switch (_Config._MUSIC_DATA.now_select_difficult)
        {

            case "EXPERT":
                s = 20; break;
            case "HARD":
                s = 10; break;
            case "NORMAL":
                s = 5; break;

        }

        spendStamina(s);

    }


}
