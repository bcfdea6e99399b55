/*
 * Builds the game's rule data when the scene starts. It reads a biome rules JSON from Resources
 * and the active mods' text files under StreamingAssets. From these it creates resources,
 * variables, categories, building definitions and 3D model prefabs, and registers them all on the
 * sibling Motor component. Start builds the mod replacement table first, then finds Motor, then
 * runs CargarMod, which needs both to pick between built-in and mod models. Every model entry
 * appended to Motor.ModelosTodos is followed by its prefab appended to Motor.Figuras3D, and the
 * running modeloI counter numbers the entries. Upgrade insertions gathered from mod files are
 * applied only after all buildings exist. The file also holds layered Perlin helpers for terrain
 * height and biome choice, and a search for nearby water on Motor's map.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using Dummiesman;
using System;

/// <summary>
/// Needs a Motor on the same GameObject, because Start fetches it with GetComponent and nearly
/// every method writes into it.
/// </summary>
public class Inicializar : MonoBehaviour
{
    public string modelName = "Animacija/Pmujer@Walking";

    public Motor motorSc;
    /// <summary>
    /// go is scratch storage shared by AgregarModelo and AgregarModeloMod, and after each call it
    /// holds the prefab that was just built.
    /// </summary>
    public GameObject terreno, baseTerrestre, infinito, go;
    public Camera CamMiniMapa;
    /// <summary>
    /// Running id handed to each new Motor.ModeloClass and incremented after every entry, including
    /// light, water and road variants. It starts from whatever value the field already holds.
    /// </summary>
    public int modeloI;
    public Shader elShader;

    public string aniName;
    public AnimationClip clip;
    public Animation anim;


    public TextAsset reglas;
    public List<tutorialClase> tutorial;
    public List<politicaClase> politicas;
    public AudioClip[] ruiditos;
    public Dictionary<string, string> modReemplaza = new Dictionary<string, string>();
    /// <summary>
    /// Light prefabs get one of these materials in slot 0: red lights always use texturaLuzRoja,
    /// and yellow lights pick one of the other three at random.
    /// </summary>
    public Material texturaLuz, texturaLuzBlanca, texturaLuzBlanquecina, texturaLuzRoja;
    public List<logritoClass> Logros;
    /// <summary>
    /// Each entry reads "newCode,target,before|after,pivot" and is built from a mod building's
    /// codeName plus one of its updatesFrom strings. AgregarUpgradeFromesAExistentes consumes these
    /// entries after every building is registered.
    /// </summary>
    public List<string> updgradesFromes = new List<string>();
    public string txtxt;
    /// <summary>
    /// The order is required: modReemplaza must be filled and motorSc assigned before CargarMod,
    /// which reads the first and writes into the second.
    /// </summary>
    void Start()
    {
        GeneraDiccionarioReemplazaModelos();
        ruiditos = Resources.LoadAll<AudioClip>("EfectosSonido");

        motorSc = GetComponent<Motor>();

        CargarMod();
    }
    /// <summary>
    /// Gathers extra building definitions from every active mod by parsing each newBuildings*.txt
    /// as a construsClasesTodas JSON. Model paths are rewritten so AgregarModeloMod can load them
    /// from StreamingAssets, and the result is ordered by mod, then by file.
    /// </summary>
    public List<construsClases> AgregarConstruccionesMod() {
        List<construsClases> agregar = new List<construsClases>();
        foreach (string modit in DatosEternos.Instance.modsActivados) {
            DirectoryInfo info = new DirectoryInfo(Application.streamingAssetsPath + "/" + modit);
            // The search pattern is a wildcard match, so a mod can split its buildings across
            // several files, for example newBuildings1.txt and newBuildings2.txt.
            FileInfo[] fileInfo = info.GetFiles("newBuildings*.txt");
            foreach (FileInfo file in fileInfo)
            {
                using StreamReader fichero = new StreamReader(file.ToString());
                construsClasesTodas dinamitar = JsonUtility.FromJson<construsClasesTodas>(fichero.ReadToEnd());
                List<construsClases>  ModsReglas = dinamitar.construs.ToList();
                fichero.Close();
                foreach (construsClases nuevo in ModsReglas) {
                    foreach (string up in nuevo.updatesFrom) {
                        // Stored for later, because the target building may come from the base
                        // rules or from another mod that has not been read yet.
                        updgradesFromes.Add(nuevo.codeName + "," + up);
                    }
                    List<string> nuevos = new List<string>();
                    foreach (string modelito in nuevo.models) {
                        nuevos.Add(modit + "/3dModels/" + modelito);
                    }
                    List<string> nuevosR = new List<string>();
                    foreach (string modelitoN in nuevo.roadModels) {
                        // A road entry is a comma list of variants, and Replace puts the prefix
                        // after every comma while the concatenation covers the first item. For mod
                        // "M", the entry "a,b" becomes "M/3dModels/a,M/3dModels/b".
                        string vale = "," + modit + "/3dModels/"; 
                        nuevosR.Add(modit + "/3dModels/" + modelitoN.Replace(",", vale));
                    }
                    // Replacing the lists in place means CargarMod sees full
                    // StreamingAssets-relative paths for every model of a mod building.
                    nuevo.models = nuevos;
                    nuevo.roadModels = nuevosR;
                    // Recorded so CargarMod can find this building's icon under "<mod>/icons/".
                    nuevo.cualMod = modit;
                }
                agregar.AddRange(ModsReglas);
            }
        }
        return agregar;
    }
    /// <summary>
    /// Reads every replace*.txt of each active mod. Each line has the form
    /// "anything,original,replacement", and only columns 1 and 2 are used.
    /// </summary>
    public void GeneraDiccionarioReemplazaModelos() {

        // Removes duplicate mod names and writes the list back to the shared instance, so this
        // loop and every later loop over modsActivados visit each mod once.
        DatosEternos.Instance.modsActivados = DatosEternos.Instance.modsActivados.Distinct().ToList();

        foreach (string modit in DatosEternos.Instance.modsActivados)
        {
            DirectoryInfo info = new DirectoryInfo(Application.streamingAssetsPath + "/" + modit);
            FileInfo[] fileInfo = info.GetFiles("replace*.txt");
            foreach (FileInfo file in fileInfo)
            {
                using StreamReader fichero = new StreamReader(file.ToString());
                while (!fichero.EndOfStream) {
                    string linea = fichero.ReadLine();
                    String[] pedacitos = linea.Split(',');
                    // Lines with fewer than three comma fields, such as blank lines, are skipped.
                    if(pedacitos.Length < 3) {
                        continue;
                    }
                    // A model already replaced keeps its first replacement, and later ones are
                    // only logged.
                    if(modReemplaza.ContainsKey(pedacitos[1])) {
                        Debug.Log("ERROR: " + pedacitos[1] + " has already been replaced by another model");
                    } else {
                        // For mod "M", the line "x,casa,casaNueva" stores modReemplaza["casa"] =
                        // "M/3dModels/casaNueva".
                        modReemplaza[pedacitos[1]] = modit + "/3dModels/" + pedacitos[2];
                    }
                }
                fichero.Close();
            }
        }
    }
    public void AgregaUpdatesFromMods(Dictionary<string, string> upfrom) {
    }
    /// <summary>
    /// Collects extra model entries for the building code cidno from the add3dModels*.txt files of
    /// every active mod. CargarMod appends these after the building's own models.
    /// </summary>
    public List<string> AgregaModelosMods(string cidno) {
        List<string> nuevosModelos = new List<string>();
        foreach (string modit in DatosEternos.Instance.modsActivados)
        {
            DirectoryInfo info = new DirectoryInfo(Application.streamingAssetsPath + "/" + modit);
            FileInfo[] fileInfo = info.GetFiles("add3dModels*.txt");
            foreach (FileInfo file in fileInfo)
            {
                StreamReader fichero = new StreamReader(file.ToString());
                while(!fichero.EndOfStream) {
                    string linea = fichero.ReadLine();
                    String[] pedacitos = linea.Split(',');
                    // The match is exact on the first field only, so "casa" does not match
                    // "casa2".
                    if(pedacitos[0] == cidno) {
                        // Everything after the code and its comma is kept intact, so the size,
                        // flag and unlock fields are parsed later exactly like a JSON model entry.
                        // For example, "casa,foo,2,2,E" in mod M yields "M/3dModels/foo,2,2,E".
                        nuevosModelos.Add(modit + "/3dModels/" + linea.Substring(pedacitos[0].Length+1));
                    }
                }
                fichero.Close();
            }
        }
        return nuevosModelos;
    }
    /// <summary>
    /// Fits the ground, base block, outer backdrop and minimap camera to a map of motorSc.L cells
    /// spaced motorSc.escala apart.
    /// </summary>
    public void PonerFondo()
    {
        terreno.transform.localScale = new Vector3(motorSc.L * motorSc.escala * 0.1f, 1, motorSc.L * motorSc.escala * 0.1f);
        // (L-1)*escala/2 is the midpoint between the first and last cell positions. With L=100 and
        // escala=10, the X and Z centre is 495.
        terreno.transform.position = new Vector3((motorSc.L - 1) * motorSc.escala / 2, terreno.transform.position.y, (motorSc.L - 1) * motorSc.escala / 2);

        baseTerrestre.transform.localScale = new Vector3(motorSc.L * motorSc.escala, 30, motorSc.L * motorSc.escala);
        baseTerrestre.transform.position = new Vector3((motorSc.L - 1) * motorSc.escala / 2, baseTerrestre.transform.position.y, (motorSc.L - 1) * motorSc.escala / 2);
        // The backdrop is 330 units wider than the map on each axis, so it extends past the map
        // edges.
        infinito.transform.localScale = new Vector3(motorSc.L * motorSc.escala + 330, 100, motorSc.L * motorSc.escala + 330);
        infinito.transform.position = new Vector3((motorSc.L - 1) * motorSc.escala / 2, infinito.transform.position.y, (motorSc.L - 1) * motorSc.escala / 2);

        // The minimap size depends on L alone and does not use escala.
        CamMiniMapa.orthographicSize = (motorSc.L * 2);
        CamMiniMapa.transform.position = new Vector3((motorSc.L - 1) * motorSc.escala / 2, terreno.transform.position.y, (motorSc.L - 1) * motorSc.escala / 2);
    }

    /// <summary>
    /// Returns the index in ConstruccionesTodas of the first building whose evoluciona list
    /// contains a code that motorSc.cidString2int converts to cid. Because CargarMod sets cid to
    /// the list index, the result is also that building's cid.
    /// </summary>
    public int PadreDe(int cid) {
        int i = 0;
        foreach (Motor.ConstruClass construDatos in motorSc.ConstruccionesTodas) {
            foreach (string miEvo in construDatos.evoluciona) {
                if (motorSc.cidString2int(miEvo) == cid) {
                    return i;
                }
            }
            i++;
        }
        // If no parent is found, cid is returned unchanged, so the caller gets the building
        // itself.
        return cid; //ngún padre, me apunto yo, me apunto a mi mismo.
    }

    /// <summary>
    /// Loads the chosen biome's rules and turns them into Motor data. Resources come before storage
    /// and starting amounts, local variables before global ones, and categories before buildings,
    /// because the later steps look up the earlier lists by code name.
    /// </summary>
    public void CargarMod() {

        string sdatos;
        // The asset name depends on the biome and the switches. For example, biome 2 with prologue
        // and mostrar both on loads "Reglas/reglasBioma_2_prologue_mostrar".
        if(DatosEternos.Instance.prologue) {
            //Prologue starts from scratch with minimal resources, buildings, tiles and economy
            sdatos = "Reglas/reglasBioma_" + DatosEternos.Instance.biomaElecto.ToString() + "_prologue";
        }
        else {
            sdatos = "Reglas/reglasBioma_" + DatosEternos.Instance.biomaElecto.ToString();
        }
        // The suffix is appended after the prologue choice, so it combines with either base name.
        if (DatosEternos.Instance.mostrar) {
            sdatos += "_mostrar"; //Switch for on screen visual rules
        }

        string texto = "";
        float mulu = 1f;

        // The asset must exist under Resources, since .text is read straight from the loaded
        // TextAsset.
        construsClasesTodas datos = JsonUtility.FromJson<construsClasesTodas>(Resources.Load<TextAsset>(sdatos).text);

        // Color of the Water Plane
        DatosEternos.Instance.colorAgua = datos.waterColor == null ? "619BBA" : datos.waterColor; // Color8 Default
        // These maps are replaced on every call, then filled below by road and water models keyed
        // by building code.
        motorSc.caminos2figura = new Dictionary<string, List<List<int>>>();
        motorSc.agua2figura = new Dictionary<string, List<int>>();

        foreach (string recursosAcu in datos.resources)
            {
                // Each entry needs at least four comma fields. Fields 1 and 0 go to the
                // constructor in that swapped order, and field 2 both names a sprite in
                // Resources/Imagenes and is passed on as text.
                string[] recursosAcum = recursosAcu.Split(',');
                Sprite imageen = Resources.Load<Sprite>("Imagenes/" + recursosAcum[2]);
                motorSc.RecursosAcumulablesX.Add(new Motor.RecursosAcumulablesClass(recursosAcum[1], recursosAcum[0], imageen, recursosAcum[2], recursosAcum[3]));
            }
        foreach (parClases recEx in datos.initialStorage)
        {
            Dictionary<Motor.RecursosAcumulablesClass, float> recursocosos = new Dictionary<Motor.RecursosAcumulablesClass, float>();
            // Starting storage is multiplied by at least 1, unlike starting resources at the later
            // step. With recIniciales=0 and q=50, storage starts at 50 while the same resource's
            // stock starts at 0.
            recursocosos.Add(string2recursoAcumulable(motorSc.RecursosAcumulablesX, recEx.rec), recEx.q * Mathf.Max(1, DatosEternos.Instance.recIniciales));
            motorSc.SumarRecursosX(recursocosos, motorSc.misStorage, true, true);
        }
        foreach (Motor.RecursosAcumulablesClass recEx in motorSc.RecursosAcumulablesX)
        {
            // Every known resource gets a zero entry in both misStorage and
            // misRecursosAcumulablesX, so later lookups find a key even for resources the rules
            // never mention.
            if(!motorSc.misStorage.ContainsKey(recEx)) {
                Dictionary<Motor.RecursosAcumulablesClass, float> recursocosos = new Dictionary<Motor.RecursosAcumulablesClass, float>();
                recursocosos.Add(recEx, 0);
                motorSc.SumarRecursosX(recursocosos, motorSc.misStorage, true, true);
            }
            Dictionary<Motor.RecursosAcumulablesClass, float> recursinos = new Dictionary<Motor.RecursosAcumulablesClass, float>();
            recursinos.Add(recEx, 0);
            motorSc.SumarRecursosX(recursinos, motorSc.misRecursosAcumulablesX, true, true);
        }
        // Runs after the zero seeding, so these amounts are added to keys that already exist.
        foreach (parClases recEx in datos.initialResources)
        {
            Dictionary<Motor.RecursosAcumulablesClass, float> recursocosos = new Dictionary<Motor.RecursosAcumulablesClass, float>();
            // Multiplied by recIniciales as is: a value of 2 doubles each starting amount, and 0
            // removes it.
            recursocosos.Add(string2recursoAcumulable(motorSc.RecursosAcumulablesX, recEx.rec), recEx.q * DatosEternos.Instance.recIniciales);
            motorSc.SumarRecursosX(recursocosos, motorSc.misRecursosAcumulablesX, true, true);
        }

        foreach (string varX in datos.localVariables) {
            string[] pedacitos = varX.Split(',');
            // Like resources, the entry is "first,second" and the constructor receives field 1 and
            // then field 0.
            motorSc.VariablesLocalesX.Add(new Motor.VariablesLocalesClass(pedacitos[1], pedacitos[0]));
        }
        foreach (string nombrecico in datos.biomeNames) {
            motorSc.biomeNames.Add(nombrecico);
        }
        // Each pathInfo entry is "key,name,color", and both maps are keyed by field 0, so a
        // repeated key keeps the last value.
        foreach (string infox in datos.pathInfo)
        {
            string[] xinfo = infox.Split(',');
            motorSc.nombrePath[xinfo[0]] = xinfo[1];
            motorSc.colorPath[xinfo[0]] = xinfo[2];
        }
        //Category Foundation
        foreach (string tipoAcu in datos.buildingCategories)
        {
            //Image needed, in Resources/Imagenes, masked something
            string[] ladrillos = tipoAcu.Split(',');
            Sprite imageen = Resources.Load<Sprite>("Imagenes/" + ladrillos[2]);
            // A category with only three fields gets an empty string in place of the fourth.
            if (ladrillos.Length < 4)
            {
                motorSc.TiposConstrusX.Add(new Motor.TiposConstrusClass(ladrillos[1], ladrillos[0], imageen, ""));
            }
            else
            {
                motorSc.TiposConstrusX.Add(new Motor.TiposConstrusClass(ladrillos[1], ladrillos[0], imageen, ladrillos[3]));
            }
        }
        //Global Variable Start
        foreach (globalVariablesClases gVar in datos.globalVariables)
        {

            // Needs VariablesLocalesX to be filled already, because sum and multiplying name local
            // variables by code. Every global variable starts at 0.
            Motor.VariablesLocalesClass laSumaLoca = string2variableLocal(motorSc.VariablesLocalesX, gVar.sum);
            Sprite imageen = Resources.Load<Sprite>("Imagenes/" + gVar.icon);
            // multiplying is optional, and without it the shorter constructor is used.
            if (gVar.multiplying != null)
            {
                Motor.VariablesLocalesClass laMultipLoca = string2variableLocal(motorSc.VariablesLocalesX, gVar.multiplying);
                motorSc.misVariablesGlobales.Add(new Motor.VariableGlobalClass(gVar.name, gVar.codeName, gVar.alwaysShow, imageen, laSumaLoca, laMultipLoca), 0);
            }
            else
            {
                motorSc.misVariablesGlobales.Add(new Motor.VariableGlobalClass(gVar.name, gVar.codeName, gVar.alwaysShow, imageen, laSumaLoca), 0);
            }
        }

        // For every biome listed, maps building → toBuilding in bioma2constru. The inner Add
        // throws if the same building appears twice for one biome.
        foreach (biomizClass biomes in datos.biomeChange) {
            foreach (int bioma in biomes.biomes) {
                if (!motorSc.bioma2constru.ContainsKey(bioma)) {
                    motorSc.bioma2constru[bioma] = new Dictionary<string,string>();
                }
                // The inner dictionary is created on first use, so several biomeChange blocks can
                // add to the same biome.
                motorSc.bioma2constru[bioma].Add(biomes.building, biomes.toBuilding);
            }
        }

        string ComiendoSQLdx = "";
        string figuris = "";

        float frecuencia;
        float miurda;

        foreach (recursoNaturalCla recursina in datos.naturalResources)
        {
            // A sparse resource, or one with no groups, uses frequency (0 becomes 1) and a group
            // size of 0. Otherwise the group count takes frecuencia's place: groups=3 with
            // groupSize=5 gives 3 and 5.
            if(recursina.sparse || recursina.groups == 0) {
                frecuencia = recursina.frequency == 0 ? 1 : recursina.frequency; //default is 1
                miurda = 0;
            } else {
                frecuencia = recursina.groups;
                miurda = recursina.groupSize;
            }

            // The resource field is looked up by code, so an unknown name produces a warning and a
            // null reference inside the RecursosClass.
            motorSc.RecursosTodos.Add(new Motor.RecursosClass(recursina.name,
                                                              recursina.codeName,
                                                              string2recursoAcumulable(motorSc.RecursosAcumulablesX, recursina.resource),
                                                              recursina.q, recursina.sparse, frecuencia, miurda, recursina.indestructible, recursina.ground, recursina.tile, recursina.regrow, recursina.biome, recursina.color, recursina.SE_list, recursina.SE_probability));


            foreach (string modelitos in recursina.models)
            {
                string[] pedacitos = modelitos.Split(',');
                // The name is trimmed, so spaces after commas in the rules do not break the model
                // lookup. The two integer fields follow it, and all flags are false for natural
                // resources.
                pedacitos[0] = pedacitos[0].Trim();
                motorSc.ModelosTodos.Add(new Motor.ModeloClass(recursina.codeName, modeloI, int.Parse(pedacitos[1]), int.Parse(pedacitos[2]), false, false, false, false, false, pedacitos[0], 1f));

                // A mod replacement takes priority over the built-in model of the same name.
                if(!modReemplaza.ContainsKey(pedacitos[0])) {
                    AgregarModelo(pedacitos[0]);
                } else {
                    AgregarModeloMod(modReemplaza[pedacitos[0]]);
                }
                

                figuris += pedacitos[0] + "\n";
                // The last prefab in Figuras3D is the one just built. new Material makes a
                // separate copy of its first material for this entry, so tinting one model does
                // not change the prefab.
                motorSc.ModelosTodos[motorSc.ModelosTodos.Count-1].material = new Material (motorSc.Figuras3D[motorSc.Figuras3D.Count-1].GetComponent<MeshRenderer>().materials[0]);
                modeloI++;
            }
            ComiendoSQLdx += recursina.codeName+"XXX"+recursina.name+"YYY";
        }

        tutorial = datos.tutorial;
        politicas = datos.policies;
        Logros = datos.paths;


        int cid = 0;

        // Buildings at an index below separador come from the base rules, and those at or above it
        // come from mods. The model-path checks below rely on that boundary.
        List<construsClases> total = datos.construs.ToList();
        int separador = total.Count; //Hasta aqui son todas las del motor, de aquí a abajo busco en todo lo nuevo, en construcciones particulares porque estas construcciones que estoy agregando son particulares del mod
        total.AddRange(AgregarConstruccionesMod());

        foreach (construsClases constru in total)
        {
            // mapUnable excludes a building on the chosen map, and a non-empty mapAble acts as a
            // whitelist. Skipped buildings do not advance cid.
            if(constru.mapUnable.Contains(DatosEternos.Instance.biomaElecto) ||
               (constru.mapAble.Count > 0 && !constru.mapAble.Contains(DatosEternos.Instance.biomaElecto))) {
                print(constru.name + " no va en " + DatosEternos.Instance.biomaElecto);
                continue;
            }
            
            Dictionary<Motor.RecursosAcumulablesClass, float> costoX = new Dictionary<Motor.RecursosAcumulablesClass, float>();
            Dictionary<Motor.RecursosAcumulablesClass, float> producidoX = new Dictionary<Motor.RecursosAcumulablesClass, float>();
            Dictionary<Motor.RecursosAcumulablesClass, float> storageX = new Dictionary<Motor.RecursosAcumulablesClass, float>();

            Dictionary<string, Motor.RadioClass> preConstruidoRadioX = new Dictionary<string, Motor.RadioClass>();
            Dictionary<Motor.VariablesLocalesClass, Motor.RadioClass> varLocalesRadioX = new Dictionary<Motor.VariablesLocalesClass, Motor.RadioClass>();
            Dictionary<Motor.RecursosAcumulablesClass, Motor.RadioClass> recursosRadioX = new Dictionary<Motor.RecursosAcumulablesClass, Motor.RadioClass>();
            Dictionary<Motor.VariablesLocalesClass, float> varSuYOqQueTanSon = new Dictionary<Motor.VariablesLocalesClass, float>();

            Dictionary<string, float> sirve = new Dictionary<string, float>();
            Dictionary<string, float> servioHasta = new Dictionary<string, float>();
            List<string> upgradesX = new List<string>();
            List<string> upgradesVisualesX = new List<string>();
            List<int> biomaSiX = new List<int>();
            List<int> biomaNoX = new List<int>();

            Motor.RecursosAcumulablesClass recursoX = null;
            float consumoX = 0;
            int distanciaX = 0;
            Motor.TiposConstrusClass tipoX;

            bool bloqueCaminos = false;

            texto += "\n" + constru.codeName;

            // cost, storage and localVariables use Dictionary.Add, so naming the same resource or
            // variable twice in one list throws.
            foreach (parClases preciosos in constru.cost)
            {
                costoX.Add(string2recursoAcumulable(motorSc.RecursosAcumulablesX, preciosos.rec), preciosos.q);
            }
            texto += " ";
            foreach (parClases preciosos in constru.produces)
            {
                if(preciosos.rec is null) {
                    Debug.Log("ERROR: " + constru.name + " resources production error");
                }
                // Unlike cost, a repeated produced resource keeps its first quantity and the
                // repeat is only logged.
                if(producidoX.ContainsKey(string2recursoAcumulable(motorSc.RecursosAcumulablesX, preciosos.rec))) {
                    Debug.Log(constru.codeName + " ya tenía " + string2recursoAcumulable(motorSc.RecursosAcumulablesX, preciosos.rec).nombre);
                }
                else {
                    producidoX.Add(string2recursoAcumulable(motorSc.RecursosAcumulablesX, preciosos.rec), preciosos.q);
                }
                if (preciosos.rec == "energia") {
                    texto += preciosos.q;
                }
            }
            foreach (parClases almace in constru.storage) {
                storageX.Add(string2recursoAcumulable(motorSc.RecursosAcumulablesX, almace.rec), almace.q);
            }        

            foreach (parVarClases fava in constru.localVariables) {
                varSuYOqQueTanSon.Add(string2variableLocal(motorSc.VariablesLocalesX, fava.locVar), fava.q);
            }

            //Category 
            tipoX = string2tipo(motorSc.TiposConstrusX, constru.category);

            
            // Required buildings are keyed by their raw code string, not by a resolved object, so
            // a misspelt code raises no warning here.
            foreach(construRadioClas precons in constru.buildingsNeeded) {
                Motor.RadioClass radin = new Motor.RadioClass(precons.radio, precons.q, precons.biggerThan, precons.onlyUpdate);
                preConstruidoRadioX.Add(precons.building, radin);
            }
            foreach(varsRadio varPrecons in constru.localVariablesNeeded) {
                Motor.RadioClass radin = new Motor.RadioClass(varPrecons.radio, varPrecons.q, varPrecons.biggerThan, varPrecons.onlyUpdate, varPrecons.threshold);
                varLocalesRadioX.Add(string2variableLocal(motorSc.VariablesLocalesX, varPrecons.localVariable), radin);
            }
            foreach (recursosRadioClas recilla in constru.resourcesNeeded)
            {
                // Resource requirements always pass false as the last flag, unlike the building
                // and variable requirements.
                Motor.RadioClass radin = new Motor.RadioClass(recilla.radio, recilla.q, recilla.biggerThan, false);
                recursosRadioX.Add(string2recursoAcumulable(motorSc.RecursosAcumulablesX, recilla.resource), radin);
            }

            // A condition without gloVar is keyed by "nConstrus_" followed by nBuildings.
            // Conditions with gloVar use the variable's code as the key.
            foreach (parGlobal preu in constru.preunblock)
            {
                if(preu.gloVar is null) {
                    sirve.Add("nConstrus_" + preu.nBuildings, preu.q);
                } else {
                    sirve.Add(preu.gloVar, preu.q);
                }
            }
            foreach (parGlobal uni in constru.unblock)
            {
                if (uni.gloVar is null)
                {
                    servioHasta.Add("nConstrus_" + uni.nBuildings, uni.q);
                }
                else
                {
                    servioHasta.Add(uni.gloVar, uni.q);
                }
            }

            
            foreach(string updatex in constru.updates) {
                upgradesX.Add(updatex);
            }
            
            // When no visual upgrades are listed, the visual chain copies the real upgrade chain.
            if(constru.visualUpdates.Count > 0) {
                foreach (string updatexV in constru.visualUpdates)
                {
                    upgradesVisualesX.Add(updatexV);
                }
            } else {
                foreach(string updatex in constru.updates) {
                    upgradesVisualesX.Add(updatex);
                }
            }

            

            // With no extraction resource, recursoX stays null and the distance and consumption
            // stay 0.
            if(constru.resourceExtraction.resource != null) {
                recursoX = string2recursoAcumulable(motorSc.RecursosAcumulablesX, constru.resourceExtraction.resource);
                distanciaX = constru.resourceExtraction.distance;
                consumoX = constru.resourceExtraction.q;
            }

            // siquedan counts only the building's own models. Entries at that index or beyond were
            // appended from add3dModels files and already carry mod paths.
            int siquedan = constru.models.Count;
            constru.models.AddRange(AgregaModelosMods(constru.codeName));


            int conteincoX = 0;
            foreach (string modelitos in constru.models)
            {
                string[] pedacitos = modelitos.Split(',');
                pedacitos[0] = pedacitos[0].Trim();
                // The model name may carry explicit light textures as "model:light:redLight", and
                // only the first part is the model path.
                string[] pedacitosPath = pedacitos[0].Split(':');
                string cualPedacitos = pedacitosPath[0];
                string luces = "";
                string lucesRojas = "";
                bool entra = false;
                // entra marks models to load from StreamingAssets: any mod-appended model, or any
                // model of a mod building (index at or past separador).
                if(siquedan <= conteincoX || separador <= total.IndexOf(constru)) {
                    entra = true;
                }
                // Lights are searched in order: next to the replacement model, next to a mod
                // model's own path, then in explicit fields or Resources. Mod light paths are
                // absolute and lack the extension, which AgregarModeloMod adds.
                if(modReemplaza.ContainsKey(cualPedacitos)) {
                    if(File.Exists(Application.streamingAssetsPath + "/" + modReemplaza[cualPedacitos] + " luz.png")) {
                        luces = Application.streamingAssetsPath + "/" + modReemplaza[cualPedacitos] + " luz";
                    }
                    if(File.Exists(Application.streamingAssetsPath + "/" + modReemplaza[cualPedacitos] + " luzRoja.png")) {
                        lucesRojas = Application.streamingAssetsPath + "/" + modReemplaza[cualPedacitos] + " luzRoja";
                    }
                } else if(entra) {
                    if(File.Exists(Application.streamingAssetsPath + "/" + cualPedacitos + " luz.png")) {
                        luces = Application.streamingAssetsPath + "/" + cualPedacitos + " luz";
                    }
                    if(File.Exists(Application.streamingAssetsPath + "/" + cualPedacitos + " luzRoja.png")) {
                        lucesRojas = Application.streamingAssetsPath + "/" + cualPedacitos + " luzRoja";
                    }
                }else {
                    // For built-in models, an explicit light name in the path wins over a "<model>
                    // luz" texture in Resources/TresDe. Either name is later loaded by
                    // AgregarModelo from TresDe.
                    if (pedacitosPath.Length > 1) {
                        luces = pedacitosPath[1];
                    } else if ((Resources.Load("TresDe/" + cualPedacitos + " luz", typeof(Texture2D)) as Texture2D) != null)
                    {
                        luces = cualPedacitos + " luz";
                    }
                    if (pedacitosPath.Length > 2)
                    {
                        lucesRojas = pedacitosPath[2];
                    }
                    else if ((Resources.Load("TresDe/" + cualPedacitos + " luzRoja", typeof(Texture2D)) as Texture2D) != null)
                    {
                        lucesRojas = cualPedacitos + " luzRoja";
                    }
                }
                

                bool rotable = false;
                bool abs = false;
                bool xfix = false;
                bool zflix = false;
                bool xz0fix = false;
                // The optional fourth field sets at most one flag: E, A, DA, DE or SI each set
                // their own boolean, and any other value leaves all five false.
                if (pedacitos.Length > 3)
                {
                    if (pedacitos[3] == "E")
                    {
                        rotable = true;
                    }
                    else if (pedacitos[3] == "A")
                    {
                        abs = true;
                    }
                    else if (pedacitos[3] == "DA")
                    {
                        xfix = true;
                    }
                    else if (pedacitos[3] == "DE")
                    {
                        zflix = true;
                    }
                    else if (pedacitos[3] == "SI")
                    {
                        xz0fix = true;
                    }
                }

                // Unlocked by default parameters
                if (pedacitos.Length > 4 && pedacitos[4].Length > 0) {
                    // The fifth field must be "code:number", since int.Parse runs on the part
                    // after the colon. Its icon comes from Resources/Imagenes/desbloqueo/<model>.
                    string[] coddefUnlock = pedacitos[4].Split(':');
                    Sprite iconDefUnlock;
                    // Needs an icon if it has unlock by default
                    iconDefUnlock = Resources.Load<Sprite>("Imagenes/desbloqueo/" + cualPedacitos);
                    motorSc.ModelosTodos.Add(new Motor.ModeloClass(constru.codeName, modeloI, int.Parse(pedacitos[1]), int.Parse(pedacitos[2]), rotable, abs, xfix, zflix, xz0fix, cualPedacitos, 1f, coddefUnlock[0], int.Parse(coddefUnlock[1]), iconDefUnlock));

                } else {
                    motorSc.ModelosTodos.Add(new Motor.ModeloClass(constru.codeName, modeloI, int.Parse(pedacitos[1]), int.Parse(pedacitos[2]), rotable, abs, xfix, zflix, xz0fix, cualPedacitos, 1f));
                }
                // Mod models load at scale 10. Only replacements for buildings in the "autos"
                // category use 100, and models loaded through the entra path stay at 10.
                float escalaMod = 10f;
                // Base models load from Resources, mod-owned models from their own StreamingAssets
                // path, and replaced models from the replacement path.
                if(!modReemplaza.ContainsKey(cualPedacitos) && !entra) {
                    AgregarModelo(cualPedacitos);
                } else if(entra) {
                    AgregarModeloMod(cualPedacitos, "", escalaMod);
                } else {
                    if (constru.category == "autos") {
                        escalaMod = 100f;
                    }
                    AgregarModeloMod(modReemplaza[cualPedacitos], "", escalaMod);
                }

                motorSc.ModelosTodos[motorSc.ModelosTodos.Count - 1].material = new Material(motorSc.Figuras3D[motorSc.Figuras3D.Count - 1].GetComponent<MeshRenderer>().materials[0]);


                modeloI++;

                // Index of the base prefab. The light prefabs added next are linked back to it
                // through figura2luces and figura2lucesRojas.
                int donde = motorSc.Figuras3D.Count -1;

                if(luces != "") {
                    // The light entry copies the base model's sizes and flags, but its code gets a
                    // "_luz" suffix and it receives its own model id.
                    motorSc.ModelosTodos.Add(new Motor.ModeloClass(constru.codeName+"_luz", modeloI, int.Parse(pedacitos[1]), int.Parse(pedacitos[2]), rotable, abs, xfix, zflix, xz0fix, cualPedacitos, 1f));
                    if(!modReemplaza.ContainsKey(cualPedacitos) && !entra) {
                        AgregarModelo(luces, "amarillo");
                    } else {
                        AgregarModeloMod(luces, "amarillo", escalaMod);
                    }
                    
                    // Links base prefab to light prefab by their Figuras3D positions. For example,
                    // with a base at 12, the light appended right after is stored as
                    // figura2luces[12] = 13.
                    motorSc.figura2luces[donde] = motorSc.Figuras3D.Count -1;
                    modeloI++;
                    ComiendoSQLdx += luces + "\n";
                }

                ComiendoSQLdx += cualPedacitos + "\n";

                if(lucesRojas != "") {
                    motorSc.ModelosTodos.Add(new Motor.ModeloClass(constru.codeName+"_luzRoja", modeloI, int.Parse(pedacitos[1]), int.Parse(pedacitos[2]), rotable, abs, xfix, zflix, xz0fix, cualPedacitos, 1f));
                    ComiendoSQLdx += lucesRojas + "\n";
                    if(!modReemplaza.ContainsKey(cualPedacitos) && !entra) {
                        AgregarModelo(lucesRojas, "rojo");
                    } else {
                        AgregarModeloMod(lucesRojas, "rojo", escalaMod);
                    }

                    motorSc.figura2lucesRojas[donde] = motorSc.Figuras3D.Count -1; //esto es porque es el ultimo que se ha añadido? tecnicamente si
                    modeloI++;
                }
                conteincoX++;
            }


            foreach (int xd in constru.biomeAble) {
                biomaSiX.Add(xd);
            }
            foreach (int Xd in constru.biomeUnable) {
                biomaNoX.Add(Xd);
            }

            // Each water model gets its own id with size 1,1 and loads from Resources at scale
            // mulu. agua2figura keys them by building code, and Add throws if a code repeats.
            if (constru.waterModels.Count > 0) {
                List<int> luisito = new List<int>();
                foreach (string waterMod in constru.waterModels)
                {
                    luisito.Add(modeloI);
                    motorSc.ModelosTodos.Add(new Motor.ModeloClass(constru.codeName, modeloI, 1, 1, false, false, false, false, false, waterMod.ToString(), 1f));
                    AgregarModelo(waterMod, "", mulu);
                    modeloI++;
                    ComiendoSQLdx += waterMod + "\n";
                }
                // Marks the building as having water models, and this flag is passed into the
                // ConstruClass below.
                bloqueCaminos = true;
                motorSc.agua2figura.Add(constru.codeName, luisito);
            }
            // Each roadModels entry becomes a list of variant ids, and the list of those lists is
            // stored in caminos2figura under the building code.
            if(constru.isRoad || constru.roadModels.Count > 0) {

                bool nodirectory = false;
                // Road models of mod buildings already hold StreamingAssets paths, so they bypass
                // the Resources loader.
                if(separador <= total.IndexOf(constru)) {
                    nodirectory = true;
                }
                List<List<int>> singular = new List<List<int>>();
                foreach (string roadMod in constru.roadModels)
                {
                    // Variants inside one entry are split on commas. With modeloI at 40, the entry
                    // "a,b" yields the id list [40,41].
                    string[] division = roadMod.Split(',');
                    List<int> plural = new List<int>();
                    
                    foreach (string roadModelo in division) {
                        motorSc.ModelosTodos.Add(new Motor.ModeloClass(constru.codeName, modeloI, 1, 1, false, false, false, false, false, roadModelo, 1f));

                        if (!modReemplaza.ContainsKey(roadModelo) && !nodirectory) {
                            AgregarModelo(roadModelo, "", mulu);
                            ComiendoSQLdx += roadModelo + "\n";
                        } else if (nodirectory) {
                            AgregarModeloMod(roadModelo, "", 10f);
                            ComiendoSQLdx += roadModelo + "\n";
                        } else {
                            AgregarModeloMod(modReemplaza[roadModelo], "", 10f);
                            ComiendoSQLdx += modReemplaza[roadModelo] + "\n";
                        }

                        motorSc.ModelosTodos[motorSc.ModelosTodos.Count - 1].material = new Material(motorSc.Figuras3D[motorSc.Figuras3D.Count - 1].GetComponent<MeshRenderer>().materials[0]);


                        plural.Add(modeloI);
                        // An empty variant name still takes an id, and that id is recorded in
                        // sinModelos.
                        if (roadModelo == "") {
                            motorSc.sinModelos.Add(modeloI);
                        }
                        modeloI++;
                    }
                    singular.Add(plural);
                }

                motorSc.caminos2figura.Add(constru.codeName, singular);
            }



            // Without preunblock conditions, sirve becomes the same dictionary object as
            // servioHasta, so both constructor arguments share one instance.
            if (sirve.Count == 0)
            {
                sirve = servioHasta;
            }

            // Base icons come from Resources/PrevisualiConstru. A buildable building without one
            // looks for "<mod>/icons/<code>.png" in StreamingAssets, and otherwise falls back to
            // the "mod" sprite.
            Sprite imageon = Resources.Load<Sprite>("PrevisualiConstru/" + constru.codeName);
            if(imageon == null && constru.buildable) {
                string ruta = Application.streamingAssetsPath + "/" + constru.cualMod
                    + "/icons/" + constru.codeName + ".png";


                if(File.Exists(ruta))
                {
                    // The 2x2 size is only a starting size, since LoadImage resizes the texture to
                    // the PNG's dimensions.
                    Texture2D texture = new Texture2D(2, 2);
                    byte[] fileData = File.ReadAllBytes(ruta);
                    texture.LoadImage(fileData);
                    
                    imageon = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
                }
                else {
                    imageon = Resources.Load<Sprite>("PrevisualiConstru/" + "mod");
                }
            }

            // cid is the index this building will have in ConstruccionesTodas, because buildings
            // skipped by map rules never reach this call.
            motorSc.ConstruccionesTodas.Add(new Motor.ConstruClass(constru.name, constru.codeName, costoX, producidoX, servioHasta,preConstruidoRadioX,
                varLocalesRadioX, varSuYOqQueTanSon, constru.buildable, upgradesX, upgradesVisualesX,
                 constru.zone, constru.line, cid, recursoX, consumoX, distanciaX,
                constru.root, constru.distanceToRoad, constru.isRoad, constru.isBridge, storageX, sirve,
                constru.byBuilding, constru.avoid1x1, tipoX,
                bloqueCaminos, biomaSiX, biomaNoX, constru.coastal, constru.coastalDepth, constru.showBuildable,
                constru.facade, imageon, constru.text, constru.drawRange, constru.drawRange2,
                constru.canWaterRiver,constru.canWaterSea,constru.canWaterArtificial, constru.replaces,
                constru.fastAbandon, constru.notAvailable, constru.mergesRoads, constru.connexionRange, 
                constru.maritime, constru.riverside, recursosRadioX, constru.SE_list, constru.SE_delay,
                constru.SE_probability, constru.color, constru.policyLevel, constru.nGoal, constru.abandonedModel, constru.countsItself,
                constru.facesSun, constru.noCars, constru.connectWith, constru.policyEffect, constru.mapAble, constru.mapUnable));
            // cid is the building's index in ConstruccionesTodas, and it only grows for
            // buildings that were actually added.
            cid++;
        }
        // Runs after every building exists, so an insertion can target a building defined later in
        // the list or in another mod.
        AgregarUpgradeFromesAExistentes(updgradesFromes);

    }
    /// <summary>
    /// Inserts new upgrade codes into existing chains, relative to a pivot code. Repeated passes
    /// let an entry whose pivot is another entry's new code resolve once that entry is in place.
    /// identificados holds the positions in from that are already inserted, so each entry is
    /// inserted at most once.
    /// </summary>
    public void AgregarUpgradeFromesAExistentes(List<string> from) {
        int insertados;
        List<int> identificados = new List<int>();
        int acumulo;
        // Runs at most 20 passes. Each pass after the first can only place entries whose pivot
        // appeared in an earlier pass.
        for (int i = 0; i < 20; i++) {
            insertados = 0;
            acumulo = 0;
            foreach(string x in from) {
                string[] newUpgrade = x.Split(',');
                // newUpgrade[1] is the target building code, and a null result means that building
                // is not loaded.
                Motor.ConstruClass toEmpow = motorSc.cidString2Constru(newUpgrade[1], true);
                if(toEmpow == null) {
                    Debug.Log("ERROR: Can't find " + newUpgrade[1]);
                    // acumulo is advanced before continue so it keeps matching the entry's
                    // position in from.
                    acumulo++;
                    continue;
                }

                int pivot;
                // Without a fourth field there is no pivot, so the entry waits for the front
                // insertion after the passes.
                if(newUpgrade.Length > 3) {
                    pivot = toEmpow.evoluciona.IndexOf(newUpgrade[3]);
                } else {
                    pivot = -1;
                }

                // Only "before" or "after" mark an entry as placed. Any other position word leaves
                // it for the front insertion below.
                if(!identificados.Contains(acumulo) && pivot >= 0) {
                    if(newUpgrade[2] == "before") {
                        // The same index is used in both chains. For example, with evoluciona
                        // [a,b,c], inserting x before b gives [a,x,b,c].
                        toEmpow.evoluciona.Insert(pivot, newUpgrade[0]);
                        toEmpow.evolucionaVisual.Insert(pivot, newUpgrade[0]);
                        insertados ++;
                        identificados.Add(acumulo);
                    }
                    else if(newUpgrade[2] == "after") {
                        toEmpow.evoluciona.Insert(pivot+1, newUpgrade[0]);
                        toEmpow.evolucionaVisual.Insert(pivot+1, newUpgrade[0]);
                        insertados ++;
                        identificados.Add(acumulo);
                    }
                }
                acumulo++;
            }
            // Stops when a pass places nothing or when every entry is placed. For example, with
            // "x,t,after,y" and "y,t,after,z", pass 1 places y and pass 2 places x.
            if(insertados == 0 || identificados.Count == from.Count) {
                break;
            }
        }

        // Entries whose pivot never appeared, including those with no pivot field, go to the front
        // of the target's chain; an entry whose target is not on this map is passed over.
        acumulo = 0;
        foreach(string x in from) {
            if(identificados.Contains(acumulo)) {
                acumulo++;
                continue;
            }
            string[] newUpgrade = x.Split(',');
            Motor.ConstruClass toEmpow = motorSc.cidString2Constru(newUpgrade[1], true);
            if(toEmpow == null) {
                acumulo++;
                continue;
            }
            // Each Insert(0) goes ahead of earlier ones. Unplaced entries a then b for the same
            // target leave the chain starting with b, a.
            toEmpow.evoluciona.Insert(0, newUpgrade[0]);
            toEmpow.evolucionaVisual.Insert(0, newUpgrade[0]);
            acumulo++;
        }
    }

    /// <summary>
    /// Joins the items with a leading space before each one. For example, ["a","b"] gives " a b".
    /// The result is printed unless vomita is true, and it is always returned.
    /// </summary>
    public string mostrarLista(List<string> lista, bool vomita = false)
    {
        string texto = "";
        foreach (string ditito in lista)
        {
            texto += " " + ditito;
        }
        if (!vomita)
        {
            print(texto);
        }
        return texto;
    }
    /// <summary>
    /// Builds a prefab from "&lt;dir&gt;.obj" and "&lt;dir&gt;.png" in StreamingAssets using the
    /// OBJLoader library. When dir is already an absolute path, such as a mod light path,
    /// Path.Combine returns it unchanged.
    /// </summary>
    private void AgregarModeloMod(string dir, string luces = "", float escala = 10f)
    {


        string rutaTextura = Path.Combine(Application.streamingAssetsPath, dir + ".png");
        string obj = Path.Combine(Application.streamingAssetsPath, dir + ".obj");

        go = new GameObject();

        GameObject loadedObject = new OBJLoader().Load(obj);
        // Only the first child of the loaded object becomes the prefab, so a file with several
        // mesh groups contributes only its first group.
        go = loadedObject.transform.GetChild(0).gameObject;

        Texture2D theTexture = new Texture2D(2, 2);
        byte[] fileData = File.ReadAllBytes(rutaTextura);
        theTexture.LoadImage(fileData);

        // The PNG always replaces the main texture, and the "Diffuse" shader replaces whatever
        // shader the OBJ material had.
        go.GetComponent<Renderer>().material.mainTexture = theTexture;
        go.GetComponent<Renderer>().material.shader = Shader.Find("Diffuse");

        if(luces == "amarillo") {
            Material[] meh = go.GetComponent<MeshRenderer>().materials;
            // Random.Range with integer bounds excludes the upper bound, so each of the three
            // light materials is chosen with equal odds.
            int numero = UnityEngine.Random.Range(0,3); //0 a 2
            if(numero == 1) {
                meh[0] = texturaLuz;
            } else if (numero == 0) {
                meh[0] = texturaLuzBlanquecina;
            } else {
                meh[0] = texturaLuzBlanca;
            }
            go.GetComponent<MeshRenderer>().materials = meh;
        }
        else if (luces == "rojo")
        {
            Material[] meh = go.GetComponent<MeshRenderer>().materials;
            meh[0] = texturaLuzRoja;
            go.GetComponent<MeshRenderer>().materials = meh;
        }
        // Paths containing these markers divide the scale by 10. The default escala of 10 gives a
        // scale of (-1,1,1), while a marked path gives (-0.1,0.1,0.1).
        if (dir.Contains("mv91") || dir.Contains("magicaVoxel91") || dir.Contains("mv92") || dir.Contains("magicaVoxel92"))
        {
            escala /= 10f;
        }
        // The negative X mirrors the mesh, and the 180° Y rotation that follows turns it around.
        go.transform.localScale = new Vector3(-0.1f*escala, 0.1f*escala, 0.1f*escala);
        go.transform.rotation = Quaternion.Euler(0, 180, 0);
        if(escala != 1) {
            go.transform.position = new Vector3(40, -20, 40);
        }
        else {
            go.transform.position = new Vector3(40, -20, 40);
        }
        go.transform.position = new Vector3(0, 0, -500);
        // Light prefabs are tagged "luces" and all others "bloquePrefab". Both tags must exist in
        // the project.
        go.transform.tag = "bloquePrefab";
        if (luces.Length > 0) {
            go.transform.tag = "luces";
        }
        // Callers rely on this prefab being last in Figuras3D when they copy its material and
        // record light indices.
        motorSc.Figuras3D.Add(go);
    }
    /// <summary>
    /// Builds a prefab from a Mesh and a Texture2D that share the same name under Resources/TresDe.
    /// The default escala of 1 gives a scale of (-0.1,0.1,0.1).
    /// </summary>
    private void AgregarModelo(string dir, string luces = "", float escala = 1f)
    {
        Texture2D theTexture = null;

        // If no texture has that name, the cast gives null and the material is left with no main
        // texture.
        theTexture = (Resources.Load("TresDe/" + dir, typeof(Texture2D)) as Texture2D);
        go = new GameObject();
        go.AddComponent<MeshRenderer>();

        go.AddComponent<MeshFilter>().mesh = (Mesh)Resources.Load("TresDe/" + dir, typeof(Mesh));

        go.GetComponent<MeshRenderer>().material.mainTexture = theTexture;
        go.GetComponent<MeshRenderer>().material.shader = Shader.Find("Diffuse");

        if(luces == "amarillo") {
            Material[] meh = go.GetComponent<MeshRenderer>().materials;
            int numero = UnityEngine.Random.Range(0,3); //0 a 2
            if(numero == 1) {
                meh[0] = texturaLuz;
            } else if (numero == 0) {
                meh[0] = texturaLuzBlanquecina;
            } else {
                meh[0] = texturaLuzBlanca;
            }
            go.GetComponent<MeshRenderer>().materials = meh;
        }
        else if (luces == "rojo")
        {
            Material[] meh = go.GetComponent<MeshRenderer>().materials;
            meh[0] = texturaLuzRoja;
            go.GetComponent<MeshRenderer>().materials = meh;
        }
        // Unlike the mod loader, which divides, these markers set escala to 10 outright, which
        // gives a scale of (-1,1,1).
        if (dir.Contains("mv96") || dir.Contains("magicaVoxel96"))
        {
            escala = 10f;
        }
        // Uses the same mirroring and 180° turn as AgregarModeloMod, so models from both loaders
        // face the same way.
        go.transform.localScale = new Vector3(-0.1f*escala, 0.1f*escala, 0.1f*escala);
        go.transform.rotation = Quaternion.Euler(0, 180, 0);
        if(escala != 1) {
            go.transform.position = new Vector3(40, -20, 40);
        }
        else {
            go.transform.position = new Vector3(40, -20, 40);
        }
        go.transform.position = new Vector3(0, 0, -500);

        go.transform.tag = "bloquePrefab";
        if (luces.Length > 0) {
            go.transform.tag = "luces";
        }
        motorSc.Figuras3D.Add(go);
    }

    /// <summary>
    /// Linear search by nombreCodificado, returning the first match. On a miss it returns null
    /// after warning through ControlSc.AvisarMod, but a null name returns null without any warning.
    /// </summary>
    public Motor.RecursosAcumulablesClass string2recursoAcumulable(List<Motor.RecursosAcumulablesClass> datos, string recursoAc) {

        foreach(Motor.RecursosAcumulablesClass nadaMas in datos) {
            if(nadaMas.nombreCodificado == recursoAc)
            {
                return nadaMas;
            }
        }
        // A null name is normal for optional fields, such as a missing resource in
        // naturalResources, so only real names trigger the warning.
        if(recursoAc != null) {
            motorSc.ControlSc.AvisarMod("You use resource name (" + recursoAc + ") but it doesnt exist.<p>Game could crash");
            print("Hay un recurso (" + recursoAc + ") que no existe y alguien lo pide");
        }
        return null;
    }

    /// <summary>
    /// A null category returns null before searching, so buildings without a category pass
    /// silently.
    /// </summary>
    public Motor.TiposConstrusClass string2tipo(List<Motor.TiposConstrusClass> datos, string tipoc) {
        if(tipoc == null) {
            return null;
        }
        foreach (Motor.TiposConstrusClass nadaMas in datos)
        {
            if (nadaMas.nombreCodificado == tipoc)
            {
                return nadaMas;
            }
        }
        motorSc.ControlSc.AvisarMod("You use building category name (" + tipoc + ") but it doesnt exist.<p>Game could crash");
        print("Hay una categoría de construcción (" + tipoc + ") que no existe y alguien lo pide");
        return null;
    }

    /// <summary>
    /// There is no null guard, so a null variable name also triggers the warning when no entry's
    /// code is null.
    /// </summary>
    public Motor.VariablesLocalesClass string2variableLocal(List<Motor.VariablesLocalesClass> datos, string variableLocal) {
        foreach (Motor.VariablesLocalesClass nadaMas in datos)
        {
            if (nadaMas.nombreCodificado == variableLocal)
            {
                return nadaMas;
            }
        }
        motorSc.ControlSc.AvisarMod("You use a variable named (" + variableLocal + ") but it doesnt exist.<p>Game could crash");
        print("Hay una varbiable (" + variableLocal + ") que no existe y alguien lo pide");
        return null;
    }

    /// <summary>
    /// Terrain height from layered perlin noise
    /// </summary>
    /// <param name="x">coordinate x</param>
    /// <param name="y">coordinate y</param>
    /// <param name="L">size of the map</param>
    /// <param name="semilla">seed offset for the noise</param>
    /// <param name="escala"> cerrar/abrir mas la resolucion del ruido</param>
    /// <returns></returns>
    public float CalculaAltura(int x, int y, int L, float semilla, float escala)
    {
        // x/L*escala puts escala noise units across the map, and the seed shifts only the X axis.
        // For example, L=100, escala=4 and x=50 give px = 2 + semilla + 500.
        float px = ((float)x) / L * escala + semilla + 500;
        // Three octaves are summed: the base noise, plus half of (0.5 minus the noise at double
        // frequency), plus a quarter of the same at quadruple frequency. The offsets keep the
        // octaves from lining up, and the result stays near 0..1.
        float py = ((float)y) / L * escala;

        //mas baja frecuencia = menos zoom, pero no correlaciona con la semilla. 10/L tiene una frecuencia fija no semillada


        /*La funcion del PERLIN NOISE
        sin aplicarlo los BIOMAS quedan arbitrariamente gigantescos */
        return Mathf.PerlinNoise(px, py) + 0.5f * (0.5f - Mathf.PerlinNoise(px * 2 + 10, py * 2 - 100)) + 0.25f * (0.5f - Mathf.PerlinNoise(px * 4 + 88, py * 4 + 99));
    }
    /// <summary>
    /// Uses the same three-octave sum as CalculaAltura, but on a fixed grid and without the +500
    /// offset.
    /// </summary>
    public float Perlinazo(int x, int y, float semilla)
    {
        // Fixed values: 40 cells divided by 2 means one noise unit spans 20 cells, whatever the
        // map size.
        int L = 40;
        float escala = 2;
        float px = ((float)x) / L * escala + semilla;
        float py = ((float)y) / L * escala;

        //mas baja frecuencia = menos zoom, pero no correlaciona con la semilla. 10/L tiene una frecuencia fija no semillada


        /*La funcion del PERLIN NOISE
        sin aplicarlo los BIOMAS quedan arbitrariamente gigantescos */
        return Mathf.PerlinNoise(px, py) + 0.5f * (0.5f - Mathf.PerlinNoise(px * 2 + 10, py * 2 - 100)) + 0.25f * (0.5f - Mathf.PerlinNoise(px * 4 + 88, py * 4 + 99));
    }
    /// <summary>
    /// Picks a biome code for one cell from two noise fields with the same octave pattern. The
    /// first branch that applies is motorSc.bombing, then biomaElecto 0, 2, 1, 3 or 4. Within a
    /// branch, thresholds are tested in falling order and the first match wins.
    /// </summary>
    public int CalcularBioma(int x, int y, int L, float semilla)
    {
        // Works like Perlinazo's fixed scale: one noise unit spans 20 cells, so biome patches have
        // the same size on any map.
        int escalaBioma = 40; // Normalizes the perlin noise
        float escala = 2;
        float px = ((float)x) / escalaBioma * escala + semilla;
        float py = ((float)y) / escalaBioma * escala;

        float humedad;
        float poLoDelanteYpoLoDetras;

        // Both fields use the same px and py, so the same seed moves both.
        humedad = Mathf.PerlinNoise(px, py) + 0.5f * (0.5f - Mathf.PerlinNoise(px * 2 + 10, py * 2 - 100)) + 0.25f * (0.5f - Mathf.PerlinNoise(px * 4 + 88, py * 4 + 99));
        // The second field is sampled 888 units away in Y, with different octave offsets, so it
        // varies independently of humedad.
        poLoDelanteYpoLoDetras = Mathf.PerlinNoise(px, py+888) + 0.5f * (0.5f - Mathf.PerlinNoise(px * 2 + 10, py * 2 + 100)) + 0.25f * (0.5f - Mathf.PerlinNoise(px * 4 + 88, py * 4 - 99));

        // This branch ignores biomaElecto entirely, and the sinDesierto and sinNieve switches swap
        // in other codes.
        if (motorSc.bombing)
        {
            if (humedad > 0.75f && poLoDelanteYpoLoDetras < 0.3)
            {
                if (DatosEternos.Instance.sinDesierto) //Switch de sin desierto
                {
                    return 6;
                }
                else
                {
                    return 1;
                }
            }
            else if (humedad > 0.65f && poLoDelanteYpoLoDetras < 0.45)
            {
                if (DatosEternos.Instance.sinDesierto)
                {
                    return 6;
                }
                else
                {
                    return 2;
                }
            }
            else if (humedad > 0.31f)
            {
                return 6;
            }
            else if (humedad > 0.22f)
            {
                if (DatosEternos.Instance.sinNieve)
                {
                    return 8;
                }
                else
                {
                    return 7;
                }

            }
            else if (humedad > 0.18f)
            {
                if (DatosEternos.Instance.sinNieve){
                    return 8;
                }
                else{
                    return 5;
                }
            }
            else
            {
                if (DatosEternos.Instance.sinNieve)
                {
                    return 9;
                }
                else
                {
                    return 6;
                }
            }
        }
        else if (DatosEternos.Instance.biomaElecto == 0)
        {
            // Traced example: humedad 0.5 with a second value of 0.8 fails both desert tests,
            // passes the 0.31 test and, since 0.8 is not below 0.7, returns 4.
            if (humedad > 0.75f && poLoDelanteYpoLoDetras < 0.3)
            {
                if (DatosEternos.Instance.sinDesierto) //sin desierto
                {
                    return 3;
                }
                else
                {
                    return 1;
                }
            }
            else if (humedad > 0.65f && poLoDelanteYpoLoDetras < 0.45)
            {
                if (DatosEternos.Instance.sinDesierto)
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
            }
            else if (humedad > 0.31f)
            {
                if(poLoDelanteYpoLoDetras < 0.7f)
                {
                    return 3;
                }
                else
                {
                    return 4;
                }
            }
            else if (humedad > 0.22f)
            {
                if(DatosEternos.Instance.sinNieve)
                {
                    return 8;
                }
                else
                {
                    return 7;
                }
                
            }
            else if(humedad > 0.18f)
            {
                if(DatosEternos.Instance.sinNieve){
                    return 8;
                }
                else{
                    return 5;
                }
            }
            else
            {
                if(DatosEternos.Instance.sinNieve)
                {
                    return 9;
                }
                else
                {
                    return 6;
                }
            }
        }
        else if (DatosEternos.Instance.biomaElecto == 2)
        {
            // This branch uses lower desert thresholds (0.65 and 0.55) than biome 0, so desert
            // codes cover more of the map.
            if (humedad > 0.65f && poLoDelanteYpoLoDetras < 0.45)
            {
                if (DatosEternos.Instance.sinDesierto)
                {
                    return 3;
                }
                else
                {
                    return 1;
                }
            }
            else if (humedad > 0.55f && poLoDelanteYpoLoDetras < 0.55)
            {
                if (DatosEternos.Instance.sinDesierto)
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
            }
            else if (humedad > 0.31f)
            {
                if (poLoDelanteYpoLoDetras < 0.7f)
                {
                    return 3;
                }
                else
                {
                    return 4;
                }
            }
            else if (humedad > 0.22f)
            {
                if (DatosEternos.Instance.sinNieve){
                    return 8;
                }
                else {

                    return 7;
                }

            }
            else if (humedad > 0.18f)
            {
                if (DatosEternos.Instance.sinNieve){
                    return 8;
                }
                else{
                    return 5;
                }
            }
            else
            {
                if (DatosEternos.Instance.sinNieve)
                {
                    return 8;
                }
                else
                {
                    return 6;
                }
            }
        }
        else if (DatosEternos.Instance.biomaElecto == 1) //Bioma desierto, y el otro modelo
        {
            // The three highest bands all return the same code, so only humedad at or below 0.31
            // changes the result here.
            if (humedad > 0.75f && poLoDelanteYpoLoDetras < 0.3)
            {
                return 1;
            }
            else if (humedad > 0.65f && poLoDelanteYpoLoDetras < 0.45)
            {
                return 1;
            }
            else if (humedad > 0.31f)
            {
                return 1;
            }
            else if (humedad > 0.22f)
            {
                return 21; //21

            }
            else if (humedad > 0.18f)
            {
                return 22;
            }
            else
            {
                return 23;
            }
        }
        else if (DatosEternos.Instance.biomaElecto == 3) //zoo
        {
            // Only humedad is used here, and the second field has no effect.
            if (humedad > 0.75f)
            {
                // zona de selva virgen
                //case 0
                // Selva virgen, 0
                return 3;
            } else if (humedad > 0.65f)
            {
                // zona de frondosa antigua
                //case 1
                // Frondosa antigua, 3
                return 3;
            } else if (humedad > 0.47f)
            {
                //zona de frondosa tropical
                //case 2
                // Frondosa6 tropical 3
                return 31;
            } else if (humedad > 0.34f)
            {
                //zona de frondosa 
                //case 3
                // Frondosa media 3
                return 32;
            } else {
                // zona zacatal
                // case 4
                //lvl 4 frondosa media
                return 33;
            }
             
        }
        else if (DatosEternos.Instance.biomaElecto == 4) //ruino'
        {
            // Each unit of ruinasSize lowers every ruin threshold by 0.2. With ruinasSize 1,
            // tonoRuina is 0.27, tonoRuinaR is 0.19 and the top band starts above 0.5.
            float ruinasSizePrimegenio = -DatosEternos.Instance.ruinasSize*0.2f;
            float tono = 0.19f;
            float tonoRuina = 0.47f + ruinasSizePrimegenio;
            float tonoRuinaR = tonoRuina - 0.08f;
            float tonoRuinaCalle = 0.7f + ruinasSizePrimegenio;
            if (humedad > tonoRuinaCalle)
            {
                // In the top band, every fifth row and column returns 42 before the other tests,
                // which lays a regular grid over that area.
                if(x%5 == 0 || y%5 == 0) {
                    return 42;
                }
                if (poLoDelanteYpoLoDetras < 0.7f)
                {
                    if (humedad > 0.9f + ruinasSizePrimegenio/2) { // arbolazo grande
                        return 46;
                    } else { // arbolito
                        return 43;
                    }
                }
                else
                {
                    return 45;
                }
            }else if (humedad > tonoRuina)
            {
                if (poLoDelanteYpoLoDetras < 0.5f)
                {
                    // In the middle band the grid line appears only more than 0.1 above tonoRuina,
                    // so this band shows no grid near its lower edge.
                    if(x%5 == 0 || y%5 == 0) {
                        if (humedad > (tonoRuina+0.1f)) { // No,  bajo este tono no hay
                            return 42;
                        }
                    }
                    return 44;
                }
                else
                {
                    return 40;
                }
            }
            else if (humedad > tonoRuinaR && poLoDelanteYpoLoDetras < 0.55f)
            {
                return 47; // Ruina rota NO EXISTE en Alpha
            } else if (humedad > tono)
            {
                return 40; // Tonograss
            } else
            {
                return 41;
            }
            
        }
        // Returned when biomaElecto matches none of the branches above and bombing is off.
        return -1;
    }
    /// <summary>
    /// Returns the smallest k from 0 to 3 whose square of radius k around (i,j) holds a cell with
    /// aguaBase set. This is the largest of the row and column offsets. For example, water at (i+2,
    /// j-1) gives 2.
    /// </summary>
    public int DistanciaAlMar(int i, int j)
    {
        for (int k = 0; k < 4; k++)
        {
            // Each k scans its whole square, with the bounds passed through motorSc.Limites, so
            // the nearer cells are checked again on each step.
            for (int a = motorSc.Limites(i - k); a <= motorSc.Limites(i + k); a++)
            {
                for (int l = motorSc.Limites(j - k); l <= motorSc.Limites(j + k); l++)
                {
                    if (motorSc.mapa[a, l].aguaBase)
                    {
                        return k;
                    }
                }
            }
        }
        // Returned when no water lies within 3 cells, so callers see 10 for "far" and never the
        // values 4 to 9.
        return 10;
    }
}
