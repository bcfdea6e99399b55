/*
 * Places and removes buildings, natural tiles and water on the grid `mapa`, keeping cell state,
 * scene objects, building counters and resource rates in step. Construir counts the building type,
 * clears or fades the old objects on every cell of the footprint, marks the anchor cell as
 * construccion and the others as patio pointing back to it, then creates the model with its
 * minimap square, lights and moving parts and adds storage and production once per footprint cell.
 * Destruir reverses this: it resolves a patio cell to its anchor through ijPatio2ijLonko,
 * subtracts the same counters and rates, and refills the footprint with water, the root building
 * or grass from PonerNada. The lookup helpers at the end search the global tables linearly by code
 * string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TMPro;
using Ookii;
using Random = UnityEngine.Random;
using SpiffyBit.Localization;

public partial class Motor : MonoBehaviour
{
    /// <summary>
    /// Places building `cidInt` with its anchor at (i, j). The flags change the placement as
    /// follows: conBoton together with a maritime building keeps the existing cell objects;
    /// gratisSinRaiz skips charging the price; sinAnimacion skips the rising animation.
    /// </summary>
    public void Construir(int cidInt, int i, int j, EmplazamientoClass figura, bool conBoton = false, bool gratisSinRaiz = false, bool sinAnimacion = false) //cidInt es el int correspondiente al CID en la tabla principal
    {
        // This must run before the counters and the footprint loop, because both read patioX and
        // patioZ from the resolved figura.
        if (figura.figura < 0) figura = cid2figuraX(ConstruccionesTodas[cidInt].noCod, i, j, false, true); //Me dice cuáles ponerles si me pasan uno genérico.
        bool yaExistia = false;
        // Only the first building of each type is added to construsHechas, so the button refresh
        // runs once per type.
        if (!construsHechas.Contains(ConstruccionesTodas[cidInt])) //Este es para saber qué construsHechas
        {
            construsHechas.Add(ConstruccionesTodas[cidInt]);
            ControlSc.ActualizaBotones(true);
        }

        // Per-building types count 1 per placement, and the others count per footprint cell: a 2x3
        // footprint adds 6 to nHay and nHechas. Destruir subtracts in the same way.
        if (ConstruccionesTodas[cidInt].porConstruccion)
        {
            ConstruccionesTodas[cidInt].nHay += 1;
            ConstruccionesTodas[cidInt].nHechas += 1;
        }
        else
        {
            ConstruccionesTodas[cidInt].nHay += figura.patioX*figura.patioZ;
            ConstruccionesTodas[cidInt].nHechas += figura.patioX*figura.patioZ;
        }

        ActivaPoliticaAsociadaConstruccion(cidInt);
        ControlSc.ModificaLogro(cidInt);
        // The condition below does not depend on the cell, so either every footprint cell has its
        // old object removed and yaExistia becomes true, or no cell does.
        foreach (int[] ij in EscaquesAfectados(i, j,figura))
        {
            if (ConstruccionesTodas[cidInt].maritime<=0 || conBoton==false)
            {
                yaExistia = true;
                // Roads, connecting buildings, fields, water and maritime buildings drop the old
                // object at once. Other buildings remove it after tiempoTransicion, so the old
                // model stays visible while the new one rises.
                if (ConstruccionesTodas[cidInt].esCamino || ConstruccionesTodas[cidInt].conectaCon.Count > 0 || ConstruccionesTodas[cidInt].noCod=="protoCampo" || ConstruccionesTodas[cidInt].noCod=="protoCampoDesertico" || ConstruccionesTodas[cidInt].agua || ConstruccionesTodas[cidInt].maritime>0)
                {
                    if (ConstruccionesTodas[cidInt].maritime > 0)
                    {
                        Destroy(mapa[ij[0], ij[1]].Objeto);
                    }
                    else
                    {
                        Destroy(mapa[ij[0], ij[1]].Objeto);
                    }
                }
                else
                {
                    Destroy(mapa[ij[0], ij[1]].Objeto, tiempoTransicion);
                }
            }

            // Only the anchor cell holds the building data. Buildings with a connection reach
            // start at conectividad 0, and the rest start at 1.
            if (ij[0] == i && ij[1] == j)
            {
                mapa[ij[0], ij[1]].constru = ConstruccionesTodas[cidInt];
                mapa[ij[0],ij[1]].tipoEsc=TipoEscaque.construccion;
                mapa[ij[0], ij[1]].emplazamiento = figura;
                if (ConstruccionesTodas[cidInt].alcanceConexion > 0)
                {
                    mapa[ij[0], ij[1]].conectividad = 0;
                }
                else
                {   
                    mapa[ij[0], ij[1]].conectividad = 1;
                }
                mapa[ij[0], ij[1]].frustracion = frustracionMax;
            }
            else
            {
                // celdaLonko is what ijPatio2ijLonko follows, so Destruir can reach the anchor
                // from any patio cell.
                mapa[ij[0],ij[1]].tipoEsc=TipoEscaque.patio;
                mapa[ij[0],ij[1]].celdaLonko = new int[]{i,j};
            }

            // These overrides run in order and also apply to the anchor, so the last match wins:
            // water over bridge over road. A road anchor therefore ends up as camino, not
            // construccion.
            if (ConstruccionesTodas[cidInt].esCamino)
            {
                mapa[ij[0], ij[1]].tipoEsc = TipoEscaque.camino;
            }
            
            if (ConstruccionesTodas[cidInt].esPuente)
            {
                mapa[ij[0], ij[1]].tipoEsc = TipoEscaque.puente;
            }

            if (ConstruccionesTodas[cidInt].agua)
            {
                mapa[ij[0], ij[1]].tipoEsc = TipoEscaque.agua;
            }
        }

        // Vertical offset of the model. Water and maritime pieces sit at -0.2, and coastal
        // buildings sit at -0.1998, just above them.
        float recalarga;
        if (ConstruccionesTodas[cidInt].agua || ConstruccionesTodas[cidInt].maritime > 0)
        {
            recalarga = -0.2f;
        }
        else if (ConstruccionesTodas[cidInt].costero)
        {
            recalarga = -0.1998f; // Esto es rebuscadísimo. Para que quede "por encima" cuando coincide Z
        }
        else
        {
            recalarga = 0f;
        }
        

        // Tiny random shift of at most 0.001 on x and z, applied equally to the start and end
        // positions.
        float xalea = Random.Range(-0.001f, 0.001f);
        float zalea = Random.Range(-0.001f, 0.001f);

        // InicPos is FinPos lowered by 2 units. These are the start and end given to
        // animacionConstruir.
        Vector3 InicPos = new Vector3(itox(i) + figura.degalageX + xalea, (-0.02f * escala) + recalarga - 2, itox(j) + figura.degalageZ + zalea);
        Vector3 FinPos = new Vector3(itox(i) + figura.degalageX + xalea, (-0.02f * escala) + recalarga, itox(j) + figura.degalageZ + zalea);

        // The model is created directly at its final position. The coroutine, when it runs, is
        // what moves it.
        GameObject Construccion = Instantiate(Figuras3D[figura.figura], FinPos, Quaternion.Euler(0,figura.rotacion,0));

        // Light overlays become children of the building, so they are removed with it. They are
        // visible only while noche is set.
        if (figura2luces.ContainsKey(figura.figura))
        {
            GameObject LucesOn = Instantiate(Figuras3D[figura2luces[figura.figura]], FinPos, Quaternion.Euler(0, figura.rotacion, 0));
            LucesOn.transform.parent = Construccion.transform;
            LucesOn.GetComponent<MeshRenderer>().enabled = noche;
        }

        if (figura2lucesRojas.ContainsKey(figura.figura))
        {
            GameObject LucesOn = Instantiate(Figuras3D[figura2lucesRojas[figura.figura]], FinPos, Quaternion.Euler(0, figura.rotacion, 0));
            LucesOn.transform.parent = Construccion.transform;
            LucesOn.GetComponent<MeshRenderer>().enabled = noche;
        }

        // Subtracting recalarga puts the minimap square back at base height. Rotating 90 degrees
        // on X lays it flat.
        GameObject Cuadro = Instantiate(cuadroMiniMapa, FinPos-recalarga*Vector3.up, Quaternion.Euler(90, figura.rotacion, 0));
        Cuadro.transform.parent = Construccion.transform;

        // Extra moving parts for specific building codes. The index into Rotadores is fixed for
        // each code.
        if (ConstruccionesTodas[cidInt].noCod == "eolica")
        {
            GameObject Rotador = Instantiate(Rotadores[0], FinPos - recalarga * Vector3.up, Quaternion.Euler(90, figura.rotacion, 0));
            Rotador.transform.parent = Construccion.transform;
            Rotador.GetComponent<rotaObjeto>().aleatorio = true;
        }

        if (ConstruccionesTodas[cidInt].noCod == "molinoAgua")
        {
            GameObject Rotador = Instantiate(Rotadores[1], FinPos - recalarga * Vector3.up, Quaternion.Euler(90, figura.rotacion, 0));
            Rotador.transform.parent = Construccion.transform;
        }

        if (ConstruccionesTodas[cidInt].noCod == "petrolera")
        {
            GameObject Rotador = Instantiate(Rotadores[2], FinPos - recalarga * Vector3.up, Quaternion.Euler(90, figura.rotacion, 0));
            Rotador.transform.parent = Construccion.transform;
            Rotador.GetComponent<rotaObjeto>().parcial = true;
        }

        if (ConstruccionesTodas[cidInt].noCod == "metroBase")
        {
            GameObject Rotador = Instantiate(Rotadores[3], FinPos - recalarga * Vector3.up, Quaternion.Euler(90, figura.rotacion, 0));
            Rotador.transform.parent = Construccion.transform;
            Rotador.GetComponent<rotaObjeto>().avanzar = true;
            // posInicial stores the world position of the moving part at spawn time.
            Rotador.GetComponent<rotaObjeto>().posInicial = Rotador.GetComponent<rotaObjeto>().loRoto.transform.position;

        }

        //El if de abajo se activa cuando el string de color nos sirve, y el de fuera por si el string es vacío.
        Color miColor;
        // The table color is a hex string without '#'. If it does not parse, for example when it
        // is empty, the color from Constru2Color is used instead.
        if (ColorUtility.TryParseHtmlString("#" + ConstruccionesTodas[cidInt].color, out miColor))
        {
            Cuadro.GetComponent<SpriteRenderer>().color = miColor;
        }
        else
        {
            Cuadro.GetComponent<SpriteRenderer>().color = Constru2Color(cidInt);
        }

        // The square is a child, so dividing by the building's x scale cancels it. With a local
        // scale of 2, faktor is 2 and a 3x1 footprint gives a local size of (6, 2).
        float faktor = 4f / Construccion.transform.localScale.x;
        // Adding 9000, a multiple of 180, keeps negative angles non-negative before the modulo:
        // -90 gives 8910 % 180 = 90. Footprints turned by 90 or 270 degrees swap X and Z.
        if ((figura.rotacion + 9000) % 180 != 0) Cuadro.transform.localScale = new Vector3(figura.patioZ * faktor, figura.patioX * faktor, faktor);
        else Cuadro.transform.localScale = new Vector3(figura.patioX * faktor, figura.patioZ * faktor, faktor);
        // Keeps the anchor's previous object, which is needed below when nothing was destroyed.
        GameObject guardarLoQueHayAca = mapa[i, j].Objeto;
        //Porque si conecta, ya captó qué animación hacerle.
        if (ConstruccionesTodas[cidInt].conectaCon.Count > 0) sinAnimacion = true;
        // Both branches store the object and apply the footprint scaling in the same way. Only the
        // second one animates the rise from InicPos.
        if ((ConstruccionesTodas[cidInt].esCamino || ConstruccionesTodas[cidInt].noCod=="protoCampo" || ConstruccionesTodas[cidInt].noCod=="protoCampoDesertico" || ConstruccionesTodas[cidInt].agua) || sinAnimacion || !yaExistia ) 
        {
            mapa[i, j].Objeto = Construccion;
            mapa[i, j].Objeto.transform.localScale = new Vector3(mapa[i, j].Objeto.transform.localScale.x * figura.escalamientoX, mapa[i, j].Objeto.transform.localScale.y,
                mapa[i, j].Objeto.transform.localScale.z * figura.escalamientoZ);
        }
        else
        {
            mapa[i, j].Objeto = Construccion;
            mapa[i, j].Objeto.transform.localScale = new Vector3(mapa[i, j].Objeto.transform.localScale.x * figura.escalamientoX, mapa[i, j].Objeto.transform.localScale.y,
                mapa[i, j].Objeto.transform.localScale.z * figura.escalamientoZ);
            StartCoroutine(animacionConstruir(InicPos, FinPos, mapa[i, j].Objeto));
        }
        // When the old objects were kept (a maritime building placed with conBoton), the new model
        // is attached under the previous object instead.
        if (!yaExistia)
        {
            mapa[i, j].Objeto.transform.parent = guardarLoQueHayAca.transform;
        }

        // Aca escribir todo lo que se construyó sumando recursosGlobales.
        int XCuadr = 0;

        // The number of times storage and production are added: once for per-building types,
        // otherwise once per footprint cell. Destruir's removal loop mirrors this.
        if (ConstruccionesTodas[cidInt].porConstruccion)
        {
            XCuadr = 1;
        }
        else
        {
            XCuadr = figura.patioX * figura.patioZ;
        }
        for (int XC = 0; XC < XCuadr; XC+=1)
        {
            // The two trailing true flags appear in Destruir as false for removal, so the first
            // flag selects adding or subtracting.
            SumarRecursosX(ConstruccionesTodas[cidInt].guarda, misStorage, true, true);
            SumarRecursosX(ConstruccionesTodas[cidInt].proAc, misRecursosAcumulablesTasaX, true, true);
            SumarRecursosXAbs(ConstruccionesTodas[cidInt].proAc, misRecursosAcumulablesTasaBruta,
                true);
        }

        // The price `pre` is subtracted from the accumulated resources. Destruir passes
        // gratisSinRaiz true when it rebuilds water or a root building, so those rebuilds are
        // free.
        if (gratisSinRaiz == false)
        {
            SumarRecursosX(ConstruccionesTodas[cidInt].pre, misRecursosAcumulablesX, false, false);            
        }

        // Dictionary.Add throws if an entry already exists for these coordinates; Destruir drops
        // the entry of the building it removes.
        if (ConstruccionesTodas[cidInt].extrae != null)
        {
            // The extraction target comes from RecursoAExplotar and is null when no suitable
            // resource is within reach.
            misNaturalezaExplotada2.Add(new Coordenadas(i, j), new RecursosExplotando(RecursoAExplotar(i, j, ConstruccionesTodas[cidInt]), ConstruccionesTodas[cidInt].cuantoExtrae));
        }

        if (mapa[i,j].Objeto != null)
        {
            // The tag "bloque" is the same tag PonerRecurso puts on resource tiles.
            mapa[i, j].Objeto.transform.tag = "bloque";
        }
        

        if (empezamos)
        {
            // The resource panel and the tutorial refresh only once empezamos is set. Placements
            // made before that skip these calls.
            ControlSc.PoneCuadroRecursos();
            ControlSc.TextoRecursos2();
            ControlSc.actualizaTutorial();
        }

        if (!haConstruidoUnCamino && ConstruccionesTodas[cidInt].esCamino)
        {
            // Records the first road ever built; later roads leave caminoReali and caminoRealj
            // unchanged.
            haConstruidoUnCamino = true;
            caminoReali = i;
            caminoRealj = j;
        }

        //Poner sonido:
        if (ConstruccionesTodas[cidInt].SE_probability>0 && Random.value < ConstruccionesTodas[cidInt].SE_probability && conSonido)
        {
            // A sound emitter is spawned with chance SE_probability: with 0.25, about one
            // placement in four gets one. Clips are resolved by name, and unmatched names leave
            // null entries.
            GameObject Soniditos = Instantiate(Chincol, Vector3.zero, Quaternion.Euler(0, 0, 0));
            Soniditos.transform.parent = mapa[i, j].Objeto.transform;
            Soniditos.transform.localPosition = Vector3.zero;
            Soniditos.GetComponent<efectosSonido>().espera = ConstruccionesTodas[cidInt].SE_delay;
            Soniditos.GetComponent<efectosSonido>().clips = new AudioClip[ConstruccionesTodas[cidInt].SE_list.Count];
            for (int h = 0; h < ConstruccionesTodas[cidInt].SE_list.Count; h++)
            {
                Soniditos.GetComponent<efectosSonido>().clips[h] = RuidosString2Clip(InicSc.ruiditos, ConstruccionesTodas[cidInt].SE_list[h]);
            }
        }

        // nivelPoliticas only rises. A building of a lower or equal level adds no policy menu.
        if (ConstruccionesTodas[cidInt].nivelPolitica > nivelPoliticas)
        {
            nivelPoliticas = ConstruccionesTodas[cidInt].nivelPolitica;
            ControlSc.AgregaMenuPolitica(nivelPoliticas);
        }

        //TUTORIAL:
        if (ConstruccionesTodas[cidInt].noCod == "minimercado" || ConstruccionesTodas[cidInt].noCod == "feria") ControlSc.PasaTutorial("servicios");
        // These building codes advance the matching tutorial steps.
        if (ConstruccionesTodas[cidInt].noCod == "vulcanizacion" || ConstruccionesTodas[cidInt].noCod == "ferreteria") ControlSc.PasaTutorial("ferramentas");

    }

    /// <summary>
    /// Returns the first clip whose name matches. If none matches, it prints an error and returns
    /// null.
    /// </summary>
    public AudioClip RuidosString2Clip(AudioClip[] ruiditos, string cualRuido)
    {
        for (int h = 0; h < ruiditos.Length; h++)
        {
            if (ruiditos[h].name == cualRuido) return ruiditos[h];
        }
        print("ERROR: No encontré " + cualRuido);
        return null;
    }

    /// <summary>
    /// Searches square rings at distances 1 to distanciaExtraccion around a footprint of size
    /// taille, and returns the first cell whose resource matches extrae, is older than
    /// edadMinimaParaExplotar and is not yet in misNaturalezaExplotada. It returns null if there is
    /// no match. For a 1x1 building at (5,5), with d=1 and k=-1, it checks (6,4), (4,5), (5,6) and
    /// (4,4) in that order.
    /// </summary>
    public RecursosClass RecursoAExplotar(int i, int j,ConstruClass constru)
    {
        int[] taille = ControlSc.CalcularTailleModelo(constru.noCod);
        int ip;
        int jp;
        if (constru != null && constru.extrae != null)
        {
            // Nearer rings are scanned first, so the closest match wins, and ties go to the
            // earlier side checked.
            for (int d = 1; d <= constru.distanciaExtraccion; d++) //d=distancia
            {
                for (int k = -d; k <= d; k++)
                {
                    // The far side in i starts past the footprint, so taille[0] is added. The near
                    // side below uses i-d directly.
                    ip = Limites(i+d+taille[0]-1); //Porque si es mayor que d=1, los anteriores ya los chequeé
                    jp = Limites(j+k);
                    if (mapa[ip, jp].recurso != null && mapa[ip, jp].recurso.recurso!=null && !misNaturalezaExplotada.ContainsKey(mapa[ip,jp].recurso) && mapa[ip, jp].recurso.recurso == constru.extrae && mapa[ip, jp].edad>edadMinimaParaExplotar) return mapa[ip, jp].recurso;

                    ip = Limites(i-d); //Porque si es mayor que d=1, los anteriores ya los chequeé
                    jp = Limites(j+k+1);
                    if (mapa[ip, jp].recurso != null && mapa[ip, jp].recurso.recurso != null && !misNaturalezaExplotada.ContainsKey(mapa[ip,jp].recurso) &&  mapa[ip, jp].recurso.recurso == constru.extrae && mapa[ip, jp].edad>edadMinimaParaExplotar) return mapa[ip, jp].recurso;

                    ip = Limites(i+k+1); //Porque si es mayor que d=1, los anteriores ya los chequeé
                    jp = Limites(j+d+taille[1]-1);
                    if (mapa[ip, jp].recurso != null && mapa[ip, jp].recurso.recurso != null && !misNaturalezaExplotada.ContainsKey(mapa[ip,jp].recurso) &&  mapa[ip, jp].recurso.recurso == constru.extrae && mapa[ip, jp].edad>edadMinimaParaExplotar) return mapa[ip, jp].recurso;

                    ip = Limites(i+k); //Porque si es mayor que d=1, los anteriores ya los chequeé
                    jp = Limites(j-d);
                    if (mapa[ip, jp].recurso != null && mapa[ip, jp].recurso.recurso != null && !misNaturalezaExplotada.ContainsKey(mapa[ip,jp].recurso) &&  mapa[ip, jp].recurso.recurso == constru.extrae && mapa[ip, jp].edad>edadMinimaParaExplotar) return mapa[ip, jp].recurso;
                }
            }

        }

        return null;
    }

    /// <summary>
    /// Puts the grass of the cell's biome on (i, j) and resets the cell to it. The previous object
    /// is not destroyed here, so callers do that first.
    /// </summary>
    public void PonerNada (int i, int j)
    {
        string nombrePasto = "pasto"+mapa[i, j].bioma.ToString(); //Para ser más "genérico", después menos hermoso
        EmplazamientoClass figura = cid2figura(nombrePasto, i, j);
        mapa[i, j].Objeto = Instantiate(Figuras3D[figura.figura], new Vector3(itox(i), -0.02f * escala, itox(j)), Quaternion.Euler(0, 0, 0));
        // Grass flagged as fondo leaves the cell as nada, otherwise it counts as naturaleza.
        if (!RecursosTodos[recursoString2int(nombrePasto)].fondo) mapa[i, j].tipoEsc = TipoEscaque.naturaleza;
        else mapa[i, j].tipoEsc= TipoEscaque.nada;
        mapa[i, j].emplazamiento = figura;
        mapa[i, j].constru = null;
        // Each cell gets its own copy of the resource, stamped with its coordinates.
        mapa[i, j].recurso = CopiarRecursoClass(RecursosTodos[recursoString2int(nombrePasto)]);
        mapa[i, j].recurso.xo = i;
        mapa[i, j].recurso.yo = j;
        GameObject Cuadro = Instantiate(cuadroMiniMapa, mapa[i, j].Objeto.transform.position, Quaternion.Euler(90, figura.rotacion, 0));
        Cuadro.transform.parent = mapa[i, j].Objeto.transform;
        Color miColor;
        if (ColorUtility.TryParseHtmlString("#"+RecursosTodos[recursoString2int(nombrePasto)].color, out miColor))
        {
            Cuadro.GetComponent<SpriteRenderer>().color = miColor;
        }
        else
        {
            // Argument -2 is the fallback color used for natural tiles when the hex string does
            // not parse.
            Cuadro.GetComponent<SpriteRenderer>().color = Constru2Color(-2);
        }
        
    }

    /// <summary>
    /// Replaces the cell's object with resource recString at a random quarter-turn rotation. It
    /// also randomly mirrors the object on X, using a scale factor of -1 or 1.
    /// </summary>
    public void PonerRecurso(string recString, int i, int j)
    {
        EmplazamientoClass figura = cid2figura(recString, i, j);
        float rotacion = (Random.Range(0,4) * 90);
        float Volteada = (Random.Range(0, 2) * 2 - 1);
        Destroy(mapa[i, j].Objeto);
        mapa[i, j].Objeto = Instantiate(Figuras3D[figura.figura], new Vector3(itox(i), -0.02f * escala, itox(j)), Quaternion.Euler(0, rotacion, 0));
        mapa[i, j].Objeto.transform.localScale = new Vector3(mapa[i, j].Objeto.transform.localScale.x * Volteada, mapa[i, j].Objeto.transform.localScale.y, mapa[i, j].Objeto.transform.localScale.z);
        mapa[i, j].Objeto.transform.tag = "bloque";
        mapa[i, j].emplazamiento = figura;
        if (!RecursosTodos[recursoString2int(recString)].fondo) mapa[i, j].tipoEsc = TipoEscaque.naturaleza;
        else mapa[i, j].tipoEsc = TipoEscaque.nada;
        mapa[i, j].recurso = CopiarRecursoClass(RecursosTodos[recursoString2int(recString)]);
        mapa[i, j].recurso.xo = i;
        mapa[i, j].recurso.yo = j;
        // The minimap square uses figura.rotacion, not the random rotation given to the model.
        GameObject Cuadro = Instantiate(cuadroMiniMapa, mapa[i, j].Objeto.transform.position, Quaternion.Euler(90, figura.rotacion, 0));
        Cuadro.transform.parent = mapa[i, j].Objeto.transform;
        Color miColor;
        if (ColorUtility.TryParseHtmlString("#" + RecursosTodos[recursoString2int(recString)].color, out miColor))
        {
            Cuadro.GetComponent<SpriteRenderer>().color = miColor;
        }
        else
        {
            Cuadro.GetComponent<SpriteRenderer>().color = Constru2Color(-2);
        }
        
    }

    /// <summary>
    /// Maps a patio cell to its anchor cell. Any other cell type is returned unchanged. An
    /// out-of-bounds pair is only printed, and mapa is still indexed afterwards.
    /// </summary>
    public int[] ijPatio2ijLonko(int i, int j)
    {
        if (Fuera(i, j)) print(i.ToString() + " y " + j.ToString() + " están fuera!");
        if (mapa[i, j].tipoEsc == TipoEscaque.patio)
        {
            int ii = mapa[i, j].celdaLonko[0];
            j = mapa[i, j].celdaLonko[1];
            i = ii;
        }
        return new int[] { i,j};
    }


    
    /// <summary>
    /// Removes whatever occupies (i, j). construyeNada refills cleared cells with grass. conBoton
    /// turns bridges and maritime buildings back into water, and can rebuild the root building
    /// outside DentroDelArea.
    /// </summary>
    public void Destruir(int i, int j, bool construyeNada = true, bool conBoton = false)
    {
        bool esMaritimo=false;
        int contador = 1;
        if (Fuera(i, j)) // la agregué porque scriptWiki tiraba que i y j estaban afuera
        {
            Debug.Log("Chucha: " + i.ToString() + ", "+j.ToString()+" está fuera del mundo");
            return;
        }
        // This is checked before the coordinates are moved to the anchor, so esMaritimo is true
        // only when (i, j) itself is the anchor.
        if (mapa[i,j].tipoEsc== TipoEscaque.construccion && mapa[i, j].constru.maritime > 0) esMaritimo = true;
        if (mapa[i, j].tipoEsc == TipoEscaque.construccion || mapa[i, j].tipoEsc== TipoEscaque.patio || mapa[i, j].tipoEsc == TipoEscaque.camino || mapa[i, j].tipoEsc==TipoEscaque.puente)
        {
            int[] nijs = ijPatio2ijLonko(i, j);
            i = nijs[0];
            j = nijs[1];
            // The counter is the footprint cell count, used below for per-cell types, and it stays
            // 1 for non-construction anchors.
            if (mapa[i, j].tipoEsc == TipoEscaque.construccion) contador = mapa[i, j].emplazamiento.patioX * mapa[i, j].emplazamiento.patioZ;
            // The object is removed at once for road or bridge anchors, fields when construyeNada
            // is set, water, or when no building is selected (whichBuilding -1). Other cases get a
            // delayed removal.
            if (mapa[i, j].tipoEsc != TipoEscaque.construccion || (mapa[i, j].constru != null && ((mapa[i, j].constru.noCod == "protoCampo" || mapa[i, j].constru.noCod == "protoCampoDesertico") && construyeNada || mapa[i, j].constru.agua) || ControlSc.whichBuilding==-1) )
            {
                Destroy(mapa[i, j].Objeto);
            }
            else if (esMaritimo)
            {
                // For maritime buildings only the children are removed, except those tagged
                // "alerta", and the parent object stays.
                foreach (Transform hijo in mapa[i, j].Objeto.transform)
                {
                    if (hijo.transform.tag != "alerta")
                    {
                        Destroy(hijo.gameObject, tiempoTransicion);
                    }
                    
                }
            }
            else if (mapa[i, j].tipoEsc == TipoEscaque.construccion && mapa[i, j].constru.conectaCon.Count>0)
            {
                Destroy(mapa[i, j].Objeto);
            }
            else
            {
                Destroy(mapa[i, j].Objeto, tiempoTransicion);
            }

            // If the code is unknown, this only logs. Counters, rates and cell state are then left
            // untouched.
            int cId = cidString2int(mapa[i, j].constru.noCod);
            if (cId<0) Debug.Log("Chucha: "+ mapa[i, j].constru.noCod + " no existe");
            else
            {
                if (ConstruccionesTodas[cId].porConstruccion) ConstruccionesTodas[cId].nHay -= 1;
                else ConstruccionesTodas[cId].nHay -= contador;
                ActivaPoliticaAsociadaConstruccion(cId);
                ControlSc.ModificaLogro(cId);
                // LiberarExplotacion is called here, before the footprint cells are reset.
                LiberarExplotacion(i, j);
                EmplazamientoClass figura = mapa[i, j].emplazamiento;
                //En principio no debería haberse modificado entre construir y destruir nada.
                for (int x = 0; x < figura.patioX * figura.patioZ; x = x + 1)
                {
                    SumarRecursosX(ConstruccionesTodas[cId].proAc, misRecursosAcumulablesTasaX, false, true);
                    SumarRecursosXAbs(ConstruccionesTodas[cId].proAc, misRecursosAcumulablesTasaBruta, false);
                    SumarRecursosX(ConstruccionesTodas[cId].guarda, misStorage, false, true);
                    
                    if (ConstruccionesTodas[cId].porConstruccion) break;
                }

                // Bridges, and maritime anchors removed with conBoton, become biome water again
                // through a free, animated Construir with a 1x1 figure from CualAgua.
                if ((mapa[i,j].tipoEsc == TipoEscaque.puente || (mapa[i,j].tipoEsc==TipoEscaque.construccion && mapa[i,j].constru.maritime>0)) && conBoton)
                {
                    mapa[i, j].tipoEsc = TipoEscaque.agua;
                    int[] posiAgua = CualAgua(i,j,ConstruccionesTodas[biomizarConstrus("agua",i,j)].noCod);
                    EmplazamientoClass figura2 = new EmplazamientoClass(posiAgua[0], posiAgua[1], 1, 1, 0, 0, 1, 1);
                    Construir(cidString2int("agua"),i,j,figura2,false,true,false);
                    ActualizaAguasAdjyacentes(i, j);
                    // Clearing emplazamiento after Construir marks the water as not built, even
                    // though Construir just set it.
                    mapa[i, j].emplazamiento = null; // Ahora ya no "está construido" el agua
                    mapa[i, j].miPaciencia = 0;
                }
                else
                {
                    // Each footprint cell is either rebuilt as the root building or reset to
                    // empty, with its age and patience zeroed.
                    foreach (int[] ij in EscaquesAfectados(i, j, mapa[i,j].emplazamiento))
                    {
                        if (conBoton && ControlSc.DentroDelArea(ij[0], ij[1])==false && ConstruccionesTodas[cId].raiz!=null)
                        {
                            EmplazamientoClass figura2 = cid2figuraX(ConstruccionesTodas[cId].raiz, ij[0], ij[1], true);
                            // Only 1x1 root figures are rebuilt, free and without animation.
                            // Larger root figures fall back to clearing the cell.
                            if (figura2.patioZ == 1 && figura2.patioX == 1) Construir(cidString2int(ConstruccionesTodas[cId].raiz), ij[0], ij[1], figura2, false, true, true /* clarito aquí por la iluminacion switchOn se mostraba el sin valor*/ ) ;
                            else
                            {
                                mapa[ij[0], ij[1]].tipoEsc = TipoEscaque.nada;
                                mapa[ij[0], ij[1]].emplazamiento = null;
                                mapa[ij[0], ij[1]].constru = null;
                                mapa[ij[0], ij[1]].miPaciencia = 0;
                                mapa[ij[0], ij[1]].edad = 0;
                                if (construyeNada) PonerNada(ij[0], ij[1]);
                            }
                            
                        }
                        else
                        {
                            mapa[ij[0], ij[1]].tipoEsc = TipoEscaque.nada;
                            mapa[ij[0], ij[1]].emplazamiento = null;
                            mapa[ij[0], ij[1]].constru = null;
                            mapa[ij[0], ij[1]].miPaciencia = 0;
                            mapa[ij[0], ij[1]].edad = 0;
                            if (construyeNada) PonerNada(ij[0], ij[1]);
                        }
                    }
                }
            }
        }
        else
        {

            // Natural tiles are removed unless the removal comes with conBoton and the resource is
            // marked indestructible.
            if (mapa[i, j].tipoEsc == TipoEscaque.naturaleza && (!conBoton || !RecursosTodos[recursoString2int(mapa[i,j].recurso.nombreCodigo) ].indestructible))
            {
                Destroy(mapa[i, j].Objeto);
                mapa[i, j].tipoEsc = TipoEscaque.nada;
                mapa[i, j].emplazamiento = null;
                // The quantity is zeroed before the reference is dropped, so other holders of that
                // object see it as empty.
                mapa[i, j].recurso.cantidad = 0;
                mapa[i, j].recurso = null;
                mapa[i, j].edad = 0;
                if (construyeNada) PonerNada(i,j);
            }
            else if (mapa[i, j].tipoEsc == TipoEscaque.agua && mapa[i,j].aguaBase==false)
            {
                Destroy(mapa[i, j].Objeto);
                mapa[i, j].tipoEsc = TipoEscaque.nada;
                mapa[i, j].emplazamiento = null;
                if (mapa[i,j].recurso != null) mapa[i, j].recurso.cantidad = 0;
                mapa[i, j].recurso = null;
                if (construyeNada) PonerNada(i, j);
            }
            
        }
    }

    /// <summary>
    /// Returns the index of the first building with this code, or -1 if there is none.
    /// </summary>
    public int cidString2int(string cid)
    {
        int i = 0;
        foreach (ConstruClass a in ConstruccionesTodas)
        {
            if (cid == a.noCod) return i;
            i=i+1;
        }
        return -1;
    }

    /// <summary>
    /// Esta función devuelve el objeto asociado al cid.
    /// </summary>
    /// <param name="cid">Código ID de la construcción a agregar (str)</param>
    /// <returns>La información constructiva de aquel CID.</returns>    
    public ConstruClass cidString2Constru(string cid, bool habla=true)
    {
        // The search runs twice on a hit: once for the check and once for the index.
        if (cidString2int(cid) < 0)
        {
            if (habla) print("No encontró " + cid);
            return null;
        }
        else return ConstruccionesTodas[cidString2int(cid)];
        
    }

    /// <summary>
    /// Unlike cidString2int, a miss returns 0, which cannot be told apart from a match on the first
    /// resource.
    /// </summary>
    public int recursoString2int(string cid)
    {
        int i = 0;
        foreach (RecursosClass a in RecursosTodos)
        {
            if (cid == a.nombreCodigo) return i;
            i = i + 1;
        }
        return 0;
    }

    /// <summary>
    /// Also returns 0 on a miss, which is the same as a match on the first entry.
    /// </summary>
    public int recursoAcumulableString2int(string cid)
    {
        int i = 0;
        foreach (RecursosAcumulablesClass a in RecursosAcumulablesX)
        {
            if (cid == a.nombreCodificado)
            {
                return i;
            }

            i = i + 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns porteX and porteY of the first model for this code, or 1x1 if no model matches.
    /// </summary>
    public int[] cid2size(string cid)
    {
        foreach (ModeloClass a in ModelosTodos)
        {
            if (cid == a.noCodCon) return new[] { a.porteX, a.porteY };
        }

        return new[] { 1, 1 }; //Si hay error, solo ponga este que no importa
    }

    /// <summary>
    /// Shuffles in place with Fisher–Yates and returns the same list. The integer Random.Range
    /// excludes its upper bound, so r runs from t to Count-1.
    /// </summary>
    public List<ModeloClass> ShuffleModelos(List<ModeloClass> modelos)
    {
        for (int t = 0; t < modelos.Count; t++)
        {
            ModeloClass tmp = modelos[t];
            int r = Random.Range(t, modelos.Count);
            modelos[t] = modelos[r];
            modelos[r] = tmp;
        }
        return modelos;
    }

    /// <summary>
    /// True if any model for this code is flagged soloInterno.
    /// </summary>
    public bool HayModeloDelTipoSI(string cid)
    {
        foreach(ModeloClass a in ModelosTodos)
        {
            if (cid == a.noCodCon && a.soloInterno) return true;
        }
        return false;
    }

}
