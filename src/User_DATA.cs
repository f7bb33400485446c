/*
 * Holds the player's profile as a ScriptableObject asset, created from the editor's Create menu.
 * Fields marked NonSerialized are left out of Unity serialization, so they are not stored in the
 * asset and start from the values shown. The counters, currencies and icon names are saved with
 * the asset.
 */
using UnityEngine;
using System;
[CreateAssetMenu()]
public class User_DATA : ScriptableObject
{

    [NonSerialized]
    public string user_id = string.Empty;
    [NonSerialized]
    public string user_name = string.Empty;
    [NonSerialized]
    public string user_code = string.Empty;
    [NonSerialized]
    public string user_common_key = string.Empty;
    [NonSerialized]
    public string user_email = string.Empty;
    public int rank;
    public int life;
    [NonSerialized]
    public string lastlogin = string.Empty;
    [NonSerialized]
        public string ua = string.Empty;
   [NonSerialized]
        public string deviceToken = string.Empty;
    
    public int experience;
    public int max_experience;
    public int money;
    public int box_limit;
    [NonSerialized]
    public string app_version = "1.0.0";
    [NonSerialized]
        public string data_version = "1.0.0";



    public int stamina = 100;
    public int max_stamina = 100;
    public int stone;
    public int piece;

    public string Menu_back_otogami_image;
    public string User_Icon_Pass;
    /// <summary>
    /// GameController looks up the user's frame sprite by this name.
    /// </summary>
    public string User_Icon_Frame_name = "sprite_frame_0";

    [NonSerialized]
    public bool OngameStart = true;
}
