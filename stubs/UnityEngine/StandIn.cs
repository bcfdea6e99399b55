// The host's handle on the stand-in engine (not part of Unity): the frame loop, Instantiate's copy, recorded output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<(Object obj, float when)> destroys = new List<(Object, float)>();
        internal static double time;

        public static List<string> OpenedUrls = new List<string>();
        public static int? LoadedScene;
        public static List<string> Log = new List<string>();
        // Exceptions thrown by scripts during frames, logged and passed over as Unity does.
        public static List<Exception> Exceptions = new List<Exception>();

        static string resourcesRoot;
        public static string ResourcesRoot
        {
            get { return resourcesRoot ?? (resourcesRoot = FindResources()); }
            set { resourcesRoot = value; }
        }
        static string FindResources()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    var r = Path.Combine(d.FullName, "Resources");
                    if (Directory.Exists(r)) return r;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        // Makes an object a prefab: outside the scene (no Awake/Start/Update, not found), kept active, for Instantiate to copy.
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                t.go.asset = true;
                objects.Remove(t.go);
                foreach (var c in t.go.components) components.Remove(c);
            }
            return go;
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); components.Clear(); destroys.Clear();
            time = 0; Time.frameCount = 0;
            Input.Reset(); PlayerPrefs.Reset(); Random.Reset(); Steamworks.SteamUserStats.Reset();
            OpenedUrls.Clear(); LoadedScene = null;
            Log.Clear(); Exceptions.Clear();
            Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            UnityEngine.EventSystems.EventSystem.current = null;
        }

        public static void Frame()
        {
            for (int vuelta = 0; vuelta < 100; vuelta++)
            {
                bool alguno = false;
                foreach (var mb in Behaviours())
                    if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
                    {
                        mb.started = true; alguno = true;
                        mb.Call("Start");
                    }
                if (!alguno) break;
            }
            // FixedUpdate runs exactly once per frame here. Unity runs it zero or more times per
            // frame, once for each fixed timestep that fits in the elapsed time.
            Run("FixedUpdate");
            Run("Update");
            foreach (var mb in Behaviours())
                foreach (var c in mb.coroutines.ToArray())
                    if (!c.done && !mb.destroyed && mb.gameObject.activeInHierarchy && c.Ready()) c.Step();
            Run("LateUpdate");
            foreach (var d in destroys.ToArray())
                if (d.when <= Time.time) { destroys.Remove(d); DestroyNow(d.obj); }
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            time += Time.deltaTime;
            Time.frameCount++;
            Input.EndFrame();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var l = new List<MonoBehaviour>();
            foreach (var c in components) if (c is MonoBehaviour mb) l.Add(mb);
            return l;
        }
        static void Run(string mensaje)
        {
            foreach (var mb in Behaviours())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) mb.Call(mensaje);
        }

        internal static void Guard(Action a, Action alFallar = null)
        {
            try { a(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
                Exceptions.Add(e);
                Log.Add(e.GetType().Name + ": " + e.Message);
                Console.Error.WriteLine(e);
                alFallar?.Invoke();
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                foreach (var c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                g.transform.destroyed = true;
                if (g.transform.padre != null) g.transform.padre.children.Remove(g.transform);
                g.destroyed = true;
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) mb.Call("OnDisable");
                    if (mb.awoken) mb.Call("OnDestroy");
                    mb.StopAllCoroutines();
                }
                c.destroyed = true;
                if (!c.gameObject.destroyed) c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }

    // Instantiate's copy: the hierarchy, its components and their serialized fields, references inside remapped.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3 pos, Quaternion rot)
        {
            if (original is GameObject g) return CloneGo(g, parent, pos, rot);
            if (original is Component c)
            {
                var copia = CloneGo(c.gameObject, parent, pos, rot);
                return copia.components[c.gameObject.components.IndexOf(c)];
            }
            // Any other Object is copied member by member, a shallow copy in which reference
            // fields stay shared with the original. Unity instead copies serialized contents such
            // as lists into the new object.
            var m = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            m.name = original.name + "(Clone)";
            return m;
        }

        static GameObject CloneGo(GameObject g, Transform parent, Vector3 pos, Quaternion rot)
        {
            var mapa = new Dictionary<Object, Object>();
            var copia = Build(g, mapa);
            copia.name = g.name + "(Clone)";
            foreach (var par in mapa)
                if (par.Key is Component orig) CopyFields(orig, (Component)par.Value, mapa);
            var t = copia.transform;
            if (parent != null) { t.padre = parent; parent.children.Add(t); }
            t.position = pos; t.rotation = rot;
            copia.activo = g.activo;
            if (copia.activeInHierarchy)
                foreach (var mb in copia.GetComponentsInChildren<MonoBehaviour>()) mb.Wake();
            return copia;
        }

        static GameObject Build(GameObject g, Dictionary<Object, Object> mapa)
        {
            var n = new GameObject(g.name, false);
            n.activo = false;
            n.tag = g.tag; n.layer = g.layer;
            mapa[g] = n;
            if (g.transform is RectTransform) n.transform.ToRect();
            mapa[g.transform] = n.transform;
            for (int i = 1; i < g.components.Count; i++)
            {
                var c = (Component)Activator.CreateInstance(g.components[i].GetType(), true);
                c.go = n;
                n.components.Add(c);
                StandIn.components.Add(c);
                mapa[g.components[i]] = c;
            }
            foreach (var ch in g.transform.children)
            {
                var nc = Build(ch.gameObject, mapa);
                nc.activo = ch.gameObject.activo;
                nc.transform.padre = n.transform;
                n.transform.children.Add(nc.transform);
            }
            return n;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> mapa)
        {
            if (from is Behaviour fb) ((Behaviour)to).activo = fb.activo;
            for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                bool delStandIn = t.Assembly == typeof(Object).Assembly;
                foreach (var f in Campos(t, delStandIn)) f.SetValue(to, Value(f.GetValue(from), mapa));
            }
        }

        static readonly Dictionary<Type, List<FieldInfo>> campos = new Dictionary<Type, List<FieldInfo>>();
        // The fields a copy carries: all but [NonSerialized] ones in the stand-in's own types; Unity's serialized fields in scripts.
        static List<FieldInfo> Campos(Type t, bool delStandIn)
        {
            if (campos.TryGetValue(t, out var l)) return l;
            l = new List<FieldInfo>();
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                // Only public fields of scripts are copied. Private fields marked
                // [SerializeField], which Unity carries into a clone, keep whatever value a
                // freshly created instance gives them.
                if (!delStandIn && !f.IsPublic) continue;
                if (!delStandIn && !Serializable(f.FieldType)) continue;
                l.Add(f);
            }
            return campos[t] = l;
        }

        static bool Serializable(Type t)
        {
            // Any value type counts as serializable here. Unity serializes a custom struct only
            // when it is marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Elemento(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Elemento(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t);
        }

        static bool Elemento(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t);
        }

        static object Value(object v, Dictionary<Object, Object> mapa)
        {
            if (v == null) return null;
            if (v is Object o) return mapa.TryGetValue(o, out var n) ? n : o;
            // Listeners added by scripts are not part of the copy, as in Unity.
            if (v is UnityEngine.Events.UnityEventBase) return Activator.CreateInstance(v.GetType(), true);
            if (v is Array a && a.Rank == 1)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Value(a.GetValue(i), mapa), i);
                return na;
            }
            var ty = v.GetType();
            if (ty.IsGenericType && ty.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(ty);
                foreach (var e in (IList)v) nl.Add(Value(e, mapa));
                return nl;
            }
            // Other objects, such as instances of [Serializable] classes, are returned as they
            // are, so the clone shares them with the original. Unity gives the clone its own copy
            // of such objects.
            return v;
        }
    }
}
