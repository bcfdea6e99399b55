using UnityEngine;

/// <summary>
/// The tutorial arrow. It stands next to posInicial (the button to press) and points at it; Girar
/// turns it to point one way or the other.
/// </summary>
public class flechita : MonoBehaviour
{
    public Vector3 posInicial;

    // Gap between the arrow and the button.
    public float distancia = 40f;

    // The arrow points down at the button from above, or up at it from below when turned.
    bool haciaArriba;

    public void Girar(bool b)
    {
        haciaArriba = b;
        transform.rotation = Quaternion.Euler(0, 0, haciaArriba ? 180 : 0);
    }

    void Update()
    {
        transform.position = posInicial + Vector3.up * (haciaArriba ? -distancia : distancia);
    }
}
