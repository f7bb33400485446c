/*
 * Clears the stored user identity, deletes the local save file and signs out of the Twitter and
 * Facebook SDKs.
 */
using UnityEngine;

public class Config_LogOut : MonoBehaviour {

	public User_DATA _User_DATA;

	public void Onclick() {

		_User_DATA.user_id = string.Empty;
		// Config_Profile_set treats "0" as no linked login and keeps the link buttons shown.
		_User_DATA.lastlogin = "0";
		_User_DATA.user_common_key = string.Empty;

		System.IO.File.Delete (Application.persistentDataPath + "/Database/savedata.json");

		Fabric.Twitter.Twitter.LogOut ();
		Facebook.Unity.FB.LogOut ();

	}

}
