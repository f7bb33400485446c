/*
 * Button in a LongScrollRect list that fires onLongPress when it is held for longPressTime seconds.
 * While held it asks the scroll each frame whether the list is being dragged; a drag ends the press,
 * as does letting go or the scroll's EndPress when the drag is over.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LongPressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	public LongScrollRect scroll;
	public float longPressTime = 0.5f;
	public UnityEvent onLongPress = new UnityEvent();

	private bool isPressed;
	private float pressTime;

	public void OnPointerDown(PointerEventData eventData) {
		isPressed = true;
		pressTime = 0;
	}

	public void OnPointerUp(PointerEventData eventData) {
		isPressed = false;
	}

	public void EndPress(Vector2 position) {
		isPressed = false;
	}

	protected virtual bool Dragging() {
		return scroll.CheckPressedStill(this);
	}

	void Update() {
		if (!isPressed) return;
		//リストをドラッグ中ならプレスをやめる
		if (Dragging()) {
			isPressed = false;
			return;
		}
		pressTime += Time.deltaTime;
		if (pressTime >= longPressTime) {
			isPressed = false;
			onLongPress.Invoke();
		}
	}
}
