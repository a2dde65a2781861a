// Stand-in for the Unity engine's scripting core (UnityEngine): objects, components, transforms,
// coroutines and the frame loop that a host program drives through EngineHost. It is not Unity: it
// holds only what the game's scripts and the example call, so that they can run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal static long nextId;
        internal long id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored, since this Transform keeps no rotation. Unity
            // applies the rotation to the copy.
            return EngineHost.Instantiate(original, position);
        }

        public static void Destroy(Object obj) { EngineHost.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineHost.Destroy(obj, t); }

        public static Object FindObjectOfType(Type type)
        {
            return EngineHost.LiveComponents().FirstOrDefault(type.IsInstanceOfType);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.LiveComponents().OfType<T>().ToArray(); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Marks the root of the hierarchy as kept across scene loads. Unity honours
            // DontDestroyOnLoad only for root objects and warns when given a child.
            go.transform.Root().gameObject.persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool persistent, isPrefab;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool Live { get { return !destroyed && !isPrefab && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            if (value == active) return;
            List<GameObject> wasLive = transform.Hierarchy().Where(g => g.Live).ToList();
            active = value;
            if (value) EngineHost.OnWentLive(this);
            else EngineHost.OnWentDark(wasLive);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            EngineHost.FillSerializedDefaults(c);
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform.
                t.localPosition = transform.localPosition;
                t.localScale = transform.localScale;
                t.parent = transform.parent;
                foreach (Transform child in transform.children.ToList()) child.parent = t;
                components[components.IndexOf(transform)] = t;
                transform.parent = null;
                transform = t;
                return c;
            }
            components.Add(c);
            EngineHost.Added(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws a UnityException for an undefined tag. Inactive objects are left out in both.
            return EngineHost.objects.Where(g => g.Live && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken, started;

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (this is MonoBehaviour && awoken && gameObject.Live)
                    EngineHost.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            EngineHost.coroutines.Add(c);
            EngineHost.Step(c);
            return c;
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.Pending { target = this, method = methodName, at = Time.time + time });
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // World position here is the sum of the parents' local positions. Unity also applies
            // each parent's rotation and scale, so local (1,0,0) under a parent scaled by 2 is
            // (2,0,0) in Unity but (1,0,0) here.
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (!(parentTransform is null)) parentTransform.children.Remove(this);
                parentTransform = value;
                if (!(value is null)) value.children.Add(this);
                position = world;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        internal Transform Root() { return parentTransform is null ? this : parentTransform.Root(); }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return gameObject;
            foreach (Transform child in children.ToList())
                foreach (GameObject g in child.Hierarchy()) yield return g;
        }
    }

    public class RectTransform : Transform { }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool atEndOfFrame, done;
    }

    public static class Time
    {
        /// <summary>
        /// This is a fixed step of one sixtieth of a second every frame. In Unity deltaTime is the
        /// measured length of the last frame, and time and frameCount are read-only.
        /// </summary>
        public static float deltaTime = 1f / 60f;
        public static float time;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>
    /// The host side of the stand-in (not part of Unity's API): the scene's objects, building,
    /// instantiating, destroying and the frame loop.
    /// </summary>
    public static class EngineHost
    {
        internal struct Pending { public Object target; public string method; public float at; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Pending> invokes = new List<Pending>();
        static List<Pending> destroys = new List<Pending>();
        static List<Component> awaiting = new List<Component>();
        static bool building;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Ends every object and clears the frame state, as a new run of the program would.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            coroutines.Clear(); invokes.Clear(); destroys.Clear(); awaiting.Clear();
            Physics2D.touching.Clear();
            Time.time = 0; Time.frameCount = 0;
            SceneManager.Clear();
            Input.Release();
        }

        /// <summary>
        /// Runs a builder as a scene file would be loaded: Awake and OnEnable run on what it made
        /// only once it is done, in the order made.
        /// </summary>
        public static void Build(Action builder)
        {
            building = true;
            try { builder(); }
            finally { building = false; }
            List<Component> made = awaiting.ToList();
            awaiting.Clear();
            foreach (Component c in made) Wake(c);
        }

        /// <summary>Takes an object and its children out of the scene, as a prefab asset.</summary>
        public static void MakePrefab(GameObject go)
        {
            foreach (GameObject g in go.transform.Hierarchy())
            {
                g.isPrefab = true;
                objects.Remove(g);
            }
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            return objects.Where(g => g.Live).SelectMany(g => g.components).ToList();
        }

        /// <summary>A new component wakes at once, or once the builder is done; inactive ones wake when they go live.</summary>
        internal static void Added(Component c)
        {
            if (building) awaiting.Add(c);
            else Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed || !c.gameObject.Live) return;
            c.awoken = true;
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed) Send(c, "OnEnable");
        }

        internal static void OnWentLive(GameObject go)
        {
            foreach (GameObject g in go.transform.Hierarchy().Where(x => x.Live))
                foreach (Component c in g.components.ToList())
                {
                    if (!c.awoken) { if (!building) Wake(c); }
                    else if (c is Behaviour b && b.enabled) Send(c, "OnEnable");
                }
        }

        internal static void OnWentDark(List<GameObject> wereLive)
        {
            foreach (GameObject g in wereLive)
                foreach (Component c in g.components.ToList())
                    if (c.awoken && c is Behaviour b && b.enabled) Send(c, "OnDisable");
        }

        /// <summary>Sends a message by name to one component, private methods too.</summary>
        internal static void Send(Component c, string method, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = Find(c.GetType(), method, args.Length);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception: " + e.InnerException);
            }
        }

        /// <summary>Host side: sends a message to every live script, as the engine does for application events.</summary>
        public static void SendToAll(string method, params object[] args)
        {
            foreach (Component c in LiveComponents()) Send(c, method, args);
        }

        /// <summary>Sends a message to every script on an object, as an animation event would.</summary>
        internal static void SendToObject(GameObject go, string method, params object[] args)
        {
            foreach (Component c in go.components.ToList())
                if (!c.destroyed) Send(c, method, args);
        }

        static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                methods[key] = found;
            }
            return found;
        }

        // Serialized fields that the scene leaves unset get what the engine's serializer makes.
        internal static void FillSerializedDefaults(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null || !JsonUtility.IsSerialized(f)) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) continue;
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsSerializable || typeof(Events.UnityEvent).IsAssignableFrom(t))
                    f.SetValue(target, Activator.CreateInstance(t));
            }
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>
        /// Copies an object with its children and every field of every component. References into
        /// the original's own hierarchy point at the copy's parts; all others stay shared.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Vector3 position)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> sources = original.transform.Hierarchy().ToList();
            foreach (GameObject g in sources)
            {
                map[g] = RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
                foreach (Component c in g.components) map[c] = RuntimeHelpers.GetUninitializedObject(c.GetType());
            }
            foreach (KeyValuePair<object, object> pair in map)
            {
                foreach (FieldInfo f in Fields(pair.Key.GetType())) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                Object copy = (Object)pair.Value;
                copy.id = ++Object.nextId;
                copy.destroyed = false;
                if (copy is Component comp) comp.awoken = comp.started = false;
            }
            GameObject root = (GameObject)map[original];
            foreach (GameObject g in sources)
            {
                GameObject copy = (GameObject)map[g];
                copy.isPrefab = copy.persistent = false;
                objects.Add(copy);
            }
            root.name = original.name + "(Clone)";
            root.transform.parentTransform = null;
            root.transform.position = position;
            foreach (GameObject g in root.transform.Hierarchy().ToList())
                foreach (Component c in g.components.ToList()) Added(c);
            return root;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null) return;
            destroys.Add(new Pending { target = obj, at = Time.time + delay });
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c)
            {
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = (GameObject)obj;
            List<GameObject> all = go.transform.Hierarchy().ToList();
            OnWentDark(all.Where(g => g.Live).ToList());
            foreach (GameObject g in all)
                foreach (Component comp in g.components.ToList())
                    if (comp.awoken) Send(comp, "OnDestroy");
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component comp in g.components) comp.destroyed = true;
                objects.Remove(g);
            }
            if (!(go.transform.parent is null)) go.transform.parent.children.Remove(go.transform);
        }

        static List<Pending> TakeDue(List<Pending> pending)
        {
            List<Pending> due = pending.Where(p => p.at <= Time.time + 1e-5f).ToList();
            pending.RemoveAll(p => due.Contains(p));
            return due;
        }

        static void ProcessDestroys()
        {
            foreach (Pending d in TakeDue(destroys)) DestroyNow(d.target);
        }

        internal static void Step(Coroutine c)
        {
            if (c.done || c.owner.destroyed) { c.done = true; return; }
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Console.WriteLine("Exception: " + e); more = false; }
            if (!more) { c.done = true; return; }
            object wait = c.routine.Current;
            c.atEndOfFrame = wait is WaitForEndOfFrame;
            // Any yield other than WaitForSeconds or WaitForEndOfFrame resumes on the next frame
            // after Update, and that includes WaitForFixedUpdate. Unity resumes a
            // WaitForFixedUpdate after the physics step instead.
            c.resumeFrame = Time.frameCount + 1;
            c.resumeAt = wait is WaitForSeconds w ? Time.time + w.seconds - 1e-5f : 0f;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed) { c.done = true; continue; }
                // Coroutines of an inactive object are only skipped here and carry on when it is
                // active again. Unity stops all of an object's coroutines when the object is
                // deactivated.
                if (c.atEndOfFrame != endOfFrame || !c.owner.gameObject.Live) continue;
                if (endOfFrame ? c.resumeFrame <= Time.frameCount + 1 : (c.resumeFrame <= Time.frameCount && Time.time >= c.resumeAt))
                    Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (Pending i in TakeDue(invokes))
                if (!i.target.destroyed) Send((Component)i.target, i.method);
        }

        static void RunStarts()
        {
            foreach (Component c in LiveComponents())
                if (c is MonoBehaviour m && m.awoken && !m.started && m.enabled && !m.destroyed)
                {
                    m.started = true;
                    Send(m, "Start");
                }
        }

        /// <summary>Runs one frame: Start, Update, coroutines, Invokes, animators, collisions, then the end of frame.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            RunStarts();
            // Only Start and Update are sent by this loop, with no FixedUpdate or LateUpdate.
            // Collisions are delivered after Update rather than in Unity's physics step, which
            // runs before it.
            foreach (Component c in LiveComponents())
                if (c is MonoBehaviour m && m.started && m.enabled && !m.destroyed && m.gameObject.Live)
                    Send(m, "Update");
            StepCoroutines(false);
            RunInvokes();
            foreach (Animator a in LiveComponents().OfType<Animator>()) a.Advance();
            Physics2D.SendCollisions();
            ProcessDestroys();
            StepCoroutines(true);
            ProcessDestroys();
            SceneManager.LoadPending();
        }

        /// <summary>Runs frames for the given number of seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        internal static void UnloadScene()
        {
            foreach (GameObject g in objects.ToList())
                if (!g.destroyed && !g.transform.Root().gameObject.persistent) DestroyNow(g);
            destroys.RemoveAll(d => d.target.destroyed);
        }
    }
}
