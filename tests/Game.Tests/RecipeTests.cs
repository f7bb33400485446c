/*
 * Drives the recipe screen of the MyOtogami_Score scene through its UI. Scene builds the posts,
 * prefab, popup and views the scene would hold, activates them and waits until the list shows the
 * expected number of nodes. Order reads the recipe ids in list order, and Select clicks the button
 * of the node with a given id, so each check goes through the same path a tap would. The first
 * test adds two recipes through /music/result/tune and then sorts, selects, locks, unlocks,
 * returns and awakens. The second covers a piece shortage, a locked recipe that cannot be
 * returned, and the box-limit colour.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static OtogamiTests;

// Job 21: recipes: list, sort, select, awaken, return, lock.
public class RecipeTests : GameTest
{
    /// <summary>
    /// Scene assigns all of these fields, so each test must call Scene before it touches any of
    /// them.
    /// </summary>
    Make_Node_Score make;
    set_Score_data data;
    sort_score sort;
    Otogami_Awake_Post awake;
    Otogami_score_sale_Post sale;
    Otogami_sore_lock_Post lockPost;
    Popups shortage;
    Otogami_score_Swich_view views;

    // The MyOtogami_Score scene as its file would build it.
    void Scene(int count)
    {
        Host.LoadScene("MyOtogami_Score");
        BareSelectPost();
        var post = Make<Otogami_Score_Post>();
        make = post._Make_Node_Score;
        data = make._set_Score_data;
        var node = Host.Prefab("score");
        // Order and Select look up this Node_Score child by name and read its ScoreID and Button,
        // so the prefab needs all three components on it.
        new GameObject("Node_Score", typeof(Image), typeof(Button), typeof(ScoreID)).transform.SetParent(node.transform, false);
        Prefab(make, "score_node_prefab", node);
        sort = Make<sort_score>();
        // Sort later sets dropdown values 0, 1 and 2.
        Options(sort._Sort_Dropdown, 3);
        awake = Make<Otogami_Awake_Post>();
        sale = Make<Otogami_score_sale_Post>();
        lockPost = Make<Otogami_sore_lock_Post>();
        lockPost.lock_Icon = data.lock_Icon;
        // The popup starts at scale zero and its open tween aims at one, so reaching Vector3.one
        // is how a test sees that the popup opened.
        shortage = awake.popup_less_piace = Make<Popups>("shortage");
        shortage.open = Make<TweenScale>("open", shortage);
        shortage.open.to = Vector3.one;
        shortage.transform.localScale = Vector3.zero;
        views = awake._Swich_view;
        views._MenuView = Make<SlideInMenu>("menu");
        views._ScoreView = Make<SlideInMenu>("score");
        views._AwakeView = Make<SlideInMenu>("awake");
        // Hidden here so that the awaken test can wait for it to turn active as the sign that the
        // animation finished.
        awake._Awake_anime.return_button.SetActive(false);
        Activate();
        // Waits until the list holds exactly count nodes, which shows that the recipe list has
        // arrived and been built.
        RunUntil(() => Order().Length == count, "recipes");
    }

    /// <summary>
    /// Reads the score_id of each content child's Node_Score, in child order, so the array gives
    /// the on-screen order.
    /// </summary>
    string[] Order() => make.Content.transform.Cast<Transform>().Select(t => t.Find("Node_Score").GetComponent<ScoreID>().score_id).ToArray();
    /// <summary>
    /// First throws if no node has the id, so selecting a recipe that has already been returned or
    /// used fails the test.
    /// </summary>
    void Select(string id) => make.Content.transform.Cast<Transform>().Select(t => t.Find("Node_Score"))
        .First(t => t.GetComponent<ScoreID>().score_id == id).GetComponent<Button>().onClick.Invoke();
    static Sprite Tex(string path) => Resources.Load<Sprite>("Texture/image/" + path);

    [Fact]
    public void Job21_RecipesListSortSelectLockReturnAndAwaken()
    {
        var u = Login();
        Ask("/music/result/tune", "music_id", "4", "rank", "0", "score", "0", "capture", "1");   // recipe 3, りん (number 4, cost 8)
        Ask("/music/result/tune", "music_id", "3", "rank", "0", "score", "0", "capture", "1");   // recipe 4, ざざ (number 3, cost 5)
        // Two starting recipes plus the two captured above make four.
        Scene(4);
        Assert.Equal(new[] { "1", "2", "3", "4" }, Order());
        Assert.Equal("4 / 30", make._Score_boxlimit.box_lim.text);
        // Key 1 places recipe 4 ahead of recipe 3, giving 1243.
        Sort(1, "1243");

        Select("2");
        Assert.Same(Tex("otogami/otogami_score/2"), data.Otogami_score.sprite);
        // Shows recipe 2's name, the player's 10 pieces and a cost of 3.
        Assert.Equal(new[] { "もこ", "10", "- 3" }, new[] { data.Score_name.text, data.My_piace.text, data.cost_piase.text });
        Assert.Equal("monster_detail_menu_1", data.lock_Icon.sprite.name);
        lockPost.post_make();
        RunUntil(() => data.lock_Icon.sprite.name == "monster_detail_menu_0", "locked");
        // The server list now marks the second recipe with protect "2".
        Assert.Equal("2", (string)Ask("/myrecipe/mylist/index")["myrecipe"][1]["protect"]);
        lockPost.post_make();
        RunUntil(() => data.lock_Icon.sprite.name == "monster_detail_menu_1", "unlocked");
        // Returns the selected recipe 2, which leaves 1, 3 and 4 and pays 100 money.
        int money = u.money;
        sale.post_make();
        RunUntil(() => string.Concat(Order()) == "134", "returned");
        Assert.Equal(money + 100, u.money);

        Select("1");
        awake.post_make();
        RunUntil(() => awake._Awake_anime.return_button.activeSelf, "awakened");
        // Awakening recipe 1 leaves the player 7 pieces, and the recipe leaves the list.
        Assert.Equal(7, u.piece);
        Assert.Equal(new[] { "3", "4" }, Order());
        Assert.Same(Tex("otogami/icon/1"), awake._Awake_anime.Otogami_image.sprite);
        // The awaken view has slid in to x = -2208.
        Assert.Equal(-2208f, views._AwakeView.transform.localPosition.x);
        Assert.Equal("ぴこ", (string)Ask("/myotogami/mylist/index")["mylist"][0]["monster_name"]);
        Assert.Equal(2, Ask("/myrecipe/mylist/index")["myrecipe"].Count);
        // a sort lists only the recipes still held, in its key's order
        Sort(1, "43");
        Sort(0, "34");
        Sort(2, "43");
    }

    /// <summary>
    /// Sets the dropdown value, calls OnSort directly, then polls until the joined ids match order
    /// (for example "34").
    /// </summary>
    void Sort(int key, string order)
    {
        sort._Sort_Dropdown.value = key;
        sort.OnSort();
        RunUntil(() => string.Concat(Order()) == order, "sorted by key " + key);
    }

    [Fact]
    public void FewFragmentsLockedReturnAndBoxLimitColour()
    {
        var u = Login();
        Scene(2);
        var box = make._Score_boxlimit.box_lim;
        Assert.Equal(Color.white, box.color);
        Select("1");
        // With only 2 pieces the awaken post opens the shortage popup at once, which is checked
        // without waiting any frames.
        u.piece = 2;
        awake.post_make();
        Assert.Equal(Vector3.one, shortage.transform.localScale);
        lockPost.post_make();
        // Waits until the local data marks recipe 1 with protect "2".
        RunUntil(() => data._Otogami_Score_DATA.protect["1"] == "2", "locked");
        int money = u.money;
        sale.post_make();
        // A locked recipe is not returned: after 30 frames the list, the money and the server
        // count of 2 are all unchanged.
        Host.RunFrames(30);
        Assert.Equal(new[] { "1", "2" }, Order());
        Assert.Equal(money, u.money);
        Assert.Equal(2, Ask("/myrecipe/mylist/index")["myrecipe"].Count);
        // Two recipes against a limit of 1 turn the counter text "2 / 1" red.
        u.box_limit = 1;
        make._Score_boxlimit.boxlimit();
        Assert.Equal("2 / 1", box.text);
        Assert.True(box.color.r > 0 && box.color.g == 0 && box.color.b == 0);
    }
}
