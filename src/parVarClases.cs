/// <summary>
/// Local variable code and quantity.
/// </summary>
[System.Serializable]
public class parVarClases
{
    public string locVar;
    public float q;
}
