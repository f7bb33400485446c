/*
 * Button handler that stores the chosen play mode string.
 */
using UnityEngine;

public class setMode : MonoBehaviour {

	public MUSIC_DATA _MUSIC_DATA;
	public void OnClick(string mode)
	{
		_MUSIC_DATA.now_selet_Mode = mode;
	}
}
