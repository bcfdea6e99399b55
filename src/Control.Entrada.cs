/*
 * Turns each frame's keyboard and mouse input into camera moves, panel toggles, simulation-speed
 * changes and map edits on the Motor instance MotorSc. Hotkeys and the queue of top notices run
 * first, even while the game is paused. After the pause check, the cursor is raycast onto the grid
 * to draw preview cubes and a ghost of the selected building. Mouse press and release then mark a
 * rectangle of cells that is built on, demolished, inspected or updated, depending on
 * whichBuilding. Fields such as inici0/inicj0, ouiAvant/oujAvant, hagoAreas, buildingButtonPressed
 * and queEraAntes carry drag and selection state from one frame to the next.
 */
using System; 
using System.Collections.Generic;

using UnityEngine;

using TMPro;
using UnityEngine.UI;

using IngameDebugConsole;

using Steamworks;
  

using UnityEngine.Rendering.PostProcessing; // DOF
using System.Linq;
using SpiffyBit.Localization;



public partial class Control : MonoBehaviour
{

    /// <summary>
    /// Runs once per frame. The order of the blocks matters: flags set by the hotkeys
    /// (buildingButtonPressed) are read by the hover preview further down and are cleared only at
    /// the very end.
    /// </summary>
    private void Update() //Input
    {  
        // These two arrow calls run before any pause or text-focus check, so they fire on every
        // press of the layers or copy key, even when the same press is ignored further down.
        if(Input.GetKeyDown(GameManager.GM.layers))
        {
            flechaTutorial.GetComponent<flechita>().Girar(true);
        }

        if(Input.GetKeyDown(GameManager.GM.copy))
        {
            flechaTutorial.GetComponent<flechita>().Girar(false);
        }


        // The flag is cleared right after posting, so the old-version notice is queued once rather
        // than on every frame.
        if (MotorSc.versionAntigua)
        {
            AvisarArriba("You are loading an old version of the game, there may be some problems. From now on, all versions will be compatible.", 10, null, true);
            MotorSc.versionAntigua = false;
        }

        // The cached y value means actualizaPosicionMiniMapa runs only on frames where the
        // tutorial background has actually moved.
        if (fondoChicoTutorial.transform.position.y != posicionTutorialY)
        {
            actualizaPosicionMiniMapa();
            posicionTutorialY = fondoChicoTutorial.transform.position.y;
        }

        // GetKey fires on every frame the key is held, so the clock advances 0.1 per frame and the
        // real rate depends on frame rate. The date label is rebuilt after each step.
        if (Input.GetKey(GameManager.GM.avanzaLuz) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
        {
            MotorSc.SumarHoraCicloDiaNoche(0.1f);
            contamigos.text = MotorSc.Contador2Fecha(contador);
        }
        // Besides switching the camera, this press walks every building definition and prints each
        // upgrade or visual-upgrade name that cidString2int cannot resolve (it returns -1).
        if(Input.GetKeyDown(GameManager.GM.layers) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
        {
            CambiarCamara();

            foreach (Motor.ConstruClass construX in MotorSc.ConstruccionesTodas)
            {
                foreach (string que in construX.evoluciona)
                {
                    if (MotorSc.cidString2int(que) == -1) { print(construX.noCod + " has a inexistent building as upgrade " + que); }
                }
                foreach (string que in construX.evolucionaVisual)
                {
                    if (MotorSc.cidString2int(que) == -1) { print(construX.noCod + " has a inexistent building as visual upgrade " + que); }
                }
            }
        }

        if (Input.GetKeyDown(GameManager.GM.minimap) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
        {
            VerEsconderMiniMapa();
        }

        if (Input.GetKeyDown(GameManager.GM.politicasKey) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
        {
            VerEsconderPoliticas();
        }

        if (Input.GetKeyDown(GameManager.GM.logrosKey) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
        {
            VerEsconderLogros(false);
        }

        if (Input.GetKeyDown(GameManager.GM.urbekopedia) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
        {
            VerEsconderAyudaConstrus();
        }

        // cidInformada is set only by an info click. It holds the index of a constructible
        // building, or -1 after clicking empty ground, so the copy key does nothing until a
        // building has been inspected.
        if (Input.GetKeyDown(GameManager.GM.copy) && !MotorSc.estaPausado && cidInformada >= 0)
        {
            PasaTutorial("o");
            ApretarBoton(cidInformada, false, null);
        }

        if (Input.GetKeyDown(GameManager.GM.torre) && !MotorSc.estaPausado && !cambiandoNombre.isFocused && cidObservo >= 0)
        {
            PasaTutorial("g");
            DibujaAreasEdificiosIguales(cidObservo);
        }
        // The release is checked without the cidObservo test, so the tower and range cubes are
        // removed even if the press did not draw them.
        if (Input.GetKeyUp(GameManager.GM.torre) && !MotorSc.estaPausado)
        {
            SacarTorre();
            MataCubosAlcance();
        }

        if (Input.GetKeyDown(KeyCode.Return) && weaPaCambiar.activeSelf) { CambiarNombre(); }

        // Resets the aerial camera to its stored starting pose. The rotation set from
        // rotCamaraAereaInicial is then replaced by a 30 degree pitch that keeps its yaw and roll,
        // and both stored tilt values are reset as well.
        if (Input.GetKeyDown(GameManager.GM.vistaInicial) && !MotorSc.estaPausado && !cambiandoNombre.isFocused && airMode)
        {
            // cambiarPerspectiva runs first only when the camera is not already isometric, so the
            // text label and orthographic settings below stay consistent with it.
            if (!eraIsometrico) { cambiarPerspectiva(); }
            textoCamara.text = "per";


            Camera.main.orthographic = true;
            Camera.main.orthographicSize = sizCamaraAereaInicial;
            // The field of view is set to twice the orthographic size, e.g. a size of 20 gives a
            // field of view of 40.
            Camera.main.fieldOfView = sizCamaraAereaInicial * 2;
            transform.rotation = rotCamaraAereaInicial;
            transform.position = posCamaraAereaInicial;
            transform.rotation = Quaternion.Euler(30, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
            inclinacionIso = 30;
            inclinacionPer = 50;
        }

        // The hotkeys below apply only in the aerial view.
        if (airMode)
        {
            if (Input.GetKeyDown(GameManager.GM.mostrarUI) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
            {
                MostrarEsconderUI(false);
            }

            if (Input.GetKeyDown(GameManager.GM.buldozer) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
            {
                // -1 is the same value that whichBuilding uses for demolition in the click
                // handling below.
                ApretarBotonExterno(-1);
            }

            // Category shortcuts consider only types that are currently allowed (tiposPosibles)
            // and that have a non-empty atajo letter. Setting buildingButtonPressed forces the
            // hover preview to redraw this frame even if the cursor has not changed cell.
            foreach (Motor.TiposConstrusClass tipoX in MotorSc.TiposConstrusX)
            {
                if (MotorSc.tiposPosibles.Contains(tipoX) && tipoX.atajo.Length > 0)
                {
                    if(tipoX.atajo == "H" && Input.GetKeyDown(GameManager.GM.house) && !cambiandoNombre.isFocused)
                    {
                        ApretarBotonCategoria(tipoX);
                        buildingButtonPressed = true;
                    }
                    if(tipoX.atajo == "F" && Input.GetKeyDown(GameManager.GM.farm) && !cambiandoNombre.isFocused)
                    {
                        ApretarBotonCategoria(tipoX);
                        buildingButtonPressed = true;
                    }
                    if (tipoX.atajo == "I" && Input.GetKeyDown(GameManager.GM.industria) && !cambiandoNombre.isFocused)
                    {
                        ApretarBotonCategoria(tipoX);
                        buildingButtonPressed = true;
                    }
                    if (tipoX.atajo == "R" && Input.GetKeyDown(GameManager.GM.road) && !cambiandoNombre.isFocused)
                    {
                        ApretarBotonCategoria(tipoX);
                        buildingButtonPressed = true;
                    }
                    if (tipoX.atajo == "P" && Input.GetKeyDown(GameManager.GM.park) && !cambiandoNombre.isFocused)
                    {
                        ApretarBotonCategoria(tipoX);
                        buildingButtonPressed = true;
                    }
                }
            }

            // The speed level is read back as the ratio stepInicial / step. For example, a step of
            // half the initial value gives 2. A step of 0 is treated as ratio 0, which is the
            // stopped state.
            float vitEscala;
            if (Input.GetKeyDown(GameManager.GM.masRapido) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
            {
                if (MotorSc.step > 0)
                {
                    vitEscala = MotorSc.stepInicial / MotorSc.step;
                }
                else
                {
                    vitEscala = 0;
                }

                // Exact float comparisons: only ratios of exactly 0, 0.25, 1 or 2 step faster. At
                // ratio 4 no branch matches, so the key does nothing.
                if (vitEscala == 0f)
                {
                    cambiarVitesse(-1);
                }
                else if (vitEscala == 0.25f)
                {
                    cambiarVitesse(1);
                }
                else if (vitEscala == 1f)
                {
                    cambiarVitesse(2);
                }
                else if (vitEscala == 2f)
                {
                    cambiarVitesse(3);
                }
            }
            else if (Input.GetKeyDown(GameManager.GM.masLento) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
            {
                if (MotorSc.step > 0)
                {
                    vitEscala = MotorSc.stepInicial / MotorSc.step;
                }
                else
                {
                    vitEscala = 0;
                }

                // Slower mirrors the faster table: 4 goes to 2, 2 to 1, 1 to -1 and 0.25 to 0. At
                // ratio 0 nothing matches, so slowing down from a stop does nothing.
                if (vitEscala == 0.25f)
                {
                    cambiarVitesse(0);
                }
                else if (vitEscala == 1f)
                {
                    cambiarVitesse(-1);
                }
                else if (vitEscala == 2f)
                {
                    cambiarVitesse(1);
                }
                else if (vitEscala == 4f)
                {
                    cambiarVitesse(2);
                }
            }


            // Number keys 1 to 9 pick the n-th visible building of the selected type. Only
            // buildings of that type advance numeroBoton, and listaTodosBotonesCuadrados is
            // indexed by the same counter, so it must hold at least as many buttons as there are
            // reachable positions.
            int numeroBoton = 0;
            foreach(Motor.ConstruClass construX in MotorSc.construsVisibles)
            {
                if(tipoSeleccionado != null && construX.tipo == tipoSeleccionado)
                {
                    if(numeroBoton + 1 <= 9)
                    {
                        // The string overload of GetKeyDown takes key names, so "1" to "9" are the
                        // top-row digit keys.
                        if (Input.GetKeyDown((numeroBoton + 1).ToString()))
                        {
                            if (numeroBoton + 1 == 2)
                            {
                                PasaTutorial("f2");
                            }
                            ApretarBoton(construX.cid, false, listaTodosBotonesCuadrados[numeroBoton]);
                            buildingButtonPressed = true;
                        }
                    }    
                    
                    numeroBoton += 1;
                }
                
            }
        }

        // ayuya is cleared every frame and again before each cell in the fill loop, so only
        // messages produced by this frame's build attempts reach ayuyaTotal.
        ayuya = "";
        // Both notice timers hold an absolute Time.time deadline and expire as soon as the current
        // time passes it.
        if (Time.time - timerAviso > 0)    {   fondoAviso.SetActive(false);  }
        if (Time.time - timerArribaAviso > 0)
        {
            // Queued top notices are shown one at a time for 5 seconds each. The first entry is
            // shown and removed, and the panel is hidden only once the queue is empty.
            if(listaAvisosArriba.Count > 0)
            {
                AvisarArriba(listaAvisosArriba[0], 5);
                listaAvisosArriba.Remove(listaAvisosArriba[0]);
            }
            else
            {
                fondoArribaAviso.SetActive(false);
            }

            // segundaVez counts expired top-notice periods and stops at 10.
            if (segundaVez < 10)
            {
                segundaVez++;
            }
        }

        // Everything below, including map clicks, the switch between aerial and ground view,
        // panning, pause and rotation, is skipped while MotorSc reports the game as paused.
        if (MotorSc.estaPausado) { return; }

        
        //parte no pausado
        bool nadaMalo = true;
        // apretoXY marks an action committed on mouse release over the dragged rectangle, as
        // opposed to a single cell taken on press. sonidoConstruido keeps the action's sound from
        // playing once per cell.
        bool apretoXY = false;
        bool sonidoConstruido = false;
        bool punteroFueraDeUI = false;
        // punteroFueraDeUI is true only when the pointer is not over any UI element, so clicks on the
        // UI never reach the map.
        if (!IsPointerOverUIObject())
        {
            punteroFueraDeUI = true;
        }

        // In info mode (-2) the info panels hide themselves once tiempoMuestraInfo passes. An info
        // click sets that time 9 seconds ahead, or 30 seconds when it finds a building.
        if (whichBuilding == -2 && Time.time > tiempoMuestraInfo)
        {
            fondoInfo.SetActive(false);
            fondoInfoYeyuna.SetActive(false);
            fondoInfoNatruaYeyuna.SetActive(false);
        }
        



        
        // Hover preview for every mode from -3 upward in the aerial view. oui/ouj are the world
        // coordinates of the grid cell under the cursor, snapped through xtoi and then itox.
        if(whichBuilding >= -3 && airMode)
        {

            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000) && !IsPointerOverUIObject())
            {
                oui = MotorSc.itox(xtoi(hit.point.x));
                ouj = MotorSc.itox(xtoi(hit.point.z));


                // Cubes are rebuilt only when the hovered cell changes or a hotkey selected a
                // building this frame. MataDondeEstoy clears the previous cubes first, so they do
                // not pile up.
                if (oui != ouiAvant || ouj != oujAvant || buildingButtonPressed)
                {
                    MataDondeEstoy();
                    int iCursor = xtoi(hit.point.x);
                    int jCursor = xtoi(hit.point.z);

                    absii = iCursor;
                    absjj = jCursor;

                    if (whichBuilding >= 0) { MuestraCuadroPreConstruir(whichBuilding, iCursor, jCursor); 
                        // Buildings that are neither line nor zone turn hagoAreas off, so a
                        // left-button drag never draws a rectangle preview for them.
                        if(!MotorSc.ConstruccionesTodas[whichBuilding].linea && !MotorSc.ConstruccionesTodas[whichBuilding].zona) { hagoAreas = false; } }

                    if (hagoAreas)
                    {
                        // Line buildings keep only the larger axis of the drag. With the drag
                        // starting at (0,0) and the cursor at (6,2), 6 > 2, so ouj snaps to 0 and
                        // the preview is a straight row along i. On a tie the i coordinate is
                        // fixed instead.
                        if(whichBuilding >= 0 && MotorSc.ConstruccionesTodas[whichBuilding].linea)
                        {
                            
                            if (Mathf.Abs(oui - inici0) > Mathf.Abs(ouj - inicj0))
                            {
                                ouj = inicj0;
                            }
                            else
                            {
                                oui = inici0;
                            }
                        }
                        

                        // Number of cells in the dragged rectangle. With escala 2, a start of
                        // (0,0) and a cursor at (4,6), this is (4/2+1)*(6/2+1) = 3*4 = 12. That
                        // count is checked against resources so the cubes turn red when the whole
                        // area cannot be paid for.
                        int desdeGrilla = (int)(
              (Mathf.Abs(oui - inici0) / MotorSc.escala + 1) * (Mathf.Abs(ouj-inicj0)/MotorSc.escala + 1));

                        if (whichBuilding >= 0) {
                            if (MotorSc.TieneRecursosAcumulables(whichBuilding, desdeGrilla, true))
                            { tienePlataParaTodas = true; }
                            else
                            { tienePlataParaTodas = false; }
                        }
                        
                        int ii = 1;
                        int jj;
                        string ayuyiTodo = "";
                        // The loops walk world coordinates in steps of escala. ii and jj are
                        // 1-based counters of the column and row within the rectangle, and they
                        // feed the size labels.
                        for (int i = Mathf.Min(oui, inici0); i <= Mathf.Max(oui, inici0); i += (int)MotorSc.escala)
                        {
                            jj = 1;
                            for (int j = Mathf.Min(ouj, inicj0); j <= Mathf.Max(ouj, inicj0); j += (int)MotorSc.escala)
                            {
                                if(whichBuilding > -1)
                                {
                                    if (tienePlataParaTodas)
                                    {
                                        dondeConstruyo = Instantiate(elCubo, new Vector3(i, 0, j), Quaternion.identity);
                                    }
                                    else
                                    {
                                        dondeConstruyo = Instantiate(elCuboRojoBajo, new Vector3(i, 0, j), Quaternion.identity);
                                    }
                                }
                                else if (whichBuilding == -1)
                                {
                                    dondeConstruyo = Instantiate(elCuboRojo, new Vector3(i, 0, j), Quaternion.identity);
                                }
                                else if (whichBuilding == -2)
                                {
                                    dondeConstruyo = Instantiate(elCuboAzul, new Vector3(i, 0, j), Quaternion.identity);
                                }


                                // Labels: along a single row or column, each cube shows its
                                // position counted from the drag start. In a two-dimensional
                                // rectangle only the cube under the cursor shows "width x height".
                                if(whichBuilding >= -2)
                                {
                                    if(oui == inici0 && ouj == inicj0)
                                    {
                                        ayuyiTodo = "";
                                    }
                                    else if(oui == inici0)
                                    {
                                        if(ouj > inicj0)
                                        {
                                            ayuyiTodo = jj.ToString();
                                        }
                                        else
                                        {
                                            // Counting from the far end when the cursor is behind
                                            // the start. With escala 1, a start of 5 and a cursor
                                            // at 2, the counter is 1 at cell 2, giving 3-1+2 = 4,
                                            // and 4 at cell 5, giving 1, so the start cell is
                                            // still labelled 1.
                                            ayuyiTodo = (((inicj0 - ouj) / MotorSc.escala) - jj +2).ToString();
                                        }
                                    }
                                    else if (ouj == inicj0)
                                    {
                                        if (oui > inici0)
                                        {
                                            ayuyiTodo = ii.ToString();
                                        }
                                        else
                                        {
                                            ayuyiTodo = (((inici0 - oui) / MotorSc.escala) - ii + 2).ToString();
                                        }
                                    }
                                    else if (i == oui && j == ouj)
                                    {
                                        if (oui > inici0)
                                        {
                                            ayuyiTodo = ii.ToString();
                                        }
                                        else
                                        {
                                            ayuyiTodo = (((inici0 - oui) / MotorSc.escala) - ii + 2).ToString();
                                        }
                                        if (ouj > inicj0)
                                        {
                                            ayuyiTodo += " x " + jj.ToString();
                                        }
                                        else
                                        {
                                            ayuyiTodo += " x " + (((inicj0 - ouj) / MotorSc.escala) - jj + 2).ToString();
                                        }
                                    }
                                    else
                                    {
                                        ayuyiTodo = "";
                                    }
                                    // Every cube prefab used here must carry a Text component two
                                    // children deep, or this line throws.
                                    dondeConstruyo.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = ayuyiTodo;
                                }
                                jj += 1;
                            }
                            ii += 1;
                        }
                    }
                    else
                    {
                        // The single-cell preview resets tienePlataParaTodas to true, so a red
                        // result left over from an earlier drag cannot block a single placement.
                        tienePlataParaTodas = true;
                        if (whichBuilding > -1)
                        {
                            if (whichBuilding >= 0) { valX = MotorSc.cid2size(MotorSc.ConstruccionesTodas[whichBuilding].noCod)[0]; valY = MotorSc.cid2size(MotorSc.ConstruccionesTodas[whichBuilding].noCod)[1]; }
                            else { valX = 1; valY = 1; }
                            // Footprint cubes are drawn only for square footprints, valX by valY
                            // of them spaced by escala. Non-square buildings show just the ghost
                            // placed by PonerConstruFantasma.
                            if (valX == valY)
                            {
                                for (float i = 0; i < valX; i += 1) { for (float j = 0; j < valY; j += 1) { dondeConstruyo = Instantiate(elCubo, new Vector3(oui + i * MotorSc.escala, 0, ouj + j * MotorSc.escala), Quaternion.identity); } }
                            }
                            PonerConstruFantasma(whichBuilding, iCursor, jCursor);
                            if(whichBuilding > 0) { PonerAlcance(oui, ouj, MotorSc.ConstruccionesTodas[whichBuilding].alcance, MotorSc.ConstruccionesTodas[whichBuilding].alcance2, whichBuilding); }
                        }
                        
                        else if (whichBuilding == -1)
                        {
                            dondeConstruyo = Instantiate(elCuboRojo, new Vector3(oui, 0, ouj), Quaternion.identity);
                            
                        }
                        else if (whichBuilding == -2)
                        {
                            dondeConstruyo = Instantiate(elCuboAzul, new Vector3(oui, 0, ouj), Quaternion.identity);
                        }
                    }
                }

                // The hovered cell is stored after every raycast hit, including frames with no
                // redraw, so the next frame compares against the latest cell.
                ouiAvant = oui;
                oujAvant = ouj;
            }
        }
        else
        {
            // Outside the aerial view, or in a mode below -3, any preview cubes are removed every
            // frame.
            MataDondeEstoy();
        }

        if (Input.GetMouseButtonDown(1))
        {
            tooltipBoton.SetActive(false);
            EsconderPrePreConstru();
        }



        // A left press on the map records the drag start: i0/j0 as grid indices and inici0/inicj0
        // as their snapped world coordinates. A start outside Limites sets nadaMalo to false,
        // which cancels this frame's action. cliqueoEnMapa remembers whether the press began on
        // the map, and it gates the action later.
        if (Input.GetMouseButtonDown(0))
        {
            if (punteroFueraDeUI) // clickear en el mapa
            {
                cliqueoEnMapa = true;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000))
                {
                    i0 = xtoi(hit.point.x);
                    j0 = xtoi(hit.point.z);
                    inici0 = MotorSc.itox(i0);
                    inicj0 = MotorSc.itox(j0);

                    if (i0 != MotorSc.Limites(i0) || j0 != MotorSc.Limites(j0)) { nadaMalo = false; }

                    hagoAreas = true;
                }
            }
            else
            {
                cliqueoEnMapa = false;
            }
        }



        
        // GetMouseButton(1) is true on every frame the right button is held, so this block runs
        // repeatedly during a right drag, not only on the left-button release.
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButton(1))
        {
            if (punteroFueraDeUI && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000))
            {

                i1 = xtoi(hit.point.x);
                j1 = xtoi(hit.point.z);
                // i1/j1 is the drag end cell. A cell outside Limites cancels the action in the
                // same way as a bad start cell.
                if (i1 != MotorSc.Limites(i1) || j1 != MotorSc.Limites(j1)) { nadaMalo = false; }

                MataDondeEstoy();
                hagoAreas = false;
            }
        }

        // Decides whether this frame commits an action. Single-cell buildings commit on left
        // press. Zone or line buildings and demolition commit on left release over the rectangle
        // (apretoXY). Info and -3 commit on left press in the aerial view.
        if (nadaMalo)
        {
            nadaMalo = false;

            if (Input.GetMouseButtonDown(0) && airMode && whichBuilding >= 0 && (!MotorSc.ConstruccionesTodas[whichBuilding].zona && !MotorSc.ConstruccionesTodas[whichBuilding].linea))
            {
                nadaMalo = true;
            }
            else if (Input.GetMouseButtonUp(0) && airMode && whichBuilding >= 0 && (MotorSc.ConstruccionesTodas[whichBuilding].zona || MotorSc.ConstruccionesTodas[whichBuilding].linea))
            {
                nadaMalo = true;
                apretoXY = true;
            }
            else if (Input.GetMouseButtonUp(0) && airMode && whichBuilding == -1)
            {
                nadaMalo = true;
                apretoXY = true;
            }
            else if(Input.GetMouseButtonDown(0) && whichBuilding < -1 || Input.GetMouseButtonDown(1))
            {
                if (airMode) // es info
                {
                    nadaMalo = true;
                }
            }
        }


        // If the whole rectangle cannot be paid for, the entire release action is cancelled with a
        // notice. No partial area is built.
        if (Input.GetMouseButtonUp(0) && apretoXY && !tienePlataParaTodas && whichBuilding >= 0)
        {
            nadaMalo = false;
            Avisar(Localization.Get("300") + " " + NombreConstru(MotorSc.ConstruccionesTodas[whichBuilding].noCod), 5);
        }



        // This runs after the commit decision, so a right press can still act below: the check
        // there also accepts GetMouseButtonDown(1) besides cliqueoEnMapa. -2 is the value that
        // whichBuilding uses for info.
        if (Input.GetMouseButtonDown(1))
        {
            ApretarBotonExterno(-2);
            cliqueoEnMapa = false;
        }
        
        
            
            

       


        if (nadaMalo)
            {
            if (punteroFueraDeUI)
            {
                if (cliqueoEnMapa || Input.GetMouseButtonDown(1))
                {
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000))
                    {
                        // Press commits cover one cell: the current hit is used as both corners.
                        if (!apretoXY)
                        {
                            i0 = xtoi(hit.point.x);
                            j0 = xtoi(hit.point.z);
                            i1 = i0;
                            j1 = j0;
                        }
                        else
                        {
                            // On release, line buildings apply the same larger-axis rule as the
                            // preview, this time to grid indices, so the built cells match the
                            // cubes that were shown.
                            if (whichBuilding >= 0 && MotorSc.ConstruccionesTodas[whichBuilding].linea) {
                                if (Mathf.Abs(i1-i0) > Mathf.Abs(j1-j0))
                                {
                                    j1 = j0;
                                }
                                else
                                {
                                    i1 = i0;
                                }
                            }
                        }

                        string ayuyaTotal = "";

                        // The grid rectangle is walked cell by cell with step 1, while the preview
                        // walked world coordinates in steps of escala.
                        for (int i = Mathf.Min(i0, i1); i <= Mathf.Max(i0, i1); i++)
                        {
                            for (int j = Mathf.Min(j0, j1); j <= Mathf.Max(j0, j1); j++)
                            {
                                // The car type places one car, plus a pedestrian with a random
                                // index from 0 to 6 (the int overload of Range excludes 7), at the
                                // first cell only. It then returns from Update, so the
                                // end-of-frame resets below do not run this frame.
                                if (tipoSeleccionado != null && tipoSeleccionado.nombreCodificado == "autos") // manual cars
                                {
                                    MotorSc.PonerAuto(whichBuilding, i, j, 1);
                                    MotorSc.PonerPeaton(UnityEngine.Random.Range(0, 7), i, j);
                                    return;
                                }

                                ayuya = "";
                                if (whichBuilding >= 0)
                                {
                                    bool zonaCamino = false;
                                    int cidX = whichBuilding;
                                    
                                    // figura
                                    Motor.EmplazamientoClass miEmpla;
                                    // Roads, connecting pieces and bridges get a 1x1 placement
                                    // whose tile comes from CualCamino, using the biome variant
                                    // chosen by biomizarConstrus. Water does the same through
                                    // CualAgua. All other buildings use the footprint from
                                    // cid2figuraX.
                                    if (MotorSc.ConstruccionesTodas[cidX].esCamino || MotorSc.ConstruccionesTodas[cidX].conectaCon.Count > 0 || MotorSc.ConstruccionesTodas[cidX].esPuente || MotorSc.ConstruccionesTodas[cidX].conectaCon.Count > 0) 
                                    {  
                                        int[] cualTileVoy = MotorSc.CualCamino(i, j, MotorSc.ConstruccionesTodas[MotorSc.biomizarConstrus(MotorSc.ConstruccionesTodas[cidX].noCod, i, j)].noCod, true);
                                        miEmpla = new Motor.EmplazamientoClass(cualTileVoy[0], cualTileVoy[1], 1, 1, 0, 0, 1, 1);
                                        zonaCamino = true;
                                    }
                                    else if (MotorSc.ConstruccionesTodas[cidX].agua)
                                    {
                                        int[] cualTileVoy = MotorSc.CualAgua(i, j, MotorSc.ConstruccionesTodas[MotorSc.biomizarConstrus("agua", i, j)].noCod);
                                        miEmpla = new Motor.EmplazamientoClass(cualTileVoy[0], cualTileVoy[1], 1, 1, 0, 0, 1, 1);
                                        zonaCamino = false;
                                    }
                                    else
                                    {
                                        miEmpla = MotorSc.cid2figuraX(MotorSc.ConstruccionesTodas[cidX].noCod, i, j);
                                    }

                                    // Every cell that the placement covers is cleared before
                                    // Construir. If one of them held the road reference point
                                    // (caminoReali/caminoRealj), that point is moved with
                                    // CambiarCaminoReal.
                                    if (PuedeConstruir(cidX, miEmpla, i, j, apretoXY, false, 1))
                                    {
                                        var lasSaco = MotorSc.EscaquesAfectados(i, j, miEmpla);
                                        foreach (int[] coords in lasSaco)
                                        {
                                            MotorSc.Destruir(coords[0], coords[1]);

                                            if (coords[0] == MotorSc.caminoReali && coords[1] == MotorSc.caminoRealj)
                                            {
                                                MotorSc.CambiarCaminoReal();
                                            }
                                        }
                                        PasaTutorial("cualquierWea");

                                        MotorSc.Construir(cidX, i, j, miEmpla);
                                        // The build sound plays once per action however many cells
                                        // are built. Parks use sound 5 and everything else uses 2.
                                        if (!sonidoConstruido)
                                        {
                                            if (MotorSc.ConstruccionesTodas[cidX].tipo.nombreCodificado == "parques")
                                            {
                                                Sonar(5);
                                            }
                                            else
                                            {
                                                Sonar(2);
                                            }

                                            sonidoConstruido = true;
                                        }

                                        // Neighbouring roads, and for water buildings neighbouring
                                        // water, are refreshed after the new piece is placed, so
                                        // their tiles can match it.
                                        MotorSc.ActualizaCaminosAdjyacentes(i, j);
                                        if (MotorSc.ConstruccionesTodas[cidX].agua) { MotorSc.ActualizaAguasAdjyacentes(i, j); }

                                        // Specific buildings spawn their vehicles at the build
                                        // cell. The hospital passes the first value of its model
                                        // size where the clinic passes 1.
                                        if (MotorSc.ConstruccionesTodas[cidX].noCod == "paradero") { MotorSc.PonerAuto(MotorSc.cidString2int("autoPre2"), i, j, 1); }
                                        if (MotorSc.ConstruccionesTodas[cidX].noCod == "hospital") { MotorSc.PonerAuto(MotorSc.cidString2int("ambulancia"), i, j, CalcularTailleModelo(MotorSc.ConstruccionesTodas[cidX].noCod)[0]); }
                                        if (MotorSc.ConstruccionesTodas[cidX].noCod == "clinica") { MotorSc.PonerAuto(MotorSc.cidString2int("ambulancia"), i, j, 1); }

                                        if (MotorSc.ConstruccionesTodas[cidX].noCod == "muelle") { MotorSc.PonerBote(MotorSc.cidString2int("autoPre3"), i, j); }
                                        if (MotorSc.ConstruccionesTodas[cidX].noCod == "ferry" || MotorSc.ConstruccionesTodas[cidX].noCod == "ferry2") { MotorSc.PonerBote(MotorSc.cidString2int("autoFerries"), i, j); }
                                        if (MotorSc.ConstruccionesTodas[cidX].noCod == "marina") { MotorSc.PonerBote(MotorSc.cidString2int("autoVeleros"), i, j); }

                                        
                                        if (MotorSc.ConstruccionesTodas[cidX].noCod == "aerodromoPista") { MotorSc.PonerAvion(MotorSc.cidString2int("avion"), i, j, miEmpla.rotacion); }
                                         
                                        if (MotorSc.ConstruccionesTodas[cidX].noCod == "muelleProfundo") { MotorSc.PonerBote(MotorSc.cidString2int("autoPesquero"), i, j); }
                                    }
                                    // Only the first message over three characters from any cell
                                    // is kept, with its first character dropped. It is shown once
                                    // after the loop.
                                    if (ayuyaTotal.Length == 0)
                                    {
                                        if (ayuya.Length > 3)
                                        {
                                            ayuyaTotal = ayuya.Substring(1);
                                        }
                                    }
                                }
                                else if (whichBuilding == -1) // destruir
                                {
                                    // Demolition clears each cell in the rectangle. When the
                                    // cleared cell held the road reference point and
                                    // CambiarCaminoReal returns false, haConstruidoUnCamino is
                                    // reset.
                                    MotorSc.Destruir(i, j);
                                    if (i == MotorSc.caminoReali && j == MotorSc.caminoRealj)
                                    {
                                        if (!MotorSc.CambiarCaminoReal())
                                        {
                                            MotorSc.haConstruidoUnCamino = false;
                                        }
                                    }

                                    if (DondeVoyTutorial() != null)
                                    {
                                        if (DondeVoyTutorial().aKey == "destruir")
                                        {
                                            actualizaTutorial(false, true);
                                        }
                                    }

                                    MotorSc.ActualizaCaminosAdjyacentes(i, j);
                                    MotorSc.ActualizaAguasAdjyacentes(i, j);

                                    // Sound 3 plays once per demolition action.
                                    if (!sonidoConstruido)
                                    {
                                        Sonar(3);
                                        sonidoConstruido = true;
                                    }
                                }
                                else if (whichBuilding == -2) // info
                                {
                                    // Info click: ijPatio2ijLonko maps the clicked cell to another
                                    // cell (lonko), which all the reads below use. The click
                                    // history, any range cubes and the rotate panel are reset
                                    // first.
                                    int[] lonko = MotorSc.ijPatio2ijLonko(i, j);
                                    tiempoMuestraInfo = Time.time + 9f;
                                    rotaFondo.SetActive(false);
                                    historiaClics = new List<string>();
                                    MataCubosAlcance();

                                    // Buildings, yards and roads fill the panel with a preview
                                    // image where there is one, record cidInformada for the copy
                                    // key, draw the building's range and pick one of two panel
                                    // layouts from what TextoInformativoYeyuna returns.
                                    if (MotorSc.mapa[lonko[0], lonko[1]].tipoEsc == Motor.TipoEscaque.construccion || MotorSc.mapa[lonko[0], lonko[1]].tipoEsc == Motor.TipoEscaque.patio || MotorSc.mapa[lonko[0], lonko[1]].tipoEsc == Motor.TipoEscaque.camino)
                                    {
                                        xInforma = lonko[0];
                                        yInforma = lonko[1];
                                        recInforma = -2;
                                        if (MotorSc.mapa[lonko[0], lonko[1]].tipoEsc == Motor.TipoEscaque.construccion || MotorSc.mapa[lonko[0], lonko[1]].tipoEsc == Motor.TipoEscaque.camino)
                                        {
                                            if (MotorSc.mapa[lonko[0], lonko[1]].constru.preview != null)
                                            {
                                                prevInfo.sprite = MotorSc.mapa[lonko[0], lonko[1]].constru.preview;
                                                prevInfo.gameObject.SetActive(true);
                                            }
                                            else
                                            {
                                                prevInfo.gameObject.SetActive(false);
                                            }
                                        }
                                        else
                                        {
                                            prevInfo.gameObject.SetActive(false);
                                        }

                                        textoHistoricoAtras.SetActive(false);

                                        if (MotorSc.mapa[i, j].constru != null)
                                        {
                                            historiaClics.Add(MotorSc.mapa[lonko[0], lonko[1]].constru.noCod);
                                        }

                                        cidInformada = ij2construible(lonko[0], lonko[1]);
                                        bool Yeyuna = TextoInformativoYeyuna(lonko[0], lonko[1], true);
                                        if (DondeVoyTutorial() != null)
                                        {
                                            if (DondeVoyTutorial().aKey == "lupaCasa")
                                            {
                                                // The tutorial step "lupaCasa" advances only when
                                                // the inspected building's raiz is "protoCabanha".
                                                if (cidInformada >= 0)
                                                {
                                                    if (MotorSc.ConstruccionesTodas[cidInformada].raiz == "protoCabanha")
                                                    {
                                                        actualizaTutorial(false, true);
                                                    }
                                                }
                                            }
                                        }

                                        PonerAlcance(MotorSc.itox(lonko[0]), MotorSc.itox(lonko[1]), MotorSc.mapa[lonko[0], lonko[1]].constru.alcance, MotorSc.mapa[lonko[0], lonko[1]].constru.alcance2, MotorSc.mapa[lonko[0], lonko[1]].constru.cid, true); // alcance

                                        if (Yeyuna)
                                        {
                                            fondoInfoYeyuna.SetActive(true);
                                            fondoInfoNatruaYeyuna.SetActive(false);
                                        }
                                        else
                                        {
                                            fondoInfoNatruaYeyuna.SetActive(true);
                                            fondoInfoYeyuna.SetActive(false);
                                        }
                                        
                                        if (!sonidoConstruido)
                                        {
                                            Sonar(4);
                                            sonidoConstruido = true;
                                        }

                                        

                                        // Inspecting a building with a policy level above 0 opens
                                        // the policy menu and pauses the game through PauseX.
                                        if (MotorSc.mapa[lonko[0], lonko[1]].tipoEsc == Motor.TipoEscaque.construccion)
                                        {
                                            if (MotorSc.mapa[lonko[0], lonko[1]].constru.nivelPolitica > 0)
                                            {
                                                esperaUnPoco.SetActive(false);
                                                menuPolitica.SetActive(true);
                                                PauseX();
                                            }
                                        }

                                        tiempoMuestraInfo = Time.time + 30f;
                                    }
                                    else
                                    {
                                        // Any other ground sets cidInformada to -1, which stops
                                        // the copy key from acting. Only the panel text is shown,
                                        // with no preview image.
                                        xInforma = lonko[0];
                                        yInforma = lonko[1];
                                        cidInforma = -2;
                                        iInfo = lonko[0];
                                        jInfo = lonko[1];
                                        cidInformada = -1;

                                        if (TextoInformativoYeyuna(lonko[0], lonko[1], true))
                                        {
                                            fondoInfoYeyuna.SetActive(true);
                                            fondoInfoNatruaYeyuna.SetActive(false);
                                        }
                                        else
                                        {
                                            fondoInfoNatruaYeyuna.SetActive(true);
                                            fondoInfoYeyuna.SetActive(false);
                                        }
                                        
                                        prevInfo.gameObject.SetActive(false);
                                        if (!sonidoConstruido)
                                        {
                                            Sonar(4);
                                            sonidoConstruido = true;
                                        }

                                        
                                    }

                                    // The info panel is moved back to its anchored origin after
                                    // each info click.
                                    fondoInfoYeyuna.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
                                }                               
                                else if (whichBuilding == -3)
                                {
                                    
                                    // Mode -3 on a building, yard or road records its index and
                                    // cell and calls ActualizaConstruccion with 0 on it. It draws
                                    // no panel and plays no sound.
                                    int[] lonko = MotorSc.ijPatio2ijLonko(i, j);
                                    if (MotorSc.mapa[lonko[0], lonko[1]].tipoEsc == Motor.TipoEscaque.construccion || MotorSc.mapa[lonko[0], lonko[1]].tipoEsc == Motor.TipoEscaque.patio || MotorSc.mapa[lonko[0], lonko[1]].tipoEsc == Motor.TipoEscaque.camino)
                                    {
                                        cidInforma = MotorSc.cidString2int(MotorSc.mapa[lonko[0], lonko[1]].constru.noCod);
                                        xInforma = lonko[0];
                                        yInforma = lonko[1];
                                        MotorSc.ActualizaConstruccion(0, lonko[0], lonko[1]);
                                        
                                
                                    }
                                }
                            }
                        }

                        // The buttons are refreshed after every committed action. Sound 6 plays
                        // when a build attempt built nothing.
                        ActualizaBotones(true);

                        if (whichBuilding >= 0 && !sonidoConstruido)
                        {
                            Sonar(6);
                        }

                        if (ayuyaTotal.Length > 0)
                        {
                            Avisar(ayuyaTotal, 5);
                        }

                        
                    }
                }
            }
        }




        // The jump key switches between the aerial and ground views, but not while a rotation is
        // still running. Going down saves the aerial pose, switches to a 60 degree perspective,
        // locks and hides the cursor, hides the canvas and turns occlusion on. Going back up stops
        // the rigidbody, forces a 30 degree pitch and restores the canvas and the cursor mode from
        // modoMaus.
        if (!rotating && Input.GetKeyDown(GameManager.GM.jump) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
        {
            PasaTutorial("control");

            if (airMode)
            {
                posCamaraAerea = transform.position;
                rotCamaraAerea = transform.rotation;
                sizCamaraAerea = Camera.main.orthographicSize;
                Camera.main.orthographic = false;
                Camera.main.orthographicSize = 7;

                Camera.main.fieldOfView = 60;
                Cursor.visible = false;

                yat = transform.rotation.eulerAngles.y;
                StartCoroutine(doRotate(-EulerRotation, false));

                elCanvas.SetActive(false);
                Cursor.lockState = CursorLockMode.Locked;
                MotorSc.CambiarOclusion(true);
                MotorSc.Listeneros.transform.localPosition = Vector3.zero;

                MataCubosAlcance();
            }
            else
            {
                StartCoroutine(doRotate(EulerRotation, true));
                rigidbodyp.velocity = (new Vector3(0, 0, 0));
                transform.eulerAngles = new Vector3(30, transform.eulerAngles.y, transform.eulerAngles.z);
                elCanvas.SetActive(true);
                if (!vuelveTutorial.activeSelf)
                { fondoTutorial.SetActive(true); }

                Cursor.visible = true;
                Cursor.lockState = MotorSc.modoMaus;
                MotorSc.CambiarOclusion(false);
                
            }

            // airMode flips only after the branch above, so that branch read the mode the player
            // was leaving.
            airMode = !airMode;
            VerAlertas(airMode);
            
        }


        // mouseOrigin stays fixed from the middle-button press, so the offset grows as the mouse
        // moves further away. The pan speed therefore depends on the distance from the press
        // point, scaled by orthographicSize/20.
        if (Input.GetMouseButtonDown(2))
        {
            mouseOrigin = Input.mousePosition;
            isPanning = true;
        }

        if (!Input.GetMouseButton(2))
            isPanning = false;

        if (isPanning && airMode == true)
        {
            Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);

            Vector3 move = new Vector3(pos.x * panSpeed * Camera.main.orthographicSize / 20, pos.y * panSpeed * Camera.main.orthographicSize / 20, 0);

            if (DatosEternos.Instance.mueveAlreves)
            { move = -move; }
            
           
            // The local move also gets a z part of y times cos(pitch)/sin(pitch). At a 30 degree
            // pitch that is about 1.73 times y, and at 45 degrees it equals y. The result is then
            // clamped on x and z by LimitePosicion.
            transform.Translate(new Vector3(move.x, move.y, move.y * Mathf.Cos(Mathf.Deg2Rad * transform.rotation.eulerAngles.x) / Mathf.Sin(Mathf.Deg2Rad * transform.rotation.eulerAngles.x)), Space.Self);
            transform.position = new Vector3(LimitePosicion(transform.position.x), transform.position.y, LimitePosicion(transform.position.z));
        }





        if (Input.GetKeyDown(GameManager.GM.pausarKey) && !MotorSc.estaPausado && !cambiandoNombre.isFocused)
        {
            // A step of 0 means stopped. The pause key restores antiguaVitesse from a stop and
            // otherwise sets speed 0. This is separate from MotorSc.estaPausado, which blocks the
            // key.
            if (MotorSc.step == 0) { cambiarVitesse(antiguaVitesse); } else { cambiarVitesse(0); }
            
        }


        if (Input.GetKeyDown(GameManager.GM.isometricar) && !MotorSc.estaPausado && airMode && !cambiandoNombre.isFocused)
        {
            cambiarPerspectiva();
        }




        if (Input.GetKeyDown(GameManager.GM.rotamela) && whichBuilding >= 0 && !cambiandoNombre.isFocused)
        {
            // Rotation cycles 0, 90, 180, 270 and back to 0. A negative rotalo is first set to 0.
            // The ghost is redrawn at absii/absjj, the cell where the cursor was last hovering.
            if (rotalo < 0) { rotalo = 0; } else { rotalo = (rotalo + 90) % 360; }
            MataDondeEstoy();
            PonerConstruFantasma(whichBuilding, absii, absjj);
        }


        // When the selection changes, placement markers from the previous selection are removed
        // and markers for the new one are drawn, each only if MuestraPosicionamiento allows it for
        // that index.
        if (queEraAntes != whichBuilding)
        {
            if (MuestraPosicionamiento(queEraAntes)) { SacarTorre(); }
            if (MuestraPosicionamiento(whichBuilding)) { MarcaDondePuedoConstruir(whichBuilding); }
        }




        // Tutorial steps "move" and "c" advance on the backward and isometric keys. These checks
        // run even outside the aerial view.
        if (DondeVoyTutorial() != null)
        {
            if (DondeVoyTutorial().aKey == "move" && Input.GetKeyDown(GameManager.GM.backward))
            {
                actualizaTutorial(false, true);
            }
        }
        if (DondeVoyTutorial() != null)
        {
            if (DondeVoyTutorial().aKey == "c" && Input.GetKeyDown(GameManager.GM.isometricar))
            {
                actualizaTutorial(false, true);
            }
        }

        // The hotkey flag lasts one frame. queEraAntes keeps this frame's selection for the
        // comparison on the next frame.
        buildingButtonPressed = false;

        queEraAntes = whichBuilding;
    }
   
}
