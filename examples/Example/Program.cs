// The host's part for the start of the game, as Unity would play it: builds the scenes the start goes
// through (Splash, Title) with the objects and inspector wiring their scene files hold, loads the first,
// runs frames against the game server in GAME_SERVER (save files in GAME_DATA), prints each scene it
// enters and stops when the game waits for the player or reaches the next scene. Run by examples/start.sh.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static readonly User_DATA user = ScriptableObject.CreateInstance<User_DATA>();
    static GameObject nameView, partnerView;
    static Text retryMessage;

    static int Main()
    {
        bool saved = Save_Json.FileLoad("savedata") != string.Empty;
        Host.SceneLoaded += name => Console.WriteLine("scene: " + name);
        Host.RegisterScene("Splash", Splash);
        Host.RegisterScene("Title", Title);
        Host.LoadScene("Splash");
        string scene = "";
        bool stopped = Host.RunUntil(() => (scene = SceneManager.GetActiveScene().name) != "Splash" && scene != "Title"
            || nameView && (nameView.activeSelf || partnerView.activeSelf || retryMessage.text != ""), 60f);
        if (!stopped || nameView && retryMessage.text != "") {
            Console.WriteLine("stopped: " + (stopped ? "the server said: " + retryMessage.text : "no answer in time"));
            return 1;
        }
        Console.WriteLine("stopped: " + (scene != "Title" ? "reached the " + scene + " scene"
            : nameView.activeSelf ? "waiting for the player to enter a name" : "waiting for the player to choose a partner"));
        Console.WriteLine((saved ? "logged in" : "registered new player") + ": user id " + user.user_id
            + ", name " + (user.user_name == "" ? "(not set yet)" : user.user_name)
            + ", rank " + user.rank + ", stones " + user.stone + ", money " + user.money);
        return 0;
    }

    // First scene: Splash_Start shows its splash objects in turn, then lets the Title scene in.
    static void Splash()
    {
        var root = Root("Splash");
        var splash = Add<Splash_Start>(root);
        splash.Splash = new[] { Obj("Logo", root), Obj("Studio", root) };
        foreach (var o in splash.Splash) o.SetActive(false);
        root.SetActive(true);
    }

    // Title scene: TitleController with its requests, retry popup, loading, scene change and the views it opens.
    static void Title()
    {
        var root = Root("Canvas");
        var title = Add<TitleController>(root);
        title._User_DATA = user;
        var post = Add<Postrequests>(root);
        post.m_user_data = user;
        var retry = Obj("Retry", root);
        post.Retry = retry.AddComponent<Popups>();
        post.Retry.open = Tween(retry, Vector3.zero, Vector3.one);
        post.Retry.close = Tween(retry, Vector3.one, Vector3.zero);
        var background = Obj("Background", retry);
        retryMessage = Obj("message", background, typeof(Text)).GetComponent<Text>();
        foreach (var button in new[] { "return", "Retry", "AppGoogleStore" }) Obj(button, background, typeof(Button));
        var select = Add<SelectPost>(root);
        select._TitleController = title;
        var change = Add<ChangeScenes>(root);
        var loading = change._LoadingAnimation = Obj("LoadingAnimation", root).AddComponent<LoadingAnimation>();
        loading.FadeIn = Hidden("FadeIn", loading.gameObject);
        loading._FadeOut = Obj("FadeOut", loading.gameObject);
        loading.images = new GameObject[0];
        loading.Fade = loading.gameObject.AddComponent<Animator>();
        nameView = Hidden("NameView", root);
        partnerView = Hidden("SelectOtogami", root);
        var bonusView = Hidden("BonusView", root);
        var bonusNode = Host.Prefab("BonusNode");
        var node = bonusNode.AddComponent<NodeBonus>();
        node.ItemImage = Obj("ItemImage", bonusNode, typeof(Image)).GetComponent<Image>();
        node.ItemName = Obj("ItemName", bonusNode, typeof(Text)).GetComponent<Text>();
        node.ItemStock = Obj("ItemStock", bonusNode, typeof(Text)).GetComponent<Text>();
        Set(title, "m_postRequests", post);
        Set(title, "m_selectPost", select);
        Set(title, "m_nowloading", Hidden("NowLoading", root));
        Set(title, "m_changeScene", change);
        Set(title, "m_nameView", nameView);
        Set(title, "m_nameField", Obj("InputField", nameView, typeof(InputField)).GetComponent<InputField>());
        Set(title, "m_selectOtogamiView", partnerView);
        Set(title, "m_bonusView", bonusView);
        Set(title, "m_bonusContent", Obj("Content", bonusView).transform);
        Set(title, "m_bonusNode", bonusNode);
        //item_type 1:石 2:コイン 3:かけら (placeholder art)
        Set(title, "item_sprite", Resources.LoadAll<Sprite>("Texture/image/frame/sprite_frame").Take(3).ToArray());
        root.SetActive(true);
    }

    // A scene's root, inactive while it is built, so that every object wakes wired as in a scene file.
    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Obj(string name, GameObject parent, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (var t in types) go.AddComponent(t);
        return go;
    }

    static GameObject Hidden(string name, GameObject parent)
    {
        var go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    static T Add<T>(GameObject parent) where T : Component { return Obj(typeof(T).Name, parent).AddComponent<T>(); }

    static TweenScale Tween(GameObject target, Vector3 from, Vector3 to)
    {
        var tween = Obj("Tween", target).AddComponent<TweenScale>();
        tween.from = from;
        tween.to = to;
        tween.duration = 0.2f;
        return tween;
    }

    // What the inspector sets on a private [SerializeField].
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
