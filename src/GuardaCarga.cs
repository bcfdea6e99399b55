using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the ranking of finished cities: one JSON record per line in ranking.txt under
/// Application.persistentDataPath.
/// </summary>
public static class GuardaCarga
{
    public static void SaveCiudadRanking(GameTerminado juego)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "ranking.txt"), JsonUtility.ToJson(juego) + "\n");
    }
}
