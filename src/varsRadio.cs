/// <summary>
/// Need of q of local variable localVariable within radio tiles; tiles count from threshold on.
/// </summary>
[System.Serializable]
public class varsRadio
{
    public string localVariable;
    public int radio;
    public float q;
    public bool biggerThan;
    public bool onlyUpdate;
    public float threshold;
}
