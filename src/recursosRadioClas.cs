/// <summary>
/// Need of q of resource within radio tiles.
/// </summary>
[System.Serializable]
public class recursosRadioClas
{
    public string resource;
    public int radio;
    public float q;
    public bool biggerThan;
}
