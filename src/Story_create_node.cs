/*
 * Builds the act list for a story chapter. Start loads the bundled story JSON once. OnClick(key)
 * clears the list and creates one node for each act under that key. Each node shows the act's name
 * and title and keeps its data on a bookdata component. A node's button hands that data to
 * set_book, which sets the heading and has Story_text_set show the text.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Story_create_node : MonoBehaviour {

    public User_DATA _User_DATA;
    public GameObject node_act;
    public GameObject parent;

    private JsonData jsondata;

    public LoadingAnimation _LoadingAnimation;
    public Story_text_set _Story_text_set;

    public Text Title;

    // Use this for initialization
    void Start () {
        TextAsset asset = Resources.Load("Database/Story/story") as TextAsset;
        jsondata = JsonMapper.ToObject(asset.text);
        _LoadingAnimation.FadeOut();
    }
    
    public void OnClick(string key)
    {
        // Clearing first stops a new chapter's acts from being added after the old ones.
        reset_content();

        for (int i = 0; i < jsondata[key].Count; i++)
        {
            GameObject node = Instantiate(node_act, transform.position, Quaternion.identity) as GameObject;
            Text text = node.transform.FindChild("ActName").GetComponent<Text>();
            Button button = node.transform.FindChild("Button").GetComponent<Button>();

            text.text = (string)jsondata[key][i]["name"] + "  " + (string)jsondata[key][i]["title"];

            bookdata data = node.GetComponent<bookdata>();
            data.filepath = (string)jsondata[key][i]["filepath"];
            data.page = (int)jsondata[key][i]["page"];
            // The key is also the chapter number, e.g. "3" gives 3, which later picks the
            // background sprite. A non-numeric key throws here.
            data.chapter = int.Parse(key);
            data.title = (string)jsondata[key][i]["title"];
            button.onClick.AddListener(() => { set_book(data.filepath, data.page, data.chapter, data.title); });

            //解放条件に達してなかったらロック表示に変更
            if (_User_DATA.rank < (int)jsondata[key][i]["rank"])
            {
                Image aiko = node.transform.FindChild("Image").GetComponent<Image>();
                Image icon = node.transform.FindChild("Lock").GetComponent<Image>();
                aiko.color = new Color(118.0f/255, 118.0f/255, 118.0f/255);
                icon.enabled = true;
                button.enabled = false;
            }

            node.transform.SetParent(parent.transform, false);
        }
    }
    
    private void set_book(string filepath, int p, int chapter,string title){
        Title.text = title;
        _Story_text_set.OnSelect(filepath, p, chapter);
    }

    public void reset_content()
    {
        foreach (Transform n in parent.transform)
        {
            Destroy(n.gameObject);
        }
    }
}
