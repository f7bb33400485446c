using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 17 to 20: my creatures (list, sort, detail, upgrade) and party editing.
public class OtogamiTests : GameTest
{
    /// <summary>
    /// Without DeclaredOnly, GetField also finds inherited public fields, but a private field
    /// declared on a base class is not found, so Set and Get fail on it.
    /// </summary>
    const BindingFlags BF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// The lookup uses the object's runtime type; a misspelled name gives a null FieldInfo and a
    /// NullReferenceException.
    /// </summary>
    internal static void Set(object o, string f, object v) { o.GetType().GetField(f, BF).SetValue(o, v); }
    /// <summary>
    /// A field whose value is not a T throws InvalidCastException here.
    /// </summary>
    internal static T Get<T>(object o, string f) { return (T)o.GetType().GetField(f, BF).GetValue(o); }
    /// <summary>
    /// Returns the same object so a call can be passed straight on as a prefab argument.
    /// </summary>
    internal static GameObject Kids(GameObject go, params string[] names)
    {
        // Each child carries an Image, because screens set sprites on children found by these
        // names, such as "frame".
        foreach (var n in names) new GameObject(n, typeof(Image)).transform.SetParent(go.transform, false);
        return go;
    }
    // A prefab in place of the child Wire made for the field.
    internal static void Prefab(Component c, string f, GameObject p)
    {
        // Wire fills the field either with a fresh child GameObject or with a component on one,
        // and the test handles both cases.
        var old = Get<Object>(c, f);
        // DestroyImmediate removes the wired child before Activate wakes anything, so the child is
        // never counted or woken alongside the prefab.
        Object.DestroyImmediate(old is Component k ? k.gameObject : old);
        // A component field, such as a Transform, gets the prefab's transform; a GameObject field
        // gets the prefab itself.
        Set(c, f, old is Component ? (object)p.transform : p);
    }
    /// <summary>
    /// Options are labelled "0" to "n-1", so any dropdown value from 0 to n-1 selects an option.
    /// </summary>
    internal static void Options(Dropdown d, int n) { for (int i = 0; i < n; i++) d.options.Add(new Dropdown.OptionData("" + i)); }
    /// <summary>
    /// Returns names in sibling order; activeOnly skips hidden children, such as pooled items left
    /// over from an earlier fill.
    /// </summary>
    internal static string[] Names(Transform t, bool activeOnly = false) =>
        t.Cast<Transform>().Where(c => !activeOnly || c.gameObject.activeSelf).Select(c => c.name).ToArray();

    // A request through the game's Postrequests: setup, and the server's state in its reply.
    internal static JsonData Ask(string path, params string[] kv)
    {
        // The first Postrequests in the scene carries the request; FindObjectOfType gives null
        // when none exists.
        var post = Object.FindObjectOfType<Postrequests>();
        var f = new WWWForm();
        // kv alternates keys and values; an odd count throws on the last key.
        for (int i = 0; i < kv.Length; i += 2) f.AddField(kv[i], kv[i + 1]);
        var e = post.Post(f.data, "https://game-server.example" + path);
        // The enumerator runs as a coroutine, and the test polls Current: earlier yields are not
        // strings, and the reply text is.
        post.StartCoroutine(e);
        RunUntil(() => e.Current is string, path);
        // The reply is parsed into a LitJson JsonData, so callers can index it, as in ["mylist"].
        return JsonMapper.ToObject((string)e.Current);
    }

    // Bare: a scene's SelectPost knows only its scene's controllers.
    internal static void BareSelectPost() { new GameObject("SelectPost").AddComponent<SelectPost>(); }

    internal static User_DATA Login(System.Action<TitleController> scene = null)
    {
        BareSelectPost();
        var t = Make<TitleController>();
        // The callback runs after Make but before Activate, so fields set in it are in place
        // before Awake.
        scene?.Invoke(t);
        Activate();
        var u = Asset<User_DATA>();
        // Asset fills string fields with "", so a non-empty user_id means the login reply has
        // arrived.
        RunUntil(() => u.user_id != "", "login");
        return u;
    }

