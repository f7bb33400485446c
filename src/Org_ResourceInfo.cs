/*
 * Per-node data for the picker: change_view flips the Toggle's interactable flag, and
 * select_toggle passes this node to OrgListController.check_count.
 */
using UnityEngine;
using UnityEngine.UI;

public class Org_ResourceInfo : MonoBehaviour {

	public API_MyList_info info;
	public string otogami_id;
	public OrgListController m_OrgListController;
	public Image checked_img;

	void Start () {

	}

	public void change_view(){
		bool interactable = GetComponent <Toggle>().interactable;
		GetComponent<Toggle> ().interactable = !interactable;
	}

	public void select_toggle(){
		m_OrgListController.check_count (this.gameObject);
	}
}
