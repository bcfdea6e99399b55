using System.Collections.Generic;

/// <summary>
/// Policy (edict) of the policies menu.
/// </summary>
[System.Serializable]
public class politicaClase
{
    public string name;
    public string codeName;
    public string description;
    public string effectsText;
    public int level;
    public bool activate;
    public List<string> incompatible = new List<string>();
    public List<string> needPolicy = new List<string>();
    // Rate change per month of a resource while enacted
    public List<parClases> rates = new List<parClases>();
    // "fromBuilding,toBuilding": buildings the policy turns into another
    public List<string> buildings = new List<string>();
}
