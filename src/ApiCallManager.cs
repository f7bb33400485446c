/*
 * Plain data holders for server responses. Each response class pairs an int result with a payload,
 * and the payloads keep every stat, id and level as a string, so callers must parse the numbers
 * themselves. The public fields are the shape LitJson's JsonMapper fills by matching member names
 * to JSON keys.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Timers;
using UnityEngine.SceneManagement;
using LitJson;
using System.Security;

using Facebook.Unity;




//API用の変数
public class API_Detail
{
    public int result;

    public API_Detail_info otogami_info;
}

public class API_Detail_info
{
    public string monster_number;
    public string monster_name;
    public string monster_type;
    public string monster_moid;
    public string monster_personal;
    public string rank;
    public string nextExp;
    public string curExp;
    public string attack;
    public string defense;
    public string hp;
    public string skill_point;
    public string flavor;
    public string protect;
    public string maxLv;
    public string curLv;
}

public class API_MyList
{
    public int result;
    public List<API_MyList_info> mylist;
}

public class API_MyList_info
{
    public string monster_name;
    public string monster_id;
    public string monster_number;
    public string monster_moid;
    public string type;
    public string rank;
    public string level;
    public string attack;
    public string defense;
    public string hp;
    public string protect;
    public string regdate;
}

public class API_Upgrade_Estimation
{
    public int result;
    public API_Detail_info otogami_status;
    /// <summary>
    /// Defaults to "0" so the field still holds a number string when the response carries no such
    /// key.
    /// </summary>
    public string exp = "0";//增加経験値
    public string money = "0";//消費ゴールド
}
