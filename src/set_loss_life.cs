/*
 * Shows the stamina cost of a play and keeps it in MUSIC_DATA.loss_stamina.
 */
using UnityEngine;
using UnityEngine.UI;

public class set_loss_life : MonoBehaviour {
	public Text loss;
	public Text loss_otogami_org;
	public MUSIC_DATA		_MUSIC_DATA;
	// Use this for initialization
	void Start () {
		loss.text = "- "+_MUSIC_DATA.loss_stamina;
		// Only Normal mode shows zero on the organization label at start.
		if(_MUSIC_DATA.now_selet_Mode != "Normal")
		{
			loss_otogami_org.text = "- "+_MUSIC_DATA.loss_stamina;
		}else{
			loss_otogami_org.text = "- 0";
		}
	}
	
	/// <summary>
	/// In Normal mode the cost is forced to 0 whatever num is.
	/// </summary>
	public void set(int num)
	{
		if(_MUSIC_DATA.now_selet_Mode != "Normal")
		{
			loss_otogami_org.text = "- "+ num;
			loss.text = "- "+ num;
			_MUSIC_DATA.loss_stamina = num;
		}else{
			loss_otogami_org.text= "- 0";
			loss.text = "- 0";
			_MUSIC_DATA.loss_stamina = 0;
		}
		
	}
	/// <summary>
	/// Sets the cost from difficulty: NORMAL 5, HARD 10, EXPERT 20. Any other value keeps the
	/// previous cost, and the mode is not checked here.
	/// </summary>
	public void set_tune()
	{
		switch( _MUSIC_DATA.now_select_difficult)
		{
			case "NORMAL":
				_MUSIC_DATA.loss_stamina = 5;
			break;
			case "HARD":
				_MUSIC_DATA.loss_stamina = 10;
			break;
			case "EXPERT":
				_MUSIC_DATA.loss_stamina = 20;
			break;
		}
		loss_otogami_org.text = "- "+ _MUSIC_DATA.loss_stamina;
		loss.text = "- "+ _MUSIC_DATA.loss_stamina;
	}
}
