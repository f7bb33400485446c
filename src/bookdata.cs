/*
 * Holds one story act's resource path, page, chapter and title for its node.
 */
using UnityEngine;
using LitJson;

public class bookdata : MonoBehaviour
{
    public string filepath;
    public int page;
    public int chapter;
    public string title;
}
