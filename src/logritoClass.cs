using System.Collections.Generic;

/// <summary>
/// Level of a path: reached when every need is met.
/// </summary>
[System.Serializable]
public class logritoClass
{
    public string path;
    public int level;
    public string effect;
    public List<logroNecesita> needs = new List<logroNecesita>();
}
