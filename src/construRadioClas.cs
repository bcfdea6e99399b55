/// <summary>
/// Need of q buildings of code building within radio tiles.
/// </summary>
[System.Serializable]
public class construRadioClas
{
    public string building;
    public int radio;
    public float q;
    public bool biggerThan;
    public bool onlyUpdate;
}
