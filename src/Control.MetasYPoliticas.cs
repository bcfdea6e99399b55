/*
 * Tracks a city's progress toward goals, shows the end-of-game score and runs the policy menu, all
 * as part of the Control UI component. ModificaPath checks the requirements of the next level of
 * the chosen path against live Motor values. It colours the matching rows in listaLogruitos and
 * either picks the first path, raises the path level or calls Victoria once no further level has
 * achievements. AgregaLogros builds one row per building objective, and ModificaLogro refreshes a
 * row and ends the scenario when every objective is met. Both end routes set
 * DatosEternos.Instance.punteada, which freezes path changes, and keep per-biome bests in
 * PlayerPrefs. AgregaMenuPolitica rebuilds the policy list from InicSc.politicas, and
 * CambiarPolitica toggles one policy and rebuilds that list.
 */
using static Motor;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using SpiffyBit.Localization;

public partial class Control : MonoBehaviour
{
    /// <summary>
    /// Re-evaluates the requirements of level pathEstrellas+1 and updates their rows and the path
    /// state. It does nothing outside airMode.
    /// </summary>
    public void ModificaPath() {
        if(!airMode){return;}
        /////// el logro debe cumplir las necesidades para poder tener el siguiente
        int fila = 0;
        // Cleared by any unmet need once a path is chosen. It stays true when nothing was
        // evaluated, so hayLogrosEvaluados is needed as a second guard before levelling up.
        bool puedeAvanzarPath=true;
        bool hayLogrosEvaluados=false;
        // Filled only while no path is chosen: every path starts as OK and is struck out by any
        // unmet level-1 need. Paths are compared as a group only at this stage.
        Dictionary<string,bool> pathIsOK = new Dictionary<string,bool>();
        if(MotorSc.pathEstrellas==0){
            foreach (string pathName in MotorSc.nombrePath.Keys){
                pathIsOK[pathName] = true;
            }
        }
        foreach(logritoClass lo in InicSc.Logros){
            // With an empty pathTipo, achievements of every path are evaluated; otherwise only
            // those of the chosen path are.
            if(MotorSc.pathTipo=="" || lo.path == MotorSc.pathTipo){
                if(lo.level == MotorSc.pathEstrellas+1){
                    // Each achievement takes one row for itself before its needs, so its first
                    // need is drawn one row further down.
                    fila++;
                    hayLogrosEvaluados = true;
                    foreach(logroNecesita lon in lo.needs){
                        // Both start at -10. A need that is none of building, general variable or
                        // production keeps both values, compares as met and shows "-10 / -10".
                        float hayCuanto = -10;
                        float necesitoCuanto = -10;
                        // Stops the whole evaluation, with no path change, as soon as there are
                        // fewer rows than needs to show.
                        if(listaLogruitos.Count <= fila){
                            print("No pude más " + lo.path + " | " + lo.level.ToString() + " | " + fila.ToString());
                            return;
                        }
                        
                        GameObject logroNow = listaLogruitos[fila];
                        if(lon.isBuilding){  // verificar si construccion
                            ConstruClass constru = MotorSc.cidString2Constru(lon.what,true);
                            // An unknown building skips the need without moving fila, so the next
                            // need reuses this row.
                            if(constru == null){
                                continue;
                            }
                            string nombreConstru = NombreConstru(constru.noCod);
                            int tailleModeloMenor = CalcularMenorTailleModelo(constru.noCod);
                            int tailleModeloMayor = CalcularMayorTailleModelo(constru.noCod);
                            hayCuanto = constru.nHay;
                            necesitoCuanto = lon.n;
                            // For a model whose smallest and largest sizes are equal and above 1,
                            // both counts are divided by the size squared. Example: size 2, nHay 8
                            // and need 12 give 2 / 3.
                            if(!constru.porConstruccion && tailleModeloMenor>1 && tailleModeloMenor==tailleModeloMayor){
                                hayCuanto = constru.nHay/(tailleModeloMenor*tailleModeloMenor);
                                necesitoCuanto = lon.n/(tailleModeloMenor*tailleModeloMenor);
                            }
                        }else if(lon.isVg){   // verificar si es variable general
                            string nombreVg = StringVg2Vg(lon.what).nombre;
                            hayCuanto = Mathf.Floor(MiVG(lon.what));
                            necesitoCuanto = lon.n;
                        }else if(lon.isProduction){  // tasa de produccion
                            int queRecurso = MotorSc.recursoAcumulableString2int(lon.what);
                            string nombreRec = Remplazador(Localization.Get("iprod"), Localization.Get("resources_" + MotorSc.RecursosAcumulablesX[queRecurso].nombreCodificado), "", "", "", "");
                            // A resource with no entry in the gross-rate table counts as producing
                            // 0.
                            if(MotorSc.misRecursosAcumulablesTasaBruta.ContainsKey(MotorSc.RecursosAcumulablesX[queRecurso])){
                                hayCuanto = Mathf.Floor(MotorSc.misRecursosAcumulablesTasaBruta[MotorSc.RecursosAcumulablesX[queRecurso]]);
                            }else{
                                hayCuanto = 0;
                            }
                            necesitoCuanto = lon.n;
                        }
                        
                        if(hayCuanto >= necesitoCuanto){
                            logroNow.GetComponent<Image>().color = new Color(0.1f,0.4f,0.1f);
                        }else{
                            logroNow.GetComponent<Image>().color = new Color(0.4f,0.4f,0.4f);
                            // Before a path is chosen, a failure only rules out this achievement's
                            // path. Afterwards, it blocks levelling up the current path.
                            if(MotorSc.pathEstrellas==0){
                                pathIsOK[lo.path] = false;
                            }else{
                                puedeAvanzarPath=false;
                            }
                        }
                        logroNow.transform.GetChild(1).GetComponent<TMP_Text>().text = hayCuanto.ToString() + " / " + necesitoCuanto.ToString();
                        fila++;
                    }

                    // revisar requirimientos especiales
                    if(MotorSc.QueDesbloqueaPorEstrellitas(lo.path,MotorSc.pathEstrellas+1).Length > 0) {
                        fila++;
                    }
                }

            }
        }



        // Path changes happen only while the scenario is not yet scored.
        if(!DatosEternos.Instance.punteada){  // modificacion de path
            if(MotorSc.pathEstrellas==0){   //// Elección de Path
                // The first path, in nombrePath key order, with every level-1 need met wins; later
                // qualifying paths are ignored by the break.
                foreach (string pathName in MotorSc.nombrePath.Keys){
                    if(pathIsOK[pathName]){  // Gano un path!
                        MotorSc.pathTipo = pathName;
                        MotorSc.pathEstrellas=1;
                        MotorSc.DesbloqueaPorEstrellitas(false);
                        // The choice is saved before the menu check. While menuLogros is open the
                        // path is set silently, with no rebuild, notice or sound.
                        GuardarLogrito(DatosEternos.Instance.biomaElecto,pathName,1);
                        if(menuLogros.activeSelf){
                            break;
                        }

                        string queDesbloquea = MotorSc.QueDesbloqueaPorEstrellitas(pathName,1);
                        if(queDesbloquea.Length>0){
                            queDesbloquea = "\n" + Localization.Get("iunlockModels") + " " + queDesbloquea;
                        }
                        AgregaPaths();
                        AvisarLogrado("(" + 1.ToString() + "/" + 8.ToString() + ") " + Localization.Get("ipathChosen") + " <b>" + Mayuscula(Localization.Get("path_name_" + MotorSc.pathTipo)) + "</b>" + queDesbloquea);
                        Sonar(7);
                        break;
                    }
                }


            }else{
                // The non-short-circuit & still needs both flags. A level with no achievements at
                // pathEstrellas+1 never advances here.
                if(puedeAvanzarPath & hayLogrosEvaluados){
                    MotorSc.pathEstrellas++;
                    GuardarLogrito(DatosEternos.Instance.biomaElecto,MotorSc.pathTipo,MotorSc.pathEstrellas);
                    // With the achievements menu open, the level is raised and saved, but the
                    // unlocks, notice and victory wait.
                    if(!menuLogros.activeSelf){
                        MotorSc.DesbloqueaPorEstrellitas(false);
                        string queDesbloquea2 = MotorSc.QueDesbloqueaPorEstrellitas(MotorSc.pathTipo,MotorSc.pathEstrellas);
                        if(queDesbloquea2.Length>0){
                            queDesbloquea2 = Localization.Get("iunlockModels") + " " + queDesbloquea2;
                        }
                        // If the new level has a following level, a progress notice out of 8 is
                        // shown. Otherwise the path is finished, and any unlock text goes to a top
                        // notice before Victoria ends the game.
                        bool hayLogrosProximoNivel = hayLogro(MotorSc.pathTipo,MotorSc.pathEstrellas+1);
                        if(hayLogrosProximoNivel){
                            if(queDesbloquea2.Length>0){queDesbloquea2="\n"+queDesbloquea2;}
                            AgregaPaths();
                            AvisarLogrado("(" + MotorSc.pathEstrellas.ToString() + "/" + 8.ToString() + ") " + Remplazador(Localization.Get("ireachedLevel"),MotorSc.pathEstrellas.ToString(),"<b>" + Mayuscula(Localization.Get("path_name_" + MotorSc.pathTipo)) + "</b>","","","") + queDesbloquea2);
                            Sonar(7);
                        }else{
                            if(queDesbloquea2.Length>0){
                                AvisarArriba(queDesbloquea2,15,"AA00AA",true);
                            }
                            VerEsconderLogros(true);
                            Victoria();
                            Sonar(7);
                        }
                    }
                }
            }
        }
        // The footer text depends on state: choose a path, scored, or in progress.
        if(MotorSc.pathEstrellas==0){
            textoLogritos.GetComponent<TMP_Text>().text = "<b>" + Localization.Get("ichPath") + "</b><br>" + Localization.Get("ifirstPath");
        }else if(DatosEternos.Instance.punteada){
            textoLogritos.GetComponent<TMP_Text>().text = Localization.Get("iscored");
        }else{
            textoLogritos.GetComponent<TMP_Text>().text = Localization.Get("icomplete");
        }
        
    }
    
