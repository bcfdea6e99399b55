/*
 * Holds one building type as plain public fields and lists, with no methods, so all of its
 * behaviour comes from the code that reads it. The class is marked serializable, and every list
 * and the resourceExtraction object are created up front.
 */
using System.Collections.Generic;

/// <summary>
/// One building of the rules; Inicializar turns it into a Motor.ConstruClass.
/// </summary>
[System.Serializable]
public class construsClases
{
    public string name;
    public string codeName;
    public string category;
    /// <summary>
    /// Because each list is created here, a new instance never starts with a null list and can be
    /// looped over without a check; the same holds for every list below.
    /// </summary>
    public List<parClases> cost = new List<parClases>();
    public List<parClases> produces = new List<parClases>();
    public List<parClases> storage = new List<parClases>();
    public List<parVarClases> localVariables = new List<parVarClases>();
    public List<construRadioClas> buildingsNeeded = new List<construRadioClas>();
    public List<varsRadio> localVariablesNeeded = new List<varsRadio>();
    public List<recursosRadioClas> resourcesNeeded = new List<recursosRadioClas>();
    public List<parGlobal> preunblock = new List<parGlobal>();
    public List<parGlobal> unblock = new List<parGlobal>();
    public List<string> updates = new List<string>();
    public List<string> visualUpdates = new List<string>();
    // Mods only: "target,before|after[,pivot]"
    public List<string> updatesFrom = new List<string>();
    /// <summary>
    /// Also created up front, so code reading its fields never meets null on a fresh instance.
    /// </summary>
    public resourceExtractionClass resourceExtraction = new resourceExtractionClass();
    // "path[:light[:redLight]],w,d[,flag[,pathCode:level]]"
    public List<string> models = new List<string>();
    public List<string> waterModels = new List<string>();
    // One entry per road shape: "variantA,variantB,..."
    public List<string> roadModels = new List<string>();
    public List<int> biomeAble = new List<int>();
    public List<int> biomeUnable = new List<int>();
    public List<int> mapAble = new List<int>();
    public List<int> mapUnable = new List<int>();
    /// <summary>
    /// The flags and numbers from here on have no initializer, so on a fresh instance they are
    /// false or 0, and the strings, such as root, replaces or color, are null.
    /// </summary>
    public bool buildable;
    public bool zone;
    public bool line;
    public string root;
    public int distanceToRoad;
    public bool isRoad;
    public bool isBridge;
    public bool byBuilding;
    public bool avoid1x1;
    public bool coastal;
    public int coastalDepth;
    public string showBuildable;
    public bool facade;
    public string text;
    public int drawRange;
    public int drawRange2;
    public bool canWaterRiver;
    public bool canWaterSea;
    public bool canWaterArtificial;
    public string replaces;
    public bool fastAbandon;
    public bool notAvailable;
    public bool mergesRoads;
    public int connexionRange;
    public int maritime;
    public bool riverside;
    /// <summary>
    /// SE_delay and SE_probability sit next to SE_list, but nothing in this class links them or
    /// bounds their values.
    /// </summary>
    public List<string> SE_list = new List<string>();
    public float SE_delay;
    public float SE_probability;
    // Minimap colour, hex without '#'
    public string color;
    public int policyLevel;
    public int nGoal;
    public string abandonedModel;
    public bool countsItself;
    public bool facesSun;
    public bool noCars;
    public List<string> connectWith = new List<string>();
    // Code of the policy the building enacts
    public string policyEffect;
    // Mod folder; set while loading, not read from the file
    public string cualMod;
}
