using UnityEngine;

/// <summary>
/// The main menu scene's script. The game only names its PathClass.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public class PathClass
    {
    }
}
