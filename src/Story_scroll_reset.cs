/*
 * Onclick snaps the assigned content transform back to local origin (0, 0, 0).
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タブバーのスクロールを初期位置に戻すスクリプト
/// </summary>
public class Story_scroll_reset : MonoBehaviour {
    
    public RectTransform content;

    public void Onclick()
    {
        content.localPosition = new Vector3(0, 0, 0);
    }

}
