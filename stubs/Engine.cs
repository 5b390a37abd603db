// Stand-in for the game engine (namespace UnityEngine): objects, components, the transform
// hierarchy, the life cycle, coroutines, frames on a simulated clock, simple 2D bodies with trigger
// messages, and scenes built by the host. It is not the engine: only what the game's scripts call,
// plus the few host calls (EngineHost) that the example and the tests use to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static Object Instantiate(Object original) { return EngineHost.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineHost.Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original, null, null); }
        public static void Destroy(Object obj) { if (obj != null) EngineHost.destroyQueue.Add(obj); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            return EngineHost.ActiveObjects().SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c));
        }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool inScene = true;
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            EngineHost.roots.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            EngineHost.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) EngineHost.Added((MonoBehaviour)c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return EngineHost.Tree(this, includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// Compares the whole name only; Unity's GameObject.Find also takes a path with '/', which
        /// finds nothing here unless an object's name itself contains it.
        /// </summary>
        public static GameObject Find(string name) { return EngineHost.ActiveObjects().FirstOrDefault(g => g.name == name); }
        /// <summary>
        /// Any tag string is accepted and an unused one gives null, unlike Unity, which throws for
        /// a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return EngineHost.ActiveObjects().FirstOrDefault(g => g.tag == tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it calls neither OnEnable nor OnDisable, unlike Unity; the
        /// host only reads it to skip Start, Update and OnGUI.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            co.Step();
            if (!co.done) EngineHost.coroutines.Add(co);
            return co;
        }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Vector3 euler;

        /// <summary>
        /// Adds the parent's position only; unlike Unity, the parent's rotation and scale neither
        /// turn nor scale the child's offset.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }
        /// <summary>Rotation is kept as euler angles on each transform; it is not composed with the parent's.</summary>
        public Quaternion rotation { get { return Quaternion.Euler(euler); } set { euler = value.eulerAngles; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }
        public void Rotate(Vector3 eulerAngles) { rotation = Quaternion.Euler(euler + eulerAngles); }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        /// <summary>
        /// With worldPositionStays only the world position is kept; Unity also adjusts the local
        /// scale to keep the world scale, while here localScale stays as it was.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else EngineHost.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else EngineHost.roots.Add(gameObject);
            if (worldPositionStays) position = world;
            EngineHost.ActivityChanged(gameObject, was);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        int yieldFrame = -1;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        bool Ready()
        {
            if (yieldFrame < 0) return true;
            if (EngineHost.frame <= yieldFrame) return false;
            if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
            if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
            return true;
        }

        /// <summary>Runs until the next yield; a nested IEnumerator runs at once, an exception ends the coroutine.</summary>
        internal void Step()
        {
            if (done || !Ready()) return;
            while (true)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                if (top.Current is IEnumerator) { stack.Push((IEnumerator)top.Current); continue; }
                waitingFor = top.Current;
                yieldFrame = EngineHost.frame;
                if (waitingFor is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingFor).seconds;
                return;
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// The clock moves only when the host calls Frame, by a fixed 1/30 second each time, so
        /// frame 30 reads 1.0; realtimeSinceStartup returns this same simulated value, unlike
        /// Unity's wall clock.
        /// </summary>
        public static float time { get { return EngineHost.frame * EngineHost.FrameTime; } }
        public static float deltaTime { get { return EngineHost.FrameTime; } }
        public static float realtimeSinceStartup { get { return time; } }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        /// <summary>
        /// The index is the name's position in RegisterScene order, or -1 for a name never
        /// registered, not a build-settings index.
        /// </summary>
        public static int loadedLevel { get { return EngineHost.sceneNames.IndexOf(loadedLevelName); } }
        public static void LoadLevel(string name) { EngineHost.pendingScene = name; }
        public static void LoadLevel(int index) { EngineHost.pendingScene = EngineHost.sceneNames[index]; }
        /// <summary>
        /// Only sets a flag for the host to read; nothing closes.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + (e is TargetInvocationException ? e.InnerException : e)); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    /// <summary>
    /// RequireComponent ignores its type here: AddComponent adds nothing else, unlike Unity, which
    /// adds the required component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class ExecuteInEditMode : Attribute { }
    public class RPC : Attribute { }

    /// <summary>The host's side: scene registry, frames, life cycle calls, physics and cloning.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30;
        internal static int frame;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<string> sceneNames = new List<string>();
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static List<Action> later = new List<Action>();
        static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        static Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        static int deferAwake;
        internal static string pendingScene;

        internal class Invocation { public MonoBehaviour owner; public string method; public float next, rate; }

        public static bool QuitRequested { get; internal set; }
        public static bool SceneLoadedInLastFrame { get; private set; }

        public static void RegisterScene(string name, Action build)
        {
            if (!sceneNames.Contains(name)) sceneNames.Add(name);
            builders[name] = build;
        }

        /// <summary>Runs an action at the start of the next frame (used by the realtime cloud stand-in).</summary>
        public static void Later(Action action) { later.Add(action); }

        /// <summary>Calls the method on every active MonoBehaviour, with the arguments when it takes them.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours()) Call(mb, method, args);
        }

        public static IEnumerable<GameObject> SceneObjects() { return roots.ToList().SelectMany(r => Tree(r, true)); }
        internal static IEnumerable<GameObject> ActiveObjects() { return roots.ToList().SelectMany(r => Tree(r, false)); }
        internal static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject, includeInactive)) yield return g;
        }
        static List<MonoBehaviour> Behaviours() { return ActiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

        public static GameObject MakePrefab(GameObject go)
        {
            roots.Remove(go);
            foreach (GameObject g in Tree(go, true)) g.inScene = false;
            return go;
        }

        /// <summary>One frame: queued actions, Start, physics and triggers, Update, coroutines, invokes, OnGUI, destroys, scene load.</summary>
        public static void Frame()
        {
            frame++;
            SceneLoadedInLastFrame = false;
            List<Action> actions = later;
            later = new List<Action>();
            foreach (Action a in actions) a();
            bool started = true;
            while (started)
            {
                // Objects made during a Start get their own Start before any Update, as the engine does.
                started = false;
                foreach (MonoBehaviour mb in Behaviours())
                    if (!mb.started && mb.enabled && Alive(mb)) { mb.started = started = true; Call(mb, "Start"); }
            }
            // Frame never calls FixedUpdate or LateUpdate, which Unity calls; physics here steps
            // once per frame by FrameTime.
            Physics();
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabled && Alive(mb)) Call(mb, "Update");
            foreach (Coroutine co in coroutines.ToList())
                if (Alive(co.owner)) co.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (Invocation i in invokes.ToList())
                if (Alive(i.owner) && Time.time >= i.next) { i.next += i.rate; Call(i.owner, i.method); }
            GUI.drawn.Clear();
            // OnGUI runs once per frame here, whereas Unity calls it for each GUI event, several
            // times a frame.
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.enabled && Alive(mb)) Call(mb, "OnGUI");
            GUI.clicked = null;
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingScene != null) LoadScene();
        }

        static bool Alive(MonoBehaviour mb) { return mb.gameObject.inScene && mb.gameObject.activeInHierarchy && mb.gameObject.components.Contains(mb); }

        static void LoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject g in roots.ToList()) DestroyNow(g);
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            Application.loadedLevelName = name;
            deferAwake++;
            try { builders[name](); }
            finally { deferAwake--; }
            foreach (GameObject g in roots.ToList()) if (g.activeInHierarchy) Wake(g);
            SceneLoadedInLastFrame = true;
        }

        /// <summary>
        /// No OnDisable or OnDestroy is called on anything destroyed, unlike Unity.
        /// </summary>
        static void DestroyNow(Object o)
        {
            Component c = o as Component;
            if (c != null && !(c is Transform)) { c.gameObject.components.Remove(c); Forget(c); return; }
            GameObject go = c != null ? c.gameObject : o as GameObject;
            if (go == null || !go.inScene) return;
            foreach (GameObject g in Tree(go, true).ToList())
            {
                g.inScene = false;
                foreach (Component comp in g.components) Forget(comp);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        static void Forget(Component c)
        {
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        internal static void Added(MonoBehaviour mb)
        {
            if (deferAwake == 0 && mb.gameObject.inScene && mb.gameObject.activeInHierarchy) Awaken(mb);
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            if (deferAwake > 0 || !go.inScene || wasActive == go.activeInHierarchy) return;
            if (go.activeInHierarchy) Wake(go);
            else foreach (GameObject g in Tree(go, true)) foreach (Component c in g.components) coroutines.RemoveAll(co => co.owner == c);
        }

        /// <summary>Awake (once) and OnEnable for every active MonoBehaviour under go.</summary>
        static void Wake(GameObject go)
        {
            foreach (GameObject g in Tree(go, false).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (g.activeInHierarchy) Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            Call(mb, "OnEnable");
        }

        /// <summary>Calls a method by name (any access level, base classes too); an exception is logged, as the engine does.</summary>
        public static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), method, args.Length);
            if (m == null) return;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static MethodInfo Method(Type type, string name, int argCount)
        {
            Tuple<Type, string, int> key = Tuple.Create(type, name, argCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == argCount) ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Bodies move by their velocity (forces added first), but a non-kinematic body does not move into
        /// another object's non-trigger collider; a body's collider overlapping a trigger sends Enter once, then Stay.</summary>
        static void Physics()
        {
            List<GameObject> active = ActiveObjects().ToList();
            List<Collider2D> colliders = active.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            foreach (Rigidbody2D body in active.SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
            {
                // No gravity is added, unlike a Unity Rigidbody2D with its default gravity scale;
                // a blocked move is undone whole and no collision message is sent.
                body.velocity += body.force / body.mass * FrameTime;
                body.force = Vector2.zero;
                Vector3 from = body.transform.position;
                bool blocks = !body.isKinematic && !HitsSolid(body, colliders);
                body.transform.position += (Vector3)(body.velocity * FrameTime);
                if (blocks && HitsSolid(body, colliders)) body.transform.position = from;
            }
            HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
            foreach (Collider2D own in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null).ToList())
                foreach (Collider2D trigger in colliders.Where(c => c.isTrigger && c.gameObject != own.gameObject).ToList())
                {
                    if (!own.Overlaps(trigger)) continue;
                    Tuple<Collider2D, Collider2D> pair = Tuple.Create(own, trigger);
                    now.Add(pair);
                    string message = touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    foreach (MonoBehaviour mb in trigger.GetComponents<MonoBehaviour>()) Call(mb, message, own);
                    foreach (MonoBehaviour mb in own.GetComponents<MonoBehaviour>()) Call(mb, message, trigger);
                }
            // Pairs that stop overlapping are dropped without OnTriggerExit2D, which Unity would
            // send.
            touching = now;
        }

        static bool HitsSolid(Rigidbody2D body, List<Collider2D> colliders)
        {
            return body.GetComponents<Collider2D>().Any(own => own.enabled && colliders.Any(c => !c.isTrigger && c.gameObject != body.gameObject && own.Overlaps(c)));
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            deferAwake++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            finally { deferAwake--; }
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (copy.activeInHierarchy) Wake(copy);
            return component != null ? map[component] : copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source name, where Unity appends (Clone) to the root's name.
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform))) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Copies the public (serialized) fields; references into the cloned hierarchy point at the clones.</summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public fields are copied: Unity also copies private fields marked
                    // SerializeField, skips public ones marked NonSerialized, and copies lists and
                    // serializable objects, while here those stay shared by reference.
                    if (!f.IsPublic) continue;
                    object value = f.GetValue(from);
                    Object obj = value as Object;
                    Array array = value as Array;
                    if (obj != null && map.ContainsKey(obj)) value = map[obj];
                    else if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        Array remapped = (Array)array.Clone();
                        for (int i = 0; i < remapped.Length; i++)
                        {
                            Object element = remapped.GetValue(i) as Object;
                            if (element != null && map.ContainsKey(element)) remapped.SetValue(map[element], i);
                        }
                        value = remapped;
                    }
                    f.SetValue(to, value);
                }
        }
    }
}
