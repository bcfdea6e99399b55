/*
 * Runs the per-frame city simulation and builds the grid map it works on, where `mapa` is an L×L
 * array of cells shared by every method here. Update checks a set of independent timers against
 * Time.time, and each one gates its own job: the sun clock, the minimap refresh, ambient sound
 * mixing and one-shot clips, road connectivity, the resource tick with calendar and autosave, UI
 * text, a round-robin pass over cells, and the global updates. Map generation starts with
 * MapaVacioEscaques, which creates the cells and their biomes. CrearCuerposDeAgua then carves
 * rivers, seas, lakes or an island, either freshly or from loaded flags. AgregarRecursosEnMapa
 * places resources only on cells still marked vacio, so cells already turned to water are skipped.
 */
using System.Collections.Generic; 
using UnityEngine; 
using UnityEngine.UI; 
using UnityEngine.SceneManagement;

using System;
using System.Linq;
using Random = UnityEngine.Random;

public partial class Motor : MonoBehaviour
{
    /// <summary>
    /// Called once per frame by Unity. The air-mode tracking runs even while the game is paused,
    /// and every timer below it is skipped during pause or game over.
    /// </summary>
    void Update()
    {
        if (ControlSc.airMode)
        {
            // In air mode, a ray cast from the object along its forward direction finds the ground
            // point being looked at. The listener object is placed 0.8 above that point so ambient
            // audio follows the view.
            RaycastHit hit;
            Vector3 direccion = new Vector3(transform.forward.x, 0, transform.forward.z);
            Physics.Raycast(transform.position, transform.forward, out hit, 1000);
            Listeneros.transform.position = new Vector3(hit.point.x, hit.point.y + 0.8f, hit.point.z) - 0 * direccion;
            // The hit cell index is scaled by TailleMiniMap / L and clamped to 15..185. For
            // example, with L 100 and TailleMiniMap 200, cell 50 maps to 100, while cell 95 gives
            // 190 and is clamped to 185.
            circulo.GetComponent<RectTransform>().anchoredPosition = new Vector3(Mathf.Max(15, Mathf.Min(185, ControlSc.xtoi(hit.point.x) * TailleMiniMap / L)), Mathf.Max(15, Mathf.Min(185, ControlSc.xtoi(hit.point.z) * TailleMiniMap / L)), 0);
        }

        if (estaPausado || gameOver)
        {
            return;
        }

        // The sun interval is stepSol scaled by step/stepInicial, so a shorter step (a faster
        // game) moves the sun faster. Night hours (after 20 or before 8) advance 0.065 per tick
        // instead of 0.03, and the modulo keeps the hour in 0..24, so 23.98 becomes 0.045.
        if (Time.time - stepSol * step / stepInicial > nextActionTimeSol && DatosEternos.Instance.avanzaLuzSolito == 1 && step > 0)
        {
            nextActionTimeSol = Time.time;
            float porH = 0.03f;
            if (horaDia > 20 || horaDia < 8) { porH = 0.065f; }
            horaDia += porH;
            horaDia %= 24;
            ActualizarSol(porH);
        }

        // The minimap refresh interval grows with map size as stepMM·L/40, so L 80 waits twice as
        // long as L 40.
        if (Time.time - stepMM * L / 40 > nextActionMM && step > 0)
        {
            nextActionMM = Time.time;
            if (ControlSc.verMiniMapa) { StartCoroutine(ControlSc.EcharVistazoMiniMapa()); }
        }

		// With bombing enabled, each press of F records the time and drops one bomb at the
		// currently informed cell.
		if (bombing && Input.GetKeyDown(KeyCode.F))
        {
            nextActionTimeBombing = Time.time;
            DropBomb();
        }

        //MODIFICA SONIDOS AMBIENTE

        float densidadCerca = VariablesEnUnRadio(ControlSc.xtoi(Listeneros.transform.position.x), ControlSc.xtoi(Listeneros.transform.position.z), VariableLocalStrging2VL("densidad"), 5, 0, 0, false);
        // Nearby density (radius 5 around the listener cell) is capped at 300, and camera zoom
        // above an orthographic size of 35 counts as altitude. Both values then move only 5% of
        // the way toward their new value each frame, so 100 heading to 200 becomes 105. This keeps
        // the ambient mix from jumping.
        float alto = Mathf.Max(0, Camera.main.orthographicSize - 35);
        float agualess = MaresEnUnRadio(ControlSc.xtoi(Listeneros.transform.position.x), ControlSc.xtoi(Listeneros.transform.position.z), 6);
        densidadCerca = Mathf.Min(300, densidadCerca);
        densidadCerca = poblacionAntes + (densidadCerca - poblacionAntes) * 0.05f;
        alto = alturaAntes + (alto - alturaAntes) * 0.05f;
        float terr = alto;
        float despob;
        // Density above 20 becomes despob in the range 0..2.8, and arboles falls linearly from 1.
        // For example, a density of 120 gives despob 1 and arboles 0.667.
        if (densidadCerca > 20) { despob = Mathf.Min(300, densidadCerca - 20) / 100; } else { despob = 0; }

        float arboles = (3 - despob) / 3;

        // The three weights are divided by their sum so they start out adding to 1. For example,
        // arboles 0.667, despob 1 and terr 0 give 0.4, 0.6 and 0.
        sonidoFinal0 = arboles / (arboles + despob + terr);
        sonidoFinal1 = despob / (arboles + despob + terr);
        sonidoFinal2 = terr / (arboles + despob + terr);
        // Water nearby above 0.1 scales the first channel by 1.1 minus the water share, so 0.6
        // water gives 0.5. Biomes 1 and 4 silence that channel entirely. After these adjustments
        // the weights no longer add to 1.
        if (agualess > 0.1f) { sonidoFinal0 *= (1.1f - agualess) / 1; }
        if (DatosEternos.Instance.biomaElecto == 4) { sonidoFinal0 = 0; sonidoFinal1 *= 0.8f; }
        if (DatosEternos.Instance.biomaElecto == 1) { sonidoFinal0 = 0; }
		//ajusta volumenes
		FijarVolumenEfectosAmbiente();

        // These values are stored as the base for next frame's 5% blend.
        poblacionAntes = densidadCerca;
        alturaAntes = alto;

        // EligeSonido picks a clip for the listener cell. With no clip, the check retries after a
        // random 0–6.2 s. Clips listed in the water construction's SE_list repeat after their
        // length plus 0–1 s. Any other clip waits its length plus 0–3.2 s plus the delay
        // EligeSonido returns.
        if (Time.time - stepChincol > nextActionChincol)
        {
            chincolMovil.GetComponent<AudioSource>().clip = EligeSonido(ControlSc.xtoi(Listeneros.transform.position.x), ControlSc.xtoi(Listeneros.transform.position.z), out float delayCausa);
            if (chincolMovil.GetComponent<AudioSource>().clip == null)
            {
                nextActionChincol = Time.time + Random.Range(0.0f, 6.2f);
            }
            else
            {
                if (ConstruccionesTodas[cidString2int("agua")].SE_list.Contains(chincolMovil.GetComponent<AudioSource>().clip.name))
                {
                    nextActionChincol = Time.time + chincolMovil.GetComponent<AudioSource>().clip.length + Random.Range(0.0f, 1f);
                }
                else
                {
                    nextActionChincol = Time.time + chincolMovil.GetComponent<AudioSource>().clip.length + Random.Range(0.0f, 3.2f) + delayCausa;
                }
                // The one-shot source is moved to the listener before playing so the clip sounds
                // at the viewed spot.
                chincolMovil.transform.position = Listeneros.transform.position;
                chincolMovil.GetComponent<AudioSource>().Play();

            }
        }

        // Every stepConectividad seconds, the connectivity of all roads, bridges and connecting or
        // path-merging buildings is set to 0. MarcarVecinos then marks again from the stored road
        // cell. Because the reset runs first, no value from an earlier pass survives into the new
        // marking.
        if (Time.time - stepConectividad > nextActionTimeConectividad && stepConectividad > 0)
        {
            nextActionTimeConectividad = Time.time;

            //reinicia conectividades 
            for (int i = 0; i < L; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    if (mapa[i, j].tipoEsc == TipoEscaque.camino || mapa[i, j].tipoEsc == TipoEscaque.puente || (mapa[i, j].tipoEsc == TipoEscaque.construccion && (mapa[i, j].constru.alcanceConexion > 0 || mapa[i, j].constru.fusionaCaminos)))
                    {
                        mapa[i, j].conectividad = 0;
                    }
                }
            }
            if (haConstruidoUnCamino)
            {
                MarcarVecinos(caminoReali, caminoRealj);
            }
        }

