// stand-in for the Unity engine: only the members the game's scripts call, run in one process.
// Loop is the host's side: the example and the tests run Unity's frame loop through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Header : Attribute
    {
        public Header(string header) { }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // unity's null: a destroyed object equals null
        public static bool operator ==(Object a, Object b) => (object)a == null || a.destroyed ? (object)b == null || b.destroyed : (object)a == b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        // a deep copy of the object with its components and children
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = (GameObject)original.MemberwiseClone();
            copy.components = new List<Component>();
            foreach (Component c in original.components)
            {
                Component clone = (Component)c.MemberwiseClone();
                if (clone is Transform t)
                {
                    t.children = new List<Transform>();
                    t.parent = null;
                }
                copy.Add(clone);
            }
            foreach (Transform child in original.transform.children)
                Instantiate(child.gameObject).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// Destroys at once, so children, components and the object test as null as soon as this
        /// returns, whereas Unity delays destruction until the end of the current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if ((object)o == null) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray())
                    Destroy(child.gameObject);
                g.transform.SetParent(null);
                g.components.ForEach(c => c.destroyed = true);
            }
            else if (o is Component c)
                c.gameObject.components.Remove(c);
            o.destroyed = true;
        }

        // one scene: nothing is unloaded
        public static void DontDestroyOnLoad(Object o) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Loop.Components.OfType<T>().FirstOrDefault(c => c && (c as Component).gameObject.activeInHierarchy);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            // Only RectTransform in the type list has an effect and other listed types are
            // ignored, while Unity adds every listed component.
            Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            if (c is Transform t) transform = t;
            components.Add(c);
            Loop.Components.Add(c);
            if (c is MonoBehaviour b)
            {
                b.started = false;
                // Awake runs as soon as the component is added, even on an inactive object, where
                // Unity waits until the object first becomes active.
                Loop.Call(b, "Awake");
            }
            return c;
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.Select(c => c.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Only sets the flag: unlike Unity, no OnEnable, OnDisable or delayed Awake runs.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Loop.Routines.Add((this, routine));
        }
    }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // World position is just the sum of the parents' positions, where Unity would also
            // apply the parents' rotation and scale.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public int childCount => children.Count;

        // moves along the transform's own axes
        public void Translate(Vector3 translation) => localPosition += rotation * translation;

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Looks only at direct children by exact name, while Unity's Find also accepts a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.name == n);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // degrees, turned about z, then x, then y
        public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

        static Quaternion Axis(float x, float y, float z, float degrees)
        {
            float s = MathF.Sin(degrees * MathF.PI / 360f);
            return new Quaternion(x * s, y * s, z * s, MathF.Cos(degrees * MathF.PI / 360f));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(r.x, r.y, r.z);
        }

        // normalised, so a rotation of all zeros is never the result
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
            Quaternion q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n == 0 ? a : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00}, {w:0.00})";
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min => center - size * 0.5f;
        public Vector3 max => center + size * 0.5f;

        public bool Contains(Vector3 p)
        {
            for (int i = 0; i < 3; i++)
                if (p[i] < min[i] || p[i] > max[i]) return false;
            return true;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        /// <summary>
        /// The values are dropped, while Unity's Rect keeps x, y, width and height.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        static readonly System.Random Source = new System.Random();
        public static int Range(int min, int max) => Source.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 s per frame, where Unity measures each frame's real time.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float unscaledDeltaTime = 0.02f;
    }

    public enum KeyCode { K }

    // the host sets what is held each frame
    public static class Input
    {
        public static HashSet<string> Held = new HashSet<string>();
        public static Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static HashSet<string> HeldBefore = new HashSet<string>();
        public static bool GetButton(string button) => Held.Contains(button);
        public static bool GetButtonDown(string button) => Held.Contains(button) && !HeldBefore.Contains(button);
        public static bool GetKey(KeyCode key) => Held.Contains(key.ToString());
        public static float GetAxis(string axis) => Axes.GetValueOrDefault(axis);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Unity's Collider has no size; here every collider is a box of this size centred on the
        /// object and axis-aligned whatever its rotation.
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, -1);

        // against the boxes of enabled colliders on active objects; a box holding the origin is skipped
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = null;
            foreach (Collider c in Loop.Components.OfType<Collider>())
            {
                Bounds b = c.bounds;
                if (!c || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & 1 << c.gameObject.layer) == 0 || b.Contains(origin)) continue;
                float near = 0f, far = maxDistance;
                for (int i = 0; i < 3; i++)
                {
                    if (direction[i] != 0)
                    {
                        float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                    }
                    else if (origin[i] < b.min[i] || origin[i] > b.max[i]) near = float.MaxValue;
                }
                if (near <= far)
                {
                    maxDistance = near;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hitInfo != null;
        }
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity is only stored: nothing here moves the object or applies gravity, as Unity's
        /// Rigidbody would.
        /// </summary>
        public Vector3 velocity;

        // an impulse on a body of mass 1
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Loop.Components.OfType<Camera>().FirstOrDefault(c => c && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");
    }

    public class Canvas : Behaviour { }

    public class WaitForSeconds
    {
        internal float Left;
        public WaitForSeconds(float seconds) { Left = seconds; }
    }

    public class WaitUntil
    {
        internal Func<bool> Done;
        public WaitUntil(Func<bool> predicate) { Done = predicate; }
    }

    public class WaitForEndOfFrame { }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, where these give the actual window size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    // no renderer: a label's text goes to the console
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) => Console.WriteLine(text);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message, Object context) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    // unity's frame loop, called by the host
    public static class Loop
    {
        internal static List<Component> Components = new List<Component>();
        internal static List<(MonoBehaviour Owner, IEnumerator Body)> Routines = new List<(MonoBehaviour, IEnumerator)>();

        internal static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
        }

        static IEnumerable<MonoBehaviour> Live() => Components.OfType<MonoBehaviour>().ToArray().Where(b => b && b.enabled && b.gameObject.activeInHierarchy);

        static void Each(string method)
        {
            foreach (MonoBehaviour b in Live())
                if (b.started) Call(b, method);
        }

        /// <summary>
        /// One FixedUpdate per Update and no LateUpdate, unlike Unity, whose FixedUpdate runs on
        /// its own fixed step.
        /// </summary>
        public static void Frame()
        {
            var routines = Routines.ToArray();
            Components.RemoveAll(c => !c);
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            Each("FixedUpdate");
            Each("Update");
            foreach (var r in routines)
            {
                if (!r.Owner || !r.Owner.gameObject.activeInHierarchy) Routines.Remove(r);
                else if (r.Body.Current is WaitForSeconds s ? (s.Left -= Time.deltaTime) > 1e-4f : r.Body.Current is WaitUntil u && !u.Done()) continue;
                else if (!r.Body.MoveNext()) Routines.Remove(r);
            }
            Input.HeldBefore = new HashSet<string>(Input.Held);
        }

        public static void GUI() => Each("OnGUI");

        // a fresh scene
        public static void Clear()
        {
            foreach (GameObject g in Components.Select(c => c.gameObject).Distinct().ToArray())
                Object.Destroy(g);
            Components.Clear();
            Routines.Clear();
            Input.Held.Clear();
            Input.Axes.Clear();
            Input.HeldBefore.Clear();
        }
    }
}