    // A new player awakens recipes 1 and 2 (creatures 1 ぴこ, 2 もこ), takes みかん (3, party slot 0)
    // through SelectOtogami and reaches the menu.
    static User_DATA Player()
    {
        // The callback assigns this during Login, and Submit uses it afterwards.
        SelectOtogami sel = null;
        var u = Login(title =>
        {
            Set(title, "item_sprite", new Sprite[3]);
            // A "bonus" prefab carrying a wired NodeBonus replaces the child that Wire made for
            // m_bonusNode.
            var bonus = Host.Prefab("bonus");
            Wire(bonus.AddComponent<NodeBonus>());
            Prefab(title, "m_bonusNode", bonus);
            sel = Make<SelectOtogami>();
            Set(sel, "otogami_sprite", new Sprite[5]);
            foreach (var f in new[] { "flavor_list", "name_list" }) Set(sel, f, new string[5]);
            // Four org nodes, each with "Avater" and "frame" Image children.
            sel.OrgNode = Enumerable.Range(0, 4).Select(i => Kids(new GameObject("org" + i), "Avater", "frame")).ToArray();
            sel._Otogami_view_Mask.enabled = false;
        });
        // Both recipes are used on the server directly, outside any screen.
        Ask("/myrecipe/mylist/used", "recipe_id", "1");
        Ask("/myrecipe/mylist/used", "recipe_id", "2");
        // An empty Menu scene is registered so the load triggered by Submit can complete.
        Host.RegisterScene("Menu", () => { });
        sel.Submit();
        RunUntil(() => SceneManager.GetActiveScene().name == "Menu", "tutorial partner");
        return u;
    }

    MyOtogamiController my;
    NodeController nodes;
    DetailManager detail;
    UpgradeController up;
    UpgradeListController list;
    ResourceManager res;
    OtogamiSort sort;

    // The MyOtogami scene as its file would build it.
    void MyOtogami(int limit = 10)
    {
        // SelectPost is created before Make, so it is already in the scene when the controllers
        // wake.
        BareSelectPost();
        my = Make<MyOtogamiController>();
        // Wire shares one instance per game behaviour type, so the controllers read from these
        // fields are the same objects the screen uses.
        res = Get<ResourceManager>(my, "m_resourceManager");
        nodes = Get<NodeController>(my, "m_nodeController");
        sort = Get<OtogamiSort>(my, "m_otogamiSort");
        list = Get<UpgradeListController>(my, "m_upgradeListController");
        detail = Get<DetailManager>(nodes, "_detailManager");
        up = Get<UpgradeController>(detail, "_upgradeController");
        // The detail view and the material list each get their own root object, named as in the
        // scene.
        detail.name = "DetailView";
        detail.transform.SetParent(new GameObject("DetailCanvas").transform, false);
        list.name = "UpgradeListController";
        list.transform.SetParent(new GameObject("UpgradeListCanvas").transform, false);
        // The node prefab carries NodeInfo, an Image for the creature sprite and a "frame" child
        // that Job17 checks.
        Prefab(nodes, "prefab", Kids(Host.Prefab("node", typeof(NodeInfo), typeof(Image)), "frame"));
        var item = Kids(Host.Prefab("item", typeof(ResourceInfo), typeof(Image), typeof(Toggle)), "frame", "Disabled_Image");
        var disabled = item.transform.Find("Disabled_Image").GetComponent<Image>();
        // Disabled_Image starts hidden; MaterialsLeaveOutTargetAndLockedAndAreLimited expects it
        // to show once the selection limit is reached.
        disabled.enabled = false;
        Set(item.GetComponent<ResourceInfo>(), "disabled_img", disabled);
        Prefab(list, "prefab", item);
        // select_limit caps how many materials can be picked; the default here is 10, and the
        // limit test passes 1.
        Set(list, "select_limit", limit);
        Set(my, "myotogami_node_Parent", nodes.transform);
        // Upgrade items go under the content child that Wire created for the list.
        Set(my, "upgrade_node_Parent", Get<GameObject>(list, "content").transform);
        // Six options, so every dropdown value from 0 to 5 in the sort test is valid.
        Options(Get<Dropdown>(my, "m_dropdown"), 6);
        // Wire gave b_Protect only a Button on a fresh child; the lock sprite is shown on this
        // added Image.
        Get<Button>(detail, "b_Protect").gameObject.AddComponent<Image>();
        var locks = Resources.LoadAll<Sprite>("Texture/image/MyOtogami/monster_detail_menu");
        // Job18 expects "monster_detail_menu_1" while a creature is unlocked and
        // "monster_detail_menu_0" once it is locked.
        Set(detail, "s_Lock", locks[0]);
        Set(detail, "s_UnLock", locks[1]);
        // A new Slider's maxValue is 1, which would clamp experience values; 100 lets them show.
        Get<Slider>(detail, "gauge_exp").maxValue = 100;
        Get<Slider>(up, "slideEXP").maxValue = 100;
        Activate();
        // info_dict is set once the creature list is loaded, and the two extra frames let the
        // nodes built from it run Start.
        RunUntil(() => sort.info_dict != null, "my creatures");
        Host.RunFrames(2);
    }

