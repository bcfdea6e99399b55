/// <summary>
/// Natural resource a building extracts: resource code, amount per tick, reach in tiles.
/// </summary>
[System.Serializable]
public class resourceExtractionClass
{
    public string resource;
    public int distance;
    public float q;
}
