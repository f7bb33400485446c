/*
 * Per-node data and display state for a selectable resource in the upgrade list. It forwards
 * toggle selections to UpgradeListController for counting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceInfo : MonoBehaviour {
	
	public API_MyList_info info;
	[SerializeField] UpgradeListController _controller;
	[SerializeField] Image disabled_img;
	
	
	void Start () {
		// Fetched by hierarchy path at Start, which replaces any value set in the inspector.
		_controller = this.transform.Find ("/UpgradeListCanvas/UpgradeListController").gameObject.GetComponent<UpgradeListController> ();
	}
	
	/// <summary>
	/// Inverts interactable; disabled_img is shown exactly when the toggle has just become
	/// non-interactable.
	/// </summary>
	public void change_view () {
		bool interactable = GetComponent <Toggle> ().interactable;
		GetComponent <Toggle> ().interactable = !interactable;
		disabled_img.enabled = interactable;
	}
	
	public void select_toggle () {
		_controller.check_count (this.gameObject);
	}
	
}