    /// <summary>
    /// Returns as soon as the loading overlay is hidden.
    /// </summary>
    void Wait(string what) { RunUntil(() => !my.nowLoading.activeSelf, what); }
    /// <summary>
    /// Nodes are named by creature id.
    /// </summary>
    void View(string id) { nodes.transform.Find(id).GetComponent<NodeInfo>().ViewDetail(); Wait("detail " + id); }
    string Text(Component c, string f) => Get<Text>(c, f).text;
    Transform Materials => Get<GameObject>(list, "content").transform;

    /// <summary>
    /// Goes from detail to upgrade to material list, and counts only active items, since hidden
    /// items from an earlier opening may remain.
    /// </summary>
    void OpenMaterials(string target, int count)
    {
        View(target);
        detail.ViewUpgrade();
        up.to_UpgradeList();
        RunUntil(() => Names(Materials, true).Length == count, "materials");
        Host.RunFrames(2);
    }

    static void Pick(Transform node, bool on)
    {
        // The material prefab has no listener on its Toggle here, so select_toggle is called by
        // hand after setting isOn.
        node.GetComponent<Toggle>().isOn = on;
        node.GetComponent<ResourceInfo>().select_toggle();
    }

    [Fact]
    public void Job17_MyCreaturesAreListedWithThumbnailsAndSorted()
    {
        Player();
        MyOtogami();
        Assert.Equal(new[] { "1", "2", "3" }, Names(nodes.transform));
        var n = nodes.transform.Find("3");
        // Creature 3, みかん, is shown with sprite "5".
        Assert.Equal("5", n.GetComponent<Image>().sprite.name);
        Assert.Equal("sprite_frame_0", n.Find("frame").GetComponent<Image>().sprite.name);
        Get<Dropdown>(my, "m_dropdown").value = 2;
        sort.DoSortObject();
        Assert.Equal("213", string.Concat(Names(nodes.transform)));
    }

