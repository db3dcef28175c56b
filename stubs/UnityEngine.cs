// Stand-in for the Unity engine (UnityEngine): objects, components, the scene and its frame loop.
// Only the members the game's scripts call, plus what the start needs to act as the engine.
// Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        /// <summary>A component's name is its GameObject's.</summary>
        public string name
        {
            get => this is Component c && c.gameObject != null ? c.gameObject.name : _name;
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else _name = value; }
        }
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object o, float t = 0f) => Engine.Destroy(o, t);
        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Engine.Instantiate(original);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault(c => c);
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true;
        internal bool asset;
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject() : this("GameObject") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here. In Unity, only UI objects have one and
            // others get a plain Transform.
            transform = new RectTransform();
            Attach(transform);
            Engine.Register(this);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.Serialize(c);
            Attach(c);
            Engine.Awaken(this, c);
            return c;
        }
        public T GetComponent<T>() => components.Where(c => c).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        /// <summary>
        /// Inactive children are searched too, while Unity's default skips components on inactive
        /// objects.
        /// </summary>
        public T GetComponentInChildren<T>() => Engine.Hierarchy(this).SelectMany(g => g.components).Where(c => c).OfType<T>().FirstOrDefault();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// An unknown tag gives null here, while Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.AllObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        /// <summary>Calls the named method on every script of this object, as the engine does.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                received |= Engine.Call(mb, methodName, value == null ? new object[0] : new[] { value });
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled calls neither OnEnable nor OnDisable in this stub; in Unity it does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// A routine started on an object that is not active in the hierarchy is quietly ended
        /// here, whereas Unity refuses it with an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName, 0).Invoke(this, null));
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This stub only constructs the object. Unity's CreateInstance also runs the new object's
        /// Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>World position: the parent's position plus the local position.</summary>
        public Vector3 position
        {
            // Parent rotation and scale are ignored here, while Unity applies both when combining
            // positions.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        /// <summary>
        /// Always world +z in this stub, whatever the rotation; in Unity, forward turns with the
        /// rotation.
        /// </summary>
        public Vector3 forward => new Vector3(0, 0, 1);
        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// The rect always starts at (0,0) with the size of sizeDelta, while in Unity it depends on
        /// anchors and pivot.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal bool endOfFrame, done;
        internal Coroutine waitFor;
        internal int steppedFrame = -1;
    }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// The engine's part: the scene, lifecycle messages, the frame step, coroutines, Invoke and
    /// deferred Destroy. The start calls Load once the scene's references are set, then Step.
    /// </summary>
    public static class Engine
    {
        static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> routines = new List<Coroutine>();
        static List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static List<System.Action> posted = new List<System.Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        public static bool loaded;
        /// <summary>What the cameras render into; nothing is drawn, blits are counted.</summary>
        public static RenderTexture screen = new RenderTexture();
        public static int frame;
        /// <summary>Exceptions thrown by scripts, printed and kept as the engine's console does.</summary>
        public static List<Exception> errors = new List<Exception>();

        /// <summary>Empties the scene and all engine state, for a new run.</summary>
        public static void Reset()
        {
            objects = new List<GameObject>(); routines = new List<Coroutine>(); invokes.Clear(); doomed.Clear(); posted.Clear();
            errors = new List<Exception>(); loaded = false; frame = 0; screen = new RenderTexture();
            Time.time = 0; Input.Clear(); Input.touches.Clear(); PlayerPrefs.DeleteAll();
        }

        public static IEnumerable<GameObject> AllObjects() => objects.Where(g => g).ToList();
        internal static void Register(GameObject g) => objects.Add(g);
        internal static IEnumerable<GameObject> Hierarchy(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Hierarchy(c.gameObject)));

        /// <summary>Makes an object and its children a prefab: out of the scene, never awoken.</summary>
        public static GameObject MakePrefab(GameObject g)
        {
            foreach (var o in Hierarchy(g)) { o.asset = true; objects.Remove(o); }
            return g;
        }

        /// <summary>Runs Awake and OnEnable on every active script, as a scene load does.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (var g in AllObjects().Where(g => g.activeInHierarchy))
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
        }

        /// <summary>Queues an outside answer (a device, a server) for the next frame.</summary>
        public static void Post(System.Action action) => posted.Add(action);

        static void Wake(MonoBehaviour mb)
        {
            if (!mb || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled) Call(mb, "OnEnable");
        }

        internal static void Awaken(GameObject g, Component c)
        {
            if (loaded && !g.asset && c is MonoBehaviour mb) Wake(mb);
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.active == value) return;
            bool was = g.activeInHierarchy;
            g.active = value;
            if (g.asset || !loaded || was == g.activeInHierarchy) return;
            foreach (var o in Switched(g))
                foreach (var mb in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (value) Wake(mb);
                    else { if (mb.enabled) Call(mb, "OnDisable"); StopCoroutines(mb); }
                }
        }

        /// <summary>The object and those below it that follow its active state.</summary>
        static IEnumerable<GameObject> Switched(GameObject g) =>
            new[] { g }.Concat(g.transform.children.Where(c => c.gameObject.active).ToList().SelectMany(c => Switched(c.gameObject)));

        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }

        /// <summary>Calls a script's message method if it has one; an exception is logged, not thrown.</summary>
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Method(mb.GetType(), name, args.Length);
            if (m == null) return false;
            Guard(() => { var r = m.Invoke(mb, args); if (r is IEnumerator e) mb.StartCoroutine(e); });
            return true;
        }

        static void Guard(System.Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                errors.Add(e);
                Report(e);
            }
        }

        /// <summary>Prints an exception with the frame that threw it.</summary>
        public static void Report(Exception e)
        {
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());
        }

        /// <summary>One frame: Start, Update, coroutines, Invoke, rendering, end of frame, Destroy.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var a in posted.ToList()) { posted.Remove(a); Guard(a); }
            var live = Scripts();
            foreach (var mb in live.Where(mb => !mb.started)) { if (!mb || !mb.enabled || !mb.gameObject.activeInHierarchy) continue; mb.started = true; Call(mb, "Start"); }
            foreach (var mb in Scripts()) if (mb.started && mb && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            foreach (var c in routines.ToList()) if (!c.endOfFrame && Ready(c)) Advance(c);
            foreach (var i in invokes.ToList().Where(i => i.at <= Time.time + 1e-4f))
            {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            foreach (var mb in Scripts()) if (mb.enabled && Method(mb.GetType(), "OnRenderImage", 2) != null)
                Call(mb, "OnRenderImage", new RenderTexture(), screen);
            foreach (var c in routines.ToList()) if (c.endOfFrame) { c.endOfFrame = false; Advance(c); }
            Input.Clear();
            foreach (var d in doomed.ToList().Where(d => d.at <= Time.time + 1e-4f)) { doomed.Remove(d); Kill(d.obj); }
        }

        static List<MonoBehaviour> Scripts() =>
            AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool Ready(Coroutine c) =>
            c.waitFor != null ? c.waitFor.done : c.steppedFrame < frame && Time.time + 1e-4f >= c.resumeAt;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in routines.Where(c => c.owner == (object)owner).ToList()) { c.done = true; routines.Remove(c); }
        }

        static void Advance(Coroutine c)
        {
            if (c.done) return;
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; routines.Remove(c); return; }
            c.steppedFrame = frame;
            c.waitFor = null;
            c.resumeAt = 0;
            while (true)
            {
                var top = c.stack.Peek();
                bool moved = false;
                Guard(() => moved = top.MoveNext());
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; routines.Remove(c); return; }
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    case Coroutine other: c.waitFor = other; return;
                    case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; return;
                    // Real-time waits count game time in this stub, while Unity's
                    // WaitForSecondsRealtime ignores the time scale.
                    case WaitForSecondsRealtime w: c.resumeAt = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    default: return;
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

        internal static void Destroy(Object o, float t)
        {
            if (o) doomed.Add((o, Time.time + t));
        }

        static void Kill(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy && !g.asset)
                    foreach (var mb in Switched(g).SelectMany(x => x.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled).ToList()) Call(mb, "OnDisable");
                g.transform.SetParent(null);
                foreach (var x in Hierarchy(g).ToList())
                {
                    foreach (var c in x.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb); }
                    x.destroyed = true;
                }
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            else o.destroyed = true;
        }

        /// <summary>
        /// Clones a prefab or scene object with its whole hierarchy. Serialized fields (public or
        /// [SerializeField]) are copied; references inside the hierarchy point at the clones.
        /// </summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject root = original is GameObject g ? g : (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(root, null, map);
            clone.name = root.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            if (loaded)
                foreach (var o in Hierarchy(clone).Where(o => o.activeInHierarchy).ToList())
                    foreach (var mb in o.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, active = src.active };
            map[src] = g; map[src.transform] = g.transform;
            g.transform.SetParent(parent, false);
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            g.transform.rotation = src.transform.rotation;
            ((RectTransform)g.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.name = c.name;
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        /// <summary>Empty lists, arrays and strings where a new script's serialized fields hold none, as the editor gives them.</summary>
        internal static void Serialize(Component c)
        {
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) == null && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        if (f.FieldType == typeof(string)) f.SetValue(c, "");
                        else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                        else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
