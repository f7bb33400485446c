/*
 * OnSelect picks the background sprite by chapter index, shows the background and puts the text
 * asset loaded from Resources at filepath into the story text.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// ストーリーのテキストと背景を変更するスクリプト
/// </summary>
public class Story_text_set : MonoBehaviour {

    public GameObject Story_background;
    public Image Story_background_image;

    public Sprite[] Story_background_splites;
    public Text Story_text;

    public void OnSelect(string filepath, int p, int chapter) {
        Story_background_image.sprite = Story_background_splites[chapter];
        Story_background.SetActive(true);

        TextAsset asset = Resources.Load(filepath) as TextAsset;
        Story_text.text = asset.text;
    }
	
}
