// A plain stand-in for the Unity engine (UnityEngine), not the engine: its objects, components and the frame loop
// that the game's scripts call, and that the host's part drives. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        // As in Unity, a destroyed Object equals null and converts to false.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { if (obj) EngineLoop.toDestroy.Add(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = target is GameObject g ? g.transform : ((Component)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }
        /// <summary>
        /// This stub casts the original to GameObject, so passing a component throws
        /// InvalidCastException, while Unity clones that component's object and returns the copied
        /// component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = ((GameObject)(Object)original).Clone(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineLoop.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() where T : Component { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in the stub, so switching it off sends no OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Returns nothing in this stub, while Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { EngineLoop.StartRoutine(this, routine); }
        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)EngineLoop.Find(GetType(), methodName, 0).Invoke(this, null));
        }
        public void Invoke(string methodName, float time) { StartCoroutine(Delayed(methodName, time)); }
        IEnumerator Delayed(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            EngineLoop.Call(this, methodName);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            EngineLoop.objects.Add(this);
        }
        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// This stub sends no OnEnable or OnDisable, and an object switched on is first woken at
        /// the next RunFrame, while Unity calls Awake at once.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (!value) EngineLoop.StopInactive();
        }
        /// <summary>
        /// Unity calls Awake inside AddComponent on an active object, but this stub waits for the
        /// next RunFrame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.GetComponent<T>();
                if (component != null) return component;
            }
            return null;
        }
        public void SendMessage(string methodName, object value)
        {
            // A message that no component has is ignored here, while Unity's SendMessage by
            // default logs an error for a missing receiver.
            foreach (Component component in components.ToArray()) EngineLoop.Call(component, methodName, value);
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            return new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Hierarchy()));
        }
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.parent = parent;
            foreach (Component component in components.Skip(1))
            {
                Component clone = (Component)component.Copy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        /// <summary>
        /// Positions are plain world values in this stub, so moving a parent leaves its children
        /// where they are, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }
        public Transform GetChild(int index) { return children[index]; }
    }

    /// <summary>
    /// Unlike Unity, RectTransform here is not a Transform but an extra component next to the
    /// object's own Transform.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    /// <summary>
    /// Stand-in only: the player loop that the host drives one frame at a time. Each frame: Awake for every
    /// component of an active object that has not had it, Start before a behaviour's first Update, Update,
    /// coroutines and Invoke, end-of-frame coroutines, then destroys and a pending scene load.
    /// </summary>
    public static class EngineLoop
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
            public int frame;
            public bool endOfFrame, dead;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static string pendingScene;
        static readonly List<Routine> routines = new List<Routine>();

        public static void RunFrame(float seconds)
        {
            // This stub sends no FixedUpdate or LateUpdate, unlike Unity's player loop.
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.timeAsDouble += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours()) if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            foreach (MonoBehaviour b in Behaviours()) if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Behaviours()) if (b.started && Runs(b)) Call(b, "Update");
            foreach (Routine r in routines.ToArray())
                if (!r.dead && !r.endOfFrame && r.frame < Time.frameCount && Time.timeAsDouble >= r.resumeAt) Step(r);
            foreach (Routine r in routines.ToArray()) if (!r.dead && r.endOfFrame) Step(r);
            foreach (Object o in toDestroy.ToArray()) Remove(o);
            toDestroy.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null && !g.keep) Remove(g);
                SceneManager.Activate(scene);
            }
            routines.RemoveAll(r => r.dead || !r.owner);
        }

        /// <summary>Destroys every object, kept ones too, and sets time running: a fresh start for the host and tests.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) Remove(g);
            routines.Clear();
            toDestroy.Clear();
            pendingScene = null;
            Time.timeScale = 1f;
        }

        static MonoBehaviour[] Behaviours() { return objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray(); }
        static bool Runs(MonoBehaviour b) { return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy; }

        static void Remove(Object o)
        {
            if (o is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            o.destroyed = true;
            if (!(o is GameObject root)) return;
            foreach (GameObject g in root.Hierarchy().ToArray())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            root.transform.parent = null;
            StopInactive();
        }

        internal static void StopInactive()
        {
            foreach (Routine r in routines) if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) r.dead = true;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine r)
        {
            r.frame = Time.frameCount;
            bool more = false;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Debug.Log(e); }
            if (!more) { r.dead = true; return; }
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            r.resumeAt = Time.timeAsDouble + (r.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            if (!methods.TryGetValue((type, name, parameters), out MethodInfo found))
                methods[(type, name, parameters)] = found = Search(type, name, parameters);
            return found;
        }

        static MethodInfo Search(Type type, string name, int parameters)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) return m;
            return null;
        }

        /// <summary>Calls a message such as Start or OnTriggerEnter2D where the component has it; an exception is logged, as the engine does.</summary>
        internal static void Call(Component target, string name, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), name, args.Length);
            if (method == null) return;
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }
}
