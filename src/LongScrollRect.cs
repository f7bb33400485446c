/*
 * Tracks whether the list is being dragged and lets child LongPressButton components ask about it.
 * A button that calls CheckPressedStill is remembered, and when the drag ends that button gets
 * EndPress with the final pointer position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LongScrollRect : ScrollRect
{
    [SerializeField]
    LongPressButton pressedButton;

    public bool isDrag { get; private set; }

    /// <summary>
    /// ビューをドラッグする時にボタンのプレスをキャンセルする
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        isDrag = true;
    }

    /// <summary>
    /// ドラッグが終わったら変数フラグを変更
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        isDrag = false;

        if (pressedButton)
        {
            pressedButton.EndPress(eventData.position);
        }

        pressedButton = null;
    }

    /// <summary>
    /// 最初にlongpressbuttonの初期化
    /// </summary>
    void Start()
    {
        base.Start();
        // Only buttons already under the list at Start get the scroll link.
        LongPressButton[] buttons = GetComponentsInChildren<LongPressButton>();
        foreach (var button in buttons)
        {
            button.scroll = this;
        }
    }

    public bool CheckPressedStill(LongPressButton button)
    {
        // The caller is remembered even when no drag is running, so the next OnEndDrag still ends
        // its press.
        pressedButton = button;
        if (isDrag)
        {
            return true;
        }
        return false;
    }
}
