// Stands in for Steamworks.NET: SteamUserStats keeps achievements in a file, and its SteamManager sample script.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly List<string> logros = new List<string>();

        public static bool SetAchievement(string pchName)
        {
            if (!logros.Contains(pchName)) logros.Add(pchName);
            return true;
        }

        // Writes the kept achievements to <persistentDataPath>/steam_achievements.txt.
        public static bool StoreStats()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, "steam_achievements.txt"), logros);
            Debug.Log("Steam achievements: " + string.Join(", ", logros));
            return true;
        }

        internal static void Reset() { logros.Clear(); }
    }
}

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return true; } }
}