        // This is the main economy tick, run every step seconds. It adds resources using the
        // accumulation rates passed through AgregaTrabajoMinimo, reduces exploited resources,
        // flags the buttons for refresh, and advances the counter shown as a date.
        if (Time.time - step > nextActionTime && step > 0)
        {
            if ((cidString2Constru("minimercado", true).nHay > 0) || (cidString2Constru("feria", true).nHay > 0)) { ControlSc.PasaTutorial("servicios"); }
            if ((cidString2Constru("vulcanizacion", true).nHay > 0) || (cidString2Constru("ferreteria", true).nHay > 0)) { ControlSc.PasaTutorial("ferramentas"); }
            nextActionTime = Time.time;
            SumarRecursosX(AgregaTrabajoMinimo(misRecursosAcumulablesTasaX), misRecursosAcumulablesX, true, false);
            ReduceRecursosExplotados2();
            ControlSc.buildingButtonPressed = true;
            ControlSc.contador++;
            ControlSc.contamigos.text = Contador2Fecha(ControlSc.contador);
            // Autosave counts ticks from empeceContador and fires every 12·autoSaveCada ticks,
            // never on the starting tick itself. For example, autoSaveCada 2 saves 24, 48, … ticks
            // after start.
            if (ControlSc.contador != empeceContador && autoSaveCada > 0)
            {
                if ((ControlSc.contador - empeceContador) % (12 * autoSaveCada) == 0) { SavePlayer(true); }
            }
            // The carbonOK tutorial step passes once a carbon rate entry exists and the wood stock
            // is not negative.
            if (misRecursosAcumulablesTasaX.ContainsKey(RecursosAcumulablesX[recursoAcumulableString2int("carbon")]) && misRecursosAcumulablesX[RecursosAcumulablesX[recursoAcumulableString2int("madera")]] >= 0) { ControlSc.PasaTutorial("carbonOK"); }
        }

