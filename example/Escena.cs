using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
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
    // its index ("fondoInfoYeyuna.3"). Every node under a canvas gets a RectTransform.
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
   {fondoInfoYeyuna-: {{TMP} {Image}} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP} {TMP}
     {prevInfo: Image} {repereYeyuna: ajustaMask {textoInfoPost: TMP LinksInfoPost}}
     {textoHistoricoAtras-: {textoAtras: TMP LinksInfoPost}}}
   {fondoInfoNatruaYeyuna-: {{TMP}}}
   {prePreConstru-: {TMP} {Image} {TMP}}
   {fondoTutorial: {Image} {tutorialAca:}
     {fondoChicoTutorial: {textoTutorial: TMP LinksTutorial} {nextTutorial: TMP LinksTutorial} {prevTutorial: TMP LinksTutorial}
       {nextTutorialFlecha: Image} {prevTutorialFlecha: Image}}}
   {vuelveTutorial-:}
   {flechaTutorial-: flechita}
   {nombreCiudadObjeto: {TMP}}
   {barraMenuses-:}
   {botonVitesse0: Image Button Tip} {botonVitesse1: Image Button Tip} {botonVitesse2: Image Button Tip}
   {botonVitesse22: Image Button Tip} {botonVitesse3: Image Button Tip} {botonLayers: Image Button Tip} {botonMiniMapa: Image Button Tip}
   {botonMain: Tip} {botonUI: Tip} {botonPoli: Tip} {botonLogros: Tip} {botonAyuya: Tip} {botonMenuMenu: Tip}
   {setDay: Tip} {setNight: Tip} {setPause: Tip} {botonDemoler: Tip} {botonInfo: Tip}
   {contamigos: TMP} {textoCamara: Text} {versiones: TMP}
   {elMiniMapa-: {circulo:}}
   {rotaFondo-: {TMP}}
   {esperaUnPoco-: {TMP}}
   {weaPaCambiar-: {cambiandoNombre: TMP_InputField {NuevoNombreObjeto: TMP}}}
   {menuPolitica-: {reperePolitica:}}
   {menuLogros-: {repereLogro:} {textoLogritos: TMP} {ObjetivoEstrellas: TMP} {textoLogros: TMP}}
   {menuLogrado-: {repereLogrado:}}
   {menuAyudaConstrus-: {repereUrbepedia:} {filtrosVL: TMP_Dropdown} {filtrosVG: TMP_Dropdown} {filtrosRec: TMP_Dropdown}}}}
 {pauseMenuUI-: CanvasGroup
  {menuPausa: {botonResume: Button} {botonTerminaNormal:} {botonTerminaPrologue-:} {botonFidbak-:} {versiones2: TMP}}
  {menuPausaA-:} {menuPausaO-:} {menuHotkeys-:}
  {menuOpciones-: {acaChantoLosIdiomas: TMP_Dropdown} {skolkaFuente: TMP}
    {eslaider: Slider} {eslaiderMusica: Slider} {eslaiderAbsoluto: Slider} {sfx: Slider} {musica: Slider} {maestro: Slider}
    {autoSaveFreqDropdown: TMP_Dropdown} {autoSaveDelDropdown: TMP_Dropdown} {calidadDropdown: TMP_Dropdown}}
  {menuVictoria-: {TMP} {logrosTime: TMP} {logrosTime2: TMP} {logrosTime2Res: TMP} {logrosPob: TMP} {logrosPobRes: TMP}
    {logrosFel: TMP} {logrosFelRes: TMP} {logrosDif: TMP} {logrosDifRes: TMP} {logrosPuntos: TMP}
    {logrosEstrella1: Image} {logrosEstrella2: Image} {logrosEstrella3: Image}}}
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
        // Values set in the inspector: the interface at its normal scale, and the prologue ending
        // at 100 inhabitants.
        e.control.tailleFuente = 1f;
        e.motor.poblacionLimite = 100;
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
