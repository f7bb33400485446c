/*
 * Toggles a nested slide menu, opening the outer one first and closing it last.
 */
using UnityEngine;
using System.Collections;
public class swich_view : MonoBehaviour {
	
	public SlideInMenu _menu_view ;
	
	/// <summary>
	/// Tracks whether the next click opens or closes the menu.
	/// </summary>
	bool show_menu = true;
	public void Onclick(GameObject obj)
	{
		SlideInMenu view = obj.GetComponent<SlideInMenu>();
		if(show_menu)
		{
			StartCoroutine(open(view));
			show_menu = false;
		}else{
			StartCoroutine(close(view));
			show_menu = true;
		}
	}
	
	/// <summary>
	/// The delay lets the outer menu finish sliding in before the inner one starts.
	/// </summary>
	IEnumerator open(SlideInMenu view)
	{
		_menu_view.SlideIn();
		yield return new WaitForSeconds(0.4f);
		view.SlideIn();
		yield return 0;
	}
	IEnumerator close(SlideInMenu view)
	{
		view.SlideOut();
		yield return new WaitForSeconds(0.3f);
		_menu_view.SlideOut();
		yield return 0;
	}
}
