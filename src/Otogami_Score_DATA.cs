/*
 * Shared data asset holding the score entries as parallel dictionaries keyed by string id, plus
 * the display order in sort_otogami_id. Unity does not serialize Dictionary fields, so their
 * contents exist only while the game runs.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Otogami_Score_DATA", fileName = "Otogami_Score_DATA")]
public class Otogami_Score_DATA : ScriptableObject {

	public string now_select_score_id;//これからawakeさせるオトガミのid

	/// <summary>
	/// Looked up with the ids from sort_otogami_id when sprites are loaded, so each listed id needs
	/// an entry here.
	/// </summary>
	public Dictionary<string,int> monster_number = new Dictionary<string, int> ();
	public Dictionary<string,string> recipe_name = new Dictionary<string, string> ();
	public Dictionary<string,int> rank = new Dictionary<string, int> ();
	public Dictionary<string,int> cost = new Dictionary<string, int> ();
	public Dictionary<string,string> protect = new Dictionary<string, string> ();
	public Dictionary<string,string> regdate = new Dictionary<string, string> ();
	public List<string> sort_otogami_id = new List <string> ();
}
