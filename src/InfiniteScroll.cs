/*
 * Endless list on a ScrollRect's content: its child items are laid ItemScale apart along direction
 * (rightward or downward), and as the content moves the item that falls behind one end is moved past
 * the other, so there is always an item in view. Item k stays at k * ItemScale plus whole turns of
 * the list, which is what FixedScrollRect's page number relies on.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfiniteScroll : MonoBehaviour {

	public enum DIRECTION { Vertical, Horizontal }

	public DIRECTION direction;

	//アイテム1つの大きさ(ワールドは1ページ2208)
	public float ItemScale = 2208f;

	[System.NonSerialized]
	public List<RectTransform> m_itemList = new List<RectTransform>();

	private RectTransform content;
	private List<IInfiniteScroll_worldSetup> setups = new List<IInfiniteScroll_worldSetup>();

	void Start() {
		content = GetComponent<RectTransform>();
		foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
			if (behaviour is IInfiniteScroll_worldSetup) {
				setups.Add((IInfiniteScroll_worldSetup)behaviour);
			}
		}
		foreach (Transform child in transform) {
			m_itemList.Add(child.GetComponent<RectTransform>());
		}
		for (int i = 0; i < m_itemList.Count; i++) {
			SetPosition(m_itemList[i], i * ItemScale);
		}
		foreach (IInfiniteScroll_worldSetup setup in setups) {
			setup.OnPostSetupItems();
		}
	}

	void Update() {
		int count = m_itemList.Count;
		if (count == 0) return;
		//表示位置(方向に沿った座標)
		float view = direction == DIRECTION.Vertical ? content.anchoredPosition.y : -content.anchoredPosition.x;
		int behind = count / 2;

		//後ろに置いていかれた先頭のアイテムを末尾の先へ
		while (GetPosition(m_itemList[0]) < view - ItemScale * (behind + 0.5f)) {
			RectTransform item = m_itemList[0];
			SetPosition(item, GetPosition(m_itemList[count - 1]) + ItemScale);
			m_itemList.RemoveAt(0);
			m_itemList.Add(item);
			UpdateItem(item);
		}
		//先に行きすぎた末尾のアイテムを先頭の手前へ
		while (GetPosition(m_itemList[count - 1]) > view + ItemScale * (count - 1 - behind + 0.5f)) {
			RectTransform item = m_itemList[count - 1];
			SetPosition(item, GetPosition(m_itemList[0]) - ItemScale);
			m_itemList.RemoveAt(count - 1);
			m_itemList.Insert(0, item);
			UpdateItem(item);
		}
	}

	private float GetPosition(RectTransform item) {
		return direction == DIRECTION.Vertical ? -item.anchoredPosition.y : item.anchoredPosition.x;
	}

	private void SetPosition(RectTransform item, float position) {
		Vector2 pos = item.anchoredPosition;
		if (direction == DIRECTION.Vertical) {
			pos.y = -position;
		} else {
			pos.x = position;
		}
		item.anchoredPosition = pos;
	}

	private void UpdateItem(RectTransform item) {
		foreach (IInfiniteScroll_worldSetup setup in setups) {
			setup.OnUpdateItem(Mathf.RoundToInt(GetPosition(item) / ItemScale), item.gameObject);
		}
	}
}
