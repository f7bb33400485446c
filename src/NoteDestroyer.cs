/*
 * Any collider tagged "Note" that enters this trigger is scored as decision 4 (the miss slot) with
 * its difficulty, then deactivated so its pooled object can be reused.
 */
using UnityEngine;

public class NoteDestroyer : MonoBehaviour {
	public ScoringManager _ScoringManager;

	// Use this for initialization
	void Start () {
		_ScoringManager = _ScoringManager.GetComponent<ScoringManager> ();
	}
	
	private void OnTriggerEnter(Collider other){

		if (other.tag == "Note"){

			Note note = other.GetComponent<Note>();

			_ScoringManager.scoring (4,note.difficulty);

			other.gameObject.SetActive(false);

		}
	}

}
