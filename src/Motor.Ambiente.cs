using System.Collections.Generic;
using UnityEngine;
using TMPro;
using SpiffyBit.Localization;

public partial class Motor : MonoBehaviour
{
    // The scene's directional light.
    public Light sol;
    // Looping ambient layers: nature, city, height (wind).
    public GameObject sonidoNaturaleza, sonidoCiudad, sonidoAltura;
    // Options menu: autosave frequency, autosave deletion, quality level.
    public TMP_Dropdown autoSaveFreqDropdown, autoSaveDelDropdown, calidadDropdown;
    // Whether an autosave deletes the previous autosave (setting configuracion_autoSaveDel).
    public bool borrarAutoSaves;

    // Years between autosaves that the options menu offers; 0 is never.
    static readonly int[] opcionesAutoSave = { 0, 1, 2, 5, 10 };

    /// <summary>
    /// Puts the sun where horaDia has it and switches the building lights on at night (after 20 or
    /// before 8, the hours that Update advances faster) and off by day. porH is the step just taken.
    /// </summary>
    public void ActualizarSol(float porH)
    {
        // 15 degrees an hour: on the horizon at 6, overhead at 12, below the ground from 18 to 6.
        sol.transform.rotation = Quaternion.Euler((horaDia - 6) * 15, 30, 0);

        bool esNoche = horaDia > 20 || horaDia < 8;
        if (esNoche == noche) return;
        // New buildings read noche when their light models are made (Construir).
        noche = esNoche;
        foreach (GameObject luces in GameObject.FindGameObjectsWithTag("luces"))
        {
            luces.GetComponent<MeshRenderer>().enabled = noche;
        }
    }

    /// <summary>
    /// The avanzaLuz key: moves the hour on by h, keeping it in 0..24.
    /// </summary>
    public void SumarHoraCicloDiaNoche(float h)
    {
        horaDia = (horaDia + h) % 24;
        ActualizarSol(h);
    }

    /// <summary>
    /// Each ambient layer plays at its share of the mix (sonidoFinal0..2) times the saved effects
    /// and master volumes (0.5 when never saved, as SliderVolumenMain reads them).
    /// </summary>
    public void FijarVolumenEfectosAmbiente()
    {
        float volumen = PlayerPrefs.GetFloat("Volumen", 0.5f) * PlayerPrefs.GetFloat("VolumenMaestro", 0.5f);
        sonidoNaturaleza.GetComponent<AudioSource>().volume = sonidoFinal0 * volumen;
        sonidoCiudad.GetComponent<AudioSource>().volume = sonidoFinal1 * volumen;
        sonidoAltura.GetComponent<AudioSource>().volume = sonidoFinal2 * volumen;
    }

    /// <summary>
    /// Picks the next one-shot sound for the listener at (i, j) from a random tile within 3 of
    /// it: water sounds on water, otherwise one of the building's or the nature's sounds, each
    /// with its own probability. Null when that tile gives none. delay is the building's SE_delay.
    /// </summary>
    public AudioClip EligeSonido(int i, int j, out float delay)
    {
        delay = 0;
        EscaqueClass escaque = mapa[Limites(i + Random.Range(-3, 4)), Limites(j + Random.Range(-3, 4))];
        List<string> sonidos = null;
        if (escaque.aguaBase)
        {
            sonidos = ConstruccionesTodas[cidString2int("agua")].SE_list;
        }
        else if (escaque.constru != null && escaque.constru.SE_list.Count > 0 && Random.value < escaque.constru.SE_probability)
        {
            sonidos = escaque.constru.SE_list;
            delay = escaque.constru.SE_delay;
        }
        else if (escaque.recurso != null && escaque.recurso.SE_list.Count > 0 && Random.value < escaque.recurso.SE_probability)
        {
            sonidos = escaque.recurso.SE_list;
        }
        if (sonidos == null || sonidos.Count == 0) return null;
        return RuidosString2Clip(InicSc.ruiditos, sonidos[Random.Range(0, sonidos.Count)]);
    }

    /// <summary>
    /// Setting configuracion_fov: the ground view sees wider, 90 degrees instead of the 60 that
    /// the jump gives it. Going up (b false) keeps the field of view doRotate gave the air camera.
    /// </summary>
    public void PonerFov(bool b)
    {
        if (b) Camera.main.fieldOfView = 90;
    }

    /// <summary>
    /// Occlusion culling is on in ground mode, where near buildings hide the rest of the city,
    /// and off in air mode, which sees everything from above.
    /// </summary>
    public void CambiarOclusion(bool on)
    {
        Camera.main.useOcclusionCulling = on;
    }

    /// <summary>
    /// Re-applies the saved autosave frequency (years; the current autoSaveCada when never saved)
    /// and refills its dropdown in the current language.
    /// </summary>
    public void PonerAutoSaveFreq()
    {
        autoSaveCada = PlayerPrefs.GetInt("configuracion_autoSave", autoSaveCada);
        List<string> opciones = new List<string>();
        foreach (int anhos in opcionesAutoSave)
        {
            if (anhos == 0) opciones.Add(Localization.Get("iautoSaveNunca"));
            else opciones.Add(Localization.Get("iautoSaveCada").Replace("X1", anhos.ToString()));
        }
        autoSaveFreqDropdown.ClearOptions();
        autoSaveFreqDropdown.AddOptions(opciones);
        autoSaveFreqDropdown.value = Mathf.Max(0, System.Array.IndexOf(opcionesAutoSave, autoSaveCada));
    }

    /// <summary>
    /// Re-applies the saved autosave deletion setting (on when never saved) and refills its
    /// dropdown in the current language.
    /// </summary>
    public void PonerAutoSaveDel()
    {
        borrarAutoSaves = PlayerPrefs.GetInt("configuracion_autoSaveDel", 1) == 1;
        autoSaveDelDropdown.ClearOptions();
        autoSaveDelDropdown.AddOptions(new List<string> { Localization.Get("iautoSaveGuarda"), Localization.Get("iautoSaveBorra") });
        autoSaveDelDropdown.value = borrarAutoSaves ? 1 : 0;
    }

    /// <summary>
    /// Fills the quality dropdown with the quality levels in the current language and re-applies
    /// the saved level (the current one when never saved).
    /// </summary>
    public void CargoNivelesCalidad()
    {
        List<string> opciones = new List<string>();
        foreach (string nivel in QualitySettings.names)
        {
            opciones.Add(Localization.Get("iquality_" + nivel));
        }
        int guardado = PlayerPrefs.GetInt("configuracion_calidad", QualitySettings.GetQualityLevel());
        QualitySettings.SetQualityLevel(guardado);
        calidadDropdown.ClearOptions();
        calidadDropdown.AddOptions(opciones);
        calidadDropdown.value = guardado;
    }
}
