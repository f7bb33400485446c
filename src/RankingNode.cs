/*
 * Shows the player's own name, icon and frame, and builds one leaderboard row per user from
 * collections that Ranking_PostReqest fills before it calls make_nodes. Ranking_ID fixes the row
 * order, and each user id keys into the name, score, thumbnail-number and rarity dictionaries.
 * make_nodes only appends, so rows from an earlier load remain until reset_content clears Content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class RankingNode : MonoBehaviour
{

    public World_Config _World_Config;

    public GameObject User_Ranking_prefab;
    public GameObject Content;
    /// <summary>
    /// The order of this list is the display order; the rank shown on each row comes from its
    /// position, not from the lank dictionary.
    /// </summary>
    public List<string> Ranking_ID = new List<string>();
    public Dictionary<string, string> user_name = new Dictionary<string, string>();
    public Dictionary<string, string> score = new Dictionary<string, string>();
    public Dictionary<string, string> lank = new Dictionary<string, string>();
    public Dictionary<string, string> otogami_number = new Dictionary<string, string>();
    public Dictionary<string, string> otogami_rarity = new Dictionary<string, string>();
    /// <summary>
    /// Badge sprite names for ranks 1 to 4; index 3 also serves every lower rank.
    /// </summary>
    List<string> Ranking_icon = new List<string>()
    {
            "ranking_badge_0",
            "ranking_badge_1",
            "ranking_badge_2",
            "ranking_badge_3"
    };
    /// <summary>
    /// Frame sprite names indexed by rarity, so a rarity must parse to 0 through 3.
    /// </summary>
    List<string> splite_frame_name = new List<string>()
    {
            "sprite_frame_0",
            "sprite_frame_1",
            "sprite_frame_2",
            "sprite_frame_3"
    };

    public Text UserName;
    public Image User_Icon;
    public Image User_Icon_Back;
    public Image User_Icon_Frame;

    void Start()
    {
        // Array.Find returns null when no frame sprite has the configured name, which leaves the
        // frame image without a sprite.
        Sprite[] Sprites_frame = Resources.LoadAll<Sprite>(_World_Config._PATH_DATA.Tex_Frame_Rearity);
      
        UserName.text = _World_Config._User_DATA.user_name;
        User_Icon.sprite = Resources.Load<Sprite>(_World_Config._User_DATA.User_Icon_Pass);
        User_Icon_Frame.sprite = Array.Find<Sprite>(Sprites_frame, sprite => sprite.name.Equals(_World_Config._User_DATA.User_Icon_Frame_name));
    }

    public void make_nodes()
    {
        Sprite[] Sprites_frame = Resources.LoadAll<Sprite>(_World_Config._PATH_DATA.Tex_Frame_Rearity);
        Sprite[] Sprites = Resources.LoadAll<Sprite>("Texture/image/World/songselect/ranking_badge");

        int ranking_num = 1;
        foreach (string User_ID in Ranking_ID)
        {
            GameObject g = (GameObject)Instantiate(User_Ranking_prefab, transform.position, Quaternion.identity);
      
            Image ranking_badge = g.transform.FindChild("Frame").GetComponent<Image>();
            Text rank = g.transform.FindChild("Frame/ranking").GetComponent<Text>();
            Text UserScore = g.transform.FindChild("Score").GetComponent<Text>();
            Text UserName = g.transform.FindChild("Name").GetComponent<Text>();

            Image UserIcon_back_Image = g.transform.FindChild("UserIcon/Avatar").GetComponent<Image>();
            Image User_Icon_Frame_Image = g.transform.FindChild("UserIcon/frame").GetComponent<Image>();

            // For rank 5 the index is 4, past the end of Ranking_icon, so the
            // ArgumentOutOfRangeException is caught and badge 3 is used; ranks 1 to 4 take badges
            // 0 to 3.
            try
            {
                ranking_badge.sprite = Array.Find<Sprite>(Sprites, sprite => sprite.name.Equals(Ranking_icon[ranking_num - 1]));
            }
            catch
            {
                ranking_badge.sprite = Array.Find<Sprite>(Sprites, sprite => sprite.name.Equals(Ranking_icon[3]));
            }

            rank.text = "" + ranking_num;
            // A user id missing from score, user_name, otogami_number or otogami_rarity throws
            // KeyNotFoundException, and no further rows are built.
            UserScore.text = score[User_ID];

            UserName.text = user_name[User_ID];
            UserIcon_back_Image.sprite = Resources.Load<Sprite>(Path.Combine(_World_Config._PATH_DATA.Tex_Otogami_Thum, otogami_number[User_ID]));
            User_Icon_Frame_Image.sprite = Array.Find<Sprite>(Sprites_frame, sprite => sprite.name.Equals(splite_frame_name[int.Parse(otogami_rarity[User_ID])]));
            // Passing false keeps the row's local position, rotation and scale instead of
            // adjusting them to preserve its world placement under Content.
            g.transform.SetParent(Content.transform, false);

            ranking_num++;
           
        }
    }

    public void reset_content()
    {
        foreach (Transform child in Content.transform)
        {
            // Destroy takes effect at the end of the frame, so the old rows still exist under
            // Content until then.
            Destroy(child.gameObject);
        }
    }
}
