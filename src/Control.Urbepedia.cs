/*
 * Builds several parts of the game UI from the engine state in MotorSc. It switches the main
 * camera's culling mask between a normal view and a minimap view, scales the two canvases, and
 * shows a hover card for a building. It also fills the filterable building list and the
 * achievement path panel. The three filter setters store a filter object, then call
 * AgregaUrbepedia(false) to rebuild the list. In each filter dropdown, option 0 means "all" and
 * option k maps to element k-1 of its source collection. State shared across calls includes
 * vistaNormal, the three filtro fields, listaLogruitos and hovereandoBoton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System;
using Steamworks;
using Ookii.Dialogs;
using SpiffyBit.Localization;

public partial class Control : MonoBehaviour
{
    /// <summary>
    /// Toggles vistaNormal and replaces the whole culling mask to match it. The normal view renders
    /// every layer but miniMap, and the other view renders only miniMap and miniMap2. The layer
    /// button's sprite is swapped directly to mirror the state.
    /// </summary>
    public void CambiarCamara()
    {
        PasaTutorial("tiltL");
        vistaNormal = !vistaNormal;
        if (vistaNormal)
        {
            // The ~ turns a single-bit mask into "every layer except miniMap": if miniMap were
            // layer 8, every bit but bit 8 stays set.
            Camera.main.cullingMask = ~(1 << LayerMask.NameToLayer("miniMap"));
            botonLayers.GetComponent<Button>().image.sprite = botonLayers.GetComponent<Button>().spriteState.disabledSprite;
        }
        else
        {
            // Shift binds tighter than |, so this is the union of the two minimap layer bits and
            // nothing else.
            Camera.main.cullingMask = 1 << LayerMask.NameToLayer("miniMap") | 1 << LayerMask.NameToLayer("miniMap2");
            botonLayers.GetComponent<Button>().image.sprite = botonLayers.GetComponent<Button>().spriteState.selectedSprite;
        }
    }

    /// <summary>
    /// A size of exactly 1 restores screen-size scaling. Any other value switches both canvases to
    /// constant pixel size with that factor, so 1.25 draws the UI 25% larger in pixels. The main
    /// canvas and the tooltip canvas are always set together so they stay the same scale.
    /// </summary>
    public void CambiarFuente(float taill)
    {
        if (taill == 1f)
        {
            elCanvasTotal.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            elCanvasTultip.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        }
        else
        {
            elCanvasTotal.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
            elCanvasTotal.GetComponent<CanvasScaler>().scaleFactor = taill;
            elCanvasTultip.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
            elCanvasTultip.GetComponent<CanvasScaler>().scaleFactor = taill;
        }
    }

    /// <summary>
    /// Recomputes the culling mask with alerts shown when either MotorSc.verAlertas or the argument
    /// is true; the non-short-circuit | evaluates both. The mask is replaced outright, so whichever
    /// of this method or CambiarCamara runs last decides what is visible.
    /// </summary>
    public void VerAlertas(bool ver)
    {
        if (MotorSc.verAlertas | ver)
        {
            if (vistaNormal)
            {
                Camera.main.cullingMask = ~(1 << LayerMask.NameToLayer("miniMap"));
            }
            else
            {
                Camera.main.cullingMask = 1 << LayerMask.NameToLayer("miniMap") | 1 << LayerMask.NameToLayer("miniMap2");
            }
        }
        else
        {
            if (vistaNormal)
            {
                // In the normal view, hiding alerts removes both miniMap and alertas from the
                // mask. The minimap view uses the same mask either way.
                Camera.main.cullingMask = ~(1 << LayerMask.NameToLayer("miniMap") | 1 << LayerMask.NameToLayer("alertas"));
            }
            else
            {
                Camera.main.cullingMask = 1 << LayerMask.NameToLayer("miniMap") | 1 << LayerMask.NameToLayer("miniMap2");
            }
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine. It enables the minimap camera for 0.1 seconds, so it
    /// renders only during the frames inside that window, then turns it off again.
    /// </summary>
    public IEnumerator EcharVistazoMiniMapa()
    {
        CamaraMiniMapa.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        CamaraMiniMapa.SetActive(false);
    }

    /// <summary>
    /// Returns the cid of the buildable construction covering tile (ii, jj). If the piece there is
    /// not buildable itself, it falls back to its raiz entry resolved through cidString2Constru.
    /// Returns -1 when the tile is neither construcción nor camino, or when neither the piece nor
    /// its root is buildable.
    /// </summary>
    public int ij2construible(int ii, int jj)
    {
        if (MotorSc.mapa[ii, jj].tipoEsc == Motor.TipoEscaque.construccion || MotorSc.mapa[ii, jj].tipoEsc == Motor.TipoEscaque.camino)
        {
            if (MotorSc.mapa[ii, jj].constru.construible)
            {
                return MotorSc.mapa[ii, jj].constru.cid;
            }
            else
            {
                // raiz is checked for null before it is resolved. The lookup runs twice, once to
                // test construible and once to read the cid.
                if (MotorSc.mapa[ii, jj].constru.raiz!=null && MotorSc.cidString2Constru(MotorSc.mapa[ii, jj].constru.raiz, true).construible)
                {
                    return MotorSc.cidString2Constru(MotorSc.mapa[ii, jj].constru.raiz, true).cid;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Fills and positions the small hover card for building cid next to the UI element gRef. A
    /// shortcut number under 10 is shown as "[n]"; 10 or more leaves the label blank.
    /// </summary>
    public void MostrarPrePreConstru(int cid, GameObject gRef, int atajo)
    {
        prePreConstru.SetActive(true);
        prePreConstru.transform.GetChild(0).GetComponent<TMP_Text>().text = NombreConstru(MotorSc.ConstruccionesTodas[cid].noCod).ToUpper();
        prePreConstru.transform.GetChild(1).GetComponent<Image>().sprite = MotorSc.ConstruccionesTodas[cid].preview;
        if (atajo<10)
        {
            prePreConstru.transform.GetChild(2).GetComponent<TMP_Text>().text = "[" + atajo.ToString() + "]";
        }
        else
        {
            prePreConstru.transform.GetChild(2).GetComponent<TMP_Text>().text = "";
        }
        // The card is 215 wide for names up to 10 weighted characters and grows 8 per extra one,
        // with Japanese and Korean characters counting double. An English name of 14 letters gives
        // 215 + 8 × 4 = 247, and so does a 7-character Japanese name (14 weighted).
        int pesoCaracter = 1;
        if (Localization.Language == SystemLanguage.Japanese || Localization.Language == SystemLanguage.Korean)
        {
            pesoCaracter = 2;
        }
        if (NombreConstru(MotorSc.ConstruccionesTodas[cid].noCod).Length * pesoCaracter > 10)
        {
            prePreConstru.GetComponent<RectTransform>().sizeDelta = new Vector2(215 + 8 * (NombreConstru(MotorSc.ConstruccionesTodas[cid].noCod).Length * pesoCaracter - 10), prePreConstru.GetComponent<RectTransform>().sizeDelta.y);
        }
        else
        {
            prePreConstru.GetComponent<RectTransform>().sizeDelta = new Vector2(215, prePreConstru.GetComponent<RectTransform>().sizeDelta.y);
        }
        // The card is offset 30 right and 25 up from the hovered element's position.
        prePreConstru.transform.position = gRef.transform.position + new Vector3(30f, 25f, 0f);
        // Records when the card appeared and sets the hover flag that EsconderPrePreConstru
        // clears.
        contadorPrePreConstru = Time.time;
        hovereandoBoton = true;
        // Fills the info panel for this cid and shows its background, while keeping the nature
        // panel hidden.
        TextoInformativoYeyuna(0, 0, false, cid, false);
        fondoInfoYeyuna.SetActive(true);
        fondoInfoNatruaYeyuna.SetActive(false);
    }

    /// <summary>
    /// Undoes MostrarPrePreConstru: hides both info backgrounds and the card, and clears the hover
    /// flag.
    /// </summary>
    public void EsconderPrePreConstru()
    {
        fondoInfoYeyuna.SetActive(false);
        fondoInfoNatruaYeyuna.SetActive(false);
        prePreConstru.SetActive(false);
        hovereandoBoton = false;
    }

    /// <summary>
    /// Option 0 clears the local-variable filter, and option k selects VariablesLocalesX[k-1]. The
    /// list is rebuilt with false so the dropdown options are left as they are.
    /// </summary>
    public void AgregarFiltroVL(int cual)
    {
        if (cual == 0)
        {
            filtroVL = null;
        }
        else
        {
            filtroVL = MotorSc.VariablesLocalesX[cual - 1];
        }

        AgregaUrbepedia(false);
    }
    /// <summary>
    /// Same mapping as AgregarFiltroVL, but over RecursosAcumulablesX for the resource filter.
    /// </summary>
    public void AgregarFiltroProduccion(int cual)
    {
        if (cual == 0)
        {
            filtroRec = null;
        }
        else
        {
            filtroRec = MotorSc.RecursosAcumulablesX[cual - 1];
        }

        AgregaUrbepedia(false);
    }
    /// <summary>
    /// misVariablesGlobales is a dictionary, so option k is matched by its position in enumeration
    /// order, the same order AgregaUrbepedia uses to fill this dropdown. The loop has no break. If
    /// cual - 1 is past the end, filtroVG keeps its previous value.
    /// </summary>
    public void AgregarFiltroVG(int cual)
    {
        if (cual == 0)
        {
            filtroVG = null;
        }
        else
        {
            int indice = 0;
            foreach (KeyValuePair<Motor.VariableGlobalClass, float> elvg in MotorSc.misVariablesGlobales)
            {
                if (indice == cual - 1)
                {
                    filtroVG = elvg.Key;
                }
                indice++;
            }
        }

        AgregaUrbepedia(false);
    }

    /// <summary>
    /// Rebuilds the building list under repereUrbepedia. xup is the row's y offset, starting at -27
    /// and stepping down 35 per row. With filtros true it first refills the three dropdowns.
    /// </summary>
    public void AgregaUrbepedia(bool filtros = false)
    {
        float xup = -27f;
        bool pasaFiltroVL, pasaFiltroVG, pasaFiltroRec;

        if (filtros)
        {
            List<string> listaOpciones = new List<string>();
            listaOpciones.Add(Localization.Get("iall"));
            
            // coso counts from 1 because option 0 is "all". cual, cual2 and cual3 end at the
            // option of the current filter, or 0 when there is no filter or no name matches.
            int coso = 0;
            int cual = 0;
            int cual2 = 0;
            int cual3 = 0;
            foreach (Motor.VariablesLocalesClass elvl in MotorSc.VariablesLocalesX)
            {
                listaOpciones.Add(Localization.Get("lv_" + elvl.nombreCodificado)); coso++;
                if (filtroVL!=null && elvl.nombreCodificado == filtroVL.nombreCodificado)
                {
                    cual = coso;
                }
            }
            filtrosVL.GetComponent<TMP_Dropdown>().ClearOptions();
            filtrosVL.GetComponent<TMP_Dropdown>().AddOptions(listaOpciones);
            // The selection is restored by the matching nombreCodificado index, so the dropdown
            // keeps showing the active filter after its options are replaced.
            filtrosVL.GetComponent<TMP_Dropdown>().value = cual;

            List<string> listaOpciones2 = new List<string>(); 
            listaOpciones2.Add(Localization.Get("iall"));
            coso = 0;
            foreach (KeyValuePair<Motor.VariableGlobalClass, float> elvg in MotorSc.misVariablesGlobales)
            {
                listaOpciones2.Add(Localization.Get("gv_" + elvg.Key.nombreCodificado)); coso++;
                if (filtroVG != null && elvg.Key.nombreCodificado == filtroVG.nombreCodificado)
                {
                    cual2 = coso;
                }
            }
            filtrosVG.GetComponent<TMP_Dropdown>().ClearOptions();
            filtrosVG.GetComponent<TMP_Dropdown>().AddOptions(listaOpciones2);
            filtrosVG.GetComponent<TMP_Dropdown>().value = cual2;

            coso = 0;
            List<string> listaOpciones3 = new List<string>();
            listaOpciones3.Add(Localization.Get("iall"));
            foreach (Motor.RecursosAcumulablesClass elra in MotorSc.RecursosAcumulablesX)
            {
                listaOpciones3.Add(Localization.Get("resources_" + elra.nombreCodificado)); coso++;
                if (filtroRec != null && elra.nombreCodificado == filtroRec.nombreCodificado)
                {
                    cual3 = coso;
                }
            }
            filtrosRec.GetComponent<TMP_Dropdown>().ClearOptions();
            filtrosRec.GetComponent<TMP_Dropdown>().AddOptions(listaOpciones3);
            filtrosRec.GetComponent<TMP_Dropdown>().value = cual3;
        }

        // Removes the rows from the previous build; every row gets this tag below, so repeated
        // calls do not stack duplicates.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("unaConstruUrbekopedia"))
        {
            Destroy(go);
        }


        foreach (Motor.ConstruClass constru in MotorSc.ConstruccionesTodas)
        {
            // Lists a building if it is buildable or ComoLlegarA returns a non-empty list for its
            // cid. The estatua and micasa entries are never listed.
            if (constru.construible || ComoLlegarA(constru.cid).Count>0)
            {
                if (constru.noCod == "estatua" || constru.noCod == "micasa")
                {
                    continue;
                }

                // The local-variable filter passes when any key in the building's proVa has the
                // filter's nombreCodificado. A null filter passes everything.
                pasaFiltroVL = false;
                if (filtroVL!=null)
                {
                    foreach (KeyValuePair<Motor.VariablesLocalesClass, float> efectoVL in constru.proVa)
                    {
                        if (efectoVL.Key.nombreCodificado == filtroVL.nombreCodificado)
                        {
                            pasaFiltroVL = true;
                        }
                    }
                }
                else
                {
                    pasaFiltroVL = true;
                }

                // The global-variable filter passes when any local variable the building affects
                // feeds the chosen global, as decided by VLinfluyeEnVG.
                pasaFiltroVG = false;
                if (filtroVG != null)
                {
                    foreach (KeyValuePair<Motor.VariablesLocalesClass, float> efectoVL in constru.proVa)
                    {
                        if (VLinfluyeEnVG(efectoVL.Key, filtroVG))
                        {
                            pasaFiltroVG = true;
                        }
                    }
                }
                else
                {
                    pasaFiltroVG = true;
                }

                // The resource filter passes on a positive amount for that resource in proAc, or
                // failing that in guarda. Zero or negative amounts do not count.
                pasaFiltroRec = false;
                if (filtroRec != null)
                {
                    foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> cantidadRec in constru.proAc)
                    {
                        if (cantidadRec.Key.nombreCodificado == filtroRec.nombreCodificado && cantidadRec.Value>0)
                        {
                            pasaFiltroRec = true;
                        }
                    }

                    if (!pasaFiltroRec)
                    {
                        foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> cantidadRec in constru.guarda)
                        {
                            if (cantidadRec.Key.nombreCodificado == filtroRec.nombreCodificado && cantidadRec.Value > 0)
                            {
                                pasaFiltroRec = true;
                            }
                        }
                    }
                }
                else
                {
                    pasaFiltroRec = true;
                }

                // A row is created only when all three filters pass.
                if (pasaFiltroVL)
                {
                    if (pasaFiltroVG)
                    {
                        if (pasaFiltroRec)
                        {
                            GameObject eseLogroPol = Instantiate(logroPrefab, new Vector3(0f, xup, 0f), Quaternion.identity, repereUrbepedia.transform);
                            eseLogroPol.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, xup);
                            eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().text = NombreConstru(constru.noCod);
                            eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color(1f, 1f, 1f);
                            eseLogroPol.transform.GetChild(1).GetComponent<TMP_Text>().text = "";
                            eseLogroPol.transform.tag = "unaConstruUrbekopedia";
                            // Each created row moves the next one 35 units lower.
                            xup -= 35f;

                            EventTrigger trigger = eseLogroPol.GetComponent<EventTrigger>();
                            EventTrigger.Entry entry = new EventTrigger.Entry();
                            entry.eventID = EventTriggerType.PointerEnter;
                            // Each loop iteration gets its own constru variable, so every row's
                            // hover callback flashes its own building's cid.
                            entry.callback.AddListener((data) => { FlashConstruLogro(constru.cid, true); });
                            trigger.triggers.Add(entry);
                        }
                    }
                }
            }
        }
        // Height is the absolute final offset: three rows give -27 - 105 = -132, so 132. The width
        // is copied from reperePolitica.
        repereUrbepedia.GetComponent<RectTransform>().sizeDelta = new Vector2(reperePolitica.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(xup));
    }

    /// <summary>
    /// True when vls matches the global's varLocal1, or its varLocal2 when that is set, compared by
    /// nombreCodificado. varLocal1 is read without a null check.
    /// </summary>
    public bool VLinfluyeEnVG(Motor.VariablesLocalesClass vls, Motor.VariableGlobalClass vg)
    {
        if (vg.varLocal1.nombreCodificado == vls.nombreCodificado || (vg.varLocal2 != null && vg.varLocal2.nombreCodificado == vls.nombreCodificado))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Upper-cases only the first character, so "casa" becomes "Casa". Null or empty input gives an
    /// empty string.
    /// </summary>
    public string Mayuscula(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    /// <summary>
    /// Clears the rows tracked in listaLogruitos and sets the header. With zero stars it shows the
    /// path introduction; otherwise it shows one of two texts chosen by
    /// DatosEternos.Instance.punteada. It then starts a fresh list and lays out the next level of
    /// the current path.
    /// </summary>
    public void AgregaPaths()
    {
        foreach (GameObject logrito in listaLogruitos)
        {
            Destroy(logrito);
        }
        if (MotorSc.pathEstrellas == 0)
        {
            textoLogritos.GetComponent<TMP_Text>().text = "<b>" + Localization.Get("ichPath") + "</b><br>" + Localization.Get("ifirstPath");
        }
        else
        {
            if (DatosEternos.Instance.punteada)
            {
                textoLogritos.GetComponent<TMP_Text>().text = Localization.Get("iscored");
            }
            else
            {
                textoLogritos.GetComponent<TMP_Text>().text = Localization.Get("icomplete");
            }
        }
        listaLogruitos = new List<GameObject>();
        ChantarLogros(repereLogro.transform, MotorSc.pathTipo, MotorSc.pathEstrellas, Localization.Get("iach") + " ", false);
    }

    /// <summary>
    /// Lays out the achievement entries at level pathetoiles + 1, the next one to earn, stacking
    /// rows downward from -75. The path test uses MotorSc.pathTipo for the empty check: when that
    /// is empty every path's entry at that level is shown. Returns the final offset after resizing
    /// reperito to fit.
    /// </summary>
    public float ChantarLogros(Transform reperito, string pathtipos, int pathetoiles, string textoPor, bool post)
    {
        GameObject eseLogroPol;
        float desboy = -75f;
        foreach (logritoClass logro in InicSc.Logros)
        {
            if ((MotorSc.pathTipo == "" || logro.path == pathtipos))
            {
                if (logro.level == pathetoiles + 1) // chequeo si me toca
                {
                    eseLogroPol = Instantiate(politicaPrefab, new Vector3(0f, desboy, 0f), Quaternion.identity, reperito);
                    string yaso = "";
                    string nivor = "";
                    if (MotorSc.pathTipo != "")
                    {
                        // "(3/8)"-style progress is added only when a path has been chosen; the
                        // total is fixed at 8.
                        nivor = " (" + logro.level.ToString() + "/" + 8.ToString() + ")";
                    }
                    // The claimed mark reads a PlayerPrefs integer keyed by biome, path and level;
                    // any value above 0 counts as claimed.
                    if (PlayerPrefs.GetInt("logrito_" + DatosEternos.Instance.biomaElecto + "_" + logro.path + "_" + logro.level, 0) > 0)
                    {
                        yaso = " -- <b>" + Localization.Get("iClaimed") + "</b>";
                    }
                    eseLogroPol.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, desboy);
                    eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().text = Mayuscula(Localization.Get("path_name_" + logro.path)) + yaso + nivor;
                    eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color(1f, 1f, 1f);
                    eseLogroPol.transform.GetChild(1).gameObject.SetActive(false);
                    eseLogroPol.GetComponent<Image>().enabled = false;
                    listaLogruitos.Add(eseLogroPol);
                    desboy -= 35f;
                    // In post mode the header row is created and counted in the layout but hidden.
                    if (post)
                    {
                        eseLogroPol.SetActive(false);
                    }

                    // One row per requirement. heno is the current amount and hano the target. A
                    // requirement with none of the three flags keeps both at -10 and an empty
                    // name, and shows as met.
                    foreach (logroNecesita eln in logro.needs)
                    {
                        float heno = -10f;
                        float hano = -10f;
                        string elnom = "";

                        eseLogroPol = Instantiate(logroPrefab, new Vector3(0f, desboy, 0f), Quaternion.identity, reperito);
                        eseLogroPol.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, desboy);
                        eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color(1f, 1f, 1f);

                        if (eln.isBuilding)
                        {
                            Motor.ConstruClass constru = MotorSc.cidString2Constru(eln.what, true);
                            // An unknown building destroys its row and skips it without moving
                            // desboy, so no gap is left.
                            if (constru == null)
                            {
                                Destroy(eseLogroPol);
                                continue;
                            }
                            elnom = NombreConstru(constru.noCod);

                            // For buildings not counted per construction, a model with mixed sizes
                            // is labelled as "tiles of" the building and counted in tiles. A
                            // uniform size above 1 divides both counts by the square of that size:
                            // a 2×2 model with 12 tiles built and 8 needed shows 3 / 2.
                            int tameto = CalcularMenorTailleModelo(constru.noCod);
                            int tameto2 = CalcularMayorTailleModelo(constru.noCod);

                            if (!constru.porConstruccion && tameto != tameto2)
                            {
                                elnom = Remplazador(Localization.Get("itilesOf"), NombreConstru(constru.noCod), "", "", "", "");
                            }

                            heno = constru.nHay;
                            hano = eln.n;

                            if (!constru.porConstruccion && tameto>1 && tameto == tameto2)
                            {
                                heno = (constru.nHay / (tameto * tameto));
                                hano = (eln.n / (tameto * tameto));
                            }

                            EventTrigger trigger = eseLogroPol.GetComponent<EventTrigger>();
                            EventTrigger.Entry entry = new EventTrigger.Entry();
                            entry.eventID = EventTriggerType.PointerEnter;
                            entry.callback.AddListener((data) => { FlashConstruLogro(constru.cid, true); });
                            trigger.triggers.Add(entry);
                        }
                        else if (eln.isVg)
                        {
                            elnom = Localization.Get("gv_" + StringVg2Vg(eln.what).nombreCodificado);
                            heno = Mathf.Floor(MiVG(eln.what) * 10f) / 10f;
                            hano = eln.n;
                        }
                        else if (eln.isProduction)
                        {
                            int queRecurso = MotorSc.recursoAcumulableString2int(eln.what);
                            elnom = Mayuscula(Remplazador(Localization.Get("iprod"), Localization.Get("resources_" + MotorSc.RecursosAcumulablesX[queRecurso].nombreCodificado), "", "", "", ""));
                            if (MotorSc.misRecursosAcumulablesTasaBruta.ContainsKey(MotorSc.RecursosAcumulablesX[queRecurso]))
                            {
                                heno = Mathf.Floor(MotorSc.misRecursosAcumulablesTasaBruta[MotorSc.RecursosAcumulablesX[queRecurso]]);
                            }
                            else
                            {
                                heno = 0f;
                            }
                            hano = eln.n;
                        }
                        eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().text = elnom;

                        // Met requirements get a dark green background and unmet ones grey; equal
                        // counts as met.
                        if (heno >= hano)
                        {
                            eseLogroPol.GetComponent<Image>().color = new Color(0.1f, 0.4f, 0.1f);
                        }
                        else
                        {
                            eseLogroPol.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
                        }

                        eseLogroPol.transform.GetChild(1).GetComponent<TMP_Text>().text = heno.ToString() + " / " + hano;
                        listaLogruitos.Add(eseLogroPol);
                        desboy -= 35f;
                    }

                    // The unlock row appears only when QueDesbloqueaPorEstrellitas returns a
                    // non-empty text. In normal mode it shows that text after textoPor, or a path
                    // effect text when the achievement has an effect; in post mode it shows the
                    // post effect text.
                    string queDesbloquea = MotorSc.QueDesbloqueaPorEstrellitas(logro.path, pathetoiles + 1);
                    if (queDesbloquea.Length > 0)
                    {
                        eseLogroPol = Instantiate(logroPrefab, new Vector3(0f, desboy, 0f), Quaternion.identity, reperito);
                        eseLogroPol.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, desboy);

                        if (!post)
                        {
                            if (logro.effect == null)
                            {
                                eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().text = textoPor + queDesbloquea;
                            }
                            else
                            {
                                eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().text = Localization.Get("path_effect_" + logro.path + "_" + logro.level);
                            }
                        }
                        else
                        {
                            eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().text = Localization.Get("path_effect_post_" + logro.path + "_" + logro.level);
                        }
                        // Smaller grey text with no background, and a 45-unit step instead of 35.
                        eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().fontSize = 17;
                        eseLogroPol.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color(0.8f, 0.8f, 0.8f);
                        eseLogroPol.transform.GetChild(1).gameObject.SetActive(false);
                        eseLogroPol.GetComponent<Image>().enabled = false;
                        listaLogruitos.Add(eseLogroPol);
                        desboy -= 45f;

                        List<Sprite> cuantosDesbloquea = MotorSc.QueDesbloqueaPorEstrellitasModelo(logro.path, pathetoiles + 1);
                        int cuanto = cuantosDesbloquea.Count;
                        int cc = 0;
                        foreach (Sprite icono in cuantosDesbloquea)
                        {
                            GameObject vehi = Instantiate(vehiculoADesblo, new Vector3(0f, 0f, 0f), Quaternion.identity, eseLogroPol.transform);
                            // Icons are spaced 100 apart starting at -50 × count. Three icons sit
                            // at x = -150, -50 and 50. A null sprite is hidden but still uses its
                            // slot.
                            vehi.GetComponent<RectTransform>().anchoredPosition = new Vector3(cc * 100 - cuanto * 50, 0 - 50f, 0f);
                            vehi.GetComponent<Image>().sprite = icono;
                            if (icono == null)
                            {
                                vehi.SetActive(false);
                            }
                            else
                            {
                                vehi.SetActive(true);
                            }
                            cc++;
                        }
                        // Icons hang below the unlock row, so 50 more units are reserved only when
                        // at least one icon was placed.
                        if (cc > 0)
                        {
                            desboy -= 50f;
                        }
                    }
                }
            }
        }

        // Resizes the container so the scroll area covers every row placed, using the same width
        // rule as AgregaUrbepedia.
        reperito.GetComponent<RectTransform>().sizeDelta = new Vector2(reperePolitica.GetComponent<RectTransform>().sizeDelta.x, Mathf.Abs(desboy));

        return desboy;
    }

    /// <summary>
    /// Linear search over InicSc.Logros: true when an entry exists with exactly this path and
    /// level.
    /// </summary>
    public bool hayLogro(string path, int nivel)
    {
        foreach (logritoClass logro in InicSc.Logros)
        {
            if (logro.path == path && logro.level == nivel)
            {
                return true;
            }
        }
        return false;
    }
}
