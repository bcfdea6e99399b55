/// <summary>
/// Requirement of a tutorial step: q buildings of code type, or global variable type at q.
/// </summary>
[System.Serializable]
public class nextClase
{
    public bool buildings;
    public bool globalVariable;
    public string type;
    public float q;
    public bool withRiver;
    public bool withWater;
    public bool withSnow;
}
