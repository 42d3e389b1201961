// Stand-in for the Unity engine: objects, components, the script lifecycle, coroutines, Invoke and
// the frame loop. Unity itself is not rebuilt; the host (the example, the tests) drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static void Destroy(Object obj)
        {
            Host.toDestroy.Add(obj);
        }

        /// <summary>Copies the object with its components and children; the copy wakes at once.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Host.Copy(original, null);
            copy.transform.position = position;
            Host.Wake(copy, true);
            return copy;
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public int layer;
        bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // Deactivating sends no OnDisable here. Unity calls OnDisable on the object's enabled
            // scripts.
            if (value) Host.Wake(this, true);
        }

        /// <summary>A Transform subtype (RectTransform) takes the place of the Transform.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            if (c is Transform tr)
            {
                if (transform != null) components.Remove(transform);
                transform = tr;
            }
            components.Add(c);
            if (!Host.building && !Host.copying && activeInHierarchy) Host.WakeComponent(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string t) => tag == t;

        /// <summary>This object's and its active children's components, when this object is active.</summary>
        public T[] GetComponentsInChildren<T>() => !activeInHierarchy ? new T[0] :
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                // Disabling sends no OnDisable here. Unity calls OnDisable when an active, enabled
                // script is disabled.
                if (value && awoken && gameObject.activeInHierarchy) Host.Call(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Host.Routine { owner = this, body = routine };
            Host.routines.Add(r);
            Host.Step(r);
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add((this, methodName, Time.time + time));
        }

        public void CancelInvoke(string methodName)
        {
            Host.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 s = parent.lossyScale, d = value - parent.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }
    }

    public class RectTransform : Transform { }

    /// <summary>
    /// The host's side of the engine: builds a scene, runs frames and feeds input. Everything it
    /// calls on scripts is found by name, private methods included, as Unity does.
    /// </summary>
    public static class Host
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public int frame; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static bool building, copying;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool quit;

        /// <summary>Drops the old scene and starts building a new one, with saved data kept in prefsFile.</summary>
        public static void NewScene(string prefsFile, int seed = 1)
        {
            foreach (GameObject go in objects.ToList()) Remove(go);
            routines.Clear(); invokes.Clear(); toDestroy.Clear();
            Time.frameCount = 0;
            Input.Reset();
            Random.rng = new System.Random(seed);
            Camera.main = null;
            AudioListener.volume = 1f;
            PlayerPrefs.Load(prefsFile);
            quit = false;
            building = true;
        }

        /// <summary>The scene is built: its active objects wake in the order they were made.</summary>
        public static void EndScene()
        {
            building = false;
            foreach (GameObject go in objects.ToList()) Wake(go, false);
        }

        /// <summary>Takes an object out of the scene, as a prefab that only Instantiate copies.</summary>
        public static void MakePrefab(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform c in go.transform.children) MakePrefab(c.gameObject);
        }

        public static void Frame()
        {
            Time.frameCount++;
            Input.NextFrame();
            foreach (MonoBehaviour b in Running()) if (!b.started) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Running()) if (b.started) Call(b, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (Time.time >= r.until && r.frame < Time.frameCount) Step(r);
            }
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                // one cancelled by an earlier invoke of this frame is gone from the list and does not run
                if (invokes.Remove(inv) && !inv.target.destroyed) Call(inv.target, inv.method);
            }
            foreach (MonoBehaviour b in Running()) if (b.started) Call(b, "LateUpdate");
            foreach (Object o in toDestroy.ToList())
            {
                // Destroyed objects and components get no OnDestroy call here. Unity calls
                // OnDestroy on their scripts.
                if (o is GameObject go) { Remove(go); go.transform.parent?.children.Remove(go.transform); }
                else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
            }
            toDestroy.Clear();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform t in go.transform.children) Remove(t.gameObject);
        }

        static List<MonoBehaviour> Running() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && b.awoken).ToList();

        internal static void Step(Routine r)
        {
            bool more;
            r.frame = Time.frameCount;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Log(e); more = false; }
            if (!more) { routines.Remove(r); return; }
            // null waits a frame; WaitForSeconds waits its time; a WWW is done when it is made.
            r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        internal static void Wake(GameObject go, bool withChildren)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) WakeComponent(c);
            if (withChildren) foreach (Transform t in go.transform.children.ToList()) Wake(t.gameObject, true);
        }

        internal static void WakeComponent(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            copying = true;
            var go = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            go.components.Clear();
            foreach (Component c in original.components)
            {
                var copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                copy.gameObject = go; copy.awoken = copy.started = false;
                if (copy is Transform t) { go.transform = t; t.children = new List<Transform>(); t.SetParent(parent, false); }
                go.components.Add(copy);
            }
            foreach (Transform child in original.transform.children) Copy(child.gameObject, go.transform);
            copying = false;
            return go;
        }

        /// <summary>Calls a script's method by name, as Unity sends messages; an exception is logged, as Unity does.</summary>
        public static void Call(object target, string method)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo m))
                methods[(type, method)] = m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { Log(e.InnerException); }
        }

        static void Log(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }
}
