/*
 * Holds the image, stock text and name widgets for one item row.
 */
using UnityEngine;
using UnityEngine.UI;

public class NodeBonus : MonoBehaviour {
    public Image ItemImage;
    public Text ItemStock;
    public Text ItemName;

}
