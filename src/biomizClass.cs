using System.Collections.Generic;

/// <summary>
/// In the given biomes, building is replaced by toBuilding.
/// </summary>
[System.Serializable]
public class biomizClass
{
    public List<int> biomes = new List<int>();
    public string building;
    public string toBuilding;
}
