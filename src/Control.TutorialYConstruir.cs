/*
 * Runs the in-game tutorial panel, checks whether a building can go on a tile, and drives several
 * HUD helpers. actualizaTutorial walks InicSc.tutorial and marks the first open step done once its
 * building counts or global variables reach their thresholds. It then shows the step at
 * tutorialViendo, formatting its text with PonerColor and aiming the arrow with
 * ActualizaPosicionFlechaTutorial. PuedeConstruir tests a placement against stock, space, biome,
 * unlocks and bridge layout, adding each failure reason to the shared ayuya text.
 * MarcaDondePuedoConstruir and DibujaAreasEdificiosIguales swap tile materials and record those
 * tiles in escaquesLuminosos so that SacarTorre can restore them.
 */
using static Motor;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Ookii.Dialogs;
using System;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using SpiffyBit.Localization;
#pragma warning disable 618


public partial class Control : MonoBehaviour
{
    /// <summary>
    /// avanza moves tutorialViendo on by one step, and adelanta completes the open step without
    /// checking its requirements. The first loop settles whether the first undone step is complete,
    /// and the second shows the step at index tutorialViendo. When no index matches, the whole
    /// panel is hidden.
    /// </summary>
    public void actualizaTutorial(bool avanza = false, bool adelanta = false)
    {
        List<tutorialClase> eltuto = InicSc.tutorial;
        // callatus means the step counts as complete; it starts true and is cleared by any unmet
        // requirement.
        bool callatus = true;
        // antes keeps the index from before the advance, so the first loop can tell which steps
        // lie beyond the one the player was viewing.
        int antes = tutorialViendo;
        if (avanza) tutorialViendo++;
        int quien = 0;
        foreach (tutorialClase cachito in eltuto)
        {
            if (!cachito.done)
            {
                // Example: the player views step 2 and presses next with both flags set; an undone
                // step 3 has quien 3 > antes 2, so the loop stops before it.
                if (quien > antes && adelanta && avanza) break; // Esto es para que no se mueva solo el tutorial si no pasa nada en los "next"
                // A click-only step with no aKey is marked done as soon as it is reached, and the
                // loop stops; the next call moves on from the following step.
                if (cachito.clic && cachito.aKey == null)
                {
                    cachito.done = true;
                    break;
                }
                // Every path below ends in a break, so only one undone step is judged per call,
                // and callatus never carries over from one step to the next. A step with aKey is
                // never completed by its requirements here unless adelanta forces it.
                if (cachito.aKey != null) callatus = false;
                if (adelanta)
                    callatus = true;
                else
                    // Veo si se cumplen los requisitos
                    foreach (nextClase est in cachito.next)
                    {
                        // A building requirement needs at least est.q of est.type built.
                        // Requirements on rivers, water or snow are skipped when the map has none,
                        // so those steps can finish without them.
                        if (est.buildings)
                        {
                            // A river requirement is ignored when rioElecto is sinRio or puente.
                            if ((DatosEternos.Instance.rioElecto == Motor.misRios.sinRio || DatosEternos.Instance.rioElecto == Motor.misRios.puente) && est.withRiver) continue;
                            if (DatosEternos.Instance.rioElecto == Motor.misRios.sinRio && DatosEternos.Instance.marElecto == Motor.misMares.sinMar && est.withWater) continue; // si no hi ha mar ni riu que no vegi construccions que depenen d'ells
                            if (DatosEternos.Instance.sinNieve && est.withSnow) continue;
                            if (MotorSc.cidString2int(est.type) < 0)
                            {
                                print("ERROR: " + est.type + " no existe como construcción");
                            }
                            // Example: est.q 3 with nHechas 2 clears callatus, and the break ends
                            // the scan because one unmet requirement keeps the step open.
                            if (MotorSc.ConstruccionesTodas[MotorSc.cidString2int(est.type)].nHechas < est.q)
                            {
                                callatus = false;
                                break;
                            }
                        }
                        if (est.globalVariable)
                        {
                            // Every global whose nombreCodificado equals est.type must reach
                            // est.q. This break only leaves the inner loop, so the outer scan goes
                            // on, but callatus stays false.
                            foreach (var ele in MotorSc.misVariablesGlobales)
                            {
                                if (ele.Key.nombreCodificado == est.type && ele.Value < est.q)
                                {
                                    callatus = false;
                                    break;
                                }
                            }

                        }
                    }
                // A step with clic set is never completed here; such a step is only reached when
                // it also has an aKey.
                if (callatus && !cachito.clic)
                {
                    var yaEstabaHecho = cachito.done;
                    cachito.done = true; // pa que no me pite dos veces

                    // If the panel is visible, audio clip 9 plays, the panel flickers, and the
                    // view jumps past the finished step (step 4 done gives tutorialViendo 5). If
                    // the panel is hidden, the step is only marked done and tutorialViendo stays
                    // put.
                    if (fondoTutorial.activeSelf)
                    {
                        if (!yaEstabaHecho)
                        {
                            Sonar(9);
                            BrillarTutorial();
                        }
                        tutorialViendo = quien + 1;
                        break;
                    }
                    else
                        break; // Al acabar se queda paradito

                }
                else
                    break;
            }
            // quien counts every list position, done steps included, so it lines up with the
            // indexes held in tutorialViendo.
            quien++;
        }
        // Second pass: show the step whose index equals tutorialViendo.
        quien = 0;
        foreach (tutorialClase cachito in eltuto)
        {
            if (tutorialViendo == quien)
            {
                // tutorialAca is turned off once the player is past step 0.
                if (quien > 0)
                {
                    tutorialAca.SetActive(false);
                }

                // kisi adds a localized green marker after the text of steps already done.
                var kisi = "";
                if (cachito.done)
                    kisi = "<b><color=#44FF44>-- " + Localization.Get("ilisto") + "</color>";
                // Text containing "tutorial_" is treated as a localization key, and any other text
                // is shown as written. Both pass through PonerColor for bracket keys and <c> tags.
                if (cachito.text.Contains("tutorial_"))
                    textoTutorial.text = PonerColor(Localization.Get(cachito.text)) + kisi;
                else
                    textoTutorial.text = PonerColor(cachito.text) + kisi;

                if (quien > 0)
                {
                    // On steps after the first, the previous link carries id -1 and the next link
                    // carries id 1.
                    prevTutorial.text = "<LINK = -1>     " + Localization.Get("iprev") + " </LINK>";
                    prevTutorialFlecha.color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    // On step 0 the previous label is kept for layout but drawn fully transparent,
                    // with no link and a hidden arrow.
                    prevTutorial.text = "<color=#FFFFFF00>     " + Localization.Get("iprev") + "</color>";
                    prevTutorialFlecha.color = new Color(1f, 1f, 1f, 0f);
                }

                // Next is always shown; the transparent trailing characters widen its link area.
                nextTutorial.text = "<LINK=1>" + Localization.Get("inext") + "<color=#00000000>aaa</color></LINK>";
                nextTutorialFlecha.color = new Color(1f, 1f, 1f, 1f);
                ActualizaPosicionFlechaTutorial(cachito);
                return;
            }
            quien++;
        }
        // Reached only when tutorialViendo matches no index, for example after advancing past the
        // last step.
        fondoTutorial.SetActive(false); // el tutorial entero se acabo
    }

