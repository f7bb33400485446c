// Stand-in for the Unity engine (part: physics, input, camera, screen). Unity cannot be had here.
// Colliders are axis-aligned boxes (rotation is ignored); Physics.Raycast hits the nearest active
// one; after each FixedUpdate round a collider that comes to overlap a trigger collider gets
// OnTriggerEnter sent to both objects, once per entry. Input reports the touches the host set.
// The camera maps the screen as an orthographic camera looking along +z would: the screen centre
// is the camera's position and one pixel is 2 * orthographicSize / Screen.height world units.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual Bounds Box { get { return new Bounds(transform.position, transform.lossyScale); } }
        public Bounds bounds { get { return Box; } }
        internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds Box
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z))));
            }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live || !c.Box.IntersectRay(ray, out float d) || d > best) continue;
                best = d;
                found = true;
                hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return found;
        }

        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            Host.OnFixedStep += CheckTriggers;
            Host.OnReset += () => { touching.Clear(); Input.current = new Touch[0]; };
        }

        static void CheckTriggers()
        {
            var all = Object.FindObjectsOfType<Collider>().Where(c => c.Live).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.Box.Intersects(b.Box)) continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    if (a.Live) a.gameObject.SendMessage("OnTriggerEnter", b);
                    if (b.Live) b.gameObject.SendMessage("OnTriggerEnter", a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
    }

    public static class Screen
    {
        // The game's layout is landscape, 2208 x 1242 (iPhone Plus); the host may change these.
        public static int width { get; set; } = 2208;
        public static int height { get; set; } = 1242;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        // x, y in pixels from the screen's lower left; z, the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
    }

    public static partial class Host
    {
        // The touches Input reports from now on, until set again; no arguments clears them.
        public static void SetTouches(params Touch[] touches)
        {
            Input.current = (Touch[])touches.Clone();
        }
    }
}
