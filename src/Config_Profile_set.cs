/*
 * Fills the profile panel with the user's ID and name. When a linked login is recorded, it swaps
 * the Twitter and Facebook link buttons for the logout button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Config_Profile_set : MonoBehaviour {

	public User_DATA _User_DATA;
	public Text user_code;
	public Text name;

	public GameObject Twitter_Button;
	public GameObject Facebook_Button;
	public GameObject Logout_Button;

	void Start () {
		user_code.text = "ID " + _User_DATA.user_code;
		name.text = _User_DATA.user_name;

		// Any value other than "0" counts as linked, and Config_LogOut resets it to "0"; otherwise
		// the buttons keep their scene state.
		if (_User_DATA.lastlogin != "0") {
			Twitter_Button.SetActive (false);
			Facebook_Button.SetActive (false);
			Logout_Button.SetActive (true);
		}

	}

}