    [Fact]
    public void Job18_DetailShowsLocksReleasesAndSetsPartner()
    {
        var u = Player();
        MyOtogami();
        View("2");
        Assert.True(Get<Canvas>(detail, "detailCanvas").enabled);
        // Values for もこ at level 1, as the detail view shows them.
        Assert.Equal(new[] { "もこ", "1 / 20", "550", "90", "100", "2" },
            new[] { "t_Name", "t_Level", "t_HP", "t_ATK", "t_DEF", "t_SP" }.Select(f => Text(detail, f)));
        var lockImage = Get<Button>(detail, "b_Protect").GetComponent<Image>();
        Assert.Equal("monster_detail_menu_1", lockImage.sprite.name);
        detail.changeProtect();
        Wait("lock");
        Assert.Equal("monster_detail_menu_0", lockImage.sprite.name);
        // Reads the server's copy of creature 2, so the lock is checked beyond the button's
        // sprite.
        Assert.Equal("2", (string)Ask("/myotogami/detail/index", "monster_id", "2")["otogami_info"]["protect"]);
        detail.changeProtect();
        Wait("unlock");
        // Release follows the unlock; creature 2 then leaves the node list, the ResourceManager's
        // dictionary and the server's list.
        detail.releaseOtogami();
        Wait("release");
        Assert.True(Get<GameObject>(detail, "ReleaseView").activeSelf);
        Assert.Equal(new[] { "1", "3" }, Names(nodes.transform));
        Assert.Equal(new[] { "1", "3" }, res.my_otogami_list.Keys);
        Assert.Equal(2, Ask("/myotogami/mylist/index")["mylist"].Count);

        View("1");
        detail.SetPartner();
        // SetPartner writes the icon path both to the "User_icon" file and to User_DATA.
        Assert.Equal(u.Menu_back_otogami_image, (string)JsonMapper.ToObject(Save_Json.FileLoad("User_icon"))["image"]);
        Assert.Equal("Texture/image/otogami/icon/1", u.Menu_back_otogami_image);
        Assert.False(Get<Button>(detail, "b_Escape").interactable);
        // The partner update reaches the server asynchronously, so the login reply is polled until
        // partner_id is 1.
        RunUntil(() => (int)Ask("/user/login", "user_id", u.user_id, "common_key", u.user_common_key)["user_info"]["partner_id"] == 1, "partner on the server");
    }

    [Fact]
    public void Job19_UpgradeEstimatesThenSynthesises()
    {
        Player();
        MyOtogami();
        // Target 3 offers creatures 1 and 2 as materials.
        OpenMaterials("3", 2);
        Assert.Equal("みかん", Text(up, "text_name"));
        foreach (Transform t in Materials) Pick(t, true);
        Assert.Equal("2", Text(list, "text_checked_num"));
        list.submit_resource();
        Wait("estimate");
        Assert.Equal(new[] { "2/30", "132", "99", "660", "100", "200" },
            new[] { "nextLv", "nextATK", "nextDEF", "nextHP", "getExp", "text_money" }.Select(f => Text(up, f)));
        // The estimate fills the next-level fields, while the current level stays 1 until
        // synthesis.
        Assert.Equal("1", Text(up, "curLV"));
        Assert.True(Get<Button>(up, "button_confirm").interactable);
        up.upgrade_confirm_view();
        up.Upgrade();
        Wait("synthesis");
        Assert.Equal(new[] { "2", "132", "99", "660" }, new[] { "curLV", "curATK", "curDEF", "curHP" }.Select(f => Text(up, f)));
        // Both materials are used up: gone from the nodes, the list, the dictionary and the
        // server.
        Assert.Equal(new[] { "3" }, Names(nodes.transform));
        Assert.Empty(Names(Materials));
        Assert.Equal(new[] { "3" }, res.my_otogami_list.Keys);
        var mine = Ask("/myotogami/mylist/index")["mylist"];
        Assert.Equal(1, mine.Count);
        Assert.Equal("2", (string)mine[0]["level"]);
    }

    OrganizationController org;
    OrgListController orgList;
    Transform OrgNodes => Get<RectTransform>(orgList, "node_parent");

