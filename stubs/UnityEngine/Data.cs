// Stands in for UnityEngine.Debug, Application, SystemLanguage, PlayerPrefs, JsonUtility, Resources, TextAsset and SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Debug
    {
        static void Add(string s)
        {
            StandIn.Log.Add(s);
        }
        /// <summary>
        /// Messages go into StandIn.Log rather than Unity's console; a null message becomes "Null",
        /// as it does in Unity.
        /// </summary>
        public static void Log(object message) { Add(message == null ? "Null" : message.ToString()); }
    }

    public static class Application
    {
        static string persistent, streaming;
        public static string persistentDataPath
        {
            get { return persistent ?? (persistent = Path.Combine(Path.GetTempPath(), "standin-persistent")); }
            // Settable here, while in Unity persistentDataPath is read-only.
            set { persistent = value; }
        }
        public static string streamingAssetsPath
        {
            get { return streaming ?? Path.Combine(Path.GetDirectoryName(StandIn.ResourcesRoot.TrimEnd('/', '\\')), "StreamingAssets"); }
            set { streaming = value; }
        }

        public static void OpenURL(string url)
        {
            // Only records and prints the address; Unity's OpenURL opens it in the system browser.
            StandIn.OpenedUrls.Add(url);
            Console.WriteLine("OpenURL " + url);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Hungarian = 18, Unknown = 42,
    }

    // Kept in <persistentDataPath>/playerprefs.json, written on every change.
    public static class PlayerPrefs
    {
        class Datos
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Datos datos;
        static string Archivo { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static readonly JsonSerializerOptions opciones = new JsonSerializerOptions { IncludeFields = true };

        static Datos D
        {
            get
            {
                if (datos == null)
                    datos = File.Exists(Archivo) ? JsonSerializer.Deserialize<Datos>(File.ReadAllText(Archivo), opciones) : new Datos();
                return datos;
            }
        }
        internal static void Reset() { datos = null; }
        static void Guardar()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Archivo, JsonSerializer.Serialize(D, opciones));
        }
        static void Quitar(string key) { D.ints.Remove(key); D.floats.Remove(key); D.strings.Remove(key); }

        /// <summary>
        /// Each setter rewrites the whole file at once here, whereas Unity keeps changes in memory
        /// until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Quitar(key); D.ints[key] = value; Guardar(); }
        public static void SetFloat(string key, float value) { Quitar(key); D.floats[key] = value; Guardar(); }
        public static void SetString(string key, string value) { Quitar(key); D.strings[key] = value; Guardar(); }
        public static int GetInt(string key, int defaultValue = 0) { return D.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return D.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return D.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key) { return D.ints.ContainsKey(key) || D.floats.ContainsKey(key) || D.strings.ContainsKey(key); }
    }

    // Unity's rules: public fields only, a field absent from the text keeps its initial value.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions opciones = Opciones(false), bonitas = Opciones(true);
        static JsonSerializerOptions Opciones(bool indent)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(ti =>
            {
                if (ti.Kind != JsonTypeInfoKind.Object) return;
                for (int i = ti.Properties.Count - 1; i >= 0; i--)
                    if (ti.Properties[i].AttributeProvider is PropertyInfo) ti.Properties.RemoveAt(i);
            });
            // Unity's JsonUtility skips dictionaries and needs [Serializable] on nested classes;
            // these options write dictionaries and any public nested class.
            return new JsonSerializerOptions
            {
                IncludeFields = true, WriteIndented = indent, TypeInfoResolver = resolver,
                AllowTrailingCommas = true, ReadCommentHandling = JsonCommentHandling.Skip,
                NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
            };
        }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, opciones); }
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint) { return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? bonitas : opciones); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
        public TextAsset(string text) { this.text = text; }
    }

    // Reads <StandIn.ResourcesRoot>/<path>.<ext>: text for TextAsset, a blank asset for art, null where no file is.
    public static class Resources
    {
        static string Hallar(string path)
        {
            var full = Path.Combine(StandIn.ResourcesRoot, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var archivos = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
            if (archivos.Length == 0) return null;
            Array.Sort(archivos, StringComparer.Ordinal);
            foreach (var a in archivos) if (a.EndsWith(".json") || a.EndsWith(".txt")) return a;
            return archivos[0];
        }

        static Object Crear(Type type, string archivo)
        {
            var nombre = Path.GetFileNameWithoutExtension(archivo);
            Object o;
            if (type == typeof(TextAsset)) o = new TextAsset(File.ReadAllText(archivo));
            else if (type == typeof(GameObject) || type == typeof(Object)) o = new GameObject(nombre, true);
            else if (typeof(Component).IsAssignableFrom(type)) { var g = new GameObject(nombre, true); o = g.AddComponent(type); }
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = nombre;
            return o;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var a = Hallar(path);
            return a == null ? null : Crear(systemTypeInstance, a);
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(StandIn.ResourcesRoot, path);
            var l = new List<T>();
            if (!Directory.Exists(dir)) return l.ToArray();
            var vistos = new HashSet<string>();
            var archivos = Directory.GetFiles(dir);
            Array.Sort(archivos, StringComparer.Ordinal);
            // Every file, whatever its kind, is turned into a T, one per base name; Unity's
            // LoadAll returns only assets that really are of type T.
            foreach (var a in archivos)
                if (!a.EndsWith(".meta") && vistos.Add(Path.GetFileNameWithoutExtension(a))) l.Add((T)Crear(typeof(T), a));
            return l.ToArray();
        }
    }

    public struct LayerMask
    {
        static readonly List<string> capas = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        // Layers of the project settings: the built-in ones, then user layers from 8 in the order first asked.
        public static int NameToLayer(string layerName)
        {
            int i = capas.IndexOf(layerName);
            if (i >= 0 && layerName != "") return i;
            // Unity gives -1 for any name not set in the project, the empty name included; here an
            // unknown name, even an empty one, takes the next index, and -1 comes only once all 32
            // are used.
            if (capas.Count >= 32) return -1;
            capas.Add(layerName);
            return capas.Count - 1;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    // The game runs as scene 1; a request for another scene is recorded for the host.
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = 1 }; }
        public static void LoadScene(int sceneBuildIndex) { StandIn.LoadedScene = sceneBuildIndex; }
    }
}
