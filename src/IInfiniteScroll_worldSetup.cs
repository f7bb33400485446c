/*
 * Callbacks an infinite scroll list calls on its world items.
 */
using UnityEngine;


public interface IInfiniteScroll_worldSetup{
	void OnPostSetupItems();//開始時に呼ばれます.
	void OnUpdateItem(int itemCount, GameObject obj);//更新時に呼ばれます。
}
