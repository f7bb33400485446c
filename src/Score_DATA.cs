/*
 * An asset holding one play's results: scores, player and enemy decision counts and hit points,
 * combo, skill count, mission fields and a capture value.
 */
using UnityEngine;

[CreateAssetMenu]
public class Score_DATA : ScriptableObject {
	public int My_Score;
	public int[] My_Decision_Count;
	public int My_Otogami_HP;

	public int Max_Combo;
	public int Skill_Count;

	public int[] Enemy_Decision_Count;
	public int Enemy_Otogami_HP;

	public bool Misstion;
	public int misson_group;
	public int mssion_value;

	public int capture;

	/// <summary>
	/// Zeroes five entries of each decision count array, so both arrays need at least five
	/// elements.
	/// </summary>
	void Start () {

		for (int i = 0; i < 5; i++) {
			My_Decision_Count [i] = 0;
			Enemy_Decision_Count [i] = 0;
		}
	}
}