        // The display refresh has its own interval, stepMuestra, separate from the economy tick.
        // It redraws the resource and global panels, then advances the tutorial and path display.
        if (Time.time - stepMuestra > nextActionTimeMuestra && stepMuestra > 0)
        {
            nextActionTimeMuestra = Time.time;

            ControlSc.PoneCuadroRecursos();
            ControlSc.TextoRecursos2();
            ControlSc.TextoGlobales();

            ControlSc.actualizaTutorial(false, false);
            ControlSc.ModificaPath();

            // A red warning is shown for 10 when there is no school, the trabajo1 rate exists and
            // is nonzero, and the game is not in gratis mode.
            if (cidString2Constru("escuela", true).nHay == 0 && misRecursosAcumulablesTasaX.ContainsKey(RecursosAcumulablesX[recursoAcumulableString2int("trabajo1")]) && misRecursosAcumulablesTasaX[RecursosAcumulablesX[recursoAcumulableString2int("trabajo1")]] != 0 && !gratis)
            {
                ControlSc.Avisar("<color=red>" + SpiffyBit.Localization.Localization.Get("iEscuelas") + "</color>", 10);
            }
        }

        // A round-robin pass updates escaquesPorTurno cells per frame by linear index k, capped at
        // L·L. For example, with L 10 and 30 per frame the ranges are 0–29, 30–59, 60–89 and
        // 90–99, then primero becomes 120 and wraps to 0. If primero lands exactly on L·L, one
        // frame updates no cells before the wrap.
        if (escaquesPorTurno > 0)
        {
            for (int k = primero; k < Mathf.Min(primero + escaquesPorTurno, L * L); k++)
            {
                ActualizaConstruccion(k);
            }
            primero += (int)escaquesPorTurno;
            if (primero > L * L) { primero = 0; }
        }
        // This timer adds stepActualizaciones to its own next time instead of restarting from
        // Time.time. It keeps a fixed cadence, and after a stall it runs on consecutive frames
        // until it catches up. The full button rebuild runs only on the first pass.
        if (Time.time > nextActionTimeActualizaciones && step > 0)
        {
            nextActionTimeActualizaciones += stepActualizaciones;
            ControlSc.actualizarNombresZ();
            if (puseBotonesUnaVez == false) { ControlSc.ActualizaBotones(true); puseBotonesUnaVez = true; }
            ControlSc.ActualizaBotones(false);
            ActualizaVariablesGlobales();
            streamTest.AlgunLogro();
            TerminaPrologue();
        }


