using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The settings that the main menu leaves for the game. One instance lives across scenes; the
/// game reads it as DatosEternos.Instance.
/// </summary>
public class DatosEternos : MonoBehaviour
{
    public static DatosEternos Instance;

    // Per-game choices of the main menu
    public int biomaElecto;
    public int LReal;
    public int rioElecto;
    public int marElecto;
    public float recIniciales;
    public float ruinasSize;
    public bool sinNieve, sinDesierto, sinLimo;
    public bool prologue;
    public bool mostrar;
    public bool punteada;
    public string nombreCiudad;
    public string colorAgua;

    // Player settings, kept from one game to the next
    public SystemLanguage idioma = SystemLanguage.English;
    public string version = "1.0";
    public List<string> modsActivados = new List<string>();
    public int avanzaLuzSolito = 1;
    public bool mueveAlreves;
    public bool mueveBordes;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        ReiniciarRecursos();
    }

    /// <summary>
    /// Called when the player quits to the main menu: the next game starts from a new game's
    /// choices. Language, version, mods and the camera options stay.
    /// </summary>
    public void ReiniciarRecursos()
    {
        // Map 0 at the 50-tile size, with one river and a coast, so the tutorial's river and
        // water buildings can all be built.
        biomaElecto = 0;
        LReal = 50;
        rioElecto = 1;
        marElecto = 1;
        recIniciales = 1;
        ruinasSize = 1;
        sinNieve = false;
        sinDesierto = false;
        sinLimo = false;
        prologue = false;
        mostrar = false;
        punteada = false;
        nombreCiudad = "New City";
        colorAgua = "619BBA";
    }
}
