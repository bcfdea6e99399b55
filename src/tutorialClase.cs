/*
 * Serializable step record; next is created empty, so a step with no following entries still has a
 * list.
 */
using System.Collections.Generic;

/// <summary>
/// Tutorial step.
/// </summary>
[System.Serializable]
public class tutorialClase
{
    public string text;
    public string aKey;
    public bool clic;
    public bool done;
    public string point;
    public List<nextClase> next = new List<nextClase>();
}
