using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for the tests: a fresh engine, data folder and shared assets per test, the stand-in
/// server started once, and Make/Wire, which fill a component's unset inspector fields as a scene would.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly Lazy<string> server = new Lazy<string>(StartServer);
    static readonly Dictionary<Type, ScriptableObject> assets = new Dictionary<Type, ScriptableObject>();
    static readonly List<GameObject> pending = new List<GameObject>();
    protected readonly string dataDir;

    protected GameTest(bool withServer = true)
    {
        Host.ResetAll();
        assets.Clear();
        pending.Clear();
        dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA", dataDir);
        if (withServer) Environment.SetEnvironmentVariable("GAME_SERVER", server.Value);
        Application.openedURLs.Clear();
    }

    public void Dispose()
    {
        Host.ResetAll();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    /// <summary>A stand-in server of this test's own, for a test that reads what every player did (rankings).</summary>
    protected static void OwnServer() { Environment.SetEnvironmentVariable("GAME_SERVER", StartServer()); }

    /// <summary>The address of a loopback port that nothing listens on (until a test starts something there).</summary>
    protected static string FreeUrl()
    {
        var t = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        t.Start();
        string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)t.LocalEndpoint).Port;
        t.Stop();
        return url;
    }

    static string StartServer()
    {
        var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" 0")
        { RedirectStandardOutput = true, UseShellExecute = false };
        var p = Process.Start(psi);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { p.Kill(); } catch (InvalidOperationException) { } };
        for (string line; (line = p.StandardOutput.ReadLine()) != null;)
            if (line.Contains("http://"))
            {
                new System.Threading.Thread(() => p.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
                return line.Substring(line.IndexOf("http://")).Trim().TrimEnd('/');
            }
        throw new InvalidOperationException("the stand-in game server did not start");
    }

    /// <summary>The one asset of a ScriptableObject type that every component of this test shares.</summary>
    public static T Asset<T>() where T : ScriptableObject { return (T)Asset(typeof(T)); }
    static ScriptableObject Asset(Type t)
    {
        if (!assets.TryGetValue(t, out var a))
        {
            assets[t] = a = ScriptableObject.CreateInstance(t);
            Serialize(a);
            if (a is Score_DATA s) { s.My_Decision_Count = new int[5]; s.Enemy_Decision_Count = new int[5]; }
        }
        return a;
    }

    /// <summary>A component on a new object, its inspector fields filled; it wakes at Activate().</summary>
    public static T Make<T>(string name = null, Component parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        pending.Add(go);
        var c = go.AddComponent<T>();
        Wire(c);
        return c;
    }

    /// <summary>Wakes what Make and Wire made, in the order they were made (Awake, OnEnable; Start on the next frame).</summary>
    public static void Activate()
    {
        var list = pending.ToList();
        pending.Clear();
        foreach (var go in list) go.SetActive(true);
    }

    /// <summary>
    /// Fills a component's unset serialized fields: assets shared, the game's own behaviours one per type,
    /// engine components and GameObjects as fresh children; strings, arrays and lists empty as Unity leaves them.
    /// </summary>
    public static T Wire<T>(T c) where T : Component
    {
        for (var t = c.GetType(); t != null && t.Assembly == typeof(Score_DATA).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized) continue;
                var v = f.GetValue(c);
                if (v != null && !(v is UnityEngine.Object o && !o)) continue;
                var ft = f.FieldType;
                if (typeof(ScriptableObject).IsAssignableFrom(ft)) f.SetValue(c, Asset(ft));
                else if (ft == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
                else if (ft == typeof(Transform) || ft == typeof(RectTransform)) f.SetValue(c, Child(c, f.Name).transform);
                else if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly == typeof(Score_DATA).Assembly && !ft.IsAbstract)
                    f.SetValue(c, Shared(ft));
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) f.SetValue(c, Child(c, f.Name).AddComponent(ft));
                else if (typeof(Component).IsAssignableFrom(ft)) continue;
                else Serialize(c, f);
            }
        return c;
    }

    static GameObject Child(Component c, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(c.transform, false);
        return go;
    }

    static Component Shared(Type t)
    {
        var found = pending.Select(g => g.GetComponent(t)).FirstOrDefault(x => x != null)
            ?? (Component)UnityEngine.Object.FindObjectOfType(t);
        if (found != null) return found;
        var go = new GameObject(t.Name);
        go.SetActive(false);
        pending.Add(go);
        return Wire(go.AddComponent(t));
    }

    static void Serialize(object target)
    {
        foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && f.GetValue(target) == null) Serialize(target, f);
    }

    static void Serialize(object target, FieldInfo f)
    {
        var ft = f.FieldType;
        if (ft == typeof(string)) f.SetValue(target, "");
        else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
    }

    public static GameObject Obj(string name, Component parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
    public static T Add<T>(string name, Component parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

    // A popup as the scene has it: closed, its own tweens, Background/message; the Retry popup also
    // has the return and Retry buttons and the hidden store button.
    public static Popups Popup(string name)
    {
        var p = Make<Popups>(name);
        p.open = Add<TweenScale>("open", p);
        p.open.to = Vector3.one;
        p.open.duration = 0.1f;
        p.close = Add<TweenScale>("close", p);
        p.transform.localScale = Vector3.zero;
        var bg = Obj("Background", p).transform;
        Add<Text>("message", bg);
        if (name != "Retry") return p;
        Add<Button>("return", bg);
        Add<Button>("Retry", bg);
        var store = Add<Button>("AppGoogleStore", bg);
        store.onClick.AddListener(store.gameObject.AddComponent<OpenAppGoogleStore>().Onclick);
        store.gameObject.SetActive(false);
        return p;
    }
    public static GameObject Bg(Popups p, string name) { return p.transform.Find("Background/" + name).gameObject; }
    public static string Message(Popups p) { return Bg(p, "message").GetComponent<Text>().text; }

    /// <summary>Runs frames until the condition holds, failing the test when it never does.</summary>
    public static void RunUntil(Func<bool> done, string what, float wallSeconds = 20f)
    {
        Assert.True(Host.RunUntil(done, wallSeconds), "never happened: " + what);
    }
}
