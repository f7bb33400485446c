// Stand-in for the Unity engine (part: the frame loop, time and coroutines) and the host's part:
// the host registers scene builders by name, loads the first scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static string sceneName = "";
        internal static bool inFixed;
        internal static event Action OnFixedStep, OnFrame, OnReset;

        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        /// <summary>Seconds of game time one frame lasts (before timeScale).</summary>
        public static float frameTime = 1f / 60f;

        /// <summary>Registers what builds a scene's objects (the part a scene file plays in Unity).</summary>
        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Loads a scene at once (the first scene, or a jump in a test).</summary>
        public static void LoadScene(string name)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.keep && !o.asset).ToList()) DestroyNow(go);
            sceneName = name;
            Time.sinceLoad = Time.time;
            // A name with no registered builder still destroys the old scene and leaves an empty
            // one, whereas Unity logs an error and keeps the current scene.
            if (scenes.TryGetValue(name, out var build)) build();
            SceneLoaded?.Invoke(name);
        }
        public static event Action<string> SceneLoaded;

        /// <summary>Makes a prefab: an object kept out of the scene (no lifecycle, not found), for Instantiate.</summary>
        public static GameObject Prefab(string name, params Type[] types)
        {
            var go = new GameObject(name) { asset = true };
            foreach (var t in types) go.AddComponent(t);
            return go;
        }

        /// <summary>Destroys every object and forgets all state, for a fresh start (tests).</summary>
        public static void ResetAll()
        {
            foreach (var go in objects.ToList()) go.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); loads.Clear();
            scenes.Clear(); SceneLoaded = null; sceneName = "";
            Time.Reset();
            PlayerPrefs.Reload();
            OnReset?.Invoke();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in Live()) Call(mb, "OnApplicationPause", paused);
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / frameTime)); }
        /// <summary>Runs frames until the condition holds; false when wall-clock seconds run out first.</summary>
        public static bool RunUntil(Func<bool> done, float wallSeconds = 30f)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds > wallSeconds) return false;
                Frame();
                if (coroutines.Any(c => c.www != null && !c.www.isDone)) System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return behaviours.ToList().Where(mb => !mb.destroyed && mb.enabledValue && mb.go.activeInHierarchy && !mb.go.IsAsset);
        }

        public static void Frame()
        {
            Time.Advance(frameTime);
            StartPending();
            inFixed = true;
            // Catches up every fixed step the frame covers, with no cap, whereas Unity limits the
            // steps per frame by Time.maximumDeltaTime.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f && Time.timeScale > 0)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var mb in Live().Where(m => m.started)) Call(mb, "FixedUpdate", null);
                OnFixedStep?.Invoke();
            }
            inFixed = false;
            StartPending();
            foreach (var mb in Live().Where(m => m.started)) Call(mb, "Update", null);
            OnFrame?.Invoke();
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method, null);
            }
            Resume(c => c.wait == Wait.Frame && c.since < Time.frameCount
                || c.wait == Wait.Seconds && Time.time >= c.until
                || c.wait == Wait.Web && c.www.isDone
                || c.wait == Wait.Async && c.async.isDone);
            foreach (var mb in Live().Where(m => m.started)) Call(mb, "LateUpdate", null);
            Resume(c => c.wait == Wait.EndOfFrame);
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) { doomed.Remove(d); DestroyNow(d.obj); }
            foreach (var op in loads.ToList())
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                LoadScene(op.scene);
                op.progress = 1f;
                op.done = true;
            }
        }

        static void StartPending()
        {
            foreach (var mb in Live().Where(m => !m.started && m.awoken).ToList())
            {
                mb.started = true;
                Call(mb, "Start", null);
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToList())
            {
                if (!coroutines.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (ready(c)) Step(c);
            }
        }

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
            if (mb.go.activeInHierarchy && !mb.go.IsAsset) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
            if (mb.enabledValue && !mb.destroyed) Call(mb, "OnEnable", null);
        }

        /// <summary>Runs a change that may activate or deactivate a subtree, then sends the lifecycle calls.</summary>
        internal static void ChangeActivation(GameObject go, Action change)
        {
            var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            var before = tree.Select(g => g.activeInHierarchy && !g.IsAsset).ToList();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy && !tree[i].IsAsset;
                if (now == before[i]) continue;
                foreach (var mb in tree[i].components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Wake(mb);
                    else
                    {
                        if (mb.enabledValue && mb.awoken) Call(mb, "OnDisable", null);
                        coroutines.RemoveAll(c => c.owner == mb);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) { doomed.Add((obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform ch in go.transform) DestroyNow(ch.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.transform.parentValue?.children.Remove(go.transform);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabledValue && mb.go.activeInHierarchy) Call(mb, "OnDisable", null);
                if (mb.awoken) Call(mb, "OnDestroy", null);
                behaviours.Remove(mb);
                coroutines.RemoveAll(x => x.owner == mb);
                invokes.RemoveAll(x => x.owner == mb);
            }
            c.destroyed = true;
        }

        /// <summary>Calls a lifecycle or message method by name, as Unity does (any access level).</summary>
        internal static object Call(MonoBehaviour mb, string method, object arg)
        {
            for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                if (m == null) continue;
                object result;
                try { result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
                // Only Start and OnTriggerEnter become coroutines when they return IEnumerator,
                // whereas Unity also runs other messages, such as OnCollisionEnter, that way.
                if (result is IEnumerator e2 && method != null && m.ReturnType == typeof(IEnumerator) && IsMessage(method)) return mb.StartCoroutine(e2);
                return result;
            }
            return null;
        }
        static bool IsMessage(string m) { return m == "Start" || m == "OnTriggerEnter"; }

        internal enum Wait { Frame, Seconds, EndOfFrame, Child, Web, Async }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more || !coroutines.Contains(c))
                {
                    bool stopped = !coroutines.Contains(c);
                    coroutines.Remove(c);
                    c.done = true;
                    if (!stopped || !more) foreach (var w in c.waiters.ToList()) if (coroutines.Contains(w)) Step(w);
                    return;
                }
                c.since = Time.frameCount;
                switch (c.routine.Current)
                {
                    case WaitForSeconds w: c.wait = Wait.Seconds; c.until = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: c.wait = Wait.EndOfFrame; return;
                    case Coroutine child:
                        if (child.done) continue;
                        c.wait = Wait.Child; child.waiters.Add(c); return;
                    case IEnumerator nested:
                        var n = StartCoroutine(c.owner, nested);
                        if (n.done) continue;
                        c.wait = Wait.Child; n.waiters.Add(c); return;
                    case WWW www: c.wait = Wait.Web; c.www = www; return;
                    case AsyncOperation op: c.wait = Wait.Async; c.async = op; return;
                    default: c.wait = Wait.Frame; return;
                }
            }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Host.Wait wait;
        internal int since;
        internal float until;
        internal WWW www;
        internal AsyncOperation async;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal bool done = true;
        /// <summary>
        /// A settable field in this stub, whereas in Unity progress is read-only.
        /// </summary>
        public float progress = 1f;
        public bool allowSceneActivation = true;
        public bool isDone { get { return done; } }
    }

    public static class Time
    {
        /// <summary>
        /// Starts when the Time class is first used, so realtimeSinceStartup counts from then
        /// rather than from the game's start as in Unity.
        /// </summary>
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float scaledDelta, unscaledDelta;
        internal static float sinceLoad;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get { return Host.inFixed ? fixedDeltaTime : scaledDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float timeSinceLevelLoad { get { return time - sinceLoad; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDelta = dt;
            unscaledTime += dt;
            scaledDelta = dt * timeScale;
            time += scaledDelta;
        }
        internal static void Reset()
        {
            time = unscaledTime = fixedTime = sinceLoad = scaledDelta = unscaledDelta = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Carries only the name, whereas Unity's Scene also has a build index, a path and a load
        /// state.
        /// </summary>
        public string name { get; internal set; }
    }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Host.sceneName }; }
        public static void LoadScene(string name) { LoadSceneAsync(name); }
        /// <summary>
        /// The mode is ignored, so Additive also destroys every root object that is not kept,
        /// whereas Unity adds the new scene beside the loaded ones.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) { LoadSceneAsync(name); }
        public static AsyncOperation LoadSceneAsync(string name)
        {
            // Progress stays 0 until the next Frame, which sets it to 0.9 and, if activation is
            // allowed, loads the scene and sets 1 in that same frame, rather than rising as
            // loading goes on as in Unity.
            var op = new AsyncOperation { scene = name, done = false, progress = 0f };
            Host.loads.Add(op);
            return op;
        }
    }
}