    // The Organization scene; list toggles call select_toggle as the prefab's event does.
    void Organization(int count)
    {
        BareSelectPost();
        org = Make<OrganizationController>();
        // The saved party file is this name plus "_" and the user id, as the assertions read it.
        Set(org, "filename", "Otogami_Org");
        // Five party slots, each a Node_Org with a Button that opens the list.
        for (int i = 0; i < 5; i++) Make<Node_Org>("slot" + i, Get<RectTransform>(org, "node_parent")).gameObject.AddComponent<Button>();
        orgList = Get<OrgListController>(org, "m_orgListController");
        var item = Kids(Host.Prefab("item", typeof(Org_ResourceInfo), typeof(Image), typeof(Toggle)), "frame", "Checked_Image");
        item.GetComponent<Org_ResourceInfo>().checked_img = item.transform.Find("Checked_Image").GetComponent<Image>();
        Prefab(orgList, "prefab", item);
        Activate();
        // count is the number of list items, so waiting on it means the creature list has loaded.
        RunUntil(() => OrgNodes.childCount == count, "party screen");
        foreach (Transform t in OrgNodes)
        {
            var r = t.GetComponent<Org_ResourceInfo>();
            // Listeners are added after the items exist, standing in for the prefab's own event.
            t.GetComponent<Toggle>().onValueChanged.AddListener(_ => r.select_toggle());
        }
    }

    /// <summary>
    /// The look of an empty slot: sprite, frame, level text and whether the level label is enabled.
    /// </summary>
    static readonly string[] Empty = { "sprite_frame_bg_4", "sprite_frame_3", "", "False" };
    static string[] Slot(Node_Org n) => new[] { n.otogami_image.sprite.name, n.frame.sprite.name, n.lv.text, "" + n.label_lv.enabled };

    [Fact]
    public void Job20_PartySlotIsFilledFromTheList()
    {
        var u = Player();
        Organization(3);
        // Slot 0 holds みかん from the tutorial.
        Assert.Equal(new[] { "5", "sprite_frame_0", "1", "True" }, Slot(org.node_list[0]));
        Assert.Equal(Empty, Slot(org.node_list[1]));
        org.node_list[1].GetComponent<Button>().onClick.Invoke();
        Assert.True(org.view_OrgList.activeSelf);
        Host.RunFrames(1);
        // Only 1 and 2 are offered, because 3 already sits in the party.
        Assert.Equal(new[] { "1", "2" }, Names(OrgNodes, true));
        OrgNodes.Find("1").GetComponent<Toggle>().isOn = true;
        // Picking one creature makes the other toggle non-interactable.
        Assert.False(OrgNodes.Find("2").GetComponent<Toggle>().interactable);
        orgList.submit();
        RunUntil(() => org.view_Org.activeSelf, "party saved");
        Assert.Equal(new[] { "1", "sprite_frame_0", "1", "True" }, Slot(org.node_list[1]));
        var saved = JsonMapper.ToObject<JSON_Organization>(Save_Json.FileLoad("Otogami_Org_" + u.user_id));
        // The file lists one creature id per slot, with null for empty slots.
        Assert.Equal(new[] { "3", "1", null, null, null }, saved.otogami_list);
        Assert.Equal("ぴこ", saved.detail_list["1"].monster_name);

        // slot 2 while the server can't be reached: the list stays, and Retry sends the choice again
        Object.FindObjectOfType<SelectPost>()._OrgListController = orgList;
        var loading = Get<GameObject>(orgList, "nowLoading");
        string server = System.Environment.GetEnvironmentVariable("GAME_SERVER");
        org.node_list[2].GetComponent<Button>().onClick.Invoke();
        Host.RunFrames(1);
        OrgNodes.Find("2").GetComponent<Toggle>().isOn = true;
        // FreeUrl points at a port that nothing listens on, so the submit fails.
        System.Environment.SetEnvironmentVariable("GAME_SERVER", FreeUrl());
        orgList.submit();
        RunUntil(() => !loading.activeSelf, "the failed request");
        Assert.True(org.view_OrgList.activeSelf);
        System.Environment.SetEnvironmentVariable("GAME_SERVER", server);
        // With the server restored, retry resends the same choice.
        Object.FindObjectOfType<SelectPost>().retry();
        RunUntil(() => org.view_Org.activeSelf, "party saved after Retry");
        Assert.False(loading.activeSelf);
        Assert.Equal(new[] { "2", "sprite_frame_0", "1", "True" }, Slot(org.node_list[2]));
        saved = JsonMapper.ToObject<JSON_Organization>(Save_Json.FileLoad("Otogami_Org_" + u.user_id));
        Assert.Equal(new[] { "3", "1", "2", null, null }, saved.otogami_list);
    }

