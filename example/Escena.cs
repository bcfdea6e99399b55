using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The choices that the main menu leaves for a game; a choice left null keeps the new-game value
/// of DatosEternos.
/// </summary>
public class Opciones
{
    public int? mapa, tamano, rio, mar;
    public string ciudad;
    public SystemLanguage? idioma;
    public bool prologo;
    // The main menu's and the inspector's testing and camera settings.
    public bool probando, bombing, bordes, alreves;
    public List<string> mods;
    public string datos;
}

/// <summary>
/// The game scene as the editor would hold it: the settings objects that the main menu leaves,
/// the camera with the game's scripts, the interface, the world objects and the prefabs, with the
/// scripts' public fields filled.
/// </summary>
public class Escena
{
    // The interface. A node is "name: Components {child} {child}"; "-" after the name means it
    // starts hidden, "#tag" gives its tag. A node without a name is called after its parent and
    // its index ("fondoInfoYeyuna.3"). Every node under a canvas gets a RectTransform. The pause
    // overlay's buttons sit beside its panels: the end of a game (Control.Victoria) hides menuPausa
    // and shows menuVictoria with them.
    const string Interfaz = @"
elCanvasTotal: Canvas CanvasScaler GraphicRaycaster RayCastero PauseMenu
 {UIjuego:
  {elCanvas:
   {fondoRecursos: {textoRecursos: TMP}}
   {fondoVariablesGlobales: {textoVariables: Text}}
   {fondoConstrus:}
   {fondoInfo: {textoInfo: TMP}}
   {fondoAviso-: Image {textoAviso: TMP}}
   {fondoArribaAviso-: Image {textoArribaAviso: TMP}}
   {fondoInfoYeyuna-: {{TMP} {Image}} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP LinksInfoPost} {TMP LinksInfoPost} {TMP}
     {prevInfo: Image} {repereYeyuna: ajustaMask {textoInfoPost: TMP LinksInfoPost}}
     {textoHistoricoAtras-: {textoAtras: TMP LinksInfoPost}}}
   {fondoInfoNatruaYeyuna-: {{TMP}}}
   {prePreConstru-: {TMP} {Image} {TMP}}
   {fondoTutorial: {Image} {tutorialAca:}
     {fondoChicoTutorial: {textoTutorial: TMP LinksTutorial} {nextTutorial: TMP LinksTutorial} {prevTutorial: TMP LinksTutorial}
       {nextTutorialFlecha: Image} {prevTutorialFlecha: Image}} {cerrarTutorial: Button}}
   {vuelveTutorial-: Button}
   {flechaTutorial-: flechita}
   {nombreCiudadObjeto: Button {TMP}}
   {barraMenuses-:}
   {botonVitesse0: Image Button Tip} {botonVitesse1: Image Button Tip} {botonVitesse2: Image Button Tip}
   {botonVitesse22: Image Button Tip} {botonVitesse3: Image Button Tip} {botonLayers: Image Button Tip} {botonMiniMapa: Image Button Tip}
   {botonMain: Button Tip} {botonUI: Button Tip} {botonPoli: Button Tip} {botonLogros: Button Tip} {botonAyuya: Button Tip} {botonMenuMenu: Button Tip}
   {setDay: Tip} {setNight: Tip} {setPause: Tip} {botonDemoler: Button Tip} {botonInfo: Button Tip}
   {contamigos: TMP} {textoCamara: Text} {versiones: TMP}
   {elMiniMapa-: {circulo:}}
   {rotaFondo-: {TMP}}
   {esperaUnPoco-: {TMP}}
   {weaPaCambiar-: {cambiandoNombre: TMP_InputField {NuevoNombreObjeto: TMP}}}
   {menuPolitica-: {reperePolitica:}}
   {menuLogros-: {repereLogro:} {textoLogritos: TMP} {ObjetivoEstrellas: TMP} {textoLogros: TMP}}
   {menuLogrado-: {repereLogrado:} {cerrarLogrado: Button}}
   {menuAyudaConstrus-: {repereUrbepedia:} {filtrosVL: TMP_Dropdown} {filtrosVG: TMP_Dropdown} {filtrosRec: TMP_Dropdown}}}}
 {pauseMenuUI-: CanvasGroup
  {menuPausa: {versiones2: TMP} {botonOpciones: Button}}
  {botonResume: Button} {botonTerminaNormal: Button} {botonTerminaPrologue-: Button} {botonFidbak-: Button}
  {menuPausaA-:} {menuPausaO-:} {menuHotkeys-:}
  {menuOpciones-: {acaChantoLosIdiomas: TMP_Dropdown} {skolkaFuente: TMP} {eslaiderFuente: Slider}
    {eslaider: Slider} {eslaiderMusica: Slider} {eslaiderAbsoluto: Slider} {sfx: Slider} {musica: Slider} {maestro: Slider}
    {autoSaveFreqDropdown: TMP_Dropdown} {autoSaveDelDropdown: TMP_Dropdown} {calidadDropdown: TMP_Dropdown}}
  {menuVictoria-: {TMP} {logrosTime: TMP} {logrosTime2: TMP} {logrosTime2Res: TMP} {logrosPob: TMP} {logrosPobRes: TMP}
    {logrosFel: TMP} {logrosFelRes: TMP} {logrosDif: TMP} {logrosDifRes: TMP} {logrosPuntos: TMP}
    {logrosEstrella1: Image} {logrosEstrella2: Image} {logrosEstrella3: Image} {botonEstimProlog: Button} {botonSurvey: Button}}}
 {SliderVolumenMain: SliderVolumenMain} {SliderVolumenMueves: SliderVolumenMueves}
