// Stand-in for the Unity player loop. Not Unity's API: the host's side of the engine stand-in.
// It registers the scene builder, runs frames (physics, Start, Update, coroutines, destroys,
// scene loads), presses keys and resets the whole engine between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameLength = 1f / 30f;

        /// <summary>Builds the named scene's objects; called by scene loads.</summary>
        public static Action<string> SceneBuilder;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static object pendingScene;
        static bool building;

        public static IEnumerable<GameObject> AllObjects { get { return Objects.Where(g => !g.destroyed); } }

        /// <summary>Forgets every object, key, setting and clock, as a fresh start of the player.</summary>
        public static void Reset()
        {
            while (Objects.Count > 0)
            {
                foreach (GameObject g in Objects.ToList()) DestroyNow(g);
                Objects.RemoveAll(g => g.destroyed);
            }
            Behaviours.Clear();
            kept.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Social.Active = null;
            AudioListener.volume = 1f;
            QualitySettings.SetQualityLevel(QualitySettings.DefaultLevel);
            Screen.width = 1280;
            Screen.height = 720;
            SystemInfo.supportsGyroscope = false;
        }

        /// <summary>Runs one frame of the given length (unscaled seconds).</summary>
        public static void Frame(float length = FrameLength)
        {
            Time.Advance(length);
            Input.BeginFrame();
            Physics.Step(Time.deltaTime);
            // As in Unity, what is turned on during the updates waits for the next frame.
            foreach (Behaviour b in Behaviours.Where(b => b.isActiveAndEnabled).ToList())
            {
                if (b.destroyed || !b.awoken || !b.isActiveAndEnabled || !(b is MonoBehaviour mb)) continue;
                // Start runs just before this behaviour's first Update, in list order, so a
                // behaviour earlier in the list may already have had its Update this frame. Unity
                // runs the Start of every new script before any Update of that frame.
                if (!b.started)
                {
                    b.started = true;
                    Call(mb, "Start");
                }
                // This loop sends no LateUpdate, which Unity sends after every Update of the
                // frame.
                if (!b.destroyed && b.isActiveAndEnabled) Call(mb, "Update");
            }
            foreach (MonoBehaviour mb in Behaviours.OfType<MonoBehaviour>().ToList())
            {
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                foreach (Coroutine co in mb.coroutines.ToList())
                    if (!co.done && Ready(co)) Step(mb, co);
            }
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameLength) Frame();
        }

        /// <summary>The key counts as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        internal static void LoadScene(object scene) { pendingScene = scene; }

        static void EndOfFrame()
        {
            foreach (var entry in destroyQueue.ToList())
            {
                if (entry.Value > Time.time + 1e-4f) continue;
                destroyQueue.Remove(entry);
                DestroyNow(entry.Key);
            }
            if (pendingScene == null) return;
            object scene = pendingScene;
            pendingScene = null;
            foreach (GameObject g in Objects.ToList())
                if (!g.destroyed && g.transform.parent == null && !kept.Contains(g)) DestroyNow(g);
            Objects.RemoveAll(g => g.destroyed);
            Behaviours.RemoveAll(b => b.destroyed);
            // An index maps by a fixed rule instead of Unity's build settings: 0 gives "MainMenu",
            // 3 gives "L" plus 2 in two digits, "L02".
            string name = scene is int index ? (index == 0 ? "MainMenu" : "L" + (index - 1).ToString("00")) : (string)scene;
            Application.loadedLevelName = name;
            Build(() => SceneBuilder?.Invoke(name));
        }

        /// <summary>Runs a builder as a scene load does: Awake waits until it returns.</summary>
        public static void Build(Action builder)
        {
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (GameObject g in Objects.ToList())
                if (g.activeInHierarchy) Awaken(g);
        }

        internal static void Awaken(GameObject g)
        {
            if (building) return;
            foreach (GameObject o in g.Subtree(false).ToList())
                foreach (Component c in o.components.ToList()) Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            if (building || !(c is MonoBehaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void Keep(Object obj)
        {
            GameObject g = obj is Component c ? c.gameObject : (GameObject)obj;
            kept.Add(g.transform.root.gameObject);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList()) DestroyNow(c);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                g.destroyed = true;
                kept.Remove(g);
                return;
            }
            var comp = (Component)obj;
            if (comp is MonoBehaviour mb && mb.awoken)
            {
                mb.StopAllCoroutines();
                Call(mb, "OnDestroy");
            }
            comp.destroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methodCache[key] = found;
        }

        static void Call(MonoBehaviour mb, string method)
        {
            MethodInfo m = FindMethod(mb.GetType(), method);
            if (m == null || m.GetParameters().Length != 0) return;
            // An exception from a script method leaves Frame and ends the rest of the frame. Unity
            // logs it and goes on with the other scripts.
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        static bool Ready(Coroutine co)
        {
            if (co.yieldFrame == Time.frameCount) return false;
            if (co.waitFor is WaitForSeconds) return Time.time + 1e-4f >= co.resumeAt;
            if (co.waitFor is Coroutine inner) return inner.done;
            return true;
        }

        internal static void Step(MonoBehaviour owner, Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext())
                {
                    co.stack.Pop();
                    continue;
                }
                if (co.done) return;
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = current;
                co.yieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
                return;
            }
            co.done = true;
            owner.coroutines.Remove(co);
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is GameObject g ? g : ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Value is Component c) Remap(c, map);
            copy.transform.SetParent(parent, false);
            building = wasBuilding;
            if (copy.activeInHierarchy) Awaken(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name; Unity's Instantiate adds "(Clone)" to the name of
            // the copied root.
            var copy = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            foreach (Component c in source.components.Where(c => !c.destroyed))
            {
                var cc = (Component)c.ShallowCopy();
                cc.gameObject = copy;
                if (cc is Transform t)
                {
                    copy.transform = (RectTransform)t;
                    typeof(Transform).GetField("children", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, new List<Transform>());
                    typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(t, null);
                }
                if (cc is Behaviour b)
                {
                    b.awoken = b.started = false;
                    Behaviours.Add(b);
                }
                if (cc is MonoBehaviour mb) mb.coroutines = new List<Coroutine>();
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            if (c is Transform) return;
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    Object mapped;
                    if (v is Object o && map.TryGetValue(o, out mapped)) f.SetValue(c, mapped);
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out mapped)) copy.SetValue(mapped, i);
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }
}