    /// <summary>
    /// Builds one row per building whose nObjetivo is non-zero. listaLogros is indexed by cid and
    /// sized to ConstruccionesTodas.Count, so cid must be below that count, and buildings without
    /// an objective leave null slots that ModificaLogro skips.
    /// </summary>
    public void AgregaLogros(){
        listaLogros=new GameObject[MotorSc.ConstruccionesTodas.Count];
        // Rows start at -210 and step down by 35. With three objectives fila ends at -315, which
        // becomes the container height.
        float fila = -210;
        foreach(Motor.ConstruClass constru in MotorSc.ConstruccionesTodas){
            if(constru.nObjetivo != 0){
                GameObject instance = Instantiate(logroPrefab, new Vector3(0f,fila,0f),Quaternion.identity,repereLogro.transform);
                listaLogros[constru.cid]=instance;
                instance.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,fila,0f);
                string nombreConstru = NombreConstru(constru.noCod);
                instance.transform.GetChild(0).GetComponent<TMP_Text>().text = nombreConstru;
                instance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color(1.0f,1.0f,1.0f);
                instance.transform.GetChild(1).GetComponent<TMP_Text>().text = "0 / " + constru.nObjetivo.ToString();
                fila-=35;

                EventTrigger trigger = instance.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                // The foreach variable is captured per iteration, so each row shows the info panel
                // of its own building on hover.
                entry.callback.AddListener((data) => {FlashConstruLogro(constru.cid,true);});
                trigger.triggers.Add(entry);
            }
            
        }
        // The width is copied from the policy container, while the height covers every row added.
        repereLogro.GetComponent<RectTransform>().sizeDelta = new Vector2(reperePolitica.GetComponent<RectTransform>().sizeDelta.x,Mathf.Abs(fila));

    }

    /// <summary>
    /// Shows or hides the info panel for building cid. Only the show case is wired up by
    /// AgregaLogros.
    /// </summary>
    public void FlashConstruLogro(int cid, bool muestraEsconde){
        if(muestraEsconde){
            fondoInfoYeyuna.SetActive(true);
            TextoInformativoYeyuna(0,0,true,cid,false);
        }else{
            fondoInfoYeyuna.SetActive(false);

        }
    }
    /// <summary>
    /// Ends the game on a finished path, or on the prologue ending when finPrologue is true, then
    /// fills and opens the victory menu. punteada is set first so that ModificaPath and
    /// ModificaLogro stop treating the scenario as open.
    /// </summary>
    public void Victoria(bool finPrologue = false)
    {
        DatosEternos.Instance.punteada = true;  // prologo y normal (pierde aqui)
        float pob = MiVG("poblacion");
        float feli = MiVG("bienestar");
        float dif;
        dif = MotorSc.Dificultad(DatosEternos.Instance.biomaElecto, DatosEternos.Instance.LReal, DatosEternos.Instance.recIniciales, DatosEternos.Instance.marElecto, DatosEternos.Instance.rioElecto, DatosEternos.Instance.sinNieve, DatosEternos.Instance.sinDesierto, DatosEternos.Instance.sinLimo, DatosEternos.Instance.ruinasSize);
        int estrellasT = tiempo2Estrellas(contador);
        if(finPrologue){
            // The prologue text inserts poblacionLimite and a title into the localized template,
            // with a smaller font.
            logrosTime.GetComponent<TMP_Text>().text = Remplazador("<color=#C0C0C0>" + Localization.Get("iendPrologue"),MotorSc.poblacionLimite.ToString(),"<color=#FFB103><b>Urbek City Builder: Demo</b><color=#C0C0C0>.","","","") + " <color=#C0C0C0>" + Localization.Get("iendPrologue2") + ".";
            logrosTime.GetComponent<TMP_Text>().fontSize = 18;
        }else{
            logrosTime.GetComponent<TMP_Text>().text = Remplazador(Localization.Get("ifinish"),Mayuscula(Localization.Get("path_name_" + MotorSc.pathTipo)),"","","","");
        }
        logrosTime2.GetComponent<TMP_Text>().text = MotorSc.Contador2Fecha(contador);
        logrosPob.GetComponent<TMP_Text>().text = pob.ToString() ?? "";
        logrosFel.GetComponent<TMP_Text>().text = feli.ToString() ?? "";
        logrosDif.GetComponent<TMP_Text>().text = (Mathf.Round(dif * 100)).ToString() + "%";
        logrosPobRes.GetComponent<TMP_Text>().text = Mathf.Round(pob / 1000).ToString() + " " + Localization.Get("61").ToLower();
        logrosFelRes.GetComponent<TMP_Text>().text = "x " + feli.ToString();
        logrosDifRes.GetComponent<TMP_Text>().text = "x " + dif.ToString();
        // The time multiplier is shown rounded to one decimal, which is the same value used in the
        // score below.
        logrosTime2Res.GetComponent<TMP_Text>().text = "x " + ((Mathf.Round(Time2Dificultad(contador) * 10)) / 10f).ToString();
        // The score is round(pob/1000) × bienestar × difficulty × time factor rounded to one
        // decimal, then rounded. Example: pob 8600, feli 2, dif 0.5, factor 1.24 → 9 × 2 × 0.5 ×
        // 1.2 = 10.8 → 11.
        int puntos = (int)Mathf.Round(Mathf.Round(pob / 1000) * feli * dif * Mathf.Round(Time2Dificultad(contador) * 10) / 10f);
        logrosPuntos.GetComponent<TMP_Text>().text = puntos.ToString() + " " + Localization.Get("61").ToLower();
        if(!finPrologue){
            // The first star takes the chosen path's colour from colorPath. An unparseable value
            // only prints and leaves the star unchanged.
            if (ColorUtility.TryParseHtmlString("#" + MotorSc.colorPath[MotorSc.pathTipo], out Color newColor))
            {
                logrosEstrella1.GetComponent<Image>().color = newColor;
            }
            else
            {
                print("ERROR: no se encontró el color: #" + MotorSc.colorPath[MotorSc.pathTipo] + " " + MotorSc.pathTipo);
            }
            int bioma = DatosEternos.Instance.biomaElecto;
            // Per-biome records keep the best stars, a one-time victory flag per path, the best
            // score and the shortest time. A stored time of 0 means none yet, so any time replaces
            // it.
            if (PlayerPrefs.GetInt("Estrellas_" + bioma.ToString(), 0) < estrellasT) { PlayerPrefs.SetInt("Estrellas_" + bioma.ToString(), estrellasT); }
            if(PlayerPrefs.GetInt("Victoria_" + bioma.ToString() + "_" + MotorSc.pathTipo, 0) == 0) { PlayerPrefs.SetInt("Victoria_" + bioma.ToString() + "_" + MotorSc.pathTipo, 1); }
            if (PlayerPrefs.GetInt("Puntos_" + bioma.ToString(), 0) < puntos) { PlayerPrefs.SetInt("Puntos_" + bioma.ToString(), puntos); }
            int tiempoPrevio = PlayerPrefs.GetInt("Tiempo_" + bioma.ToString(), 0);
            if (tiempoPrevio > contador || tiempoPrevio == 0) { PlayerPrefs.SetInt("Tiempo_" + bioma.ToString(), (int)contador); }
            // Every finished normal game is added to the ranking; the prologue branch does not
            // save one.
            GuardaCarga.SaveCiudadRanking(new GameTerminado(bioma, (int)(contador), DatosEternos.Instance.nombreCiudad,DateTime.Now.ToBinary().ToString(),dif,pob,feli,estrellasT,puntos,MotorSc.pathTipo));
        }else{
            // The prologue ending turns the victory screen into game over. It sets gameOver and
            // disables Resume, so only the prologue buttons lead on.
            logrosEstrella1.gameObject.SetActive(false);
            menuVictoria.transform.GetChild(0).gameObject.GetComponent<TMP_Text>().text = Localization.Get("igameOver").ToUpper();
            menuVictoria.transform.GetChild(0).gameObject.GetComponent<TMP_Text>().fontSize = 25;
            botonTerminaPrologue.SetActive(true);
            botonFidbak.SetActive(true);
            botonTerminaNormal.SetActive(false);
            MotorSc.gameOver = true;
            botonResume.GetComponent<Button>().interactable = false;
        }
        MotorSc.streamTest.AlgunLogroFinal(puntos);
        // The game is paused, and every other menu is closed so that only the victory menu is
        // visible.
        MotorSc.PauseSc.Pause();
        menuAyudaConstrus.SetActive(false);
        menuLogros.SetActive(false);
        menuPolitica.SetActive(false);
        menuHotkeys.SetActive(false);
        menuOpciones.SetActive(false);
        menuPausaA.SetActive(false);
        menuPausaO.SetActive(false);
        menuVictoria.SetActive(true);
        menuPausa.SetActive(false);

    }
    /// <summary>
    /// Refreshes building cid's objective row and recomputes overall completion. It may end the
    /// scenario when every objective is met.
    /// </summary>
    public void ModificaLogro(int cid){
        if(listaLogros[cid]==null){return;}
        listaLogros[cid].transform.GetChild(1).GetComponent<TMP_Text>().text = MotorSc.ConstruccionesTodas[cid].nHay.ToString() + " / " + MotorSc.ConstruccionesTodas[cid].nObjetivo.ToString();
        if(MotorSc.ConstruccionesTodas[cid].nHay >= MotorSc.ConstruccionesTodas[cid].nObjetivo){
            listaLogros[cid].GetComponent<Image>().color = new Color(0.1f,0.4f,0.1f);
        }else{
            listaLogros[cid].GetComponent<Image>().color = new Color(0.4f,0.4f,0.4f);
        }

        if(DatosEternos.Instance.punteada){ // cambiar el texto de corners
            // Once scored, the corner text is switched to the scored message in green.
            textoLogros.GetComponent<TMP_Text>().text = Localization.Get("iscored");
            textoLogros.GetComponent<TMP_Text>().color = new Color(0.1f,0.8f,0.1f);
        }
        int objTotalNo0 = 0;
        int cumplieron = 0;
        foreach (var constru in MotorSc.ConstruccionesTodas)
        {
            // Only positive objectives count toward the percentage.
            if(constru.nObjetivo>0){
                objTotalNo0++;
                if(constru.nHay>=constru.nObjetivo){
                    cumplieron++;
                }
            }
        }
        float rat=0;
        if(objTotalNo0>0){
            // 100*cumplieron/objTotalNo0 is integer division before the cast. For example, 2 of 3
            // met gives 200/3 = 66, and 100 is reached only when all objectives are met.
            rat = Mathf.Floor((float)(100*cumplieron/objTotalNo0));
        }
        ObjetivoEstrellas.GetComponent<TMP_Text>().text = rat.ToString() + "%";
        // The scenario ends once, on reaching 100% while not yet scored. Holding A also ends it,
        // but only when mostrarProbando is set.
        if((rat == 100 & !DatosEternos.Instance.punteada) || (Input.GetKey(KeyCode.A) && MotorSc.mostrarProbando)){ // termina escenario!
            // Setting punteada here keeps later calls from scoring again.
            DatosEternos.Instance.punteada = true; /// Detiene el juego y se gana el escenario
            float pob = MiVG("poblacion");
            float feli = MiVG("bienestar");
            float dif;
            dif = MotorSc.Dificultad(DatosEternos.Instance.biomaElecto, DatosEternos.Instance.LReal, DatosEternos.Instance.recIniciales, DatosEternos.Instance.marElecto, DatosEternos.Instance.rioElecto, DatosEternos.Instance.sinNieve, DatosEternos.Instance.sinDesierto, DatosEternos.Instance.sinLimo, DatosEternos.Instance.ruinasSize);
            int estrellasT = tiempo2Estrellas(contador);
            // Both time fields get the elapsed date; unlike Victoria, there is no path-finish
            // message.
            logrosTime.GetComponent<TMP_Text>().text = MotorSc.Contador2Fecha(contador);
            logrosTime2.GetComponent<TMP_Text>().text = MotorSc.Contador2Fecha(contador);
            logrosPob.GetComponent<TMP_Text>().text = pob.ToString() ?? "";
            logrosFel.GetComponent<TMP_Text>().text = feli.ToString() ?? "";
            logrosDif.GetComponent<TMP_Text>().text = (Mathf.Round(dif * 100)).ToString() + "%";
            logrosPobRes.GetComponent<TMP_Text>().text = Mathf.Round(pob/1000).ToString() + " " + Localization.Get("61").ToLower();
            logrosFelRes.GetComponent<TMP_Text>().text = "x " + feli.ToString();
            logrosDifRes.GetComponent<TMP_Text>().text = "x " + dif.ToString();
            logrosTime2Res.GetComponent<TMP_Text>().text = "x " + ((Mathf.Round(Time2Dificultad(contador) * 10))/10f).ToString();
            // Population is divided by 1000 as in Victoria, so the same city scores the same
            // whichever path ends the game. Example: pob 12400, feli 1.5, dif 0.8, factor 1.3 →
            // 12 × 1.5 × 0.8 × 1.3 = 18.72 → 19.
            int puntos = (int)Mathf.Round(Mathf.Round(pob/1000) * feli * dif * Mathf.Round(Time2Dificultad(contador) * 10)/10f);
            logrosPuntos.GetComponent<TMP_Text>().text = puntos.ToString() + " " + Localization.Get("61").ToLower();
            int bioma = DatosEternos.Instance.biomaElecto;
            // The stars light up from logrosEstrella3 upward: 1 star lights the third image and 3
            // stars light all of them.
            if(estrellasT>=1){logrosEstrella3.GetComponent<Image>().sprite = estrellaBlanca;}
            if(estrellasT>=2){logrosEstrella2.GetComponent<Image>().sprite = estrellaBlanca;}
            if(estrellasT>=3){logrosEstrella1.GetComponent<Image>().sprite = estrellaBlanca;}
            // Keeps the best stars, best score and shortest time per biome, the same way Victoria
            // does, but with no per-path victory flag.
            if(PlayerPrefs.GetInt("Estrellas_" + bioma.ToString(),0) < estrellasT){PlayerPrefs.SetInt("Estrellas_" + bioma.ToString(),estrellasT);}
            if(PlayerPrefs.GetInt("Puntos_" + bioma.ToString(),0) < puntos){PlayerPrefs.SetInt("Puntos_" + bioma.ToString(),puntos);}
            int tiempoPrevio = PlayerPrefs.GetInt("Tiempo_" + bioma.ToString(),0);
            if(tiempoPrevio > contador || tiempoPrevio==0){PlayerPrefs.SetInt("Tiempo_" + bioma.ToString(),(int)contador);}
            GuardaCarga.SaveCiudadRanking(new GameTerminado(bioma,(int)(contador),DatosEternos.Instance.nombreCiudad,DateTime.Now.ToBinary().ToString(),dif,pob,feli,estrellasT,puntos,MotorSc.pathTipo));
            // Pauses and opens the victory menu. Other open menus are left as they are.
            MotorSc.PauseSc.Pause();
            menuVictoria.SetActive(true);
            menuPausa.SetActive(false);
        }
    }


    /// <summary>
    /// Destroys and rebuilds the whole policy list for three levels. Levels up to nivel list their
    /// policies as buttons, and higher levels show one locked line each.
    /// </summary>
    public void AgregaMenuPolitica(int nivel){
        foreach (GameObject obj in botonesPolitica)
        {
            Destroy(obj);
        }
        foreach (GameObject obj in titulosPolitica)
        {
            Destroy(obj);
        }

        botonesPolitica = new List<GameObject>();
        titulosPolitica = new List<GameObject>();

        int suma = 0;
        float fila = -22f;
        string extraOrf="";
        // Each level gets a header row, 35 units tall, with its button and green frame hidden.
        for (int levelIter = 1; levelIter <= 3; levelIter++){  // hay 3 niveles
            GameObject instance = Instantiate(politicaPrefab, new Vector3(0f,fila,0f),Quaternion.identity,reperePolitica.transform);
            titulosPolitica.Add(instance);
            instance.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,fila,0f);
            instance.transform.GetChild(0).GetComponent<TMP_Text>().text = Localization.Get("ilevel") + " " + levelIter.ToString();
            instance.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color(1.0f,1.0f,1.0f);
            instance.transform.GetChild(1).gameObject.SetActive(false); /////// este es elboton. se esconde
            instance.GetComponent<Image>().enabled = false; /////// ocultar el marco verde
            
            fila -= 35;

            if(levelIter<=nivel){
                // Policies appear in InicSc.politicas order, filtered by level. suma counts the
                // buttons created so far, so it is this policy's index among the buttons.
                foreach(var pol in InicSc.politicas){
                    if(levelIter==pol.level){
                        ///////// CREA UNO POR POLITICA
                        GameObject instance2 = Instantiate(politicaPrefab, new Vector3(0f,fila,0f),Quaternion.identity,reperePolitica.transform);
                        botonesPolitica.Add(instance2);
                        instance2.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,fila,0f);

                        var politicaNombre = Localization.Get("policy_name_" + pol.codeName);
                        var politicaTexto = Localization.Get("policy_text_" + pol.codeName);
                        var politicaEfecto = Localization.Get("policy_effect_" + pol.codeName);
                        // An empty or "["-prefixed translation falls back to the policy's own
                        // text. Each fallback appends a "key;text" line to extraOrf.
                        if(politicaNombre.Length == 0 || politicaNombre.Substring(0,1) == "["){
                            politicaNombre = pol.name;
                            extraOrf+="policy_name_" + pol.codeName + ";" + politicaNombre + "\n";
                        }
                        if(politicaTexto.Length == 0 || politicaTexto.Substring(0,1) == "["){
                            politicaTexto = pol.description;
                            extraOrf+="policy_text_" + pol.codeName + ";" + politicaTexto + "\n";
                        }
                        if(politicaEfecto.Length == 0 || politicaEfecto.Substring(0,1) == "["){
                            politicaEfecto = pol.effectsText;
                            extraOrf+="policy_effect_" + pol.codeName + ";" + politicaEfecto + "\n";
                        }

                        instance2.transform.GetChild(0).GetComponent<TMP_Text>().text = politicaNombre;
                        string politicaNesekariasStr = politicaNesekariasTexto(pol);
                        string politicaRestriccionesStr = politicaRestriccionesTexto(pol);
                        instance2.GetComponent<TooltipTrigger>().header = politicaNombre;
                        // The tooltip joins the description, the highlighted effect, and the
                        // requirement and restriction texts.
                        instance2.GetComponent<TooltipTrigger>().content = 
                        politicaTexto 
                        + "\n<color=#FFB103><b>" + Localization.Get("ieffect") + ": </b>" + politicaEfecto + "</color>"
                        + politicaNesekariasStr + politicaRestriccionesStr;
                        instance2.transform.GetChild(1).transform.GetChild(0).GetComponent<TMP_Text>().text = Localization.Get("iactivate").ToUpper();
                        // pol is captured per iteration, so each button toggles its own policy by
                        // codeName.
                        instance2.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => CambiarPolitica(pol.codeName));
                        // Active policies have their button switched to the active look right
                        // away, using its index among the buttons.
                        if(pol.activate) {CambiaElBotonPolitica(suma,true);}
                        fila -= 35;
                        suma++;
                    }
                }
            }else{
                    ////////// Crear no disponible
                GameObject instance3 = Instantiate(politicaPrefab, new Vector3(0f,fila,0f),Quaternion.identity,reperePolitica.transform);
                titulosPolitica.Add(instance3);
                instance3.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f,fila,0f);
                instance3.transform.GetChild(0).GetComponent<TMP_Text>().text = Localization.Get("ilocked");
                // The locked hint depends on the level, and levels 2 and 3 show a separate hint in
                // the prologue.
                if(levelIter==1){
                    instance3.transform.GetChild(0).GetComponent<TMP_Text>().text+=". " + Localization.Get("ivecino");
                }else if(levelIter==2){
                    if(DatosEternos.Instance.prologue){
                        instance3.transform.GetChild(0).GetComponent<TMP_Text>().text+=". " + Localization.Get("52");
                    }else{
                        instance3.transform.GetChild(0).GetComponent<TMP_Text>().text+=". " + Localization.Get("icouncil");
                    }
                }else{
                    if(DatosEternos.Instance.prologue){
                        instance3.transform.GetChild(0).GetComponent<TMP_Text>().text+=". " + Localization.Get("52");
                    }else{
                        instance3.transform.GetChild(0).GetComponent<TMP_Text>().text+=". " + Localization.Get("ihall");
                    }
                }

                instance3.transform.GetChild(0).GetComponent<TMP_Text>().color = new Color(0.8f,0.8f,0.8f);
                instance3.transform.GetChild(1).gameObject.SetActive(false); /////// este es elboton. se esconde
                instance3.GetComponent<Image>().enabled = false; /////// ocultar el marco verde
                // A locked line takes a 70-unit step. For example, with nivel 1 and two policies,
                // fila runs -22 → -57 → -127 → -162 → -232 → -267 → -337, giving a height of 337.
                fila -= 70;
            }

        }
        reperePolitica.GetComponent<RectTransform>().sizeDelta = new Vector2(reperePolitica.GetComponent<RectTransform>().sizeDelta.x,Mathf.Abs(fila));

    }
    /// <summary>
    /// Toggles policy cualS and applies or removes its effects. When sumaCooldown is true it
    /// honours the shared cooldown. Every call that gets past the checks rebuilds the menu.
    /// </summary>
    public void CambiarPolitica(string cualS,bool sumaCooldown=true){
        PasaTutorial("edicto");
        int cual = MotorSc.string2Polint(cualS);
        string textoIncompatibilidad = CompatibilidadPolitica(cual);
        // An incompatible policy can't be activated, but an active one can always be switched off.
        if(textoIncompatibilidad.Length>0 && !InicSc.politicas[cual].activate){
            esperaUnPoco.SetActive(true);
            esperaUnPoco.transform.GetChild(0).GetComponent<TMP_Text>().text = textoIncompatibilidad;
            return;
        }
        if(sumaCooldown){
            // While the cooldown end is still ahead of contador, only a wait message with the
            // remaining amount is shown.
            if(MotorSc.recargaPolitica > contador){
                esperaUnPoco.SetActive(true);
                esperaUnPoco.transform.GetChild(0).GetComponent<TMP_Text>().text = Remplazador(Localization.Get("iwait"),(MotorSc.recargaPolitica - contador).ToString() ,"","","","");
                return;
            }
        }
        esperaUnPoco.SetActive(false);
        if(!MotorSc.gratis){
            // Any accepted change restarts a cooldown of 6 in contador units, unless gratis is
            // set. A call with sumaCooldown false still sets it.
            MotorSc.recargaPolitica = contador+6;
        }

        InicSc.politicas[cual].activate = !InicSc.politicas[cual].activate;
        if(InicSc.politicas[cual].activate){ //// AGREGAR. NO ESTÁ
            // The button is updated only when the policy's index is within the button list.
            if(botonesPolitica.Count > cual){
                botonesPolitica[cual].transform.GetChild(1).transform.GetChild(0).GetComponent<TMP_Text>().text = Localization.Get("ideactivate").ToUpper();
                botonesPolitica[cual].transform.GetChild(2).gameObject.SetActive(true);
            }
            // Effects go to both the rates and the buildings; false removes them the same way.
            MotorSc.AgregaPoliticaATasas(cual,true);
            MotorSc.AgregaPoliticaAConstrus(cual,true);
        }else{ //// REMOVER AHORA. ESTÁ
            if(botonesPolitica.Count > cual){
                botonesPolitica[cual].transform.GetChild(1).transform.GetChild(0).GetComponent<TMP_Text>().text = Localization.Get("iactivate").ToUpper();
                botonesPolitica[cual].transform.GetChild(2).gameObject.SetActive(false);
            }
            MotorSc.AgregaPoliticaATasas(cual,false);
            MotorSc.AgregaPoliticaAConstrus(cual,false);
        }
        // Rebuilds the list at the current unlock level, so every button reflects the new
        // activation state.
        AgregaMenuPolitica(MotorSc.nivelPoliticas);
    }
}
