// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): plain objects with Unity's fake null, messages and hierarchy queries.
// EngineHost runs their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each GameObject registers itself in EngineHost's object list and keeps its components in its
    /// own list, and hierarchy queries walk the transform tree through Subtree, which skips
    /// destroyed branches and, unless asked, inactive ones.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        static int nextId;
        readonly int id = ++nextId;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }

        public static void Destroy(Object obj, float t = 0f) { EngineHost.Destroy(obj, t); }
        public static void DontDestroyOnLoad(Object obj) { EngineHost.Keep(obj); }

        public static T Instantiate<T>(T original) where T : Object { return EngineHost.Clone(original, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = EngineHost.Clone(original, null);
            Transform t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.destroyed = false; return o; }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;
        public RectTransform transform { get; internal set; }

        public GameObject(string name = "New Game Object") : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            EngineHost.Objects.Add(this);
            // Every game object gets a RectTransform here, while Unity gives a plain Transform to
            // objects made in code.
            if (withTransform) AddComponent(typeof(RectTransform));
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && active && transform != null && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Activation wakes what never woke; deactivation ends the coroutines below.</summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            if (!value)
                foreach (GameObject g in Subtree(false).ToList())
                    foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) mb.StopAllCoroutines();
            active = value;
            if (activeInHierarchy) EngineHost.Awaken(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) EngineHost.Behaviours.Add(b);
            if (c is RectTransform t) transform = t;
            if (activeInHierarchy) EngineHost.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        /// <summary>
        /// Inactive parents are searched too, while Unity's GetComponentInParent skips inactive
        /// objects unless told to include them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Subtree(includeInactive))
                    yield return g;
        }

        /// <summary>
        /// A tag that is not defined just gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        /// <summary>
        /// Names are compared whole here, while Unity's Find also accepts slash-separated hierarchy
        /// paths.
        /// </summary>
        public static GameObject Find(string name)
        {
            return EngineHost.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Send(new[] { this }, method, value, options);
        }
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Send(Subtree(false), method, value, options);
        }

        static void Send(IEnumerable<GameObject> targets, string method, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject g in targets.ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = EngineHost.FindMethod(mb.GetType(), method);
                    if (m == null) continue;
                    received = true;
                    m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessage(method, value, options); }
        public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.BroadcastMessage(method, value, options); }
        public void BroadcastMessage(string method, SendMessageOptions options) { gameObject.BroadcastMessage(method, null, options); }
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine();
            co.stack.Push(routine);
            coroutines.Add(co);
            EngineHost.Step(this, co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }
    }
}
