/*
 * Hands a URL string to Application.OpenURL so Unity opens it externally.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
	public void Link(string url)
	{
		Application.OpenURL(url);
	}
}
