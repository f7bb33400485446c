/*
 * Holds the image, frame and level texts of one organization slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class Node_Org : MonoBehaviour {
	public int id;
	public Image otogami_image;
	public Image frame;
	public Text lv;
	public Text label_lv;

}
