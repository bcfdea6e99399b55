using System.Collections.Generic;

/// <summary>
/// Root of a rules file (Reglas/reglasBioma_N) and of a mod's newBuildings*.txt.
/// </summary>
[System.Serializable]
public class construsClasesTodas
{
    // Hex colour of the water plane, without '#'; absent means the default
    public string waterColor;
    // "code,name,icon,field3"
    public List<string> resources = new List<string>();
    public List<parClases> initialStorage = new List<parClases>();
    public List<parClases> initialResources = new List<parClases>();
    // "code,name"
    public List<string> localVariables = new List<string>();
    public List<string> biomeNames = new List<string>();
    // "code,name,color"
    public List<string> pathInfo = new List<string>();
    // "code,name,icon[,shortcut]"
    public List<string> buildingCategories = new List<string>();
    public List<globalVariablesClases> globalVariables = new List<globalVariablesClases>();
    public List<biomizClass> biomeChange = new List<biomizClass>();
    public List<recursoNaturalCla> naturalResources = new List<recursoNaturalCla>();
    public List<tutorialClase> tutorial = new List<tutorialClase>();
    public List<politicaClase> policies = new List<politicaClase>();
    public List<logritoClass> paths = new List<logritoClass>();
    public List<construsClases> construs = new List<construsClases>();
}