    /// <summary>
    /// When the step has no point, the arrow is hidden. Otherwise the arrow aims at the building's
    /// own button (key "b_"+noCod) if its type is the one selected, or else at its type's group
    /// button ("bg_"+nombreCodificado) if that key is registered. If neither applies, the arrow
    /// keeps its old posInicial. The print calls only write diagnostics.
    /// </summary>
    public void ActualizaPosicionFlechaTutorial(tutorialClase tuto)
    {
        print(tuto.text);
        if (tuto.point == null)
        {
            flechaTutorial.SetActive(false);
            return;
        }
        int cidApuntado = MotorSc.cidString2int(tuto.point);
        print(cidApuntado);
        // With a negative id the arrow is left exactly as it was.
        if (cidApuntado >= 0)
        {
            flechaTutorial.SetActive(true);
                print(cidApuntado);
                if (tipoSeleccionado != null)
                    print(tipoSeleccionado.nombreCodificado);
                print(MotorSc.ConstruccionesTodas[cidApuntado].tipo == null);
                print(MotorSc.ConstruccionesTodas[cidApuntado].tipo.nombreCodificado);
                if (tipoSeleccionado != null && tipoSeleccionado.nombreCodificado == MotorSc.ConstruccionesTodas[cidApuntado].tipo.nombreCodificado)
                {
                    print("A");
                    // This branch expects a "b_" entry for the building; the Dictionary indexer
                    // throws if the key is absent, while the group branch below checks first.
                    flechaTutorial.GetComponent<flechita>().posInicial = botonPosicion["b_" + MotorSc.ConstruccionesTodas[cidApuntado].noCod];
                }
                else
                {
                    print("B");

                    if (botonPosicion.ContainsKey("bg_" + MotorSc.ConstruccionesTodas[cidApuntado].tipo.nombreCodificado))
                    {
                        print("AC");
                        flechaTutorial.GetComponent<flechita>().posInicial =
                            botonPosicion["bg_" + MotorSc.ConstruccionesTodas[cidApuntado].tipo.nombreCodificado];
                    }
                    else
                        print("BC");
                }
            
        }
}
    /// <summary>
    /// Each call starts another fade, so calls close together run overlapping coroutines that write
    /// the same color.
    /// </summary>
    public void BrillarTutorial()
    {
        StartCoroutine(FlickerAnimation());
    }

