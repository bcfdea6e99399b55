// Stands in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string nombre = "";
        public virtual string name { get { return nombre; } set { nombre = value; } }

        static bool IsNull(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            StandIn.destroys.Add((obj, Time.time + t));
        }
        /// <summary>
        /// This stub has no scene loading, so the method does nothing; in Unity it keeps the object
        /// alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        internal virtual void OnAdded() { }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool activo = true;
        public bool enabled
        {
            get { return activo; }
            set
            {
                if (activo == value) return;
                activo = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy) mb.Call(value ? "OnEnable" : "OnDisable");
            }
        }
        internal bool isActiveAndEnabled { get { return activo && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> metodos = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type t, string name)
        {
            if (metodos.TryGetValue((t, name), out var m)) return m;
            for (var tt = t; tt != null && tt != typeof(MonoBehaviour); tt = tt.BaseType)
            {
                m = tt.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            metodos[(t, name)] = m;
            return m;
        }

        // Runs a message method as Unity does: an exception is logged and the frame goes on.
        internal void Call(string name)
        {
            var m = Method(GetType(), name);
            if (m == null) return;
            StandIn.Guard(() =>
            {
                var r = m.Invoke(this, null);
                if (r is IEnumerator e) StartCoroutine(e);
            });
        }

        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
            if (enabled && !destroyed) Call("OnEnable");
        }

        internal override void OnAdded()
        {
            if (go.activeInHierarchy) Wake();
        }

        /// <summary>
        /// This stub starts the routine even when the GameObject is inactive. Unity refuses to
        /// start a coroutine on an inactive GameObject and logs an error instead.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        /// <summary>
        /// This method is internal here, while Unity's StopAllCoroutines is public.
        /// </summary>
        internal void StopAllCoroutines() { foreach (var c in coroutines) c.done = true; coroutines.Clear(); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> pila = new Stack<IEnumerator>();
        float resumeAt = float.MinValue;
        Coroutine waitFor;
        int frame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; pila.Push(routine); }

        internal bool Ready()
        {
            if (frame == Time.frameCount || (waitFor != null && !waitFor.done)) return false;
            return Time.time >= resumeAt;
        }

        // Runs the routine up to its next yield.
        internal void Step()
        {
            waitFor = null; resumeAt = float.MinValue; frame = Time.frameCount;
            StandIn.Guard(() =>
            {
                while (!done)
                {
                    var top = pila.Peek();
                    if (!top.MoveNext())
                    {
                        pila.Pop();
                        if (pila.Count == 0) done = true;
                        continue;
                    }
                    var y = top.Current;
                    if (y is IEnumerator e) { pila.Push(e); continue; }
                    if (y is WaitForSeconds w) { resumeAt = Time.time + w.seconds; }
                    else if (y is Coroutine c) waitFor = c;
                    return;
                }
            }, () => done = true);
            if (done) owner.coroutines.Remove(this);
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activo = true;
        [NonSerialized] internal bool asset;
        /// <summary>
        /// This plain field accepts any string as a tag. Unity throws when a tag is set that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false, components) { }

        internal GameObject(string name, bool asset, params Type[] types)
        {
            this.name = name;
            this.asset = asset;
            bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
            var t = rect ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            if (!asset) StandIn.objects.Add(this);
            foreach (var ty in types) if (ty != typeof(RectTransform) && ty != typeof(Transform)) AddComponent(ty);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activo; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || asset) return false;
                for (var t = transform; t != null; t = t.parent) if (!t.go.activo) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activo == value) return;
            bool antes = activeInHierarchy;
            activo = value;
            bool ahora = activeInHierarchy;
            if (antes == ahora) return;
            foreach (var mb in GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!ActiveUpTo(mb.transform, transform)) continue;
                if (ahora) { if (!mb.awoken) mb.Wake(); else if (mb.enabled) mb.Call("OnEnable"); }
                else if (mb.awoken)
                {
                    foreach (var c in mb.coroutines) c.done = true;
                    mb.coroutines.Clear();
                    if (mb.enabled) mb.Call("OnDisable");
                }
            }
        }

        static bool ActiveUpTo(Transform t, Transform top)
        {
            for (; t != top; t = t.parent) if (!t.go.activo) return false;
            return true;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        /// <summary>
        /// Only the given type is added. Components named by a RequireComponent attribute are not
        /// added with it, as Unity adds them, and DisallowMultipleComponent is not checked.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform)) return transform.ToRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (!asset) StandIn.components.Add(c);
            c.OnAdded();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(transform, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(Transform t, List<T> l, bool inactive)
        {
            if (!inactive && !t.go.activo) return;
            foreach (var c in t.go.components) if (c is T x && !c.destroyed) l.Add(x);
            foreach (var ch in t.children) Collect(ch, l, inactive);
        }

        public static GameObject Find(string name)
        {
            foreach (var g in StandIn.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                if (name.Contains("/")) { if (g.transform.parent == null && name.StartsWith(g.name + "/")) { var t = g.transform.Find(name.Substring(g.name.Length + 1)); if (t != null) return t.gameObject; } }
                else if (g.name == name) return g;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array here; Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var g in StandIn.objects) if (g.tag == tag && g.activeInHierarchy) l.Add(g);
            return l.ToArray();
        }
    }
}
