/// <summary>
/// Global variable: the sum of local variable sum over the map, times multiplying if given.
/// </summary>
[System.Serializable]
public class globalVariablesClases
{
    public string name;
    public string codeName;
    public bool alwaysShow;
    public string icon;
    public string sum;
    public string multiplying;
}