    [Fact]
    public void SortOrdersByEachDropdownChoice()
    {
        Player();
        MyOtogami();
        var dd = Get<Dropdown>(my, "m_dropdown");
        // ぴこ 1: atk 100 def 80 hp 500; もこ 2: 90 100 550; みかん 3: 120 90 600 (number 5); all level 1
        foreach (var (v, order) in new[] { (2, "213"), (3, "132"), (4, "123"), (5, "123"), (1, "123"), (0, "123") })
        {
            dd.value = v;
            sort.DoSortObject();
            Assert.Equal(order, string.Concat(Names(nodes.transform)));
        }
    }

    [Fact]
    public void ReleaseOnlyForAnUnlockedCreatureOutsideTheParty()
    {
        Player();
        MyOtogami();
        var escape = Get<Button>(detail, "b_Escape");
        View("3");
        // Creature 3 is in the party, so it cannot be released.
        Assert.False(escape.interactable);
        View("1");
        Assert.True(escape.interactable);
        detail.changeProtect();
        Wait("lock");
        Assert.False(escape.interactable);
        detail.changeProtect();
        Wait("unlock");
        Assert.True(escape.interactable);
    }

    [Fact]
    public void MaterialsLeaveOutTargetAndLockedAndAreLimited()
    {
        Player();
        // A limit of 1 means one pick disables every other item.
        MyOtogami(1);
        OpenMaterials("3", 2);
        Assert.Equal(new[] { "1", "2" }, Names(Materials, true));
        var other = Materials.Find("2");
        Pick(Materials.Find("1"), true);
        Assert.False(other.GetComponent<Toggle>().interactable);
        Assert.True(other.Find("Disabled_Image").GetComponent<Image>().enabled);
        Pick(Materials.Find("1"), false);
        Assert.True(other.GetComponent<Toggle>().interactable);
        Assert.False(other.Find("Disabled_Image").GetComponent<Image>().enabled);
        list.ret_to_upgradeDetail();
        View("2");
        detail.changeProtect();
        Wait("lock");
        OpenMaterials("3", 1);
        Assert.Equal(new[] { "1" }, Names(Materials, true));

        // 2 unlocked and 1 locked: the first item now shows 2, the hidden one left over still names 2
        list.ret_to_upgradeDetail();
        View("2");
        detail.changeProtect();
        Wait("unlock");
        View("1");
        detail.changeProtect();
        Wait("lock");
        OpenMaterials("3", 1);
        Assert.Equal(new[] { "2" }, Names(Materials, true));
        Pick(Materials.GetChild(0), true);
        Assert.Equal("1", Text(list, "text_checked_num"));
        // Sorting again does not reorder the material list.
        sort.DoSortObject();
        Assert.Equal("2", Materials.GetChild(0).name);
    }

    [Fact]
    public void PartySlotWhoseCreatureIsGoneIsEmptied()
    {
        var u = Player();
        var file = "Otogami_Org_" + u.user_id;
        var party = JsonMapper.ToObject<JSON_Organization>(Save_Json.FileLoad(file));
        // Slot 2 is pointed at creature 1 in the saved file before the creature is released on the
        // server.
        party.otogami_list[2] = "1";
        party.detail_list["1"] = new API_Detail_info();
        Save_Json.FileWrite(file, JsonMapper.ToJson(party));
        // This provides the Postrequests that Ask looks up.
        Make<Postrequests>();
        Activate();
        Ask("/myotogami/detail/release", "monster_id", "1");
        Organization(2);
        // The slot whose creature no longer exists is shown empty and is dropped from org_info.
        Assert.Equal(Empty, Slot(org.node_list[2]));
        Assert.Equal(new[] { "3", null, null, null, null }, org.org_info.otogami_list);
        Assert.False(org.org_info.detail_list.ContainsKey("1"));
    }
}
