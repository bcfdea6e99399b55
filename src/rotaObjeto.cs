using UnityEngine;

/// <summary>
/// Turns the moving part of a building model every frame: a wind turbine's blades, a water mill's
/// wheel, an oil pump's beam (back and forth, parcial) or a metro train (forward and back from
/// posInicial, avanzar).
/// </summary>
public class rotaObjeto : MonoBehaviour
{
    public GameObject loRoto;
    public bool aleatorio;
    public bool parcial;
    public bool avanzar;
    public Vector3 posInicial;

    // Degrees per second, the swing of a partial turn and the run of a moving part.
    public float velocidad = 90f;
    public float anguloParcial = 30f;
    public float recorrido = 2f;

    float fase;
    bool empezado;

    void Update()
    {
        if (!empezado)
        {
            // Turbines start at a random angle so neighbours do not turn in step.
            if (aleatorio)
            {
                loRoto.transform.Rotate(0, 0, Random.Range(0f, 360f));
            }
            empezado = true;
        }
        if (avanzar)
        {
            // Goes forward along the part's own axis and comes back, around posInicial.
            fase += Time.deltaTime * velocidad / 90f;
            loRoto.transform.position = posInicial + loRoto.transform.forward * recorrido * Mathf.Sin(fase);
        }
        else if (parcial)
        {
            // Swings between -anguloParcial and anguloParcial.
            float antes = anguloParcial * Mathf.Sin(fase);
            fase += Time.deltaTime * velocidad / 90f;
            loRoto.transform.Rotate(0, 0, anguloParcial * Mathf.Sin(fase) - antes);
        }
        else
        {
            loRoto.transform.Rotate(0, 0, velocidad * Time.deltaTime);
        }
    }
}
