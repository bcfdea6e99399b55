/// <summary>
/// Resource code and quantity.
/// </summary>
[System.Serializable]
public class parClases
{
    public string rec;
    public float q;
}
