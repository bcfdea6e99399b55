using UnityEngine;

/// <summary>
/// The player's key bindings, read as GameManager.GM. Escape, X, Return, F, M, A and the digits
/// are read directly by the scripts, so no binding uses them.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager GM;

    // Camera
    public KeyCode forward = KeyCode.UpArrow;
    public KeyCode backward = KeyCode.DownArrow;
    public KeyCode left = KeyCode.LeftArrow;
    public KeyCode right = KeyCode.RightArrow;
    public KeyCode zoomIn = KeyCode.KeypadPlus;
    public KeyCode zoomOut = KeyCode.KeypadMinus;
    public KeyCode rotaLeft = KeyCode.Q;
    public KeyCode rotaRight = KeyCode.E;
    public KeyCode tiltA = KeyCode.PageUp;
    public KeyCode tiltB = KeyCode.PageDown;
    public KeyCode isometricar = KeyCode.C;
    public KeyCode vistaInicial = KeyCode.Home;
    public KeyCode jump = KeyCode.LeftControl;

    // Building categories and tools
    public KeyCode house = KeyCode.H;
    public KeyCode farm = KeyCode.J;
    public KeyCode industria = KeyCode.I;
    public KeyCode road = KeyCode.R;
    public KeyCode park = KeyCode.P;
    public KeyCode buldozer = KeyCode.B;
    public KeyCode copy = KeyCode.O;
    public KeyCode torre = KeyCode.G;
    public KeyCode rotamela = KeyCode.Z;
    public KeyCode sobreconstru = KeyCode.LeftShift;

    // Time
    public KeyCode pausarKey = KeyCode.Space;
    public KeyCode masRapido = KeyCode.Equals;
    public KeyCode masLento = KeyCode.Minus;
    public KeyCode avanzaLuz = KeyCode.T;

    // Views and menus
    public KeyCode layers = KeyCode.L;
    public KeyCode minimap = KeyCode.N;
    public KeyCode mostrarUI = KeyCode.U;
    public KeyCode politicasKey = KeyCode.K;
    public KeyCode logrosKey = KeyCode.V;
    public KeyCode urbekopedia = KeyCode.Y;

    void Awake()
    {
        if (GM != null && GM != this)
        {
            Destroy(gameObject);
            return;
        }
        GM = this;
        DontDestroyOnLoad(gameObject);
    }
}
