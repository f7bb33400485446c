/*
 * An asset of resource path strings that can be created from the Assets menu; the values here are
 * defaults that each asset can override in the inspector. Entries ending in a slash are folder
 * prefixes to which a name is appended.
 */
using UnityEngine;

[CreateAssetMenu]
public class PATH_DATA : ScriptableObject {
	public string Score_E = "MusicalScores/Expart/";
	public string Score_H = "MusicalScores/Hard/";
	public string Score_N = "MusicalScores/Normal/";
	public string Sounds = "Sounds/";

	/// <summary>
	/// These two have no trailing slash, unlike the folder entries around them.
	/// </summary>
	public string Tex_Frame_Rearity = "Texture/image/frame/sprite_frame";
	public string Tex_Frame_Attribution = "Texture/image/frame/sprite_frame_bg";
	public string Tex_Frame_Type = "Texture/image/frame/type/";

	public string Tex_Otogami_Icon = "Texture/image/otogami/icon/";
	public string Tex_Otogami_recipe = "Texture/image/otogami/otogami_score/";
	public string Tex_Otogami_Thum = "Texture/image/otogami/thum/";
	public string Tex_Skill = "Texture/image/skill/";
	public string Tex_etc = "Texture/etc/";
	public string Tex_Note = "Texture/image/note/";
	public string Tex_Number1 = "Texture/image/number_1/";
	public string Tex_Number2 = "Texture/image/number_2/";
}
