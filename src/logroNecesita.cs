/// <summary>
/// Need of a path level: n buildings, global variable or production of what.
/// </summary>
[System.Serializable]
public class logroNecesita
{
    public bool isBuilding;
    public bool isVg;
    public bool isProduction;
    public string what;
    public float n;
}
