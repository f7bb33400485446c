/*
 * Keeps an inspector-assigned reference to the shared Postrequests component.
 */
using UnityEngine;

public class RetryRequests : MonoBehaviour {

	[SerializeField] private Postrequests m_postrequests;

	public void ReRequest() {
	}
}
