using System.Collections.Generic;

/// <summary>
/// Natural resource of the map (trees, ground, ...); Inicializar turns it into a
/// Motor.RecursosClass.
/// </summary>
[System.Serializable]
public class recursoNaturalCla
{
    public string name;
    public string codeName;
    public string resource;
    public float q;
    public bool sparse;
    public float frequency;
    public int groups;
    public float groupSize;
    public bool indestructible;
    public bool ground;
    public bool tile;
    public bool regrow;
    public int biome;
    public string color;
    public List<string> SE_list = new List<string>();
    public float SE_probability;
    // "path,w,d"
    public List<string> models = new List<string>();
}
