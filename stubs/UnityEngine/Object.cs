// Stand-in for the Unity engine (part: objects). Unity cannot be had here; this keeps the
// GameObject / Component / Transform hierarchy, lifecycle calls and cloning that the game relies on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// This hash can repeat between live objects. Unity's instance IDs are unique among loaded
        /// objects.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool Dead(Object o) { return o is null || o.destroyed; }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : (object)a == b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && Dead(this)); }
        public override int GetHashCode() { return GetInstanceID(); }

        internal Object RawClone() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Host.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Host.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Any object here marks its whole root as kept. Unity applies DontDestroyOnLoad only
            // to root GameObjects, or to components on them, and warns for others.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type t)
        {
            var list = new List<Object>();
            foreach (var go in Host.objects.ToArray())
            {
                if (!go.activeInHierarchy || go.IsAsset) continue;
                if (t.IsInstanceOfType(go)) list.Add(go);
                list.AddRange(go.components.Where(c => t.IsInstanceOfType(c) && !(c is Behaviour b && !b.enabled)));
            }
            return list.ToArray();
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, null, null); }
        /// <summary>
        /// worldPositionStays is ignored. The clone is always parented with false, so a true here
        /// keeps local values rather than the world position as Unity would.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Cloner.Clone(original, parent, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null); }
        /// <summary>
        /// As in the non-generic overload, worldPositionStays has no effect.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, position, rotation); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, keep, asset;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Every GameObject gets a RectTransform as its transform. Unity gives a plain
            // Transform unless a RectTransform is needed.
            var rt = new RectTransform();
            rt.gameObject = this;
            components.Add(rt);
            Host.objects.Add(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool IsAsset { get { return asset || (transform.parent != null && transform.parent.gameObject.IsAsset); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            Host.ChangeActivation(this, () => activeSelfValue = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return transform;
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Host.Register(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform ch in go.transform) Collect(ch.gameObject, inactive, list);
        }
        /// <summary>
        /// Inactive objects in the chain are searched as well. By default Unity's
        /// GetComponentInParent skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        public void SendMessage(string method, object value = null)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) Host.Call(mb, method, value);
        }

        public static GameObject Find(string path)
        {
            string trimmed = path.TrimStart('/');
            string first = trimmed.Split('/')[0], rest = trimmed.Length > first.Length ? trimmed.Substring(first.Length + 1) : null;
            foreach (var go in Host.objects.ToArray())
            {
                if (go.name != first || go.IsAsset || (path.StartsWith("/") && go.transform.parent != null)) continue;
                var hit = rest == null ? go.transform : go.transform.Find(rest);
                if (hit != null && hit.gameObject.activeInHierarchy) return hit.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub. Unity throws for an
        /// undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.Where(g => g.tag == tag && g.activeInHierarchy && !g.IsAsset).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public Component GetComponent(string t) { return go.GetComponent(t); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string method, object value = null) { go.SendMessage(method, value); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy && !go.IsAsset && mb.awoken)
                    Host.Call(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string method) { return StartCoroutine((IEnumerator)Host.Call(this, method, null)); }
        public void StopCoroutine(IEnumerator routine) { Host.coroutines.RemoveAll(c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Host.coroutines.Remove(routine); }
        public void StopAllCoroutines() { Host.coroutines.RemoveAll(c => c.owner == this); }
        public void Invoke(string method, float time) { Host.invokes.Add(new Host.Invocation { owner = this, method = method, at = Time.time + time }); }
        public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string method) { Host.invokes.RemoveAll(i => i.owner == this && i.method == method); }
        public bool IsInvoking(string method) { return Host.invokes.Any(i => i.owner == this && i.method == method); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type t)
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            // The instance is named after its type. Unity's CreateInstance leaves the name empty.
            so.name = t.Name;
            return so;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
        public Transform root { get { return parentValue == null ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale { get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); } }
        public Vector3 position
        {
            // Parent rotation is not applied, only parent position and scale. Unity rotates the
            // local position by the parent's rotation.
            get { return parentValue == null ? localPosition : parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition); }
            set { localPosition = parentValue == null ? value : Div(value - parentValue.position, parentValue.lossyScale); }
        }
        static Vector3 Div(Vector3 a, Vector3 s) { return new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z); }
        public Vector3 eulerAngles
        {
            // Angles are added component-wise. Unity composes parent and local rotations as
            // quaternions.
            get { return parentValue == null ? localEulerAngles : parentValue.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentValue == null ? value : value - parentValue.eulerAngles; }
        }
        public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles); } set { localEulerAngles = value.eulerAngles; } }
        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            Vector3 pos = position, scale = lossyScale;
            Host.ChangeActivation(gameObject, () =>
            {
                parentValue?.children.Remove(this);
                parentValue = p;
                p?.children.Add(this);
            });
            if (worldPositionStays)
            {
                position = pos;
                localScale = p == null ? scale : Div(scale, p.lossyScale);
            }
        }

        public Transform Find(string path)
        {
            if (path.StartsWith("/")) { var g = Host.objects.FirstOrDefault(o => o.transform.parentValue == null && !o.IsAsset && path.TrimStart('/').Split('/')[0] == o.name); return g == null ? null : (path.TrimStart('/').Contains('/') ? g.transform.Find(path.TrimStart('/').Substring(g.name.Length + 1)) : g.transform); }
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentValue) if (t == p) return true; return false; }

        /// <summary>
        /// Movement is always in world axes. Unity's default Translate moves in Self space, along
        /// the transform's own rotated axes.
        /// </summary>
        public void Translate(Vector3 v) { position += v; }
        /// <summary>
        /// space is ignored. Space.Self behaves like Space.World here.
        /// </summary>
        public void Translate(Vector3 v, Space space) { position += v; }
        public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
        /// <summary>
        /// Euler angles are summed here. Unity composes the rotation in Self space, which differs
        /// once more than one axis is involved.
        /// </summary>
        public void Rotate(Vector3 e) { localEulerAngles += e; }
        public void Rotate(float x, float y, float z) { localEulerAngles += new Vector3(x, y, z); }

        /// <summary>
        /// A root object always reports 0. Unity gives its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return parentValue == null ? 0 : parentValue.children.IndexOf(this); }
        public void SetSiblingIndex(int i)
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Math.Max(0, Math.Min(i, parentValue.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// Only sizeDelta and pivot are used. Unity derives rect from the anchors and the parent's
        /// size when the anchors are apart.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }

    // Instantiate: clones a hierarchy and points the references inside it at the clones.
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (original is ScriptableObject || !(original is GameObject || original is Component))
            {
                // This is a shallow member copy, so arrays and other reference fields are shared
                // with the original. Unity copies serialized data into a new object.
                var copy = original.RawClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            var root = Copy(srcRoot, map, made);
            root.name = srcRoot.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>().ToList()) Remap(c, map);
            if (parent != null) root.transform.SetParent(parent, false);
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            foreach (var go in made) Host.objects.Add(go);
            foreach (var go in made)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Host.Register(mb);
            return map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var go = (GameObject)src.RawClone();
            typeof(GameObject).GetField("components", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(go, new List<Component>());
            go.asset = false; go.keep = false;
            map[src] = go;
            made.Add(go);
            foreach (var c in src.components)
            {
                var cc = (Component)c.RawClone();
                cc.gameObject = go;
                if (cc is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                if (cc is Transform t)
                {
                    typeof(Transform).GetField("children", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(t, new List<Transform>());
                    t.parentValue = null;
                }
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform ch in src.transform)
            {
                var cg = Copy(ch.gameObject, map, made);
                cg.transform.parentValue = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(c, CopyValue(f.GetValue(c), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
            }
            var type = v.GetType();
            for (var b = type; b != null; b = b.BaseType)
                if (b.Namespace == "UnityEngine.Events") return Activator.CreateInstance(type, true);
            // Other reference values, such as plain class instances, stay shared between the
            // original and the clone.
            return v;
        }
    }
}
