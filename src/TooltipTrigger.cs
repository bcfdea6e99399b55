using UnityEngine;

/// <summary>
/// The tooltip of a button: the title and text shown while the pointer is over it.
/// </summary>
public class TooltipTrigger : MonoBehaviour
{
    public string header;
    public string content;
}
