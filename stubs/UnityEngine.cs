// A plain stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems and
// UnityEngine.SceneManagement), written for this project: only the members that src/, example/
// and tests/ call. Nothing is drawn; Engine.Step runs one frame for the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 diff = target - current;
            float dist = diff.magnitude;
            if (dist <= maxDistanceDelta || dist == 0) return target;
            return current + diff * (maxDistanceDelta / dist);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        /// <summary>
        /// Whole numbers and no z here; Unity's Vector3.ToString prints all three components with
        /// decimals.
        /// </summary>
        public override string ToString() { return "(" + x.ToString("0") + ", " + y.ToString("0") + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float xx = q.x * q.x * 2, yy = q.y * q.y * 2, zz = q.z * q.z * 2, xy = q.x * q.y * 2, xz = q.x * q.z * 2, yz = q.y * q.z * 2;
            float wx = q.w * q.x * 2, wy = q.w * q.y * 2, wz = q.w * q.z * 2;
            return new Vector3((1 - yy - zz) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1 - xx - zz) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1 - xx - yy) * v.z);
        }
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double half = angle * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized, r = Vector3.Cross(upwards, f).normalized, u = Vector3.Cross(f, r);
            float trace = r.x + u.y + f.z;
            if (trace > 0)
            {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
        }
        public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public static class Mathf
    {
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        /// <summary>The upper bound is excluded; an empty range gives min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>Both bounds are included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * (float)random.NextDouble(); }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity reports the size of the actual screen or window.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>Draws only in the editor's scene view, which this stand-in has not.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here: a component passed in fails the cast, where
            // Unity would copy its whole GameObject and return the matching component.
            GameObject clone = ((GameObject)(Object)original).Clone(null);
            Engine.Sync(clone);
            return (T)(Object)clone;
        }

        /// <summary>The components of type T on active objects, in the order the objects were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Unity promises no order for these results.
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, notifiedActive;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; }
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            activeSelf = true;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform)) AddComponent(type);
            }
            Engine.Sync(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null ? !isAsset : transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            // Unity's serializer leaves a new component's public lists empty, never null.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            components.Add(c);
            if (notifiedActive && c is MonoBehaviour m) Engine.Wake(m);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
        }

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name)
        {
            // A plain name only; Unity's GameObject.Find also takes a path such as "Parent/Child".
            return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            // Kept out of the scene until the whole copy is built, so no message comes early.
            clone.isAsset = true;
            clone.transform.SetParent(parent);
            clone.tag = tag;
            clone.layer = layer;
            clone.activeSelf = activeSelf;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            if (transform is RectTransform rect) ((RectTransform)clone.transform).sizeDelta = rect.sizeDelta;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component copy = clone.AddComponent(c.GetType());
                // As Unity's serializer does: the public fields of plain values.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    // Only public value and string fields are copied; Unity also copies serialized
                    // private fields, lists, arrays and object references, so a public List here
                    // stays empty on the copy.
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string)) f.SetValue(copy, f.GetValue(c));
                }
            }
            foreach (Transform child in transform.children) child.gameObject.Clone(clone.transform);
            clone.isAsset = false;
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it sends no OnEnable or OnDisable, which Unity's enabled
        /// property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine };
            coroutines.Add(c);
            c.Advance(this);
            return c;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float wait;

        internal void Advance(MonoBehaviour owner)
        {
            if (!routine.MoveNext())
            {
                owner.coroutines.Remove(this);
                return;
            }
            // Anything else yielded, null or a Coroutine alike, resumes on the next frame; Unity
            // makes a routine that yields a Coroutine wait until that one ends.
            wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        /// <summary>Keeps the world position and rotation, as Unity does by default.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            position = pos;
            // localScale stays as it was; Unity's SetParent also changes it so that the world
            // scale is kept.
            rotation = rot;
            Engine.Sync(gameObject);
        }

        /// <summary>Children follow their parent's position and rotation; scale does not move them.</summary>
        public Vector3 position
        {
            // In Unity a parent's scale does multiply the child's local offset.
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Direct children by plain name; Unity's Transform.Find also follows a path such as "a/b".
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>Anchors sit at the parent's pivot, so this is the local position.</summary>
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
    }

    public class Collider2D : Behaviour
    {
        internal static int count;
        internal readonly int id = ++count;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class LayerMask
    {
        /// <summary>Unity's built-in layers; the project's own are set from 8 on, as its settings do.</summary>
        public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(layerNames, layerName); }
    }

    public static class Physics2D
    {
        static HashSet<long> touching = new HashSet<long>();

        static List<BoxCollider2D> Active()
        {
            return Engine.objects.Where(go => go.notifiedActive).SelectMany(go => go.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
        }

        static Vector2 Half(BoxCollider2D c)
        {
            Vector3 s = c.transform.lossyScale;
            return new Vector2(Math.Abs(c.size.x * s.x) / 2, Math.Abs(c.size.y * s.y) / 2);
        }

        /// <summary>Colliders on the masked layers that the circle touches, nearest centre first.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Active().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Gap(c, point).magnitude <= radius)
                .OrderBy(c => Vector2.Distance(c.transform.position, point)).ToArray<Collider2D>();
        }

        static Vector2 Gap(BoxCollider2D c, Vector2 point)
        {
            Vector2 half = Half(c), d = point - (Vector2)c.transform.position;
            return new Vector2(Math.Max(0, Math.Abs(d.x) - half.x), Math.Max(0, Math.Abs(d.y) - half.y));
        }

        /// <summary>Sends OnTriggerEnter2D to both objects of each pair of boxes that starts to overlap.</summary>
        internal static void Step()
        {
            // Any two enabled boxes on active objects count, with rotation ignored; Unity needs a
            // Rigidbody2D on one of them and isTrigger on one for OnTriggerEnter2D, and turns
            // boxes with their objects.
            List<BoxCollider2D> all = Active();
            Vector2[] half = all.Select(Half).ToArray();
            Vector2[] centre = all.Select(c => (Vector2)c.transform.position).ToArray();
            HashSet<long> now = new HashSet<long>();
            List<BoxCollider2D[]> entered = new List<BoxCollider2D[]>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    BoxCollider2D a = all[i], b = all[j];
                    if (Math.Abs(centre[i].x - centre[j].x) >= half[i].x + half[j].x || Math.Abs(centre[i].y - centre[j].y) >= half[i].y + half[j].y) continue;
                    long key = Math.Min(a.id, b.id) * 100000000L + Math.Max(a.id, b.id);
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add(new[] { a, b });
                }
            }
            // Only entries are reported; Unity also sends OnTriggerStay2D and OnTriggerExit2D.
            touching = now;
            foreach (BoxCollider2D[] pair in entered)
            {
                for (int k = 0; k < 2; k++)
                {
                    BoxCollider2D self = pair[k], other = pair[1 - k];
                    if (!self.gameObject.notifiedActive || !other.gameObject.notifiedActive) break;
                    foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        if (m.enabled) Engine.Send(m, "OnTriggerEnter2D", other);
                    }
                }
            }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Always the same camera; Unity's Camera.main is the enabled camera tagged MainCamera.
        /// </summary>
        static readonly Camera mainCamera = new Camera();
        public static Camera main { get { return mainCamera; } }

        /// <summary>An orthographic camera over the screen: 100 pixels a unit, the screen's centre at the origin.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3((position.x - Screen.width / 2f) / 100, (position.y - Screen.height / 2f) / 100, position.z);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<GameObject>> folders = new Dictionary<string, List<GameObject>>();

        /// <summary>For the host: makes the object an asset under the folder, outside every scene.</summary>
        public static void Add(string folder, GameObject prefab)
        {
            prefab.isAsset = true;
            Engine.Sync(prefab);
            if (!folders.ContainsKey(folder)) folders[folder] = new List<GameObject>();
            folders[folder].Add(prefab);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return folders.ContainsKey(path) ? folders[path].OfType<T>().ToArray() : new T[0];
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>The file that keeps the values: PLAYERPREFS_PATH, or playerprefs.txt in the user's data folder.</summary>
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "shooter", "playerprefs.txt");
        static string loadedPath;
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values()
        {
            if (loadedPath != path)
            {
                loadedPath = path;
                values = new Dictionary<string, int>();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int eq = line.LastIndexOf('=');
                        // Lines are key=value, split at the last '='; int.Parse throws on a value
                        // that is not a number.
                        if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                    }
                }
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            // Writes the whole file on every SetInt; Unity keeps changes in memory until
            // PlayerPrefs.Save or the player quits.
            File.WriteAllLines(path, values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }

    /// <summary>The host's side of the engine: the objects of the scene and the frame step.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Runs one frame of the given length: Start, Update, coroutines, tweens, then triggers.</summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour m in live)
            {
                if (!m.started && Runs(m))
                {
                    m.started = true;
                    Send(m, "Start");
                }
            }
            foreach (MonoBehaviour m in live)
            {
                if (m.started && Runs(m)) Send(m, "Update");
            }
            foreach (MonoBehaviour m in Behaviours())
            {
                foreach (Coroutine c in m.coroutines.ToList())
                {
                    if (!Runs(m)) break;
                    if (!m.coroutines.Contains(c)) continue;
                    c.wait -= Time.deltaTime;
                    if (c.wait <= 0) c.Advance(m);
                }
            }
            DG.Tweening.DOTween.Step(Time.deltaTime, seconds);
            // Triggers come last here; Unity runs its physics step, with OnTriggerEnter2D, before
            // Update.
            Physics2D.Step();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(go => go.notifiedActive).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(MonoBehaviour m) { return m.enabled && !m.destroyed && m.gameObject.notifiedActive; }

        /// <summary>Destroys every object of the current scene; assets stay.</summary>
        internal static void ClearScene()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.isAsset).ToList())
            {
                go.SetActive(false);
            }
            foreach (GameObject go in objects.Where(o => !AssetChild(o)).ToList())
            {
                foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>()) Send(m, "OnDestroy");
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
        }

        static bool AssetChild(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent) if (t.gameObject.isAsset) return true;
            return false;
        }

        /// <summary>Sends Awake, OnEnable and OnDisable where an object's activity in the hierarchy changed.</summary>
        internal static void Sync(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now != go.notifiedActive)
            {
                go.notifiedActive = now;
                foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (now) Wake(m);
                    else if (m.awoken && m.enabled)
                    {
                        m.coroutines.Clear();
                        Send(m, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToList()) Sync(child.gameObject);
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (m.enabled) Send(m, "OnEnable");
        }

        /// <summary>Calls a message as Unity does: found by name on the class, then on its base classes.</summary>
        internal static void Send(MonoBehaviour m, string message, params object[] args)
        {
            string key = m.GetType().FullName + "." + message;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type t = m.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(m, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>For the host: the code that builds a scene, as the build settings list it.</summary>
        public static void Register(string sceneName, Action build) { scenes[sceneName] = build; }

        public static void LoadScene(string sceneName)
        {
            // Clears and builds at once; Unity's LoadScene finishes the switch on the next frame.
            Engine.ClearScene();
            scenes[sceneName]();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public class EventTrigger : MonoBehaviour
    {
        /// <summary>
        /// Empty here; Unity's EventTrigger runs the entries of its triggers list for each event.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class Shadow : Behaviour { }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>What the event system does on a click: onClick runs only on an interactable button.</summary>
        public void OnPointerClick(EventSystems.PointerEventData eventData)
        {
            // Unity also checks that the button's object is active in the hierarchy; this checks
            // only interactable and enabled.
            if (interactable && enabled) onClick.Invoke();
        }

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (Action call in listeners.ToList()) call(); }
        }
    }
}
