/// <summary>
/// Unlock condition: global variable gloVar reaches q, or, without gloVar, q buildings of code
/// nBuildings exist.
/// </summary>
[System.Serializable]
public class parGlobal
{
    public string gloVar;
    public string nBuildings;
    public float q;
}
