/*
 * Builds the gift box rows from per-present data that Present_PostReqest fills in, all keyed by
 * present id. make_nodes clears the list and adds one row per id, or a single message row when
 * there are none. Clicking a row's claim button adds the amount to the player's totals, saves the
 * settings and asks the server to receive that present, and the reply rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class PresentNode : MonoBehaviour {
    public User_DATA _User_DATA;
    public UserSetting _UserSetting;
    public Present_PostReqest _Present_PostReqest;

    public GameObject present_prefab;
    public GameObject message_prefab;
    public GameObject Content;

    /// <summary>
    /// Order of the rows; each id here must also be a key in item_name, item_type, stock and
    /// expire, or make_nodes throws.
    /// </summary>
    public List<string> Present_ID = new List<string>();
    public Dictionary<string,string> item_id = new Dictionary<string,string>();
    public Dictionary<string, string> item_name = new Dictionary<string, string>();
    public Dictionary<string, string> item_type = new Dictionary<string, string>();
    public Dictionary<string, string> stock = new Dictionary<string, string>();
    public Dictionary<string, string> expire = new Dictionary<string, string>();
    /// <summary>
    /// Shown alone when the present list is empty.
    /// </summary>
    public string message;
    
    public void make_nodes()
    {
        reset_content();
        if(Present_ID.Count == 0)
        {
            GameObject present = (GameObject)Instantiate(message_prefab, transform.position, Quaternion.identity);
            present.GetComponent<Text>().text = message;
            present.transform.SetParent(Content.transform, false);
        }
        for (int i = 0; i < Present_ID.Count; i++)
        {
            GameObject present = (GameObject)Instantiate(present_prefab, transform.position, Quaternion.identity);
            Text com_item_name =  present.transform.FindChild("Item_name").GetComponent<Text>();
            Text rimit = present.transform.FindChild("rimit").GetComponent<Text>();
            Button get = present.transform.FindChild("Get").GetComponent<Button>();
            GetPresent getpresent = present.transform.FindChild("Get").GetComponent<GetPresent>();
            com_item_name.text = item_name[Present_ID[i]] + " ";
            // Unit suffix by type, for example name "Gold", stock "50", type "1" gives "Gold
            // 50コイン"; an unknown type leaves the name with a trailing space.
            switch (item_type[Present_ID[i]])
            {
                case "0"://石
                    com_item_name.text = com_item_name.text + stock[Present_ID[i]] + "個";
                    break;
                case "1"://金
                    com_item_name.text = com_item_name.text + stock[Present_ID[i]] + "コイン";
                    break;
                case "2"://経験
                    com_item_name.text = com_item_name.text + stock[Present_ID[i]] + "EXP";
                    break;
                case "3"://用紙
                    com_item_name.text = com_item_name.text + stock[Present_ID[i]] + "個";
                    break;
            }
            rimit.text     = expire[Present_ID[i]];
            getpresent.ID  = Present_ID[i];
            // The lambda reads getpresent.ID at click time, which holds this row's id.
            get.onClick.AddListener (() => OnClick(getpresent.ID));
            present.transform.SetParent(Content.transform, false);
        }
    }

    void OnClick(string id)
    {
        // Type "2" changes no local total; a stock that int.Parse can't read throws before the
        // server call.
        switch (item_type[id])
        {
            case "0":
                _User_DATA.stone += int.Parse(stock[id]);
                break;
            case "1":
                _User_DATA.money += int.Parse(stock[id]);
                break;
            case "3":
                _User_DATA.piece += int.Parse(stock[id]);
                break;
        }
        _UserSetting.change();
        _Present_PostReqest.get_Item(id);
        //受け取りの通信
    }

    public void reset_content()
    {
        // Destroy takes effect at the end of the frame, so the children are still there while this
        // loop runs.
        foreach(Transform child in Content.transform)
        { 
            Destroy(child.gameObject);
        }
    }
}