    /// <summary>
    /// Fades the panel's first child image in over one second with alpha = sin(π/2·t); t 0.5 gives
    /// about 0.707. The loop exits on the first frame where t passes 1.
    /// </summary>
    private IEnumerator FlickerAnimation()
    {
        float startTime = Time.time;
        float percentComplete = 0f;
        while (percentComplete <= 1f)
        {
            percentComplete = (Time.time - startTime) / 1f;
            fondoTutorial.transform.GetChild(0).GetComponent<Image>().color = new Color(1f, 1f, 1f, Mathf.Sin(Mathf.PI * percentComplete / 2f));
            yield return null;
        }
    }

    /// <summary>
    /// Text inside [ ] is collected as a key and replaced by its localized value in bold when the
    /// lookup is longer than one character; otherwise the bracketed text is put back as it was.
    /// Example: "Build [x] now", with Get("x") giving "Farm", becomes "Build
    /// &lt;b&gt;Farm&lt;/b&gt; now". &lt;c&gt;…&lt;/c&gt; then becomes bold colored text.
    /// </summary>
    public string PonerColor(string texo)
    {
        string unRatón = "";
        bool tintón = false;
        string mapa = "";
        foreach (char caca in texo)
        {
            // ']' is handled before the plain-character and '[' checks. unRatón is not cleared
            // here, so a second ']' re-emits the previous key. Text after an unclosed '[' is
            // collected and never output.
            if (caca.ToString() == "]")
            {
                tintón = false;
                if (Localization.Get(unRatón).Length > 1)
                    mapa += "<b>" + Localization.Get(unRatón) + "</b>";
                else
                    mapa += "[" + unRatón + "]";
            }

            if (caca.ToString() != "]" && caca.ToString() != "[")
            {
                if (tintón)
                    unRatón = unRatón + caca.ToString();
                else
                    mapa = mapa + caca.ToString();

            }

            if (caca.ToString() == "[")
            {
                tintón = true;
                // A new '[' drops any partial key, so for "[a[b]" only b is looked up.
                unRatón = "";
            }
        }
        return mapa.Replace("<c>", "<b><color=#FFB103>").Replace("</c>", "</color></b>");
    }
    /// <summary>
    /// Switches between perspective and orthographic while keeping the zoom: fov 60 becomes
    /// orthographicSize 30 and back. The pitch switches between inclinacionIso and inclinacionPer,
    /// and yaw and roll are kept.
    /// </summary>
    public void cambiarPerspectiva()
    {
        if (!Camera.main.orthographic)
        {
            Camera.main.orthographic = true;
            Camera.main.orthographicSize = Camera.main.fieldOfView / 2f;
            transform.rotation = Quaternion.Euler(inclinacionIso, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
            textoCamara.text = "per";
            eraIsometrico = true;
            // The size is set before this shift, and the reverse shift below runs before the size
            // changes, so both use the same size and cancel each other.
            AvanzaVerticalmente(-600f / Camera.main.orthographicSize);
        }
        else
        {
            AvanzaVerticalmente(600f / Camera.main.orthographicSize);
            Camera.main.orthographic = false;
            Camera.main.fieldOfView = Camera.main.orthographicSize * 2f;
            transform.rotation = Quaternion.Euler(inclinacionPer, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
            // textoCamara shows the mode a second press would switch to.
            textoCamara.text = "iso";
            eraIsometrico = false;
        }
    }

    /// <summary>
    /// vers 0 pauses the game and leaves antiguaVitesse alone, so the last nonzero speed is
    /// remembered. All five buttons are first reset to their disabled sprite, and then only the
    /// chosen one gets its selected sprite.
    /// </summary>
    public void cambiarVitesse(int vers)
    {

        if (vers != 0)
        {
            antiguaVitesse = vers;
        }
        botonVitesse0.GetComponent<Button>().image.sprite = botonVitesse0.GetComponent<Button>().spriteState.disabledSprite;
        botonVitesse1.GetComponent<Button>().image.sprite = botonVitesse1.GetComponent<Button>().spriteState.disabledSprite;
        botonVitesse2.GetComponent<Button>().image.sprite = botonVitesse2.GetComponent<Button>().spriteState.disabledSprite;
        botonVitesse22.GetComponent<Button>().image.sprite = botonVitesse22.GetComponent<Button>().spriteState.disabledSprite;
        botonVitesse3.GetComponent<Button>().image.sprite = botonVitesse3.GetComponent<Button>().spriteState.disabledSprite;

        if (vers == 0)
        {
            MotorSc.step = 0f; MotorSc.escaquesPorTurno = 0f;
            botonVitesse0.GetComponent<Button>().image.sprite = botonVitesse0.GetComponent<Button>().spriteState.selectedSprite;
        }
        else if (vers == 1)
        { MotorSc.step = MotorSc.stepInicial; MotorSc.escaquesPorTurno = MotorSc.escaquesPorTurnoInicial;
            botonVitesse1.GetComponent<Button>().image.sprite = botonVitesse1.GetComponent<Button>().spriteState.selectedSprite;
        }
        else if (vers == 2)
        { MotorSc.step = MotorSc.stepInicial / 2f; MotorSc.escaquesPorTurno = MotorSc.escaquesPorTurnoInicial * 2f;
            botonVitesse22.GetComponent<Button>().image.sprite = botonVitesse22.GetComponent<Button>().spriteState.selectedSprite;
        }
        else if (vers == -1)
        { MotorSc.step = MotorSc.stepInicial / 0.25f; MotorSc.escaquesPorTurno = MotorSc.escaquesPorTurnoInicial * 0.25f;
            botonVitesse2.GetComponent<Button>().image.sprite = botonVitesse2.GetComponent<Button>().spriteState.selectedSprite;
        }
        else
        { MotorSc.step = MotorSc.stepInicial / 4f; MotorSc.escaquesPorTurno = MotorSc.escaquesPorTurnoInicial * 4f;
            botonVitesse3.GetComponent<Button>().image.sprite = botonVitesse3.GetComponent<Button>().spriteState.selectedSprite; }
        Sonar(1);
    }

    /// <summary>
    /// Counts any raycast hit from the current EventSystem at the mouse position, so the scene
    /// needs an EventSystem.
    /// </summary>
    private bool IsPointerOverUIObject() //Me dice si el raton esta sobre un boton
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

    /// <summary>
    /// tipo indexes audioClipArray directly; PlayOneShot lets clips overlap instead of cutting off
    /// the one already playing.
    /// </summary>
    public void Sonar(int tipo)
    {
        audioClicSource.clip = audioClipArray[tipo];
        audioClicSource.PlayOneShot(audioClicSource.clip);
    }

    /// <summary>
    /// While fondoTutorial is hidden, actualizaTutorial still marks steps done but does not move
    /// tutorialViendo; the minimap is repositioned after each switch.
    /// </summary>
    public void CerrarTutorial()
    {
        fondoTutorial.SetActive(false);
        vuelveTutorial.SetActive(true);
        actualizaPosicionMiniMapa();
    }
    public void VolverTutorial()
    {
        fondoTutorial.SetActive(true);
        vuelveTutorial.SetActive(false);
        actualizaPosicionMiniMapa();
    }



    /// <summary>
    /// pinta true tints the button amarillito, and false resets it to white.
    /// </summary>
    public void PonercolorSeleccionado(Button elboc, bool pinta)
    {
        if (!pinta)
        {
            elboc.GetComponent<Image>().color = new Color(1f, 1f, 1f);
        }
        else
        {
            elboc.GetComponent<Image>().color = amarillito;
        }
    }
    /// <summary>
    /// Resets every object tagged botonConstru to plain white.
    /// </summary>
    public void PintaTodosLosBotones(int cualConColor)
    {
        GameObject[] losBotes;
        losBotes = GameObject.FindGameObjectsWithTag("botonConstru");
        foreach (GameObject aca in losBotes)
        {
            aca.GetComponent<Image>().color = new Color(1f, 1f, 1f);
        }
    }
    /// <summary>
    /// Spawns one range cube for each positive range, centred on the footprint. Example with escala
    /// 1, footprint 2×3 and range 4 at (10,20): centre (10.5, -0.01, 21) and scale (10, y, 11).
    /// fijo tags the cube "cuboAlcance"; when both ranges are drawn, dondeAlcance keeps only the
    /// second.
    /// </summary>
    public void PonerAlcance(int oui, int ouj, int wAlcance, int wAlcance2, int cualConstru, bool fijo = false)
    {
        int i = xtoi(oui), j = xtoi(ouj);
        int[] tailleModelo;
        // While no rotation is pending (rotalo < 0) on a built tile, the footprint comes from the
        // placed emplazamiento; otherwise it is computed from the model.
        if (rotalo < 0 && MotorSc.mapa[i, j].tipoEsc == TipoEscaque.construccion)
        {
            tailleModelo = new int[2] { MotorSc.mapa[i, j].emplazamiento.patioX, MotorSc.mapa[i, j].emplazamiento.patioZ };
        }
        else
        {
            tailleModelo = CalcularTailleModelo(MotorSc.ConstruccionesTodas[cualConstru].noCod);
        }

        if (wAlcance > 0f)
        {
            dondeAlcance = Instantiate(elCuboAlcance, new Vector3(oui + MotorSc.escala * (-1f + tailleModelo[0]) / 2f, -0.01f, ouj + MotorSc.escala * (-1f + tailleModelo[1]) / 2f), Quaternion.identity);
            dondeAlcance.transform.localScale = new Vector3(MotorSc.escala * (2f * wAlcance + tailleModelo[0]), dondeAlcance.transform.localScale.y, MotorSc.escala * (2f * wAlcance + tailleModelo[1]));
            if (fijo)
            {
                dondeAlcance.transform.tag = "cuboAlcance";
            }
        }

        if (wAlcance2 > 0f)
        {
            dondeAlcance = Instantiate(elCuboAlcance2, new Vector3(oui + MotorSc.escala * (-1f + tailleModelo[0]) / 2f, -0.01f, ouj + MotorSc.escala * (-1f + tailleModelo[1]) / 2f), Quaternion.identity);
            dondeAlcance.transform.localScale = new Vector3(MotorSc.escala * (2f * wAlcance2 + tailleModelo[0]), dondeAlcance.transform.localScale.y, MotorSc.escala * (2f * wAlcance2 + tailleModelo[1]));
            if (fijo)
            {
                dondeAlcance.transform.tag = "cuboAlcance";
            }
        }
    }

    /// <summary>
    /// Returns true only when every check passes. The first failing check in the else-if chain adds
    /// its reason to ayuya, and satisfaceTodo skips all checks. For roads, or while the
    /// sobreconstru key is held, a destructible natural tile sets dest in soloSapeo mode, which
    /// skips the space check.
    /// </summary>
    public bool PuedeConstruir(int cidInt, EmplazamientoClass emplazamiento, int i, int j, bool zonaConstruir,
        bool soloSapeo = false, int cuantas = 1)
    {
        if (MotorSc.satisfaceTodo) return true;
        RecursosClass recu = MotorSc.RecursoAExplotar(i, j, MotorSc.ConstruccionesTodas[cidInt]);
        bool dest = false;
        if (MotorSc.ConstruccionesTodas[cidInt].esCamino ||
                     Input.GetKey(GameManager.GM.sobreconstru))
        {
            if (MotorSc.mapa[i, j].tipoEsc == Motor.TipoEscaque.naturaleza &&
                !MotorSc.RecursosTodos[MotorSc.recursoString2int(MotorSc.mapa[i, j].recurso.nombreCodigo)].indestructible)
            {
                if (!soloSapeo)
                    foreach (int[] consegui in MotorSc.EscaquesAfectadosSinLimites(i, j, emplazamiento)) { }
                else
                    dest = true;
            }
        }
        if (!MotorSc.TieneRecursosAcumulables(cidInt, cuantas, true))
        {
            // The missing-stock message is put before any text already in ayuya, while every other
            // reason is added after it.
            ayuya = "\n" + Localization.Get("300") + " " + NombreConstru(MotorSc.ConstruccionesTodas[cidInt].noCod) + ayuya;
        }
        else if (!dest && !MotorSc.TieneEspacio(cidInt, i, j, emplazamiento))
        {
            // Coastal buildings list the water kinds they accept, joined with the localized "or"
            // via Lista2And.
            if (MotorSc.ConstruccionesTodas[cidInt].costero)
            {
                string este = "";
                List<string> hoho = new List<string>();
                if (MotorSc.ConstruccionesTodas[cidInt].canWaterSea) hoho.Add(Localization.Get("isea").ToLower());
                if (MotorSc.ConstruccionesTodas[cidInt].canWaterRiver) hoho.Add(Localization.Get("iriver").ToLower());
                if (MotorSc.ConstruccionesTodas[cidInt].canWaterArtificial) hoho.Add(Localization.Get("ipond").ToLower());
                este += NombreConstru(MotorSc.ConstruccionesTodas[cidInt].noCod) + " " + Localization.Get("ibyThe") + " " + Lista2And(hoho, Localization.Get("ior"));
                ayuya += "\n" + este;
            }
            else if (!zonaConstruir)
                ayuya += "\n" + Localization.Get("inoPlace") + " " + NombreConstru(MotorSc.ConstruccionesTodas[cidInt].noCod);
        }
        else if (!MotorSc.BiomaPermite(cidInt, i, j))
        {
            ayuya += "\n" +
                Remplazador(Localization.Get("icantBuildIn"),
                    NombreConstru(MotorSc.ConstruccionesTodas[cidInt].noCod), Localization.Get("t_" + MotorSc.mapa[i, j].bioma.ToString()));

        }
        else if (MotorSc.Bloqueado(MotorSc.ConstruccionesTodas[cidInt].desbloquea, cidInt, false))
        {
            ayuya += "\n" + Remplazador(Localization.Get("inotUnl"), NombreConstru(MotorSc.ConstruccionesTodas[cidInt].noCod));

        }
        else if (MotorSc.SatisfaceRestricciones(cidInt, i, j, emplazamiento))
        {
            if (MotorSc.ConstruccionesTodas[cidInt].esPuente && MotorSc.mapa[i, j].tipoEsc != TipoEscaque.agua)
            {
                ayuya += "\n" + Localization.Get("ibridges");

            }
            else if (MotorSc.ConstruccionesTodas[cidInt].esPuente && MotorSc.mapa[i, j].tipoEsc == TipoEscaque.agua &&
                     PuenteFallado(i, j))
            {
                ayuya += "\n" + Localization.Get("ibridgesLine");
            }
            else if (!MotorSc.TieneRecursosAcumulablesTasa(cidInt) && !MotorSc.turk)
            {
                if (!soloSapeo && !yaLaCago && EstaCagado())
                {
                    Dictionary<RecursosAcumulablesClass, float> dTasa = new Dictionary<RecursosAcumulablesClass, float>();
                    dTasa[MotorSc.RecursosAcumulablesX[MotorSc.recursoAcumulableString2int("madera")]] = 100f;
                    MotorSc.SumarRecursosX(dTasa, MotorSc.misRecursosAcumulablesX, true, true);
                    AvisarArriba(Localization.Get("iweon") + ".", 30f);

                    yaLaCago = true;
                }
          } else if (MotorSc.ConstruccionesTodas[cidInt].extrae != null && recu == null)
            {
                ayuya += "\n" +
                Remplazador(Localization.Get("iclose"),
                    NombreConstru(MotorSc.ConstruccionesTodas[cidInt].noCod), MotorSc.ConstruccionesTodas[cidInt].extrae.nombre);
            }
            else if (emplazamiento == null || MotorSc.sinModelos.Contains(emplazamiento.figura))
            {

                ayuya += "\n" + Localization.Get("inoModels");
            }
            else
                return true;

        }
        return false;
    }

    /// <summary>
    /// Counts bridge tiles among the eight neighbours, skipping off-map cells. More than two fails,
    /// and zero or one passes. Exactly two passes only when both lie on one axis: bridges at
    /// (i-1,j) and (i+1,j) give ve 2 and pass, while (i-1,j) and (i,j+1) fail, as does any diagonal
    /// pair.
    /// </summary>
    public bool PuenteFallado(int i, int j)
    {
        int ahora = 0, ve = 0, ho = 0;
        if (!MotorSc.Fuera(i - 1, j) && MotorSc.mapa[i - 1, j].tipoEsc == TipoEscaque.puente) { ahora += 1; ve += 1; }
        if (!MotorSc.Fuera(i + 1, j) && MotorSc.mapa[i + 1, j].tipoEsc == TipoEscaque.puente) { ahora += 1; ve += 1; }
        if (!MotorSc.Fuera(i, j - 1) && MotorSc.mapa[i, j - 1].tipoEsc == TipoEscaque.puente) { ahora += 1; ho += 1; }
        if (!MotorSc.Fuera(i, j + 1) && MotorSc.mapa[i, j + 1].tipoEsc == TipoEscaque.puente) { ahora += 1; ho += 1; }

        if (!MotorSc.Fuera(i - 1, j - 1) && MotorSc.mapa[i - 1, j - 1].tipoEsc == TipoEscaque.puente) { ahora += 1; }
        if (!MotorSc.Fuera(i + 1, j + 1) && MotorSc.mapa[i + 1, j + 1].tipoEsc == TipoEscaque.puente) { ahora += 1; }
        if (!MotorSc.Fuera(i + 1, j - 1) && MotorSc.mapa[i + 1, j - 1].tipoEsc == TipoEscaque.puente) { ahora += 1; }
        if (!MotorSc.Fuera(i - 1, j + 1) && MotorSc.mapa[i - 1, j + 1].tipoEsc == TipoEscaque.puente) { ahora += 1; }

        if (ahora > 2) return true;
        if (ahora <= 1) return false;
        if (ho == 2 || ve == 2) return false;
        else return true;
    }


    /// <summary>
    /// Screens taller than 1000 px get 13 (chico) or 16; smaller ones get 12 either way.
    /// </summary>
    public float TailleTexto(bool chico)
    {
        if (Screen.height > 1000)
        {
            if (chico) return 13f;
            else
                return 16f;

        }

        return 12f;

    }

    /// <summary>
    /// A lighter check used to highlight tiles: the tile must be empty or natural, accepted water
    /// must be adjacent, the biome must allow it, a model must exist and any extraction resource
    /// must be in reach. The footprint is taken from whichBuilding, via CualCamino for roads and
    /// bridges.
    /// </summary>
    public bool PuedoConstruirMuestrame(int cid, int ii, int jj)
    {
        if (MotorSc.mapa[ii, jj].tipoEsc != Motor.TipoEscaque.vacio &&
            MotorSc.mapa[ii, jj].tipoEsc != Motor.TipoEscaque.naturaleza) return false;
        // Fails when the building needs some kind of water and none of its accepted kinds is next
        // to the tile; a river-only building with no river neighbour returns false.
        if ((!MotorSc.ConstruccionesTodas[cid].canWaterArtificial || !MotorSc.VecinoAguaArtificial(ii, jj)) &&
            (!MotorSc.ConstruccionesTodas[cid].canWaterRiver || !MotorSc.VecinoAguaRio(ii, jj)) &&
            (!MotorSc.ConstruccionesTodas[cid].canWaterSea || !MotorSc.VecinoAguaMar(ii, jj)) &&
            (MotorSc.ConstruccionesTodas[cid].canWaterSea || MotorSc.ConstruccionesTodas[cid].canWaterRiver ||
             MotorSc.ConstruccionesTodas[cid].canWaterArtificial)) return false;

        EmplazamientoClass elEmplazo;
        if (MotorSc.ConstruccionesTodas[whichBuilding].esCamino || MotorSc.ConstruccionesTodas[whichBuilding].esPuente)
        {
            int[] cualSe = MotorSc.CualCamino(ii, jj, MotorSc.ConstruccionesTodas[MotorSc.biomizarConstrus(MotorSc.ConstruccionesTodas[whichBuilding].noCod, ii, jj)].noCod,
                false);
            elEmplazo = new EmplazamientoClass(cualSe[0], cualSe[1]);
        }
        else
        {
            elEmplazo = MotorSc.cid2figuraX(MotorSc.ConstruccionesTodas[whichBuilding].noCod, ii, jj);
        }
        if (MotorSc.BiomaPermite(cid, ii, jj) && elEmplazo != null &&
            !MotorSc.sinModelos.Contains(elEmplazo.figura))
        {
            RecursosClass recu = MotorSc.RecursoAExplotar(ii, jj, MotorSc.ConstruccionesTodas[cid]);
            if (MotorSc.ConstruccionesTodas[cid].extrae != null && recu == null) return false;
        }
        else
            return false;
        return true;
    }

    /// <summary>
    /// Clears old range cubes, then scans the whole L×L map. Every building with this cid gets a
    /// fixed range, except raiz "protoCabanha", and is highlighted when PongoTorre allows it.
    /// </summary>
    public void DibujaAreasEdificiosIguales(int cid)
    {
        MataCubosAlcance();
        // Dibuja areas de los edificios iguales
        for (int ij = 0; ij < MotorSc.L; ij++)
        {
            for (int jj = 0; jj < MotorSc.L; jj++)
            {
                if (MotorSc.mapa[ij, jj].constru != null && MotorSc.mapa[ij, jj].constru.cid == cid)
                {
                    if (MotorSc.mapa[ij, jj].constru.alcance > 0 && MotorSc.mapa[ij, jj].constru.raiz != "protoCabanha")
                        PonerAlcance(MotorSc.itox(ij), MotorSc.itox(jj), MotorSc.mapa[ij, jj].constru.alcance,
                            MotorSc.mapa[ij, jj].constru.alcance2, cid, true);
                    if (PongoTorre(cid, ij, jj))
                    {
                        PonerTorre(ij, jj, cid);
                        escaquesLuminosos.Add(new int[2] { ij, jj });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Highlighted tiles go into escaquesLuminosos so SacarTorre can restore their materials later.
    /// </summary>
    public void MarcaDondePuedoConstruir(int cid)
    {
        // Ilumina sobre el mapa las casillas donde se podria construir
        for (int ii = 0; ii < MotorSc.L; ii++)
            {
            for (int jj = 0; jj < MotorSc.L; jj++)
            {
                if (PuedoConstruirMuestrame(cid, ii, jj))
                {
                    if (PongoTorre(cid, ii, jj))
                    {
                        PonerTorre(ii, jj, cid);
                        escaquesLuminosos.Add(new int[2] { ii, jj });
                    }
                }
            }
        
       }
    }

    /// <summary>
    /// A tile needs an emplazamiento whose model has a material; plain road tiles (raiz "camino")
    /// are excluded.
    /// </summary>
    public bool PongoTorre(int cid, int ii, int jj)
    {
        if (MotorSc.mapa[ii, jj].emplazamiento == null ||
            MotorSc.ModelosTodos[MotorSc.mapa[ii, jj].emplazamiento.figura].material == null)
        {
            if (MotorSc.mapa[ii, jj].emplazamiento == null)
            {
                print("o emplaza");
            }

            return false;
        }

        if (MotorSc.mapa[ii, jj].tipoEsc == Motor.TipoEscaque.camino &&
            MotorSc.mapa[ii, jj].constru.raiz == "camino") return false;
        return true;

    }

    /// <summary>
    /// Reading materials gives an array that must be assigned back for the swap to take effect;
    /// only slot 0 is replaced.
    /// </summary>
    public void PonerTorre(int oui, int ouj, int cualConstru)
    {
        if (MotorSc.mapa[oui, ouj].Objeto != null)
        {
            var camada = MotorSc.mapa[oui, ouj].Objeto;
            Material[] caca = camada.GetComponent<MeshRenderer>().materials;
            caca[0] = texturaTransparenteBrillante;
            camada.GetComponent<MeshRenderer>().materials = caca;
        }

    }
    /// <summary>
    /// Each listed tile gets a new Material copied from its model's material in slot 0. The list is
    /// then emptied, so tiles highlighted without being listed stay highlighted.
    /// </summary>
    public void SacarTorre()
    {
        foreach (int[] aca in escaquesLuminosos)
        {
            if (MotorSc.mapa[aca[0], aca[1]].Objeto != null)
            {
                var camada = MotorSc.mapa[aca[0], aca[1]].Objeto;
                Material[] caca = camada.GetComponent<MeshRenderer>().materials;
                caca[0] = new Material(MotorSc.ModelosTodos[MotorSc.mapa[aca[0], aca[1]].emplazamiento.figura].material);
                camada.GetComponent<MeshRenderer>().materials = caca;
            }
        }
        escaquesLuminosos = new List<int[]>();

    }

    /// <summary>
    /// Inclusive rectangle between the corners in any order: i0 5 and i1 2 accept i from 2 to 5.
    /// </summary>
    public bool DentroDelArea(int i, int j)
    {
        if (i >= Mathf.Min(i0, i1) && i <= Mathf.Max(i0, i1) &&
            j >= Mathf.Min(j0, j1) && j <= Mathf.Max(j0, j1)
            ) return true;
        return false;
    }

    /// <summary>
    /// True when "madera" has no rate entry, its stock is at most 10, and a "poblacion" global is
    /// below 20.
    /// </summary>
    public bool EstaCagado()
    {
        if (!MotorSc.misRecursosAcumulablesTasaX.ContainsKey(MotorSc.RecursosAcumulablesX[MotorSc.recursoAcumulableString2int("madera")])
            && MotorSc.misRecursosAcumulablesX[MotorSc.RecursosAcumulablesX[MotorSc.recursoAcumulableString2int("madera")]] <= 10)
        {
            foreach (var elel in MotorSc.misVariablesGlobales)
            {
                if (elel.Key.nombreCodificado == "poblacion" && elel.Value < 20)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Floors the value first. Above 10,000,000 it shows millions with "M", and above 10,000
    /// thousands with "K": 25,300 gives "25K", while exactly 10000 stays "10000". Negatives never
    /// shorten, since the comparisons use the signed value, and signo adds "+ " only above zero.
    /// </summary>
    public string Float2KM(float valo, bool signo = false)
    {
        valo = Mathf.Floor(valo);
        string neo;
        if (valo > 10000000)
            neo = Mathf.Floor(valo / 1000000f).ToString() + "M";
        else if (valo > 10000)
            neo = Mathf.Floor(valo / 1000f).ToString() + "K";
        else
            neo = valo.ToString();
        if (signo && valo>0)
            neo =  "+ "+neo;
        return neo;
    }
    /// <summary>
    /// Thresholds use the absolute value and are inclusive. Below 10,000 one decimal is floored:
    /// 12.37 gives 12.3 and -12.37 gives -12.4. tabular pads the output to four characters, plus
    /// one for a minus sign, with transparent zeros, so "7" gets "000" in front and "12.3" gets
    /// nothing.
    /// </summary>
    public string Float2KMComas(float valo, bool tabular=false, bool redondear = false) {
        if (redondear) valo = Mathf.Round(valo);
        string neo;
        string tabulado="";

        float valoAbs = Mathf.Abs(valo);
        int restaCaspa = 0;
            if (valo < 0)
                restaCaspa = 1;
        if (valoAbs >= 10000000)
            neo = Mathf.Floor(valo / 1000000f).ToString() + "M";
        else if (valoAbs >= 10000)
            neo = Mathf.Floor(valo / 1000f).ToString() + "K";
        else
            neo = (Mathf.Floor(valo * 10f) / 10f).ToString();
        string tabuladote = "";
        if (tabular)
        {
            if (neo.Length==4+restaCaspa)
                tabuladote = "<color=#00000000>" + tabulado + "</color>";
            else if (neo.Length == 3 + restaCaspa)
                tabuladote = "<color=#00000000>0" + tabulado + "</color>";
            else if (neo.Length == 2 + restaCaspa)
                tabuladote = "<color=#00000000>00" + tabulado + "</color>";
            else if (neo.Length == 1 + restaCaspa)
                tabuladote = "<color=#00000000>000" + tabulado + "</color>";
        }

        return tabuladote + neo ;
    }
}
