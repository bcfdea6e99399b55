using UnityEngine;

/// <summary>
/// On the mask over the info panel: the mask is as tall as the panel it shows, but never taller
/// than maxH, so a long panel is cut at maxH.
/// </summary>
public class ajustaMask : MonoBehaviour
{
    public float maxH;
    // The panel under the mask.
    public RectTransform contenido;

    void LateUpdate()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, Mathf.Min(contenido.sizeDelta.y, maxH));
    }
}
