/*
 * Builds the rich-text strings shown in the info panel for map tiles and building types, using
 * TextMeshPro tags such as bold, colour, size, sprite and LINK. TextoInformativo reads one map
 * tile and covers debug data, natural resources and water. For a tile holding a building it passes
 * the building to TextoInformativoUnico, which adds sections for lock requirements, cost,
 * production, radius needs, extraction, road access and upgrades. Nearly every method reads the
 * shared MotorSc tables: map, buildings, models, resources and global variables. TextoInformativo
 * also stores the inspected tile in fields such as cidInforma, iInfo and jInfo. The rest of the
 * file holds model-footprint helpers, a camera transition coroutine, the unlock refresh that
 * rebuilds the buildable lists, and tutorial and minimap helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using TMPro;
using UnityEngine.EventSystems;
using System.Linq;
using Postpo = UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using static ControlOpciones;
using Memory;
using SpiffyBit.Localization;

public partial class Control : MonoBehaviour
{
    /// <summary>
    /// Describes one building type as seen at tile (i, j). preConstruir marks a placement preview:
    /// it adds the cost, asks RecursoAExplotar about extraction, and shows upgrades as plain names
    /// instead of links. It also leaves out connectivity and road-network notes. salto inserts
    /// blank lines after the name.
    /// </summary>
    public string TextoInformativoUnico(Motor.ConstruClass laConstru, int i, int j,bool salto, bool preConstruir=false)
    {
        // These flags are set by a scan of proAc further down, so a Production or Consumption
        // header appears only when at least one entry of that sign exists.
        bool tieneProducciones = false;
        bool tieneConsumos = false;
        string texto = "";

        Motor.ConstruClass conInfo;
        // An entry with muestraConstruible set acts as a proxy. Its own name and cost are kept in
        // conInfo, while every other section reads the building it names. For example, proxy X
        // pointing at "Y" shows X's title and cost but Y's production and needs.
        if (laConstru.muestraConstruible == null)
        {
            conInfo = laConstru;
        }
        else
        {
            conInfo = laConstru;
            laConstru = MotorSc.ConstruccionesTodas[MotorSc.cidString2int(laConstru.muestraConstruible)];
        }


        // Coordinates, biome and connectivity appear only in debug mode. Connectivity is skipped
        // in preview because the tile has no placed building yet.
        if (MotorSc.mostrarProbando)
        {
            texto = i.ToString() + ", " + j.ToString() + " Bioma: " + MotorSc.mapa[i, j].bioma.ToString() +"\n";
            if (!preConstruir)
            {
                texto += "conectividad: " + MotorSc.mapa[i, j].conectividad.ToString() + "\n";
            }
        }

        texto = texto+ "<b>" + NombreConstru(conInfo.noCod) + "</b>\n";
        if (salto)
        {
            texto += "\n \n \n"; 
        }
        if (laConstru.texto != null)
        {
            texto = texto + "\n\n<size=15>" + laConstru.texto + "</size>";
        }
        else
        {
           texto += "\n";
        }

        // Unavailable buildings stop here, after the name and description, so no stats or
        // requirements are listed for them.
        if (laConstru.noDisponible)
        {
            return (texto + "\n\n<color=red>" +  Localization.Get("52") + "</color>");
        }
        // This size tag is opened once and applies to every section appended after it.
        texto = texto + "<size=" + TailleTexto(false).ToString() + ">";

        //¿esta desbloqueado el edificio?
        if (MotorSc.Bloqueado(laConstru.desbloquea, laConstru.cid))
        {
            // Requirements are matched to global variables by nombreCodificado. Unmet ones are
            // red: with 30 of a needed 50 the line reads " 30 / 50 name" in red. A requirement
            // with no matching global variable adds no line.
            texto += "\n<color=red>Locked</color>\nUnlocked requirements:\n";
            foreach (KeyValuePair<string, float> entry in laConstru.desbloquea)
            {
                foreach (KeyValuePair<Motor.VariableGlobalClass, float> varGlobal in MotorSc.misVariablesGlobales)
                {
                    if (varGlobal.Key.nombreCodificado == entry.Key)
                    {
                        if (varGlobal.Value < entry.Value)
                        {
                            texto = texto + " <color=red>" + varGlobal.Value.ToString() + " / " + entry.Value.ToString() + " " + varGlobal.Key.nombre + "</color>\n";
                        }
                        else
                        {
                            texto = texto + " " + varGlobal.Value.ToString() + " / " + entry.Value.ToString() + " " + varGlobal.Key.nombre + "\n";
                        }
                    }
                }
            }
        }
        // The cost is read from conInfo, so a proxy shows its own price. A resource whose stock is
        // below the price is shown in red.
        if (preConstruir && conInfo.pre.Count>0)
        {
            texto += "\nCost: ";
            foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> entry in conInfo.pre)
            {
                if (MotorSc.misRecursosAcumulablesX[entry.Key] >= entry.Value)
                {
                    texto +=  entry.Value.ToString() + "<sprite name=" + entry.Key.nombreIcono + "> ";
                }
                else if (MotorSc.misRecursosAcumulablesX[entry.Key] < entry.Value)
                {
                    texto = texto + "<color=red>" +  entry.Value.ToString() + "<sprite name=" + entry.Key.nombreIcono + ">   </color> ";
                }
            }
        }
        // Zero values count as neither production nor consumption, so they never print.
        if (laConstru.proAc.Count > 0)
        {
            foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> entry in laConstru.proAc)
            {
                if (entry.Value > 0)
                {
                    tieneProducciones = true;
                }
                else if (entry.Value < 0)
                {
                    tieneConsumos = true;
                }
            }
        }

        if (tieneProducciones)
        {
            texto += "\nProduction:  ";
            foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> entry in laConstru.proAc)
            {
                if (entry.Value > 0)
                {
                    texto += entry.Value.ToString() + "<sprite name=\"" + entry.Key.nombreIcono + "\">";
                }
            }
        }

        if (tieneConsumos)
        {
            texto += "\nConsumption:  ";
            foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> entry in laConstru.proAc)
            {
                if (entry.Value < 0)
                {
                    // A consumed resource is shown plainly only if it is in both the stock and
                    // rate tables, its stock is above zero, and its rate is not negative. For
                    // example, stock 5 with rate -2 is shown in red.
                    if (MotorSc.misRecursosAcumulablesX.ContainsKey(entry.Key) && MotorSc.misRecursosAcumulablesX[entry.Key] > 0 && MotorSc.misRecursosAcumulablesTasaX.ContainsKey(entry.Key) && (MotorSc.misRecursosAcumulablesTasaX[entry.Key]>=0))
                    {
                        texto += (-entry.Value).ToString() + "<sprite name=\"" + entry.Key.nombreIcono + "\">";
                    }
                    else
                    {
                        texto += "<color=red>" + (-entry.Value).ToString() + "<sprite name=\"" + entry.Key.nombreIcono + "\"> </color> ";
                    }
                }
            }
        }

        // Storage lists every entry as stored, with no sign filtering.
        if (laConstru.guarda.Count > 0)
        {
            texto += "\nStorage:  ";
            foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> entry in laConstru.guarda)
            {
                texto += entry.Value.ToString() + "<sprite name=\"" + entry.Key.nombreIcono + "\">";
            }
        }


        if (laConstru.proVa.Count>0)
        {
            texto += "\nHas: ";
            foreach (KeyValuePair<Motor.VariablesLocalesClass, float> entry in laConstru.proVa)
            {
                texto = texto + entry.Value.ToString() + " " + entry.Key.nombre + ", ";
            }
            // The loop ran at least once, so the trailing ", " is always there to cut.
            texto = texto.Substring(0, texto.Length - 2);
        }

        string cambioIzq;
        string cambioDer;
        string iniColRange;
        string cambDerRange;

        string hasta;

        // Each local-variable need is counted around (i, j) by VariablesEnUnRadio. masQue turns
        // cuanto into a minimum, otherwise it is a maximum. Needs flagged soloMejora use orange
        // #FF4000 instead of red.
        if (laConstru.necVa.Count>0)
        {
            texto += "\nNeeds:";
            foreach (KeyValuePair<Motor.VariablesLocalesClass, Motor.RadioClass> entry in laConstru.necVa)
            {
                string color = "red";
                if (entry.Value.soloMejora)
                {
                    color = "#FF4000";
                }
                if (entry.Value.masQue)
                {
                    hasta = " or more";
                }
                else
                {
                    hasta = " or less";
                }
                float conteo = MotorSc.VariablesEnUnRadio(i, j, entry.Key, entry.Value.radio, entry.Value.umbral, laConstru.cid, true);
                // Equality passes in both directions. With masQue and cuanto 3, a count of 2 is
                // coloured and a count of 3 is not.
                if (entry.Value.masQue && conteo < entry.Value.cuanto)
                {
                    cambioIzq = "<color="+color+">";
                    cambioDer = "</color>";
                }
                else if (!entry.Value.masQue && conteo > entry.Value.cuanto)
                {
                    cambioIzq = "<color=" + color + ">";
                    cambioDer = "</color>";
                }
                else
                {
                    cambioIzq = "";
                    cambioDer = "";
                }

                // The radius gets blue when it equals alcance2 and brown when it equals alcance.
                // alcance2 is tested first, so blue wins when both match.
                if (laConstru.alcance2 == entry.Value.radio)
                {
                    iniColRange = "<color=#0000FF>";
                    cambDerRange = "</color>";
                }
                else if (laConstru.alcance == entry.Value.radio)
                {
                    iniColRange = "<color=#995500>";
                    cambDerRange = "</color>";
                }
                else
                {
                    iniColRange = "";
                    cambDerRange = "";
                }

                // When umbral is positive, the count is of squares holding at least umbral of the
                // variable, and the wording says so.
                if (entry.Value.umbral > 0)
                {
                    // cambioDer closes the warning colour before the radius so the radius can take
                    // its own colour, then cambioIzq reopens it for the current count.
                    texto = texto + "\n" + cambioIzq + " " + entry.Value.cuanto.ToString() + hasta + " squares with at least " + entry.Value.umbral.ToString() + " " + entry.Key.nombre + " in a " + cambioDer + iniColRange + entry.Value.radio.ToString() + " radius" + cambDerRange + cambioIzq + " (currently " + conteo.ToString() + ")" + cambioDer;
                }
                else
                {
                    texto = texto + "\n" + cambioIzq + " " + entry.Value.cuanto.ToString() + hasta + " " + entry.Key.nombre + " in a " + cambioDer + iniColRange + entry.Value.radio.ToString() + " radius" + cambDerRange + cambioIzq + " (currently " + conteo.ToString() + ")" + cambioDer;
                }
            }
        }

        // Keys are building id strings. ConstrusEnUnRadio counts those buildings within the
        // radius, and the display name is looked up through cidString2int.
        if (laConstru.construRadio.Count > 0)
        {
            texto += "\nBuilding requirements:";
            foreach (KeyValuePair<string, Motor.RadioClass> entry in laConstru.construRadio)
            {
                float conteo = MotorSc.ConstrusEnUnRadio(i, j, laConstru.noCod, entry.Key, entry.Value.radio);
                if ((conteo < entry.Value.cuanto && entry.Value.masQue) || (conteo > entry.Value.cuanto && !entry.Value.masQue))
                {
                    cambioIzq = "<color=red>";
                    cambioDer = "</color>";
                }
                else
                {
                    cambioIzq = "";
                    cambioDer = "";
                }
                if (entry.Value.masQue)
                {
                    hasta = " or more";
                }
                else
                {
                    hasta = " or less";
                }

                if (laConstru.alcance2 == entry.Value.radio)
                {
                    iniColRange = "<color=#0000FF>";
                    cambDerRange = "</color>";
                }
                else if (laConstru.alcance == entry.Value.radio)
                {
                    iniColRange = "<color=#995500>";
                    cambDerRange = "</color>";
                }
                else
                {
                    iniColRange = "";
                    cambDerRange = "";
                }

                // A maximum of zero means the building is forbidden nearby, so the line reads "No
                // <name>" with the current count in brackets.
                if ((entry.Value.cuanto == 0) && (!entry.Value.masQue))
                {
                    texto = texto + "\n" + cambioIzq + "No <b>" + MotorSc.ConstruccionesTodas[MotorSc.cidString2int(entry.Key)].no + "</b> (" + conteo.ToString() + " in a " + cambioDer + iniColRange + entry.Value.radio.ToString() + " radius)" + cambDerRange;
                }
                else
                {
                    texto = texto + "\n" + cambioIzq + " " + entry.Value.cuanto.ToString() + hasta + " <b>" + MotorSc.ConstruccionesTodas[MotorSc.cidString2int(entry.Key)].no + "</b> in a " + cambioDer + iniColRange + entry.Value.radio.ToString() + " radius" + cambDerRange + cambioIzq + " (currently " + conteo.ToString() + ")" + cambioDer;
                }
            }
        }

        // Same pattern for natural resources counted by RecursosEnUnRadio. No section header is
        // added for these lines.
        if (laConstru.necRec.Count > 0)
        {
            foreach (KeyValuePair<Motor.RecursosAcumulablesClass, Motor.RadioClass> entry in laConstru.necRec)
            {
                float conteo = MotorSc.RecursosEnUnRadio(i, j, entry.Key, entry.Value.radio, laConstru.cid);
                if ((conteo < entry.Value.cuanto && entry.Value.masQue) || (conteo > entry.Value.cuanto && !entry.Value.masQue))
                {
                    cambioIzq = "<color=red>";
                    cambioDer = "</color>";
                }
                else
                {
                    cambioIzq = "";
                    cambioDer = "";
                }
                if (entry.Value.masQue)
                {
                    hasta = " or more";
                }
                else
                {
                    hasta = " or less";
                }

                if (laConstru.alcance2 == entry.Value.radio)
                {
                    iniColRange = "<color=#0000FF>";
                    cambDerRange = "</color>";
                }
                else if (laConstru.alcance == entry.Value.radio)
                {
                    iniColRange = "<color=#995500>";
                    cambDerRange = "</color>";
                }
                else
                {
                    iniColRange = "";
                    cambDerRange = "";
                }

                if ((entry.Value.cuanto == 0) && (!entry.Value.masQue))
                {
                    texto = texto + "\n" + cambioIzq + "No natural resources with <b>" + entry.Key.nombre + "</b> (" + conteo.ToString() + " in a " + cambioDer + iniColRange + entry.Value.radio.ToString() + " radius)" + cambDerRange;
                }
                else
                {
                    texto = texto + "\n" + cambioIzq + " " + entry.Value.cuanto.ToString() + hasta + " natural resources with <b>" + entry.Key.nombre + "</b> in a " + cambioDer + iniColRange + entry.Value.radio.ToString() + " radius" + cambDerRange + cambioIzq + " (currently " + conteo.ToString() + ")" + cambioDer;

                }

            }
        }

        // In preview, extraction depends on whether RecursoAExplotar finds a target. For a placed
        // building, misNaturalezaExplotada2 is scanned for an entry whose x and y match this tile.
        if (laConstru.extrae!=null)
        {
            Motor.Coordenadas miCoor = new Motor.Coordenadas(i, j);

            Motor.RecursosExplotando recursoExplotando = null;


            texto += "\nExplotation rate: " + laConstru.cuantoExtrae.ToString() + " " + laConstru.extrae.nombre + " up to " + laConstru.distanciaExtraccion.ToString() + " tiles";
            if (preConstruir)
            {
                if (MotorSc.RecursoAExplotar(i, j, laConstru)== null)
                {
                    texto += "\n<color=red>No natural resources to exploit</color>";
                }
            }
            else
            {
                foreach (var entry in MotorSc.misNaturalezaExplotada2)
                {
                    if (miCoor.x == entry.Key.x && miCoor.y == entry.Key.y)
                    {
                        recursoExplotando = entry.Value;
                        break;
                    }
                }
                if (recursoExplotando == null)
                {
                    texto += "\n<color=red>No natural resources to exploit</color>";
                }
            }

        }

        // conexion is the road search radius. The tile's emplazamiento and the building id are
        // passed to CaminosEnUnRadio.
        if (laConstru.conexion>0)
        {
            if (MotorSc.CaminosEnUnRadio(i, j, laConstru.conexion, MotorSc.mapa[i, j].emplazamiento, laConstru.cid))
            {
                texto = texto + "\nRoad within " + laConstru.conexion.ToString() + " squares";
            }
            else
            {
                texto = texto + "\n<color=red>Road at " + laConstru.conexion.ToString() + " squares</color>";
            }
        }

        // Only placed road tiles get this note. A conectividad of 0 marks them as cut off from the
        // main network.
        if (!preConstruir && MotorSc.EsCamino(i, j, true) && MotorSc.mapa[i, j].conectividad==0)
        {
            texto += "\n<color=red>This road is disconnected from the main road network</color>";
        }

        //es mejorable
        if (laConstru.evoluciona.Count>0)
        {
            string cabecera = "\n_________\n"+ "<size=" + TailleTexto(true).ToString() + ">Upgrades to\n";

            int contadorBucle = 0;

            // The visual list is copied before reversing, so the building's own list keeps its
            // order. Whenever the loop reaches this building's own code, everything gathered so
            // far is dropped. Only entries after it in reversed order survive: reversed [A, B,
            // Self, C] shows only C.
            var correctOrder = new List<string>(laConstru.evolucionaVisual);
            correctOrder.Reverse();
            string textoMejoras = "";
            foreach (string e in correctOrder)
            {
                var construEv = MotorSc.ConstruccionesTodas[MotorSc.cidString2int(e)];

                contadorBucle++;

                // preBloqueado is computed but the text below uses only bloqueado and noDisponible.
                bool preBloqueado = MotorSc.Bloqueado(construEv.preDesbloquea, construEv.cid, true);

                bool bloqueado = MotorSc.Bloqueado(construEv.desbloquea, construEv.cid);
                bool nodisponible = construEv.noDisponible;
                // Locked upgrades are greyed. Ones marked noDisponible say they are not available.
                // The rest list their unlock requirements. Outside preview the name is an
                // underlined LINK carrying the upgrade's noCod.
                if (bloqueado)
                {
                    if (nodisponible)
                    {
                        if (preConstruir)
                        {
                            //el evoluciona en este caso no es clickable
                            textoMejoras = textoMejoras + "\n<b><color=#999999>" + construEv.no + "</color></b>\n<color=#777777>Not available in this version";
                        }
                        else
                        {
                            textoMejoras = textoMejoras+"\n" + "<u><b><color=#999999>" + "<LINK=" + construEv.noCod + ">" + construEv.no + "</LINK>" + "</color></b></u>\n<color=#777777>Not available in this version";
                        }
                        
                    }
                    else
                    {
                        if (preConstruir)
                        {
                            //el evoluciona en este caso no es clickable
                            textoMejoras = textoMejoras + "\n<b><color=#999999>" + construEv.no + "</color></b>\n<color=#777777>To unlock: "; 
                        }
                        else
                        {
                            textoMejoras = textoMejoras + "\n" + "<u><b><color=#999999>" + "<LINK=" + construEv.noCod + ">" + construEv.no + "</LINK>" + "</color></b></u>\n<color=#777777>To unlock: ";
                        }


                        // Each requirement is written as "name: value, " and the final two
                        // characters are trimmed afterwards.
                        foreach (KeyValuePair<string, float> entry in MotorSc.ConstruccionesTodas[MotorSc.cidString2int(e)].desbloquea)
                        {
                            foreach (KeyValuePair<Motor.VariableGlobalClass, float> varGlobal in MotorSc.misVariablesGlobales)
                            {
                                if (varGlobal.Key.nombreCodificado == entry.Key)
                                {
                                    textoMejoras = textoMejoras + varGlobal.Key.nombre + ": " + entry.Value.ToString() + ", ";
                                }
                            }
                        }
                        textoMejoras = textoMejoras.Substring(0, textoMejoras.Length - 2);
                        textoMejoras += "</color>";
                        
                        // Screens taller than 1300 pixels get an extra line between upgrade
                        // entries.
                        if (Screen.height > 1300)
                        {
                            textoMejoras += "\n";
                        }
                    }
                }
                else
                {
                    string masTormentaInfo = "";
                    // An unlocked upgrade is "ready" when it meets placement restrictions and the
                    // rate check. A negative frustracion on the tile adds that no model fits,
                    // quoting the smallest footprint. Restrictions alone give "ready to upgrade
                    // but" followed by Motor's recursoFaltanteAcumulable text.
                    if (MotorSc.SatisfaceRestricciones(MotorSc.cidString2int(e), i, j, null, false,false,true) && MotorSc.TieneRecursosAcumulablesTasa(MotorSc.cidString2int(e)))
                    {
                        if (MotorSc.mapa[i, j].frustracion < 0)
                        {
                            masTormentaInfo = " <color=#884400>ready to upgrade, but no models have been found that fit here. The smallest model is <b>" + DecirTailleModelo(e) + "</b></color>";
                        }
                        else
                        {
                            masTormentaInfo = " <color=#339900>ready to upgrade</color>";
                        }
                    }
                    else if (MotorSc.SatisfaceRestricciones(MotorSc.cidString2int(e), i, j, null, false, false, true))
                    {
                        masTormentaInfo = " <color=#339900>ready to upgrade but "+MotorSc.recursoFaltanteAcumulable+" </color>";
                    }
                    
                    textoMejoras += "\n";

                    // The readiness note is attached only outside preview, next to the clickable
                    // link.
                    if (preConstruir)
                    {
                        textoMejoras = textoMejoras + "<b><color=#504030>" + construEv.no + "</color></b>";
                    }
                    else
                    {
                        textoMejoras = textoMejoras + "<u><b><color=#504030>" + "<LINK=" + construEv.noCod + ">" + construEv.no + "</LINK>" + "</color></b></u>"+ masTormentaInfo;
                    }

                    
                    if (Screen.height > 1300)
                    {
                        textoMejoras += "\n";
                    }
                }
                if (e == laConstru.noCod)
                {
                    textoMejoras = "";
                    contadorBucle = 0;
                }
            }
            // The header is added only if at least one upgrade remained after the reset at this
            // building's own entry.
            if (contadorBucle >0)
            {
                texto = texto + cabecera + textoMejoras;
            }
        }
        return texto;
    }

    /// <summary>
    /// Formats the smallest footprint as width x depth, for example "2x3".
    /// </summary>
    public string DecirTailleModelo(string scid)
    {
        int[] laTaille = CalcularTailleModelo(scid);
        return laTaille[0].ToString() + "x" + laTaille[1].ToString();
    }

    /// <summary>
    /// Moves this object by the tile difference between (i, j) and the tile under Listeneros,
    /// scaled by escala. Depth comes from the z axis. For example, listener at tile (10, 4), target
    /// (12, 4) and escala 2 shift x by +4.
    /// </summary>
    public void irA(int i, int j)
    {

        int miX = xtoi(MotorSc.Listeneros.transform.position.x);
        int miY = xtoi(MotorSc.Listeneros.transform.position.z);


        transform.position += new Vector3((i - miX) * MotorSc.escala, 0, (j - miY) * MotorSc.escala);
    }

    /// <summary>
    /// Picks the model with the smallest porteX + porteY. On a tie the earlier model in
    /// Modelos2cidOrdenados order wins: 2x3 and 1x4 both sum to 5, so 2x3 is kept. Roads are always
    /// 1x1. With no models the 10x10 start values are returned.
    /// </summary>
    public int[] CalcularTailleModelo(string scid)
    {
        List<Motor.ModeloClass> misModelos = MotorSc.Modelos2cidOrdenados(MotorSc.ModelosTodos, scid, true);
        if (MotorSc.ConstruccionesTodas[MotorSc.cidString2int(scid)].esCamino)
        {
            return new int[] { 1, 1 };
        }
        else
        {
            int menorSuma = 1000;
            int menorPorteX = 10;
            int menorPorteY = 10;
            foreach (Motor.ModeloClass m in misModelos)
            {
                if (m.porteX + m.porteY < menorSuma)
                {
                    menorSuma = m.porteX + m.porteY;
                    menorPorteX = m.porteX;
                    menorPorteY = m.porteY;
                }
            }
            return new int[] { menorPorteX, menorPorteY };
        }
    }

    /// <summary>
    /// Returns the longest side among all models, never below 1. Roads return 1.
    /// </summary>
    public int CalcularMayorTailleModelo(string scid)
    {
        List<Motor.ModeloClass> misModelos = MotorSc.Modelos2cidOrdenados(MotorSc.ModelosTodos, scid, true);
        if (MotorSc.ConstruccionesTodas[MotorSc.cidString2int(scid)].esCamino)
        {
            return 1;
        }
        else
        {
            int mayorPorte = 1;
            foreach (Motor.ModeloClass m in misModelos)
            {
                if ((m.porteX > mayorPorte) || (m.porteY > mayorPorte))
                {
                    mayorPorte = Mathf.Max(m.porteX, m.porteY);
                }
            }
            return mayorPorte;
        }
    }

    /// <summary>
    /// Returns the shortest side among all models, starting from 10, so with no models the result
    /// is 10. Taking the minimum of both sides can only lower the value.
    /// </summary>
    public int CalcularMenorTailleModelo(string scid)
    {
        List<Motor.ModeloClass> misModelos = MotorSc.Modelos2cidOrdenados(MotorSc.ModelosTodos, scid, true);
        if (MotorSc.ConstruccionesTodas[MotorSc.cidString2int(scid)].esCamino)
        {
            return 1;
        }
        else
        {
            int menorPorte = 10;
            foreach (Motor.ModeloClass m in misModelos)
            {
                if ((m.porteX < menorPorte) || (m.porteY < menorPorte))
                {
                    menorPorte = Mathf.Min(m.porteX, m.porteY);
                }
            }
            return menorPorte;
        }
    }

    /// <summary>
    /// Describes a map tile. In debug mode it first prints frustration, patience, tile type and
    /// biome. Resource tiles replace that text with the resource name. Empty tiles show resource
    /// stock and age, then return. Tiles with a building delegate to TextoInformativoUnico.
    /// </summary>
    public string TextoInformativo(int i, int j, bool salto=false)
    {
        string texto;
        if (MotorSc.mostrarProbando)
        {
            texto = i.ToString() + ", " + j.ToString() + "\n ";
            texto = texto+ "frustración: " + MotorSc.mapa[i, j].frustracion.ToString() + "\n";
            texto = texto + "paciencia: " + MotorSc.mapa[i, j].miPaciencia.ToString() + " / " +MotorSc.paciencia.ToString()+"\n";
            texto = texto + "tipo escaque: " + MotorSc.mapa[i, j].tipoEsc.ToString() + ":" + MotorSc.mapa[i, j].constru?.ToString() + "\n";

            // Guards the biome name lookup. A biome index past the name list prints an error and
            // shows only the number.
            if (MotorSc.biomeNames.Count> MotorSc.mapa[i, j].bioma)
            {
                texto = texto + "bioma: (" + MotorSc.mapa[i, j].bioma.ToString() + ")" + MotorSc.biomeNames[MotorSc.mapa[i, j].bioma] + "\n";
            }
            else
            {
                print("ERROR: FALTA nombre de bioma");
                texto = texto + "bioma: (" + MotorSc.mapa[i, j].bioma.ToString() + ") " + "\n";
            }

        }
        else
        {
            texto = "";
        }

        if (MotorSc.mapa[i,j].tipoEsc == Motor.TipoEscaque.recurso)
        {
            texto = MotorSc.mapa[i, j].recurso.nombre;
        }

        // With no building here, the resource's current amount is read from the tile at xInforma,
        // yInforma. Its maximum comes from the RecursosTodos entry. A tile younger than
        // edadMinimaParaExplotar is reported as not yet harvestable.
        if (MotorSc.mapa[i, j].constru==null)
        {
            if (MotorSc.mapa[xInforma, yInforma].recurso != null)
            {
                recInforma = MotorSc.recursoString2int(MotorSc.mapa[i, j].recurso.nombreCodigo);
                Motor.RecursosClass rec = MotorSc.RecursosTodos[recInforma];
                Motor.RecursosClass recActual = MotorSc.mapa[xInforma, yInforma].recurso;
                if (rec.recurso!=null)
                {
                    texto = texto + rec.recurso.nombre + ": " + Mathf.Round(recActual.cantidad).ToString() + "/" + rec.cantidad.ToString() + "\n";
                    texto = texto + "Age: " + MotorSc.mapa[i, j].edad.ToString() + " \n";
                    if (MotorSc.mapa[i, j].edad<MotorSc.edadMinimaParaExplotar)
                    {
                        texto += "Too young to be harvested\n";
                    }
                }
                
            }

            return texto;
        }

        // Records the inspected building id in a field for use outside this method.
        cidInforma= MotorSc.mapa[i, j].constru.cid;

        Motor.ConstruClass laConstru = MotorSc.ConstruccionesTodas[cidInforma];

        //si hay agua
        if (MotorSc.mapa[i, j].aguaBase)
        {
            //y es agua
            if (MotorSc.mapa[i, j].tipoEsc == Motor.TipoEscaque.agua)
            {
                //salada
                if (MotorSc.mapa[i, j].aguaSalada)
                {
                    texto += "Sea\n";
                }
                else if (!MotorSc.mapa[i, j].aguaSalada)
                {
                    texto +="River\n";
                }
            }
            else
            {
                //no es agua pero hay agua? quiere decir que es un camino o alguna cosa que se puede construir sobre el agua, muy naturalmente
                texto +=TextoInformativoUnico(laConstru, i, j, salto);
            }
        }
        else
        {
            //no hay agua
            texto = texto + TextoInformativoUnico(laConstru, i, j, salto);
        }

        // The inspected tile is stored only when a building was described. Empty and resource
        // tiles return earlier without touching these fields.
        iInfo = i;
        jInfo = j;
        return (texto);
    }

    /// <summary>
    /// Coroutine that moves the camera between the stored aerial pose (sube) and a ground view. The
    /// ground target sits 0.8 above the point the forward ray hits, keeping yaw and roll with pitch
    /// set to zero. rotating stays true for the whole transition.
    /// </summary>
    private IEnumerator doRotate(Vector3 rotation, bool sube)
    {
        var start = gameObject.transform.rotation;
        var startPos = gameObject.transform.position;

        var forward = new Vector3(gameObject.transform.forward.x, 0, gameObject.transform.forward.z);
        forward = forward.normalized;

        Quaternion destination;
        Vector3 destinationtPos;
        if (sube)
        {
            destinationtPos = posCamaraAerea;
            destination = rotCamaraAerea;
            // The aerial view sets the orthographic size, a field of view of twice that value, no
            // fog, and PonerFov(false) before the motion starts.
            Camera.main.orthographicSize = sizCamaraAerea;
            Camera.main.fieldOfView = sizCamaraAerea*2;
            RenderSettings.fog = false;

            MotorSc.PonerFov(false);
        }
        else
        {
            Physics.Raycast(gameObject.transform.position, gameObject.transform.forward, out hit, 1000f);
            destinationtPos = new Vector3(hit.point.x, hit.point.y+0.8f, hit.point.z)- 0 * forward;
            destination = Quaternion.Euler(0f, gameObject.transform.eulerAngles.y, gameObject.transform.eulerAngles.z);
        }


        var startTime = Time.time;
        var percentComplete = 0.0f;
        rotating = true;

        bool paseMitad = false;



        while (percentComplete <= 1.0f)
        {
            // Progress runs over TimeToRotate seconds. The last frame may pass 1, which Slerp and
            // Lerp clamp, so the camera ends exactly on the target.
            percentComplete = (Time.time - startTime) / TimeToRotate;
            gameObject.transform.rotation = Quaternion.Slerp(start, destination, percentComplete);
            gameObject.transform.position = Vector3.Lerp(startPos, destinationtPos, percentComplete);

            // At 95% progress, the projection switches according to eraIsometrico when rising.
            // When descending, fog and the FOV setting are restored from PlayerPrefs. paseMitad
            // makes each switch run once.
            if (sube && percentComplete>0.95 && !paseMitad)
            {
                Camera.main.orthographic = eraIsometrico;
                paseMitad = true;
            }

            if (!sube && percentComplete>0.95 && !paseMitad)
            {
                RenderSettings.fog = PlayerPrefs.GetInt("configuracion_fog", 0) == 1 ? true : false;
                paseMitad = true;

                MotorSc.PonerFov(PlayerPrefs.GetInt("configuracion_fov", 0) == 1 ? true : false);
            }

            yield return null;
        }

        rotating = false;
    }


    /// <summary>
    /// Converts a world coordinate to a tile index by dividing by escala, rounding and clamping
    /// through Limites. For example, x = 7.4 with escala 2 gives 3.7, which rounds to 4.
    /// </summary>
    public int xtoi(float x)
    {
        return MotorSc.Limites((int)Mathf.Round(x / MotorSc.escala));
    }

    /// <summary>
    /// Rebuilds the visible list (pre-unlocked) and the possible list (unlocked), each holding only
    /// buildings marked construible, along with their deduplicated types. Buildings unlocked for
    /// the first time are recorded and refresh the buttons. Types coded "autos" are never recorded,
    /// so they are never announced.
    /// </summary>
    public void actualizarNombresZ()
    {
        List<string> misPalabras = new List<string>();
        MotorSc.tiposVisibles = new List<Motor.TiposConstrusClass>();
        MotorSc.tiposPosibles = new List<Motor.TiposConstrusClass>();
        MotorSc.construsPosibles = new List<Motor.ConstruClass>();
        MotorSc.construsVisibles = new List<Motor.ConstruClass>();

        for (int n=0;n<MotorSc.ConstruccionesTodas.Count;n++)
        {

            if (!MotorSc.Bloqueado(MotorSc.ConstruccionesTodas[n].preDesbloquea, n, true) && MotorSc.ConstruccionesTodas[n].construible)
            {
                MotorSc.construsVisibles.Add(MotorSc.ConstruccionesTodas[n]);
                if ((MotorSc.ConstruccionesTodas[n].tipo != null) && (!MotorSc.tiposVisibles.Contains(MotorSc.ConstruccionesTodas[n].tipo)))
                {
                    MotorSc.tiposVisibles.Add(MotorSc.ConstruccionesTodas[n].tipo);
                }
            }
            if (!MotorSc.Bloqueado(MotorSc.ConstruccionesTodas[n].desbloquea, n) && MotorSc.ConstruccionesTodas[n].construible)
            {
                MotorSc.construsPosibles.Add(MotorSc.ConstruccionesTodas[n]);
                if ((MotorSc.ConstruccionesTodas[n].tipo != null) && (!MotorSc.tiposPosibles.Contains(MotorSc.ConstruccionesTodas[n].tipo)))
                {
                    MotorSc.tiposPosibles.Add(MotorSc.ConstruccionesTodas[n].tipo);
                }
            }
            if (!MotorSc.Bloqueado(MotorSc.ConstruccionesTodas[n].desbloquea, n) && (!MotorSc.construsYaDesbloqueadas.Contains(n)))
            {
                if ((MotorSc.ConstruccionesTodas[n].tipo == null) || (MotorSc.ConstruccionesTodas[n].tipo.nombreCodificado != "autos"))
                {
                    MotorSc.construsYaDesbloqueadas.Add(n);
                    ActualizaBotones(true);
                    // Proxy entries unlock silently. Only buildings without muestraConstruible add
                    // their name to the announcement.
                    if (MotorSc.ConstruccionesTodas[n].muestraConstruible == null)
                    {
                        misPalabras.Add(NombreConstru(MotorSc.ConstruccionesTodas[n].noCod));
                    }
                }
            }
            if (!MotorSc.Bloqueado(MotorSc.ConstruccionesTodas[n].preDesbloquea, n, true) && MotorSc.todoPreDesbloqueado == false && (!MotorSc.construsYaPreDesbloqueadas.Contains(n)))
            {
                MotorSc.construsYaPreDesbloqueadas.Add(n);
            }

        }
        if (misPalabras.Count>0)
        {
            // The announcement needs more than one building built and more than five earlier
            // calls. Unlocks found during the first calls are recorded without a message. The
            // counter stops at 10.
            if ((MotorSc.construsHechas.Count > 1) && (vecesQueHeMirado > 5))
            {
                AvisarArriba(Lista2And(misPalabras)+" "+ Localization.Get("iunlocked"), 10, "2AC53D", true);
                Sonar(8);
            }
        }
        if (vecesQueHeMirado<10)
        {
            vecesQueHeMirado++;
        }

    }

    /// <summary>
    /// Steps the tutorial back one page, never below 0, and redraws it.
    /// </summary>
    public void retrocedeTutorial()
    {
        tutorialViendo = Mathf.Max(0,tutorialViendo-1);
        actualizaTutorial(false, false);
    }

    /// <summary>
    /// Joins names in bold with commas and puts the connector word before the last one. For ["A",
    /// "B", "C"] the result is "&lt;b&gt;A&lt;/b&gt;, &lt;b&gt;B&lt;/b&gt; &lt;and&gt;
    /// &lt;b&gt;C&lt;/b&gt;". The default "and" is swapped for its localized form, while any other
    /// word is used as given. An empty list returns "".
    /// </summary>
    public string Lista2And(List<string> listoc, string ilativo= "and")
    {
        if (ilativo== "and")
        {
            ilativo = Localization.Get("iand");
        }
        if (listoc.Count == 0)
        {
            return "";
        }
        else
        {
            string texto = "<b>" + listoc[0] + "</b>";

            for (int i = 1; i < listoc.Count; i++)
            {
                string coma;
                if (i < (listoc.Count - 1))
                {
                    coma = ", ";
                }
                else
                {
                    coma = " "+ ilativo +" ";
                }
                texto = texto + coma + "<b>" + listoc[i] + "</b>";
            }
            return texto;
        }
    }


    /// <summary>
    /// While the tutorial background is shown, the minimap sits 185 units above the small tutorial
    /// panel. Otherwise it sits at a fixed height of 224.
    /// </summary>
    public void actualizaPosicionMiniMapa()
    {
        if (fondoTutorial.activeSelf)
        {
            elMiniMapa.GetComponent<RectTransform>().position = new Vector3(elMiniMapa.GetComponent<RectTransform>().position.x, 185f + fondoChicoTutorial.transform.position.y, 0);
        }
        else
        {
            elMiniMapa.GetComponent<RectTransform>().position = new Vector3(elMiniMapa.GetComponent<RectTransform>().position.x, 224f, 0);
        }
    }

    /// <summary>
    /// Returns the first tutorial step, in list order, that is not done, or null once every step is
    /// done.
    /// </summary>
    public tutorialClase DondeVoyTutorial()
    {
        int n = 0;
        foreach (tutorialClase entry in InicSc.tutorial)
        {
            if (!entry.done)
            {
                return entry;
            }
            n++;
        }
        return null;
    }
}
