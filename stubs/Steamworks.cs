// Stands in for Steamworks.NET: SteamUserStats keeps achievements in a file, and its SteamManager sample script.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static List<string> logros;
        static string Archivo { get { return Path.Combine(Application.persistentDataPath, "steam_achievements.txt"); } }
        // The achievements of earlier games, read from the file on first use.
        static List<string> Logros
        {
            get { return logros ?? (logros = File.Exists(Archivo) ? new List<string>(File.ReadAllLines(Archivo)) : new List<string>()); }
        }

        public static bool SetAchievement(string pchName)
        {
            if (!Logros.Contains(pchName)) Logros.Add(pchName);
            return true;
        }

        // Writes the kept achievements to <persistentDataPath>/steam_achievements.txt.
        public static bool StoreStats()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(Archivo, Logros);
            Debug.Log("Steam achievements: " + string.Join(", ", Logros));
            return true;
        }

        internal static void Reset() { logros = null; }
    }
}

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return true; } }
}