        // Set on every frame that gets past the pause check, so it is false only until the first
        // unpaused frame.
        empezamos = true;

    }

    /// <summary>
    /// The bomb lands on the cell held in ControlSc.xInforma/yInforma with radius 2.
    /// </summary>
    public void DropBomb() {
		int bombingX = ControlSc.xInforma;
        int randomizedBombingX = Random.Range(-2, 3);
        int finalBombingX = bombingX + 0;
		int bombingY = ControlSc.yInforma;
        int randomizedBombingY = Random.Range(-2, 3);
        int finalBombingY = bombingY + 0;
        ExplodeBomb(finalBombingX, finalBombingY, 2);
    }
    /// <summary>
    /// Spawns a random prefab from bombs at the world position of cell (i, j), just above ground at
    /// height 0.1.
    /// </summary>
    public void ExplodeBomb(int i, int j, int radio)
    {
        GameObject bomba = bombs[Random.Range(0, bombs.Length)];

        Instantiate(bomba, new Vector3(itox(i), 0.1f, itox(j)), Quaternion.Euler(0, 0, 0));
    }

    /// <summary>
    /// Compares global variables and building counts against fixed thresholds and prints one
    /// achievement id for each threshold met. The checks are independent, so reaching a higher tier
    /// prints every lower tier too.
    /// </summary>
    public void AlgunLogroSimulacion(){

        if (ControlSc.MiVG("verdes") >= 20) print("GREEN_AREAS_1");
        if (ControlSc.MiVG("verdes") >= 300) print("GREEN_AREAS_2");
        if (ControlSc.MiVG("verdes") >= 1500) print("GREEN_AREAS_3");
        if (ControlSc.MiVG("deporte") >= 20) print("SPORTS_1");
        if (ControlSc.MiVG("deporte") >= 200) print("SPORTS_2");
        if (ControlSc.MiVG("deporte") >= 1000) print("SPORTS_3");
        if (ControlSc.MiVG("cultura") >= 20) print("CULTURE_1");
        if (ControlSc.MiVG("cultura") >= 200) print("CULTURE_2");
        if (ControlSc.MiVG("cultura") >= 1000) print("CULTURE_3");
        if (ControlSc.MiVG("fe") >= 10) print("FAITH_1");
        if (ControlSc.MiVG("fe") >= 150) print("FAITH_2");
        if (ControlSc.MiVG("fe") >= 1000) print("FAITH_3");
        if (ControlSc.MiVG("bienestar") >= 10) print("FELIZ_1");
        if (ControlSc.MiVG("bienestar") >= 14) print("FELIZ_2");
        if (ControlSc.MiVG("bienestar") >= 18) print("FELIZ_3");
        if (ControlSc.MiVG("bienestar") >= 20) print("FELIZ_4");
        if (ControlSc.MiVG("bienestar") <= 5 && ControlSc.MiVG("poblacion") >= 5000) print("FELIZ_01");
        if (ControlSc.MiVG("bienestar") <= 0 && ControlSc.MiVG("poblacion") >= 5000) print("FELIZ_02");
        if (ControlSc.MiVG("bienestar") <= -18 && ControlSc.MiVG("poblacion") >= 5000) print("FELIZ_03");
        if (ControlSc.MiVG("vidaNocturna") >= 20) print("NIGHT_LIFE_1");
        if (ControlSc.MiVG("vidaNocturna") >= 200) print("NIGHT_LIFE_2");
        if (ControlSc.MiVG("vidaNocturna") >= 1200) print("NIGHT_LIFE_3");
        if (ControlSc.MiVG("poblacion") >= 1000) print("POPULATION_1");
        if (ControlSc.MiVG("poblacion") >= 75000) print("POPULATION_2");
        if (ControlSc.MiVG("poblacion") >= 200000) print("POPULATION_3");
        if (ControlSc.MiVG("poblacion") >= 40000 && DatosEternos.Instance.LReal == 50) print("SINGAPUR_1");
        if (ControlSc.MiVG("poblacion") >= 70000 && DatosEternos.Instance.LReal == 50) print("SINGAPUR_2");
        if (ControlSc.MiVG("contaminacion") >= 1000) print("CONTAMINACION_1");
        if (ControlSc.MiVG("contaminacion") >= 10000) print("CONTAMINACION_2");

        if (ControlSc.MiVG("vidaNocturna") >= 200 && ControlSc.MiVG("verdes") >= 200 && ControlSc.MiVG("autoorganizacion") >= 200 && ControlSc.MiVG("bienestar") >= 15) print("COOL_CITY");
        if (ControlSc.MiVG("cultura") >= 100 && ControlSc.MiVG("deporte") >= 200 && ControlSc.MiVG("fe") >= 100 && ControlSc.MiVG("bienestar") >= 14) print("FAITH_SPORT");
        if (ControlSc.MiVG("autoorganizacion") >= 200 && ControlSc.MiVG("bienestar") >= 12) print("ANARQUIA_1");
        if (ControlSc.MiVG("autoorganizacion") >= 400 && ControlSc.MiVG("bienestar") >= 13) print("ANARQUIA_2");
        if (cidString2Constru("villa", true).nHay >= 10) print("VILLAS");
        // For buildings that may not exist in the current set, the lookup with false is tested for
        // null before nHay is read through the lookup with true.
        if (cidString2Constru("molinoAgua", false) != null && cidString2Constru("molinoAgua", true).nHay >= 10) print("MILLS");
        if (cidString2Constru("banco", false) != null && cidString2Constru("banco", true).nHay >= 20) print("BANCO_1");
        if (cidString2Constru("banco", false) != null && cidString2Constru("banco", true).nHay >= 100) print("BANCO_2");
        if (cidString2Constru("HLM0", false) != null && cidString2Constru("HLM0", true).nHay >= 40) { print("WELFARE_1"); print("ça marche!"); }
        if (cidString2Constru("HLM2", false) != null && cidString2Constru("HLM2", true).nHay >= 400) print("WELFARE_2");
        if (cidString2Constru("campo", false) != null && cidString2Constru("campo", true).nHay >= 4000) print("GRANJA_1");
        if (cidString2Constru("campo", false) != null && cidString2Constru("campo", true).nHay >= 7000) print("GRANJA_2");
        if (cidString2Constru("rebelde", false) != null && cidString2Constru("rebelde", true).nHay >= 20) print("REBELDES_1");
        if (cidString2Constru("rebelde", false) != null && cidString2Constru("rebelde", true).nHay >= 50) print("REBELDES_2");
        if (cidString2Constru("abandonado", false) != null && cidString2Constru("abandonado", true).nHay >= 100) print("CRISIS_1");
        if (cidString2Constru("abandonado", false) != null && cidString2Constru("abandonado", true).nHay >= 1000) print("CRISIS_2");

        if (cidString2Constru("muelle", false) != null && cidString2Constru("pescadores", false) != null && cidString2Constru("muelle", true).nHay >= 10 && cidString2Constru("pescadores", true).nHay >= 50) print("FISHING");
        if (cidString2Constru("panelSolar", false) != null && cidString2Constru("eolica", false) != null && cidString2Constru("panelSolar", true).nHay >= 100 && cidString2Constru("eolica", true).nHay >= 100) print("CLEAN");
        if (cidString2Constru("mall", false) != null && cidString2Constru("pobla", false) != null && cidString2Constru("pechonhos", false) != null && cidString2Constru("estacionamiento", false) != null && cidString2Constru("mall", true).nHay >= 5 && cidString2Constru("pobla", true).nHay >= 100 && cidString2Constru("pechonhos", true).nHay >= 100 && cidString2Constru("estacionamiento", true).nHay >= 50) print("MURICA_1");
        if (cidString2Constru("mall", false) != null && cidString2Constru("pobla", false) != null && cidString2Constru("pechonhos", false) != null && cidString2Constru("estacionamiento", false) != null && cidString2Constru("mall", true).nHay >= 20 && cidString2Constru("pobla", true).nHay >= 500 && cidString2Constru("pechonhos", true).nHay >= 1000 && cidString2Constru("estacionamiento", true).nHay >= 100) print("MURICA_2");

        if (misRecursosAcumulablesX[RecursosAcumulablesX[recursoAcumulableString2int("madera")]] >= 5000) print("MADERA_0");
        // The food thresholds are read only after confirming the gross-rate table has a food
        // entry, since indexing a missing key would throw.
        if (misRecursosAcumulablesTasaBruta.ContainsKey(RecursosAcumulablesX[recursoAcumulableString2int("comida")]))
        {
            if (misRecursosAcumulablesTasaBruta[RecursosAcumulablesX[recursoAcumulableString2int("comida")]] >= 100000) print("COMIDA_1");
            if (misRecursosAcumulablesTasaBruta[RecursosAcumulablesX[recursoAcumulableString2int("comida")]] >= 200000) print("COMIDA_2");
        }

    }

    /// <summary>
    /// Returns every (i, j) cell of the map exactly once, in random order.
    /// </summary>
    public List<int[]> OrdenActualizacion()
    {
        List<int[]> ordenPrevio = new List<int[]>();
        for (int i = 0; i < L; i++)
        {
            for (int j = 0; j < L; j++)
            {
                ordenPrevio.Add(new int[] { i, j });
            }
        }
        // This is a Fisher–Yates shuffle. Position i swaps with a random index in [i, Count),
        // since the integer Random.Range excludes its maximum. That makes every ordering equally
        // likely.
        for (int i = 0; i < ordenPrevio.Count; i++)
        {
            int[] temporal = ordenPrevio[i];
            int indiceAzar = Random.Range(i, ordenPrevio.Count);
            ordenPrevio[i] = ordenPrevio[indiceAzar];
            ordenPrevio[indiceAzar] = temporal;
        }
        return ordenPrevio;
    }

    /// <summary>
    /// The parameter L shadows the field of the same name. Biomes come from biomaCargado when
    /// loading a saved map, otherwise they are computed from the position and the seed.
    /// </summary>
    EscaqueClass[,] MapaVacioEscaques(int L, int[,] biomaCargado = null)
    {
        int lado = L;
        EscaqueClass[,] mapapu = new EscaqueClass[lado, lado];
        for (int i = 0; i < lado; i++)
        {
            for (int j = 0; j < lado; j++)
            {
                mapapu[i, j] = new EscaqueClass();
                if (biomaCargado == null) { mapapu[i, j].bioma = InicSc.CalcularBioma(i, j, lado, semilla); }
                else { mapapu[i, j].bioma = biomaCargado[i, j]; }
            }

        }
        return mapapu;
    }

    /// <summary>
    /// The first pass handles clustered resources (frecuenteOBolas false). For each of
    /// valorFrecuencia1 clusters, a start cell is drawn from 2..L-3 until an empty one turns up. It
    /// then takes valorFrecuencia2−1 random ±1 steps, clamped by Limites, placing the resource on
    /// an empty cell each time. So 3 and 4 make up to 3 clumps of 4 cells.
    /// </summary>
    private void AgregarRecursosEnMapa()
    {
        foreach (RecursosClass rcl in RecursosTodos)
        {
            if (!rcl.frecuenteOBolas)
            {
                for (int i = 0; i < rcl.valorFrecuencia1; i++)
                {
                    int ix = Random.Range(2, L - 2), jx = Random.Range(2, L - 2);
                    while (mapa[ix, jx].tipoEsc != TipoEscaque.vacio)
                    {
                        ix = Random.Range(2, L - 2); jx = Random.Range(2, L - 2);
                    }
                    PonerRecurso(rcl.nombreCodigo, ix, jx);
                    for (int k = 0; k < rcl.valorFrecuencia2 - 1; k++)
                    {
                        ix = Limites(ix + Random.Range(-1, 2)); jx = Limites(jx + Random.Range(-1, 2));
                        while (mapa[ix, jx].tipoEsc != TipoEscaque.vacio)
                        {
                            ix = Limites(ix + Random.Range(-1, 2)); jx = Limites(jx + Random.Range(-1, 2));
                        }
                        PonerRecurso(rcl.nombreCodigo, ix, jx);
                    }
                }
            }
        }
        // The second pass scatters resources: each empty cell gets each scattered resource with
        // probability valorFrecuencia1. Resources earlier in RecursosTodos claim cells first.
        for (int i = 0; i < L; i++)
        {
            for (int j = 0; j < L; j++)
            {
                foreach (RecursosClass rcl in RecursosTodos)
                {
                    if (mapa[i, j].tipoEsc == TipoEscaque.vacio && rcl.frecuenteOBolas && Random.value < rcl.valorFrecuencia1)
                    {
                        PonerRecurso(rcl.nombreCodigo, i, j);
                    }
                }
            }
        }
        // The final pass fills every remaining empty cell with the first resource marked fondo.
        // The break stops a second background resource from being placed on the same cell.
        for (int i = 0; i < L; i++)
        {
            for (int j = 0; j < L; j++)
            {
                foreach (RecursosClass rcl in RecursosTodos)
                {
                    if (mapa[i, j].tipoEsc == TipoEscaque.vacio && rcl.fondo) { PonerRecurso(rcl.nombreCodigo, i, j); break; }

                }
            }
        }
    }

    void CrearCuerposDeAgua(bool[,] agua = null, bool[,] aguaSalada = null)
    {
        //Buscamos posiciones para agua si no vienen predefinidas en carga
        if (agua != null)
        {
            // Loaded maps replay the saved water and salt flags cell by cell, then return before
            // any random generation.
            for (int i = 0; i < L; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    if (agua[i, j])
                    {
                        mapa[i, j].aguaBase = true;
                        if (aguaSalada[i, j]) { mapa[i, j].aguaSalada = true; }
                        mapa[i, j].tipoEsc = TipoEscaque.agua;
                        int[] catas = CualAgua(i, j, ConstruccionesTodas[biomizarConstrus("agua", i, j)].noCod);
                        EmplazamientoClass so = new EmplazamientoClass(catas[0], catas[1], 1f, 1f);
                        Construir(cidString2int("agua"), i, j, so, false, true, false);
                        ActualizaAguasAdjyacentes(i, j);
                        mapa[i, j].emplazamiento = null; mapa[i, j].miPaciencia = 0; // genero el agua sin paciencia
                    }
                }
            }
            return;
        }


        //creamos los ríos y mares nuevos, con opciones	

        int sesgoArriba, sesgoAbajo;
        // River half-widths are set here. No river, sea types above 2 and the bridge option use 0,
        // which ends the river loop at once. River 1 uses 1 up and 2 down, river 2 uses 3 and 3,
        // and any other value uses 7 and 7.
        if (DatosEternos.Instance.rioElecto == misRios.sinRio || DatosEternos.Instance.marElecto > 2 || DatosEternos.Instance.rioElecto == misRios.puente)
        {
            sesgoArriba = 0; sesgoAbajo = 0;
        }
        else if (DatosEternos.Instance.rioElecto == 1) { sesgoArriba = 1; sesgoAbajo = 2; }
        else if (DatosEternos.Instance.rioElecto == 2) { sesgoArriba = 3; sesgoAbajo = 3; }
        else { sesgoArriba = 7; sesgoAbajo = 7; }

        // Sea type 2 limits the river to a random half of the rows.
        int bajo = 0;
        int alto = L;
        bool mar = false;
        if (DatosEternos.Instance.marElecto == 2)
        {
            mar = true;
            if (Random.value < 0.5f) { alto = L / 2; bajo = 0; } else { alto = L; bajo = L / 2; }
        }

        int viene = 0;
        // The river starts in the middle half of the columns. sepa keeps that start so the second
        // river begins at the same column, while donde records the first river's path.
        int otroLado = Random.Range(L / 4, 3 * L / 4);
        int sepa = otroLado;
        int divagar = 0;
        int[] donde = new int[L];
        // Up to two river passes run. On the second pass, options 1–3 narrow the widths before
        // drawing.
        for (int repes = 0; repes <= 1; repes++)
        {
            if (sesgoArriba == 0) { break; }

            if (DatosEternos.Instance.rioElecto == 1 && repes == 1) { sesgoArriba = 1; sesgoAbajo = 1; } //al repe rehaces los sesgos para el segundo río
            if (DatosEternos.Instance.rioElecto == 2 && repes == 1) { sesgoArriba = 1; sesgoAbajo = 2; }
            if (DatosEternos.Instance.rioElecto == 3 && repes == 1) { sesgoArriba = 1; sesgoAbajo = 2; }

            if (repes > 0) { otroLado = sepa; }
            for (int i = bajo; i < alto; i++)
            {
                // With the sea option, viene narrows the river toward the middle row using integer
                // division. For example, with width 7 and L 100, row 40 gives 7−10/3 = 4 and row
                // 29 gives 0.
                if (mar) { viene = Mathf.Max(0, -Mathf.Abs(L / 2 - i) / 3 + Mathf.Max(sesgoArriba, sesgoAbajo)); }
                // divagar wanders ±1 with a 20% chance per row and is held to 0..4. It widens the
                // low edge of the river only where viene is 0.
                if (Random.Range(0, 100) < 20) { divagar += Random.Range(-1, 2); }
                if (viene == 0) { divagar = Mathf.Clamp(divagar, 0, 4); } else { divagar = 0; }
                if (repes == 0) { donde[i] = otroLado; }
                if (Random.Range(0, 100) < 105) { otroLado += Random.Range(-1, 2); }
                // Water columns run from Limites(otroLado−sesgoAbajo+viene−divagar) up to, but not
                // including, Limites(otroLado+sesgoArriba−viene). For example, centre 50, widths 1
                // and 2, viene 0 and divagar 1 fill columns 47–50.
                for (int j = Limites(otroLado - sesgoAbajo + viene - divagar); j < Limites(otroLado + sesgoArriba - viene); j++)
                {
                    mapa[i, j].aguaBase = true;
                    mapa[i, j].tipoEsc = TipoEscaque.agua;
                    int[] catas = CualAgua(i, j, ConstruccionesTodas[biomizarConstrus("agua", i, j)].noCod);
                    EmplazamientoClass so = new EmplazamientoClass(catas[0], catas[1], 1f, 1f);
                    Construir(cidString2int("agua"), i, j, so, false, true, false);
                    ActualizaAguasAdjyacentes(i, j);
                    mapa[i, j].emplazamiento = null; mapa[i, j].miPaciencia = 0;
                    // In biome 1 without sinLimo, cells of biome 1 in the clamped block i−2..i+3 ×
                    // j−2..j+3 around each river cell become biome 20.
                    if (DatosEternos.Instance.biomaElecto == 1 && !DatosEternos.Instance.sinLimo)
                    {
                        for (int ii = Limites(i - 2); ii <= Limites(i + 3); ii++)
                        {
                            for (int jj = Limites(j - 2); jj <= Limites(j + 3); jj++)
                            {
                                if (mapa[ii, jj].bioma == 1) { mapa[ii, jj].bioma = 20; }
                            }
                        }
                    }
                }
            }
        }

        // Sea type 1 lays salt water along the low end of the first index, since it writes mapa[j,
        // i]. The upper bound is 3 + LReal/10, so LReal 50 gives Limites(8). Each row shifts the
        // coast ±1 with a 19% chance.
        if (DatosEternos.Instance.marElecto == 1)
        {
            otroLado = 3;
            sesgoArriba = (int)Mathf.Round(DatosEternos.Instance.LReal / 10);
            sesgoAbajo = 30;

            for (int i = 0; i < L; i++)
            {
                for (int j = Limites(otroLado - sesgoAbajo); j < Limites(otroLado + sesgoArriba); j++)
                {
                    mapa[j, i].aguaBase = true;
                    mapa[j, i].aguaSalada = true;
                    mapa[j, i].tipoEsc = TipoEscaque.agua;
                    int[] catas = CualAgua(j, i, ConstruccionesTodas[biomizarConstrus("agua", j, i)].noCod);
                    EmplazamientoClass so = new EmplazamientoClass(catas[0], catas[1], 1f, 1f);
                    Construir(cidString2int("agua"), j, i, so, false, true, false);
                    ActualizaAguasAdjyacentes(j, i);
                    mapa[j, i].emplazamiento = null; mapa[j, i].miPaciencia = 0;
                }
                if (Random.Range(0, 100) > 80) { otroLado += Random.Range(-1, 2); }
            }
        }

        //AGUA INICIAL-------
        if (DatosEternos.Instance.rioElecto == misRios.puente)
        {
            // The bridge option turns cells whose Perlin noise (seed+50) is above 0.7 into
            // freshwater lakes.
            for (int i = 0; i < L; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    if (InicSc.Perlinazo(j, i, semilla + 50) > 0.7f) { PonerAguaInicial(j, i, false, true); }
                }
            }
        }

        // For sea types 3 and up, cells whose height noise falls below limite become salt water.
        // Higher types lower both multi and limite, while type 3 keeps 6 and 0.6.
        float multi = 6f, limite = 0.6f;
        if (DatosEternos.Instance.marElecto >= 3)
        {
            if (DatosEternos.Instance.marElecto == 4) { multi = 4.5f; limite = 0.55f; }
            if (DatosEternos.Instance.marElecto == 5) { multi = 3; limite = 0.52f; }
            if (DatosEternos.Instance.marElecto == 6) { multi = 2; limite = 0.43f; }
            if (DatosEternos.Instance.marElecto == 7) { multi = 2; limite = 0.42f; }
            for (int i = 0; i < L; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    if (InicSc.CalculaAltura(i, j, L, semilla, multi) < limite) { PonerAguaInicial(i, j, true); }
                }
            }
        }

        // Island mode uses a threshold umbral that is 1 within radioIn of the centre and 0 beyond
        // radioInTotal, with a linear ramp between them and a product of the two ramps in the
        // corners. Cells whose height is above umbral become sea, so the rim is all water.
        if (DatosEternos.Instance.marElecto == 2)
        {
            int radioInTotal = L / 2 - 3;
            int radioIn = L / 2 - 13;
            for (int i = 0; i < L; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    if (!(mapa[i, j].aguaBase)) // la isla no passa a recibir agua
                    {
                        int desdeX = Mathf.Abs(i - L / 2);
                        int desdeY = Mathf.Abs(j - L / 2);
                        float umbral;
                        // For example, with L 100, radioInTotal is 47 and radioIn is 37. desdeX 42
                        // with desdeY 10 gives (47−42)/10 = 0.5.
                        if (desdeX > radioInTotal || desdeY > radioInTotal) { umbral = 0f; }
                        else if (desdeX > radioIn && desdeY > radioIn) { umbral = (float)((radioInTotal - desdeX) * (radioInTotal - desdeY)) / (float)((radioInTotal - radioIn) * (radioInTotal - radioIn)); }
                        else if (desdeX > radioIn) { umbral = (float)(radioInTotal - desdeX) / (float)(radioInTotal - radioIn); }
                        else if (desdeY > radioIn) { umbral = (float)(radioInTotal - desdeY) / (float)(radioInTotal - radioIn); }
                        else { umbral = 1f; }
                        if (InicSc.CalculaAltura(i, j, L, semilla, 4f) > umbral) { PonerAguaInicial(i, j, true); }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lakes store aguaBase false and other water stores true. The salt flag is taken as given.
    /// </summary>
    void PonerAguaInicial(int i, int j, bool salada, bool lago = false)
    {
        if (lago) { mapa[i, j].aguaBase = false; } else { mapa[i, j].aguaBase = true; }
        mapa[i, j].aguaSalada = salada;
        mapa[i, j].tipoEsc = TipoEscaque.agua;
        int[] catas = CualAgua(i, j, ConstruccionesTodas[biomizarConstrus("agua", i, j)].noCod);
        EmplazamientoClass so = new EmplazamientoClass(catas[0], catas[1], 1f, 1f);
        Construir(cidString2int("agua"), i, j, so, false, true, false);
        ActualizaAguasAdjyacentes(i, j);
        // tipoEsc is set to agua again after Construir and ActualizaAguasAdjyacentes, so the cell
        // ends as water whatever those calls left behind.
        mapa[i, j].tipoEsc = TipoEscaque.agua;
        mapa[i, j].miPaciencia = 0;
    }

}