elCanvasTultip: Canvas CanvasScaler {tooltipBoton-:}
EventSystem: EventSystem
MusicPlayer: AudioSource MusicPlayer
terreno:
baseTerrestre:
infinito:
CamaraMiniMapa-: Camera
chincolMovil: AudioSource
sonidoNaturaleza: AudioSource
sonidoCiudad: AudioSource
sonidoAltura: AudioSource
sol: Light
bilweas: Bilweas
arbol: Arbol";

    // The prefabs (assets: not in the scene until instantiated). The same notation; "*" marks the
    // interface ones.
    const string Prefabs = @"
elCubo#Respawn: {{Text}}
elCuboRojo#Respawn: {{Text}}
elCuboAzul#Respawn: {{Text}}
elCuboRojoBajo#Respawn: {{Text}}
elCuboAlcance#Respawn:
elCuboAlcance2#Respawn:
*elBoton: Image Button EventTrigger {TMP}
*elBotonDesactivado: Image Button EventTrigger {TMP}
*elBotonRedondo: Image Button Tip {Text}
*cuadroRecursoSlike#cosasDeRecursos: Image Tip EventTrigger {TMP} {TMP} {Image} {Image} {TMP}
*potoRecursos#cosasDeRecursos: Image
*recursoBloqueado#cosasDeRecursos: Image Tip
*cuadroVGSlike: Image Tip EventTrigger {TMP} {Image}
*politicaPrefab: Image Tip {TMP} {Button {TMP}} {}
*politicaPrefabTexto: Image {TMP}
*logroPrefab: Image EventTrigger {TMP} {TMP}
*vehiculoADesblo: Image
cuadroMiniMapa: SpriteRenderer
Chincol: AudioSource efectosSonido
Rotador0: rotaObjeto {loRoto:}
Rotador1: rotaObjeto {loRoto:}
Rotador2: rotaObjeto {loRoto:}
Rotador3: rotaObjeto {loRoto:}
bomba0:
bomba1:";

    static readonly Dictionary<string, Type> Tipos = new Type[] {
        typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(CanvasGroup), typeof(EventSystem),
        typeof(Image), typeof(Text), typeof(TextMeshProUGUI), typeof(Button), typeof(Slider), typeof(TMP_Dropdown),
        typeof(TMP_InputField), typeof(EventTrigger), typeof(TooltipTrigger), typeof(LinksInfoPost), typeof(LinksTutorial),
        typeof(flechita), typeof(ajustaMask), typeof(AudioSource), typeof(MusicPlayer), typeof(Camera), typeof(Light),
        typeof(SpriteRenderer), typeof(efectosSonido), typeof(rotaObjeto), typeof(RayCastero), typeof(PauseMenu),
        typeof(SliderVolumenMain), typeof(SliderVolumenMueves), typeof(Bilweas), typeof(Arbol),
    }.ToDictionary(t => t.Name);

    public GameObject camara;
    public Control control;
    public Motor motor;
    public Inicializar inicializar;
    public PauseMenu pausa;
    // Every named object of the scene and every prefab, by name.
    public Dictionary<string, GameObject> objetos = new Dictionary<string, GameObject>();
    // The scene's top objects.
    public List<GameObject> raices = new List<GameObject>();

    // The active components of that type in the scene, as FindObjectsOfType gives them.
    public IEnumerable<T> Todos<T>()
    {
        return raices.Where(r => r != null).SelectMany(r => r.GetComponentsInChildren<T>());
    }

    public static Escena Nueva(Opciones o)
    {
        var e = new Escena();
        if (o.datos != null) Application.persistentDataPath = o.datos;

        // What the main menu leaves: its settings object and the key bindings.
        var datos = new GameObject("DatosEternos").AddComponent<DatosEternos>();
        e.raices.Add(datos.gameObject);
        if (o.mapa.HasValue) datos.biomaElecto = o.mapa.Value;
        if (o.tamano.HasValue) datos.LReal = o.tamano.Value;
        if (o.rio.HasValue) datos.rioElecto = o.rio.Value;
        if (o.mar.HasValue) datos.marElecto = o.mar.Value;
        if (o.ciudad != null) datos.nombreCiudad = o.ciudad;
        if (o.idioma.HasValue) datos.idioma = o.idioma.Value;
        datos.prologue = o.prologo;
        datos.mueveBordes = o.bordes;
        datos.mueveAlreves = o.alreves;
        if (o.mods != null) datos.modsActivados = o.mods;
        e.raices.Add(new GameObject("GameManager", typeof(GameManager)));

        foreach (var linea in Nodos(Interfaz)) e.raices.Add(e.Crear(linea, null, false, false));
        foreach (var linea in Nodos(Prefabs)) e.Crear(linea.TrimStart('*'), null, linea.StartsWith("*"), true);

        // The camera: its scripts in the order Unity runs their Start (Inicializar loads the rules
        // before Control and Motor start). It stays inactive until the fields are filled.
        e.camara = new GameObject("Main Camera");
        e.raices.Add(e.camara);
        e.objetos["Main Camera"] = e.camara;
        e.camara.SetActive(false);
        e.camara.tag = "MainCamera";
        var cam = e.camara.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 30f;
        cam.cullingMask = ~(1 << LayerMask.NameToLayer("miniMap"));
        e.inicializar = e.camara.AddComponent<Inicializar>();
        e.control = e.camara.AddComponent<Control>();
        e.motor = e.camara.AddComponent<Motor>();
        e.camara.AddComponent<AudioSource>();
        e.camara.AddComponent<Rigidbody>();
        var steam = e.camara.AddComponent<SteamTest>();
        var oyente = new GameObject("Listeneros");
        oyente.transform.SetParent(e.camara.transform, false);
        e.objetos["Listeneros"] = oyente;
        e.pausa = e.objetos["elCanvasTotal"].GetComponent<PauseMenu>();

        // The fields the editor fills.
        e.Llenar(e.control);
        e.Llenar(e.motor);
        e.Llenar(e.inicializar);
        e.Llenar(e.pausa);
        e.Llenar(steam);
        e.Llenar(e.objetos["SliderVolumenMain"].GetComponent<SliderVolumenMain>());
        e.Llenar(e.objetos["SliderVolumenMueves"].GetComponent<SliderVolumenMueves>());
        e.Llenar(e.objetos["elCanvasTotal"].GetComponent<RayCastero>());
        e.Llenar(e.objetos["textoAtras"].GetComponent<LinksInfoPost>());
        e.Llenar(e.objetos["prevTutorial"].GetComponent<LinksTutorial>());
        e.objetos["repereYeyuna"].GetComponent<ajustaMask>().contenido = e.objetos["textoInfoPost"].GetComponent<RectTransform>();
        for (int k = 0; k < 4; k++)
        {
            var r = e.objetos["Rotador" + k].GetComponent<rotaObjeto>();
            r.loRoto = r.transform.GetChild(0).gameObject;
        }
        e.motor.Rotadores = Enumerable.Range(0, 4).Select(k => e.objetos["Rotador" + k]).ToArray();
        e.motor.bombs = new[] { e.objetos["bomba0"], e.objetos["bomba1"] };
        e.control.canvas = e.objetos["elCanvasTotal"].GetComponent<Canvas>();
        // Values set in the inspector: the interface at its normal scale, the prologue ending at
        // 100 inhabitants, the testing flags that the start options give, the tree at age 50.
        e.control.tailleFuente = 1f;
        e.motor.poblacionLimite = 100;
        e.motor.mostrarProbando = o.probando;
        e.motor.bombing = o.bombing;
        e.objetos["arbol"].GetComponent<Arbol>().edad = 50;
        // A pedestrian of each of the seven kinds that Motor.PonerPeaton picks from.
        e.control.pedestrians = Enumerable.Range(0, 7).Select(k => e.Crear("peaton" + k + ":", null, false, true)).ToArray();
        // The minimap squares on the layer that the normal view hides and the layers view shows;
        // the minimap camera draws the layers view's layers.
        e.objetos["cuadroMiniMapa"].layer = LayerMask.NameToLayer("miniMap");
        e.objetos["CamaraMiniMapa"].GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("miniMap") | 1 << LayerMask.NameToLayer("miniMap2");
        e.Llenar(e.objetos["fondoInfoYeyuna.11"].GetComponent<LinksInfoPost>());
        e.Llenar(e.objetos["fondoInfoYeyuna.12"].GetComponent<LinksInfoPost>());
        e.Conectar();
        e.control.audioClipArray = Enumerable.Range(0, 10).Select(k => new AudioClip { name = "clic" + k }).ToArray();
        e.inicializar.CamMiniMapa = e.objetos["CamaraMiniMapa"].GetComponent<Camera>();
        e.pausa.canvasGrupo = e.objetos["pauseMenuUI"].GetComponent<CanvasGroup>();
        var sliders = e.objetos["SliderVolumenMain"].GetComponent<SliderVolumenMain>();
        sliders.Motor1 = e.camara;
        sliders.Motor2 = e.objetos["chincolMovil"];
        sliders.MusicaObj = e.objetos["MusicPlayer"];
        foreach (var b in new[] { "botonVitesse0", "botonVitesse1", "botonVitesse2", "botonVitesse22", "botonVitesse3", "botonLayers", "botonMiniMapa" })
        {
            var boton = e.objetos[b].GetComponent<Button>();
            boton.spriteState = new SpriteState { selectedSprite = Blanco(b + "On"), disabledSprite = Blanco(b + "Off") };
        }

        // The camera looks at the middle of the map (tiles of 10 units) from the isometric angle.
        float medio = datos.LReal * 10f / 2f;
        e.camara.transform.rotation = Quaternion.Euler(30f, 45f, 0f);
        e.camara.transform.position = new Vector3(medio, 0f, medio) - e.camara.transform.forward * 300f;
        e.camara.SetActive(true);
        return e;
    }

    // The listeners that the editor gives the controls: a button's onClick, a dropdown's or a
    // slider's onValueChanged.
    void Conectar()
    {
        Control c = control;
        var tabla = new Dictionary<string, Delegate> {
            { "botonVitesse0", (UnityAction)(() => c.cambiarVitesse(0)) }, { "botonVitesse1", (UnityAction)(() => c.cambiarVitesse(1)) },
            // Each button's speed is the one that lights it in cambiarVitesse.
            { "botonVitesse2", (UnityAction)(() => c.cambiarVitesse(-1)) }, { "botonVitesse22", (UnityAction)(() => c.cambiarVitesse(2)) },
            { "botonVitesse3", (UnityAction)(() => c.cambiarVitesse(3)) }, { "botonLayers", (UnityAction)c.CambiarCamara },
            { "botonMiniMapa", (UnityAction)c.VerEsconderMiniMapa }, { "botonMain", (UnityAction)pausa.Pause },
            { "botonUI", (UnityAction)(() => c.MostrarEsconderUI()) }, { "botonPoli", (UnityAction)c.VerEsconderPoliticas },
            { "botonLogros", (UnityAction)(() => c.VerEsconderLogros()) }, { "botonAyuya", (UnityAction)c.VerEsconderAyudaConstrus },
            { "botonMenuMenu", (UnityAction)c.SeleccionarMenuses }, { "nombreCiudadObjeto", (UnityAction)c.VerWeaPaCambiarNombre },
            { "botonDemoler", (UnityAction)(() => c.ApretarBotonExterno(-1)) }, { "botonInfo", (UnityAction)(() => c.ApretarBotonExterno(-2)) },
            { "cerrarTutorial", (UnityAction)c.CerrarTutorial }, { "vuelveTutorial", (UnityAction)c.VolverTutorial },
            // The level-reached notice paused the game (AvisarLogrado): closing it resumes.
            { "cerrarLogrado", (UnityAction)(() => { c.menuLogrado.SetActive(false); c.ResumeX(); }) },
            { "botonResume", (UnityAction)(() => pausa.Resume()) }, { "botonTerminaNormal", (UnityAction)pausa.QuitGame },
            { "botonTerminaPrologue", (UnityAction)c.Estim }, { "botonFidbak", (UnityAction)c.Fidbac },
            // The end screen's store page of the prologue and survey.
            { "botonEstimProlog", (UnityAction)c.EstimProlog }, { "botonSurvey", (UnityAction)c.Survey },
            { "botonOpciones", (UnityAction)(() => { c.menuPausa.SetActive(false); c.menuOpciones.SetActive(true); }) },
            { "acaChantoLosIdiomas", (UnityAction<int>)c.CambiarIdioma }, { "filtrosVL", (UnityAction<int>)c.AgregarFiltroVL },
            { "filtrosVG", (UnityAction<int>)c.AgregarFiltroVG }, { "filtrosRec", (UnityAction<int>)c.AgregarFiltroProduccion },
            { "eslaiderFuente", (UnityAction<float>)c.CambiaFuenteMax },
        };
        foreach (var t in tabla)
        {
            if (t.Value is UnityAction clic) objetos[t.Key].GetComponent<Button>().onClick.AddListener(clic);
            else if (t.Value is UnityAction<int> opcion) objetos[t.Key].GetComponent<TMP_Dropdown>().onValueChanged.AddListener(opcion);
            else objetos[t.Key].GetComponent<Slider>().onValueChanged.AddListener((UnityAction<float>)t.Value);
        }
    }

    // A blank sprite, as the editor's art would be.
    static Sprite Blanco(string nombre)
    {
        var s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        s.name = nombre;
        return s;
    }

    // Where the scene's single scripts are, for the fields that name them by type.
    static readonly Dictionary<Type, string> Guion = new Dictionary<Type, string> {
        { typeof(Motor), "Main Camera" }, { typeof(Control), "Main Camera" }, { typeof(Inicializar), "Main Camera" },
        { typeof(SteamTest), "Main Camera" }, { typeof(PauseMenu), "elCanvasTotal" }, { typeof(MusicPlayer), "MusicPlayer" },
    };

    // Fills a script's public fields the way the editor does: a field named after an object of
    // the scene gets that object (or its component of the field's type); sprites and materials
    // get a blank asset named after the field; lists and arrays the serializer gives an empty one.
    void Llenar(MonoBehaviour script)
    {
        foreach (var f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var t = f.FieldType;
            if (Guion.TryGetValue(t, out var donde)) f.SetValue(script, Componente(objetos[donde], t));
            else if (objetos.TryGetValue(f.Name, out var go))
            {
                if (t == typeof(GameObject)) f.SetValue(script, go);
                else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(script, Componente(go, t));
            }
            else if (t == typeof(Sprite)) f.SetValue(script, Blanco(f.Name));
            else if (t == typeof(Material)) f.SetValue(script, new Material(Shader.Find("Standard")) { name = f.Name });
            else if (f.GetValue(script) == null && t.IsArray && t.GetArrayRank() == 1 && Serializable(t.GetElementType()))
                f.SetValue(script, Array.CreateInstance(t.GetElementType(), 0));
            else if (f.GetValue(script) == null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]))
                f.SetValue(script, Activator.CreateInstance(t));
        }
    }

    // go.GetComponent<t>() for a type known at run time.
    public static object Componente(GameObject go, Type t)
    {
        return typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
    }

    static bool Serializable(Type t)
    {
        return typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string);
    }

    // Splits the notation into its top-level nodes: a node starts on a line outside any braces.
    static List<string> Nodos(string texto)
    {
        var nodos = new List<string>();
        int nivel = 0;
        foreach (var l in texto.Split('\n'))
        {
            if (l.Trim().Length == 0) continue;
            if (nivel == 0 && !l.Trim().StartsWith("{")) nodos.Add(l.Trim()); else nodos[nodos.Count - 1] += " " + l.Trim();
            nivel += l.Count(c => c == '{') - l.Count(c => c == '}');
        }
        return nodos;
    }

    // Builds one node and its children.
    GameObject Crear(string nodo, Transform padre, bool ui, bool prefab, string nombrePorDefecto = null)
    {
        int llave = nodo.IndexOf('{');
        string cabeza = llave < 0 ? nodo : nodo.Substring(0, llave);
        string nombre = nombrePorDefecto, tag = null;
        bool oculto = false;
        int dos = cabeza.IndexOf(':');
        if (dos >= 0)
        {
            nombre = cabeza.Substring(0, dos).Trim();
            cabeza = cabeza.Substring(dos + 1);
            int almohadilla = nombre.IndexOf('#');
            if (almohadilla >= 0) { tag = nombre.Substring(almohadilla + 1); nombre = nombre.Substring(0, almohadilla); }
            if (nombre.EndsWith("-")) { oculto = true; nombre = nombre.TrimEnd('-'); }
        }
        var componentes = cabeza.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(c => Tipos[c == "TMP" ? "TextMeshProUGUI" : c == "Tip" ? "TooltipTrigger" : c]).ToList();
        ui = ui || componentes.Contains(typeof(Canvas));
        var go = new GameObject(nombre);
        if (ui) go.AddComponent<RectTransform>();
        if (padre != null) go.transform.SetParent(padre, false);
        if (tag != null) go.tag = tag;
        if (oculto) go.SetActive(false);
        foreach (var c in componentes) go.AddComponent(c);
        objetos[nombre] = go;

        int hijo = 0;
        for (int i = llave; i >= 0 && i < nodo.Length; i++)
        {
            if (nodo[i] != '{') continue;
            int nivel = 0, fin = i;
            for (; fin < nodo.Length; fin++)
            {
                if (nodo[fin] == '{') nivel++;
                else if (nodo[fin] == '}' && --nivel == 0) break;
            }
            Crear(nodo.Substring(i + 1, fin - i - 1), go.transform, ui, prefab, nombre + "." + hijo++);
            i = fin;
        }
        if (prefab && padre == null) StandIn.MakePrefab(go);
        return go;
    }
}
