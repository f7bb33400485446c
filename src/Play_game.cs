/*
 * Runs when the player starts a song: it spends stamina, prepares the enemy and copies the
 * selected partner's display paths and stats into Otogami_DATA for the play scene. All partner
 * data comes from set_Organization_Otogami's parallel arrays, each read at index org_id.
 */
using UnityEngine;

public class Play_game : MonoBehaviour
{
    public StaminaController _StaminaController;
    public Cheack_Stamina _Cheack_Stamina;
    public Attach_Music _Attach_Music;
    public set_Organization_Otogami _set_Organization_Otogami;
    public Otogami_DATA _Otogami_DATA;
    public PATH_DATA _PATH_DATA;
    public void Onclick()
    {
        // An empty slot is marked by the text "null". Returning here means no stamina is spent and
        // Otogami_DATA keeps its previous partner.
        if (_set_Organization_Otogami.otogami_id[_set_Organization_Otogami.org_id] == "null")
            return;
        _StaminaController.consume_stamina();
        _Cheack_Stamina.cheack_Stamina();
        _Attach_Music.enemy_set();
        // Paths are built by plain concatenation with otogami_number, so unlike the Path.Combine
        // calls elsewhere no separator is inserted. The thumbnail folder feeds My_Icon_Pass and
        // the icon folder feeds My_Image_Pass.
        _Otogami_DATA.My_Icon_Pass = _PATH_DATA.Tex_Otogami_Thum + _set_Organization_Otogami.otogami_number[_set_Organization_Otogami.org_id];
        _Otogami_DATA.My_Image_Pass = _PATH_DATA.Tex_Otogami_Icon + _set_Organization_Otogami.otogami_number[_set_Organization_Otogami.org_id];
        // For rank "2" this yields "sprite_frame_2", the same naming RankingNode uses to look up
        // frame sprites.
        _Otogami_DATA.My_Icon_Frame_name = "sprite_frame_" + _set_Organization_Otogami.otogami_rank[_set_Organization_Otogami.org_id];
        _Otogami_DATA.My_Otogami_ID = _set_Organization_Otogami.otogami_id[_set_Organization_Otogami.org_id];
        // The stats are stored as strings, and int.Parse throws FormatException on any non-numeric
        // text.
        _Otogami_DATA.My_Stamina = int.Parse(_set_Organization_Otogami.otogami_hp[_set_Organization_Otogami.org_id]);
        _Otogami_DATA.My_Attack = int.Parse(_set_Organization_Otogami.otogami_attak[_set_Organization_Otogami.org_id]);
        _Otogami_DATA.My_Defence = int.Parse(_set_Organization_Otogami.otogami_defense[_set_Organization_Otogami.org_id]);
        _Otogami_DATA.My_Otogami_Name = _set_Organization_Otogami.otogami_name[_set_Organization_Otogami.org_id];
        _Otogami_DATA.Otogami_Level = int.Parse(_set_Organization_Otogami.otogami_cur_lv[_set_Organization_Otogami.org_id]);
        _Otogami_DATA.experience = int.Parse(_set_Organization_Otogami.otogami_cur_exp[_set_Organization_Otogami.org_id]);
        _Otogami_DATA.max_experience = int.Parse(_set_Organization_Otogami.otogami_next_exp[_set_Organization_Otogami.org_id]);
    }
}
