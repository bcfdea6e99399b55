// Stands in for SpiffyBit.Localization: tables Resources/Localization/<language>.json (flat key -> text).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SpiffyBit.Localization
{
    public static class Localization
    {
        static SystemLanguage idioma = SystemLanguage.English;
        static Dictionary<string, string> tabla;
        static string raiz;

        public static SystemLanguage Language
        {
            get { return idioma; }
            set { idioma = value; tabla = null; }
        }

        static Dictionary<string, string> Tabla
        {
            get
            {
                if (tabla == null || raiz != StandIn.ResourcesRoot)
                {
                    raiz = StandIn.ResourcesRoot;
                    var archivo = Path.Combine(raiz, "Localization", idioma + ".json");
                    tabla = File.Exists(archivo)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(archivo))
                        : new Dictionary<string, string>();
                }
                return tabla;
            }
        }

        // The text of the key in the current language, "" for a missing key.
        public static string Get(string key)
        {
            return key != null && Tabla.TryGetValue(key, out var t) ? t : "";
        }

        public static string Get(string key, object arg0, object arg1)
        {
            return Get(key);
        }
    }
}
