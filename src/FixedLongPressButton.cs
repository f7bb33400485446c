/*
 * Button in a FixedScrollRect list that fires onLongPress when it is held for longPressTime seconds;
 * it asks its FixedScrollRect whether the list is being dragged, otherwise it is a LongPressButton.
 */
using UnityEngine;

public class FixedLongPressButton : LongPressButton {

	public new FixedScrollRect scroll;

	protected override bool Dragging() {
		return scroll.CheckPressedStill(this);
	}
}
