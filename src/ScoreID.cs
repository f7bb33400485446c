/*
 * Holds the score id that a list node reports on click.
 */
using UnityEngine;

public class ScoreID : MonoBehaviour {

	public string score_id;
}
