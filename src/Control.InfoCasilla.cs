/*
 * Builds the rich-text contents of the tile information panel for map square (i, j). It either
 * describes what stands on the square or, when a building id is passed, previews that building
 * before it is placed. TextoInformativoYeyuna reads the map, the building catalogue and the
 * current stocks from MotorSc and collects text into fourteen local strings. It then writes them
 * into fixed children of fondoInfoYeyuna and switches on only the ones with text. Two flags steer
 * the flow: justMostraArriba decides whether the building details are built at all, and
 * justMostraCaracteristicas hides the body panels for an unavailable building. The method also
 * stores the inspected square and building in fields of Control, and returns whether any body
 * panel was switched on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq.Expressions;
using System;
using static Motor;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.Events;
using static Motor.EfectosRegionClass;
using static Motor.RegionClaseDatos;
using SpiffyBit.Localization;

public partial class Control : MonoBehaviour
{
    /// <summary>
    /// Fills the info panel for square (i, j) and returns true when at least one of children 1 to
    /// 13 of fondoInfoYeyuna was switched on. A cidPreConstruir of 0 or more previews that
    /// catalogue building instead of the square's own. muestraLinks turns building names into
    /// TextMeshPro LINK tags. A false muestraIJ drops the checks that depend on the site (red
    /// highlighting, current counts and most missing-resource or missing-road warnings), so the
    /// text reads as a generic description.
    /// </summary>
    public bool TextoInformativoYeyuna(int i, int j, bool muestraLinks, int cidPreConstruir = -1, bool muestraIJ = true)
    {
        AjustarMaskYeyuna();
        // Each panelN ends up in a fixed child of fondoInfoYeyuna: panel0 is the title, panel2
        // goes to child 1, panel8 to 2, panel12 to 3, panel3 to 4, panel5 to 5, panel4 to 6,
        // panel1 to 7, panel7 to 8, panel10 to 9, panel11 to 10, panel6 to 11, panel9 to 12 and
        // panel13 to 13. They start empty, so a panel that nothing writes to is hidden.
        string panel0 = "";
        string panel1 = "";
        string panel2 = "";
        string panel3 = "";
        string panel4 = "";
        string panel5 = "";
        string panel6 = "";
        string panel7 = "";
        string panel8 = "";
        string panel9 = "";
        string panel10 = "";
        string panel11 = "";
        string panel12 = "";
        string panel13 = "";
        // Cleared when the tile has no building and when it is base water; in that case
        // construInformada stays null and only the title, icon and the tile panels are filled.
        bool justMostraArriba = true;
        // When false, every body panel is hidden except the description (panel2) and the unlock
        // text (panel8), whatever text was built for them. Only a preview of an unavailable
        // building sets it false.
        bool justMostraCaracteristicas = true;

        // Opening tag that marks an unmet requirement in red. Each use is paired with a closing
        // color tag.
        string masRojo = "<color=#FF6969>";

        // The inspected square is stored in fields, so it is still there after this call returns.
        iInfo = i;
        jInfo = j;
        // Remembers preview mode for the extraction and road checks further down, where
        // cidPreConstruir is no longer tested directly.
        bool muestraCidPreConstruir = false;
        if (cidPreConstruir >= 0)
        {
            muestraCidPreConstruir = true;
            ConstruClass construClass = MotorSc.ConstruccionesTodas[cidPreConstruir];
            if (construClass.noDisponible == true)
            {
                // An unavailable building gets only the localized notice, and its feature panels
                // are hidden.
                panel8 = "\n" + Localization.Get("52");
                justMostraCaracteristicas = false;
            }
            else
            {
                bool primera = true;
                // Still locked: each unlock condition adds a line "current / required name", in
                // red while current is below required. Keys with the nConstrus_ prefix count built
                // copies of another building through its nHay. Any other key is matched against
                // the global variables by nombreCodificado.
                if (MotorSc.Bloqueado(construClass.desbloquea, construClass.cid, false))
                {
                    foreach (KeyValuePair<string, float> pod in construClass.desbloquea)
                    {
                        if (!pod.Key.Contains("nConstrus_"))
                        {
                            // Linear search over all global variables. A key that matches no
                            // variable adds nothing and leaves primera true.
                            foreach (KeyValuePair<VariableGlobalClass, float> sv in MotorSc.misVariablesGlobales)
                            {
                                if (sv.Key.nombreCodificado == pod.Key)
                                {
                                    if (primera)
                                    {
                                        // Applies only to the first condition written. If its text
                                        // plus the label for key "100" is longer than 39
                                        // characters, a newline is added first, so the list starts
                                        // on its own line. For example, "12 / 50 " followed by a
                                        // 30-character name is already past 39.
                                        if ((sv.Value + " / " + pod.Value + " " + Localization.Get("gv_" + sv.Key.nombreCodificado) + Localization.Get("100")).Length > 39)
                                        {
                                            panel8 = panel8 + "\n";
                                        }
                                    }
                                    if (sv.Value < pod.Value)
                                    {
                                        panel8 = panel8 + " " + masRojo + sv.Value + " / " + pod.Value + " " + Localization.Get("gv_" + sv.Key.nombreCodificado) + " </color>\n";
                                    }
                                    else
                                    {
                                        panel8 = panel8 + " " + sv.Value + " / " + pod.Value + " " + Localization.Get("gv_" + sv.Key.nombreCodificado) + "\n";
                                    }
                                    // primera turns false after the first condition is written, so
                                    // the length check runs once per call.
                                    if (primera)
                                    {
                                        primera = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Strips the prefix to get the building's code and looks that building
                            // up. Its nHay is used as the current count.
                            ConstruClass constru = MotorSc.cidString2Constru(pod.Key.Replace("nConstrus_", ""), true);
                            int globalNconstru = constru.nHay;
                            if (primera)
                            {
                                if ((globalNconstru + " / " + pod.Value + " " + NombreConstru(constru.noCod) + Localization.Get("100")).Length > 39)
                                {
                                    panel8 = panel8 + "\n";
                                }
                            }
                            if (globalNconstru < pod.Value)
                            {
                                panel8 = panel8 + " " + masRojo + globalNconstru + " / " + pod.Value + " " + NombreConstru(constru.noCod) + "</color>\n";
                            }
                            else
                            {
                                panel8 = panel8 + " " + globalNconstru + " / " + pod.Value + " " + NombreConstru(constru.noCod) + "\n";
                            }
                            if (primera)
                            {
                                primera = false;
                            }
                        }
                    }
                }
            }
            // Construction costs, three per row. iFilas reaches 3 after the third entry, so the
            // fourth entry starts with a newline and the counter resets. Four costs therefore give
            // "a b c" on one line and "d" on the next.
            if (construClass.pre.Count > 0)
            {
                int iFilas = 0;
                foreach (KeyValuePair<RecursosAcumulablesClass, float> rpp in construClass.pre)
                {
                    if (iFilas > 2)
                    {
                        panel12 += "\n";
                        iFilas = 0;
                    }
                    // Reads the stock dictionary by index, so every resource listed in pre must
                    // have an entry in misRecursosAcumulablesX.
                    if (MotorSc.misRecursosAcumulablesX[rpp.Key] >= rpp.Value)
                    {
                        panel12 = panel12 + rpp.Value + " <sprite name=" + rpp.Key.nombreIcono + "> ";

                        iFilas++;
                    }
                    else if (MotorSc.misRecursosAcumulablesX[rpp.Key] < rpp.Value)
                    {
                        // Stock below the cost: the amount is wrapped in red, with extra spaces
                        // before the closing tag.
                        panel12 = panel12 + masRojo + rpp.Value + " <sprite name=" + rpp.Key.nombreIcono + ">   </color> ";
                        iFilas++;
                    }
                }
            }
        }
        else
        {
            // Inspecting an existing square: vegetation and nature squares take their resource's
            // localized name as the title.
            if (MotorSc.mapa[i, j].tipoEsc == TipoEscaque.vegetacion)
            {
                panel0 = Localization.Get("nr_" + MotorSc.mapa[i, j].recurso.nombreCodigo);

            }
            if (MotorSc.mapa[i, j].tipoEsc == TipoEscaque.naturaleza)
            {
                panel0 = Localization.Get("nr_" + MotorSc.mapa[i, j].recurso.nombreCodigo);

            }
            // Empty square: shows the resource stock and age instead of building details, and
            // clears justMostraArriba so the building block below is skipped.
            if (MotorSc.mapa[i, j].constru == null)
            {
                // The presence check and the current amount use the square at xInforma, yInforma.
                // The catalogue entry, whose cantidad follows the slash, is found from the
                // resource at (i, j) through recursoString2int. recInforma keeps that catalogue
                // index.
                if (MotorSc.mapa[xInforma, yInforma].recurso != null)
                {
                    recInforma = MotorSc.recursoString2int(MotorSc.mapa[i, j].recurso.nombreCodigo);

                    RecursosClass rec = MotorSc.RecursosTodos[recInforma];
                    RecursosClass recActual = MotorSc.mapa[xInforma, yInforma].recurso;

                    // Only resources that yield an accumulable resource get the amount, age and
                    // youth lines.
                    if (rec.recurso != null)
                    {
                        // The current amount is rounded to a whole number, for example 37.6 shows
                        // as 38 before " /" and the catalogue amount.
                        panel7 = panel7 + Localization.Get("resources_" + rec.recurso.nombreCodificado) + ": " + Mathf.Round(recActual.cantidad) + " /" + rec.cantidad + "\n";

                        panel7 = panel7 + Localization.Get("iage") + ": " + MotorSc.mapa[i, j].edad + " \n";
                        // A square younger than edadMinimaParaExplotar gets the localized "young"
                        // line as well.
                        if (MotorSc.mapa[i, j].edad < MotorSc.edadMinimaParaExplotar)
                        {
                            panel7 = panel7 + Localization.Get("iyoung") + "\n";
                        }
                    }
                }
                justMostraArriba = false;
            }
            // Debug mode appends the coordinates and biome to the title.
            if (MotorSc.mostrarProbando)
            {
                panel0 = panel0 + i + ", " + j + " Bioma: " + MotorSc.mapa[i, j].bioma + "\n";
            }
            // Base water square: water as the title, sea for salt water and river for fresh water
            // as the description, and no building details.
            if (MotorSc.mapa[i, j].aguaBase == true && MotorSc.mapa[i, j].tipoEsc == TipoEscaque.agua)
            {
                panel0 = Localization.Get("iwater");

                if (MotorSc.mapa[i, j].aguaSalada)
                {
                    panel2 = Localization.Get("isea");
                }
                else if (MotorSc.mapa[i, j].aguaSalada == false)
                {
                    panel2 = Localization.Get("iriver");
                }
                justMostraArriba = false;
            }
        }


        // Stays null whenever justMostraArriba is false. The icon code below relies on that to
        // fall back to iconoVacio.
        ConstruClass construInformada = null;
        // Building block: runs for a preview, or for a square that holds a building and is not
        // base water.
        if (justMostraArriba)
        {
            if (MotorSc.mostrarProbando)
            {
                panel0 = panel0 + i + ", " + j + " conectividad: " + MotorSc.mapa[i, j].conectividad + "\n";
            }

            // A preview uses the id that was passed in; otherwise the square's building is used.
            // mapa[i, j].constru cannot be null here, because the empty-square branch above clears
            // justMostraArriba.
            if (cidPreConstruir >= 0)
            {
                cidInforma = cidPreConstruir;
                construInformada = MotorSc.ConstruccionesTodas[cidInforma];
            }
            else
            {
                cidInforma = MotorSc.mapa[i, j].constru.cid;
                construInformada = MotorSc.ConstruccionesTodas[cidInforma];
            }
            // When muestraConstruible is set, the name and description come from the building
            // actually shown. Every later panel, cidObservo and the icon describe the building
            // that muestraConstruible names, found through cidString2int.
            if (construInformada.muestraConstruible != null) { ConstruClass construMostrada = construInformada; construInformada = MotorSc.ConstruccionesTodas[MotorSc.cidString2int(construInformada.muestraConstruible)]; panel0 = NombreConstru(construMostrada.noCod); panel2 = TextoConstru(construMostrada.cid); }
            else { panel0 = NombreConstru(construInformada.noCod); panel2 = TextoConstru(construInformada.cid); }
            // Inspecting the building coded poblaPobre advances the tutorial step clickPobla.
            if (construInformada.noCod == "poblaPobre")
            {
                PasaTutorial("clickPobla");
            }
            cidObservo = construInformada.cid;


            // Production list: the non-negative entries of proAc, three per row, each followed by
            // ", ".
            int iFilas = 0;
            foreach (KeyValuePair<RecursosAcumulablesClass, float> rpp in construInformada.proAc)
            {
                if (iFilas > 2)
                {
                    panel3 += "\n";
                    iFilas = 0;
                }
                if (rpp.Value >= 0)
                {
                    panel3 = panel3 + rpp.Value + " <sprite name=" + rpp.Key.nombreIcono + ">, ";
                    iFilas++;
                }

            }
            // Drops the ", " left after the last entry. For example, "2 <sprite name=x>, " becomes
            // "2 <sprite name=x>".
            if (panel3.Length > 3) { panel3 = panel3.Substring(0, panel3.Length - 2); }
            iFilas = 0;
            // Consumption list: the negative entries of proAc, shown as positive amounts, three
            // per row.
            foreach (KeyValuePair<RecursosAcumulablesClass, float> rpp in construInformada.proAc)
            {
                if (iFilas > 2)
                {
                    panel4 += "\n";
                    iFilas = 0;
                }
                if (rpp.Value < 0)
                {
                    // An entry is shown plain only when the resource has a stock above zero and a
                    // rate of change of zero or more. A missing key, an empty stock or a falling
                    // rate turns it red; for example, a stock of 10 with a rate of -1 is red.
                    if (MotorSc.misRecursosAcumulablesX.ContainsKey(rpp.Key) && MotorSc.misRecursosAcumulablesX[rpp.Key] > 0 && MotorSc.misRecursosAcumulablesTasaX.ContainsKey(rpp.Key) && MotorSc.misRecursosAcumulablesTasaX[rpp.Key] >= 0)
                    {
                        panel4 = panel4 + (-rpp.Value) + " <sprite name=" + rpp.Key.nombreIcono + ">, ";
                        iFilas++;
                    }
                    else
                    {
                        panel4 = panel4 + masRojo + (-rpp.Value) + " <sprite name=" + rpp.Key.nombreIcono + "></color>, ";
                        iFilas++;
                    }
                }
            }
            if (panel4.Length > 3) { panel4 = panel4.Substring(0, panel4.Length - 2); }

            iFilas = 0;
            // Local variables the building produces, two per row.
            if (construInformada.proVa.Count > 0)
            {

                foreach (KeyValuePair<VariablesLocalesClass, float> rpp in construInformada.proVa)
                {
                    if (iFilas > 1)
                    {
                        panel7 += "\n";
                        iFilas = 0;
                    }
                    panel7 = panel7 + rpp.Value + " <b>" + Localization.Get("lv_" + rpp.Key.nombreCodificado) + "</b>, ";
                    iFilas++;
                    // When an entry opens a row and the collected text is over 21 characters, the
                    // newline goes at the very start of panel7, not before that entry.
                    if (iFilas == 1 && panel7.Length > 21)
                     { panel7 = "\n" + panel7;  }
                }
                // This branch runs only when proVa has an entry, so there is always a trailing ",
                // " to remove.
                panel7 = panel7.Substring(0, panel7.Length - 2);

            }
            // Requirements on local variables within a radius, written to panel1.
            if (construInformada.necVa.Count > 0)
            {
                foreach (KeyValuePair<VariablesLocalesClass, RadioClass> rpp in construInformada.necVa)
                {
                    string inicioCol = masRojo;
                    string masMenos;
                    if (rpp.Value.masQue)
                    {
                        masMenos = " " + Localization.Get("ioMas");
                    }
                    else
                    {
                        masMenos = " " + Localization.Get("ioMenos");
                    }
                    float unRadio;
                    // Current value of the variable around (i, j), using this building's radius
                    // and threshold. It is compared with cuanto below.
                    unRadio = MotorSc.VariablesEnUnRadio(i, j, rpp.Key, rpp.Value.radio, rpp.Value.umbral, construInformada.cid, true);
                    string cambioIzq;
                    string cambioDer;
                    // Red when a minimum (masQue) is not reached or a maximum is exceeded.
                    // Equality counts as met: a minimum of 5 with 5 found is plain, while 4 found
                    // is red.
                    if (rpp.Value.masQue == true && unRadio < rpp.Value.cuanto)
                    {
                        cambioIzq = inicioCol; cambioDer = "</color>";
                    }
                    else if (rpp.Value.masQue == false && unRadio > rpp.Value.cuanto)
                    {
                        cambioIzq = inicioCol; cambioDer = "</color>";
                    }
                    else
                    {
                        cambioIzq = ""; cambioDer = "";
                    }
                    string iniColRange;
                    string cambDerRange;
                    // The radius is blue when it equals alcance2 and orange when it equals
                    // alcance. alcance2 is tested first, so it wins when both match.
                    if (construInformada.alcance2 == rpp.Value.radio)
                    {
                        iniColRange = "<color=#00B5FF>"; cambDerRange = "</color>";
                    }
                    else
                    if (construInformada.alcance == rpp.Value.radio)
                    {
                        iniColRange = "<color=#FFAA00>"; cambDerRange = "</color>";
                    }
                    else
                    {
                        iniColRange = ""; cambDerRange = "";
                    }
                    // The radius text is inserted as cambioDer, the range color, the radius,
                    // cambDerRange and then cambioIzq. This closes the red tag before the range
                    // color and reopens it afterwards, so the radius keeps its own color inside a
                    // red line.
                    if (muestraIJ)
                    {
                        // A positive umbral selects the iradioA template, which also takes the
                        // threshold. Otherwise iradioB is used, with one argument fewer.
                        if (rpp.Value.umbral > 0)
                        {
                            panel1 = panel1 + cambioIzq + Remplazador(Localization.Get("iradioA"), rpp.Value.cuanto + masMenos, rpp.Value.umbral + "", "<b>" + Localization.Get("lv_" + rpp.Key.nombreCodificado) + "</b>", cambioDer + iniColRange + Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", "") + cambDerRange + cambioIzq, "") + " (" + Remplazador(Localization.Get("icurrently"), unRadio + "", "", "", "", "") + ")" + cambioDer + "\n";
                        }
                        else
                        {
                            panel1 = panel1 + cambioIzq + Remplazador(Localization.Get("iradioB"), rpp.Value.cuanto + masMenos, "<b>" + Localization.Get("lv_" + rpp.Key.nombreCodificado) + "</b>", cambioDer + iniColRange + Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", "") + cambDerRange + cambioIzq, "", "") + " (" + Remplazador(Localization.Get("icurrently"), unRadio + "", "", "", "", "") + ")" + cambioDer + "\n";
                        }
                    }
                    else
                    {
                        // Generic form: no red, no radius color and no current value.
                        panel1 = panel1 + Remplazador(Localization.Get("iradioB"), rpp.Value.cuanto + masMenos, "<b>" + Localization.Get("lv_" + rpp.Key.nombreCodificado) + "</b>", Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", ""), "", "") + "\n";
                        
                    }
                }
            }
            // A building that needs water lists the kinds it accepts, joined by Lista2And with the
            // localized "or".
            if (construInformada.costero)
            {
                List<string> acumu = new List<string>();

                if (construInformada.canWaterSea)
                {
                    acumu.Add(Localization.Get("isea"));
                }
                if (construInformada.canWaterRiver)
                {
                    acumu.Add(Localization.Get("iriver"));
                }
                if (construInformada.canWaterArtificial)
                {
                    acumu.Add(Localization.Get("iartif"));
                }
                panel1 = panel1 + Mayuscula(Localization.Get("ibyThe")) + " " + Lista2And(acumu, Localization.Get("ior")) + "\n";
            }
            // Requirements on nearby buildings. rpp.Key is a building code, turned into a display
            // name through cidString2int and NombreConstru.
            if (construInformada.construRadio.Count > 0)
            {
                foreach (KeyValuePair<string, RadioClass> rpp in construInformada.construRadio)
                {
                    float enUnRadio = MotorSc.ConstrusEnUnRadio(i, j, construInformada.noCod, rpp.Key, rpp.Value.radio);
                    string cambioIzq;
                    string cambioDer;
                    // && binds tighter than ||, so this reads as (below a minimum) or (above a
                    // maximum).
                    if (enUnRadio < rpp.Value.cuanto && rpp.Value.masQue == true || enUnRadio > rpp.Value.cuanto && rpp.Value.masQue == false)
                    {
                        cambioIzq = masRojo; cambioDer = "</color>";
                    }
                    else
                    {
                        cambioIzq = ""; cambioDer = "";
                    }
                    string masMenos;
                    if (rpp.Value.masQue)
                    {
                        masMenos = " " + Localization.Get("ioMas");
                    }
                    else
                    {
                        masMenos = " " + Localization.Get("ioMenos");
                    }
                    string iniColRange;
                    string cambDerRange;
                    if (construInformada.alcance2 == rpp.Value.radio)
                    {
                        iniColRange = "<color=#00B5FF>"; cambDerRange = "</color>";
                    }
                    else
                    if (construInformada.alcance == rpp.Value.radio)
                    {
                        iniColRange = "<color=#FFAA00>"; cambDerRange = "</color>";
                    }
                    else
                    {
                        iniColRange = ""; cambDerRange = "";
                    }
                    if (muestraIJ)
                    {
                        // A limit of "not more than 0" uses the "none" wording. A radius above 0
                        // adds the radius text; a radius of 0 or less uses the Cidade variant,
                        // which has no radius.
                        if (rpp.Value.cuanto == 0 && rpp.Value.masQue == false)
                        {
                            if (rpp.Value.radio > 0) { panel1 = panel1 + cambioIzq + Remplazador(Localization.Get("iningun"), "<b>" + NombreConstru(MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp.Key)].noCod) + "</b>", cambioDer + iniColRange + Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", "") + cambDerRange + cambioIzq, "", "", "") + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + cambioDer + "\n"; }
                            else { panel1 = panel1 + cambioIzq + Remplazador(Localization.Get("iningunCidade"), "<b>" + NombreConstru(MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp.Key)].noCod) + "</b>", "", "", "", "") + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + cambioDer + "\n"; }
                        }
                        else
                        {
                            if (rpp.Value.radio > 0) { panel1 = panel1 + cambioIzq + Remplazador(Localization.Get("inoNingun"), rpp.Value.cuanto + masMenos, "<b>" + NombreConstru(MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp.Key)].noCod) + "</b>", cambioDer + iniColRange + Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", "") + cambDerRange + cambioIzq, "", "") + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + cambioDer + "\n"; }
                            else { panel1 = panel1 + cambioIzq + Remplazador(Localization.Get("inoNingunCidade"), rpp.Value.cuanto + masMenos, "<b>" + NombreConstru(MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp.Key)].noCod) + "</b>", "", "", "") + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + cambioDer + "\n"; }
                        }
                    }
                    else
                    {
                        // Unlike the variable and resource lists, the generic form here still
                        // appends the current count.
                        if (rpp.Value.cuanto == 0 && rpp.Value.masQue == false)
                        {
                            if (rpp.Value.radio > 0) { panel1 = panel1 + Remplazador(Localization.Get("iningun"), "<b>" + NombreConstru(MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp.Key)].noCod) + "</b>", Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", ""), "", "", "") + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + "\n"; }
                            else { panel1 = panel1 + Remplazador(Localization.Get("iningunCidade"), "<b>" + NombreConstru(MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp.Key)].noCod) + "</b>", "", "", "", "") + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + "\n"; }
                        }
                        else
                        {
                            if (rpp.Value.radio > 0) { panel1 = panel1 + Remplazador(Localization.Get("inoNingun"), rpp.Value.cuanto + masMenos, "<b>" + NombreConstru(MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp.Key)].noCod) + "</b>", Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", ""), "", "") + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + "\n"; }
                            else { panel1 = panel1 + Remplazador(Localization.Get("inoNingunCidade"), rpp.Value.cuanto + masMenos, "<b>" + NombreConstru(MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp.Key)].noCod) + "</b>", "", "", "") + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + "\n"; }
                        }
                    }
                }
            }
            // Requirements on accumulable resources within a radius, counted by RecursosEnUnRadio
            // for this building.
            if (construInformada.necRec.Count > 0)
            {
                foreach (KeyValuePair<RecursosAcumulablesClass, RadioClass> rpp in construInformada.necRec)
                {
                    float enUnRadio = MotorSc.RecursosEnUnRadio(i, j, rpp.Key, rpp.Value.radio, construInformada.cid);
                    string cambioIzq;
                    string cambioDer;
                    if (enUnRadio < rpp.Value.cuanto && rpp.Value.masQue == true || enUnRadio > rpp.Value.cuanto && rpp.Value.masQue == false)
                    {
                        cambioIzq = masRojo; cambioDer = "</color>";
                    }
                    else
                    {
                        cambioIzq = ""; cambioDer = "";
                    }
                    string masMenos;
                    if (rpp.Value.masQue)
                    {
                        masMenos = " " + Localization.Get("ioMas");
                    }
                    else
                    {
                        masMenos = " " + Localization.Get("ioMenos");
                    }
                    string iniColRange;
                    string cambDerRange;
                    if (construInformada.alcance2 == rpp.Value.radio)
                    {
                        iniColRange = "<color=#00B5FF>"; cambDerRange = "</color>";
                    }
                    else if (construInformada.alcance == rpp.Value.radio)
                    {
                        iniColRange = "<color=#FFAA00>"; cambDerRange = "</color>";
                    }
                    else
                    {
                        iniColRange = ""; cambDerRange = "";
                    }
                    if (muestraIJ)
                    {
                        if (rpp.Value.cuanto == 0 && rpp.Value.masQue == false)
                        {
                            // Here cambioDer closes the red before " (", so the current value is
                            // never shown in red.
                            panel1 = panel1 + cambioIzq + Remplazador(Localization.Get("inoResources"), "<b>" + Localization.Get("resources_" + rpp.Key.nombreCodificado) + "</b>", cambioDer + iniColRange + Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", "") + cambDerRange + cambioIzq, "", "", "") + cambioDer + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + "\n";
                        }
                        else
                        {
                            panel1 = panel1 + cambioIzq + Remplazador(Localization.Get("iresources"), rpp.Value.cuanto + masMenos, "<b>" + Localization.Get("resources_" + rpp.Key.nombreCodificado) + "</b>", cambioDer + iniColRange + Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", "") + cambDerRange + cambioIzq, "", "") + cambioDer + " (" + Remplazador(Localization.Get("icurrently"), enUnRadio + "", "", "", "", "") + ")" + "\n";
                        }
                    }
                    else
                    {
                        if (rpp.Value.cuanto == 0 && rpp.Value.masQue == false)
                        {
                            panel1 = panel1 + Remplazador(Localization.Get("inoResources"), "<b>" + Localization.Get("resources_" + rpp.Key.nombreCodificado) + "</b>", Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", ""), "", "", "") + "\n";

                        }
                        else
                        {
                            panel1 = panel1 + Remplazador(Localization.Get("iresources"), rpp.Value.cuanto + masMenos, "<b>" + Localization.Get("resources_" + rpp.Key.nombreCodificado) + "</b>", Remplazador(Localization.Get("iradioX"), rpp.Value.radio + "", "", "", "", ""), "", "") + "\n";

                        }
                    }
                }
            }

            // Evolution targets are walked in a reversed copy of evolucionaVisual, so the
            // building's own list keeps its order.
            if (construInformada.evoluciona.Count > 0)
            {
                List<string> evolucionaVisual = new List<string>(construInformada.evolucionaVisual);
                evolucionaVisual.Reverse();
                foreach (string rpp in evolucionaVisual)
                {
                    ConstruClass pod2 = MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp)];
                    if (!pod2.noDisponible)
                    {
                        if (!MotorSc.Bloqueado(pod2.preDesbloquea, pod2.cid, true) || MotorSc.todoPreDesbloqueado)
                        {
                            if (MotorSc.Bloqueado(pod2.desbloquea, pod2.cid, false))
                            {
                                if (pod2.noDisponible)
                                {
                                    if (!muestraLinks)
                                    {
                                        panel6 = panel6 + "<b><color=#888888>" + NombreConstru(pod2.noCod) + "</color></b>" + "\n" + "<color=#999999>" + Localization.Get("52") + "\n";
                                    }
                                    else
                                    {
                                        panel6 = panel6 + "<u><b><color=#bda484>" + "<LINK=" + pod2.noCod + ">" + NombreConstru(pod2.noCod) + "</LINK>" + "</color></b></u>" + "\n" + "<color=#999999>" + Localization.Get("52") + "\n";
                                    }
                                }
                                else
                                {
                                    if (!muestraLinks)
                                    {
                                        // Locked target: a grey name and the label for key "100",
                                        // followed by its unlock conditions. The trailing ", " is
                                        // trimmed and the grey color closed further down.
                                        panel6 = panel6 + "<b><color=#888888>" + NombreConstru(pod2.noCod) + "</color></b>" + "\n" + "<color=#999999>" + Localization.Get("100") + " ";
                                    }
                                    else
                                    {
                                        panel6 = panel6 + "<u><b><color=#bda484>" + "<LINK=" + pod2.noCod + ">" + NombreConstru(pod2.noCod) + "</LINK>" + "</color></b></u>" + "\n" + "<color=#999999>" + Localization.Get("100") + " ";
                                    }
                                    foreach (KeyValuePair<string, float> pod in MotorSc.ConstruccionesTodas[MotorSc.cidString2int(rpp)].desbloquea)
                                    {
                                        if (!pod.Key.Contains("nConstrus_"))
                                        {
                                            foreach (KeyValuePair<VariableGlobalClass, float> sv in MotorSc.misVariablesGlobales)
                                            {
                                                if (sv.Key.nombreCodificado == pod.Key)
                                                {
                                                    // Conditions on global variables show only the
                                                    // required value, while building-count conditions
                                                    // show current / required.
                                                    panel6 = panel6 + Localization.Get("gv_" + sv.Key.nombreCodificado) + ": " + pod.Value + ", ";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ConstruClass constru = MotorSc.cidString2Constru(pod.Key.Replace("nConstrus_", ""), true);
                                            int globalNconstru = constru.nHay;
                                            panel6 = panel6 + " " + globalNconstru + " / " + pod.Value + " " + NombreConstru(constru.noCod) + ", ";
                                        }
                                    }
                                    panel6 = panel6.Substring(0, panel6.Length - 2);

                                    panel6 += "</color>";
                                    panel6 += "\n";
                                }
                            }
                            else
                            {
                                // Unlocked target: a readiness tag saying whether it could be
                                // built on this square now. The tag is added only when links are
                                // shown.
                                string unColorCar = "";
                                // SatisfaceRestricciones checks the site and
                                // TieneRecursosAcumulablesTasa checks the resources. If both pass,
                                // the tag is green; it is orange, with the model size, when the
                                // square's frustracion is negative and the model is not 1 by 1.
                                if (MotorSc.SatisfaceRestricciones(MotorSc.cidString2int(rpp), i, j, null, false, false, true) && MotorSc.TieneRecursosAcumulablesTasa(MotorSc.cidString2int(rpp)))
                                {
                                    int[] tailMod = CalcularTailleModelo(rpp);
                                    if (MotorSc.mapa[i, j].frustracion < 0 && (tailMod[0] != 1 || tailMod[1] != 1))
                                    {
                                        unColorCar = " <color=#FF8833>" + Localization.Get("ireadySmall") + " <b>" + DecirTailleModelo(rpp) + "</b></color>";
                                    }
                                    else
                                    {
                                        unColorCar = " <color=#33FF33>" + Localization.Get("iready") + "</color>";
                                    }
                                }
                                else
                                {
                                    // The site fits but the resources do not: the tag names
                                    // recursoFaltanteAcumulable, which is read after the resource
                                    // check above.
                                    if (MotorSc.SatisfaceRestricciones(MotorSc.cidString2int(rpp), i, j, null, false, false, true))
                                    {
                                        unColorCar = " <color=#88FF33>" + Localization.Get("ireadyBut") + " " + MotorSc.recursoFaltanteAcumulable + " </color>";
                                    }

                                }
                                // When the square holds a different building from the one
                                // described, such as a muestraConstruible target or a preview over
                                // a building, the tag is cleared.
                                if (MotorSc.mapa[i, j].tipoEsc == TipoEscaque.construccion && construInformada.cid != MotorSc.mapa[i, j].constru.cid)
                                {
                                    unColorCar = "";
                                }
                                if (!muestraLinks)
                                {
                                    panel6 = panel6 + "<b><color=#777777>" + NombreConstru(pod2.noCod) + "</color></b>";
                                }
                                else
                                {
                                    panel6 = panel6 + "<u><b><color=#d6a866>" + "<LINK=" + pod2.noCod + ">" + NombreConstru(pod2.noCod) + "</LINK>" + "</color></b></u>" + unColorCar;
                                }
                                panel6 += "\n";
                            }
                        }
                    }
                    // Reaching the building's own code throws away all text built so far. Because
                    // the order is reversed, only the targets that come before the building in
                    // evolucionaVisual remain, last one first. For example, [A, B, self, C] is
                    // walked as C, self, B, A and leaves B then A.
                    if (rpp == construInformada.noCod) { panel6 = ""; }
                }
            }

            // ComoLlegarA returns building ids that are listed in panel9. The list is shown only
            // when the building has no muestraConstruible.
            List<int> arbol = ComoLlegarA(construInformada.cid);

            if (construInformada.muestraConstruible == null)
            {
                foreach (int idPre in arbol)
                {
                    ConstruClass construPre = MotorSc.ConstruccionesTodas[idPre];
                    if (!muestraLinks)
                    {
                        panel9 = panel9 + "<b><color=#777777>" + NombreConstru(construPre.noCod) + "</color></b>" + "\n";
                    }
                    else
                    {
                        panel9 = panel9 + "<u><b><color=#777777>" + "<LINK=" + construPre.noCod + ">" + NombreConstru(construPre.noCod) + "</LINK>" + "</color></b></u>" + "\n";
                    }
                }
            }
            // A buildable entry names the ground type it is placed on.
            if (construInformada.construible == true)
            {
                panel13 = panel13 + Localization.Get("ion") + " <b>" + Localization.Get("bg_" + construInformada.tipo.nombreCodificado) + "</b>";
            }
            // Storage capacity, one resource per line.
            if (construInformada.guarda.Count > 0)
            {

                foreach (KeyValuePair<RecursosAcumulablesClass, float> rpp in construInformada.guarda)
                {
                    panel5 = panel5 + rpp.Value + " <sprite name=" + rpp.Key.nombreIcono + ">\n";
                }
            }
            // Extractors show the amount, the resource and the distance, then a red "no resource"
            // warning when nothing can be exploited.
            if (construInformada.extrae != null)
            {
                Coordenadas coord = new Coordenadas(i, j);
                RecursosExplotando rcEx = null;
                panel10 = construInformada.cuantoExtrae + " " + Localization.Get("resources_" + construInformada.extrae.nombreCodificado) + " " + Remplazador(Localization.Get("ihasta"), construInformada.distanciaExtraccion.ToString(), "", "", "", "");
                if (muestraCidPreConstruir)
                {
                    // In a preview, RecursoAExplotar decides whether anything is within reach of
                    // (i, j).
                    if (MotorSc.RecursoAExplotar(i, j, construInformada) == null&& muestraIJ)
                    {
                        panel10 = panel10 + "\n" + masRojo + Localization.Get("inoRes") + "</color>";
                    }
                }
                else
                {
                    // For an existing building, misNaturalezaExplotada2 is scanned by comparing
                    // the x and y fields, so a match depends on the coordinate values and not on
                    // the key instance. Only whether a match exists is used.
                    foreach (KeyValuePair<Coordenadas, RecursosExplotando> pod in MotorSc.misNaturalezaExplotada2)
                    {
                        if (coord.x == pod.Key.x && coord.y == pod.Key.y)
                        {
                            rcEx = pod.Value; break;
                        }
                    }
                    if (rcEx == null && muestraIJ)
                    {
                        panel10 = panel10 + "\n" + masRojo + Localization.Get("inoRes") + "</color>"; ;
                    }
                }
            }
            if (construInformada.conexion > 0)
            {

                // Road-connection radius: shown in red when CaminosEnUnRadio finds no road within
                // conexion squares of the square's emplazamiento. The generic form always shows it
                // plain.
                if (MotorSc.CaminosEnUnRadio(i, j, construInformada.conexion, MotorSc.mapa[i, j].emplazamiento, construInformada.cid) || !muestraIJ) { panel11 = construInformada.conexion.ToString() + " " + Localization.Get("isquares"); }
                else { panel11 = masRojo + construInformada.conexion.ToString() + " " + Localization.Get("isquares") + "</color>"; }

            }
            // An existing road square whose conectividad is 0 gets a red "disconnected" warning.
            if (muestraCidPreConstruir == false && MotorSc.EsCamino(i, j, true) && MotorSc.mapa[i, j].conectividad == 0 && muestraIJ)
            {
                panel11 = panel11 + "\n" + masRojo + Localization.Get("idesc") + "</color>";
            }
        }

        // Icon: the building's preview, otherwise the preview of its raiz building, otherwise
        // iconoVacio. iconoVacio also covers squares that have no building details.
        Sprite iCono = iconoVacio;
        if (construInformada != null && construInformada.preview != null)
        {
            iCono = construInformada.preview;
        }
        else
        {
            if (construInformada != null && construInformada.raiz != null)
            {
                if (MotorSc.cidString2Constru(construInformada.raiz, true).preview != null)
                {
                    iCono = MotorSc.cidString2Constru(construInformada.raiz, true).preview;
                }
            }
        }

        // The title is upper-cased. Debug mode appends the coordinates, the abandoned model for
        // building squares, aguaBase and the tile type.
        fondoInfoYeyuna.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = panel0.ToUpper();
        if (MotorSc.mostrarProbando)
        {
            fondoInfoYeyuna.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = fondoInfoYeyuna.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text + ": " + i + ", " + j;
            if (MotorSc.mapa[i, j].tipoEsc == TipoEscaque.construccion)
            {
                fondoInfoYeyuna.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = fondoInfoYeyuna.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text + ": " + MotorSc.mapa[i, j].constru.modeloAbandonado;
            }
            fondoInfoYeyuna.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = fondoInfoYeyuna.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text + ": " + MotorSc.mapa[i, j].aguaBase + " p " + MotorSc.mapa[i, j].tipoEsc;

        }
        fondoInfoYeyuna.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = iCono;
        // Becomes true as soon as any of children 1 to 13 is switched on.
        bool algunMuestra = false;

        // A building tied to a policy has its description replaced by the policy text and effect.
        // A localized string that is empty or begins with "[" falls back to the description or
        // effectsText field of the policy data in InicSc.politicas.
        if (construInformada != null && construInformada.policyEffect != null)
        {
            int index = MotorSc.string2Polint(construInformada.policyEffect);
            var policyData = InicSc.politicas[index];
            string capEffect = Localization.Get("policy_text_" + policyData.codeName);
            string capMainEffect = Localization.Get("policy_effect_" + policyData.codeName);
            if(capEffect.Length == 0 || capEffect.Substring(0, 1) == "[")
            {
                capEffect = policyData.description;
            }
            if (capMainEffect.Length == 0 || capMainEffect.Substring(0, 1) == "[")
            {
                capMainEffect = policyData.effectsText;
            }
                panel2 = capEffect + "<br><b>" + capMainEffect + "</b>";
        }
        // The description panel and the unlock panel ignore justMostraCaracteristicas, so a
        // preview of an unavailable building still shows its notice.
        if (panel2 != null && panel2.Length > 0)
        {


            fondoInfoYeyuna.transform.GetChild(1).GetComponent<TMP_Text>().text = panel2;
            fondoInfoYeyuna.transform.GetChild(1).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(1).gameObject.SetActive(false);
        }
        if (panel8.Length > 0)
        {
            fondoInfoYeyuna.transform.GetChild(2).GetComponent<TMP_Text>().text = panel8;
            fondoInfoYeyuna.transform.GetChild(2).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(2).gameObject.SetActive(false);
        }
        // The remaining panels need both text and justMostraCaracteristicas. Each else branch
        // switches its child off, so text from an earlier call is not left on screen.
        if (panel12.Length > 0 & justMostraCaracteristicas)
        {
            fondoInfoYeyuna.transform.GetChild(3).GetComponent<TMP_Text>().text = panel12;
            fondoInfoYeyuna.transform.GetChild(3).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(3).gameObject.SetActive(false);
        }
        if (panel3.Length > 0 & justMostraCaracteristicas)
        {
            fondoInfoYeyuna.transform.GetChild(4).GetComponent<TMP_Text>().text = panel3;
            fondoInfoYeyuna.transform.GetChild(4).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(4).gameObject.SetActive(false);
        }
        if (panel5.Length > 0 & justMostraCaracteristicas)
        {
            fondoInfoYeyuna.transform.GetChild(5).GetComponent<TMP_Text>().text = panel5;
            fondoInfoYeyuna.transform.GetChild(5).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(5).gameObject.SetActive(false);
        }
        if (panel4.Length > 0 & justMostraCaracteristicas)
        {
            fondoInfoYeyuna.transform.GetChild(6).GetComponent<TMP_Text>().text = panel4;
            fondoInfoYeyuna.transform.GetChild(6).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(6).gameObject.SetActive(false);
        }
        if (panel1.Length > 0 & justMostraCaracteristicas)
        {
            // Requirement text longer than 30 characters gets a leading newline.
            if (panel1.Length > 30)
            {
                panel1 = "\n" + panel1;
            }
            fondoInfoYeyuna.transform.GetChild(7).GetComponent<TMP_Text>().text = panel1;
            fondoInfoYeyuna.transform.GetChild(7).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(7).gameObject.SetActive(false);
        }
        if (panel7.Length > 0 & justMostraCaracteristicas)
        {
            fondoInfoYeyuna.transform.GetChild(8).GetComponent<TMP_Text>().text = panel7;
            fondoInfoYeyuna.transform.GetChild(8).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(8).gameObject.SetActive(false);
        }
        if (panel10.Length > 0 & justMostraCaracteristicas)
        {
            fondoInfoYeyuna.transform.GetChild(9).GetComponent<TMP_Text>().text = panel10;
            fondoInfoYeyuna.transform.GetChild(9).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(9).gameObject.SetActive(false);
        }
        if (panel11.Length > 0 & justMostraCaracteristicas)
        {
            fondoInfoYeyuna.transform.GetChild(10).GetComponent<TMP_Text>().text = panel11;
            fondoInfoYeyuna.transform.GetChild(10).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(10).gameObject.SetActive(false);
        }
        if (panel6.Length > 0 & justMostraCaracteristicas)
        {
            // The evolution, prerequisite and ground panels each get a newline in front when
            // shown.
            fondoInfoYeyuna.transform.GetChild(11).GetComponent<TMP_Text>().text = "\n" + panel6;
            fondoInfoYeyuna.transform.GetChild(11).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(11).gameObject.SetActive(false);
        }
        if (panel9.Length > 0 & justMostraCaracteristicas)
        {
            fondoInfoYeyuna.transform.GetChild(12).GetComponent<TMP_Text>().text = "\n" + panel9;
            fondoInfoYeyuna.transform.GetChild(12).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(12).gameObject.SetActive(false);
        }
        if (panel13.Length > 0 & justMostraCaracteristicas)
        {
            fondoInfoYeyuna.transform.GetChild(13).GetComponent<TMP_Text>().text = "\n" + panel13;
            fondoInfoYeyuna.transform.GetChild(13).gameObject.SetActive(true);
            algunMuestra = true;
        }
        else
        {
            fondoInfoYeyuna.transform.GetChild(13).gameObject.SetActive(false);
        }
        // When no body panel was shown, the title is also written to fondoInfoNatruaYeyuna.
        if (!algunMuestra)
        {
            fondoInfoNatruaYeyuna.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = panel0.ToUpper();
        }
        return algunMuestra;
    }
}
