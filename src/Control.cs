/*
 * Holds the shared state of the city view controller and sets its starting values when the scene
 * begins: cursor and preview cubes, construction selection, UI panels and texts, camera poses,
 * tutorial, policy and achievement menus. Start takes the Rigidbody, Motor, Inicializar and
 * AudioSource from the same GameObject and registers itself with the link handlers on the info and
 * tutorial texts. It then records the starting camera pose and info panel position, and applies
 * the stored language. Last, it fills the city name label, calls PoneAtajos, and sets the version
 * labels and the back link. The stored settings all come from the DatosEternos singleton, so that
 * instance must exist before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityStandardAssets.ImageEffects;
using System;
using SpiffyBit.Localization;


using UnityEngine.EventSystems;
using UnityEngine.Rendering.VirtualTexturing;

public partial class Control : MonoBehaviour
{



    //Para calcular posiciones
    public RaycastHit hit;
    /// <summary>
    /// Position of the last raycast hit, kept apart from the full hit record above.
    /// </summary>
    public Vector3 localHit;

    private bool rotating;

    public Rigidbody rigidbodyp;

    /// <summary>
    /// Start assigns this and TimeToRotate, so values set in the Inspector for either are replaced
    /// when the scene begins.
    /// </summary>
    public float maxSpeed;
    public float TimeToRotate;

    public Motor MotorSc;
    public Inicializar InicSc;

    //Caja seleccionada
    private Vector3 mouseOrigin;  //Position of cursor when mouse dragging starts
    private bool isPanning;     //Is the camera panning?

    public bool buildingButtonPressed;



    public GameObject[] pedestrians;   //Guarda los peatones mientras los camina.


    /// <summary>
    /// Start sets this to -2 before any building is chosen.
    /// </summary>
    public int whichBuilding;

    //Informar el clado de la ciudad seleccionada
    public int cidInforma;
    public int xInforma;
    public int yInforma;
    public int recInforma;

    public int cidObservo;

    //guardar info de aviso si lo hubiera
    public string aviso;

    //El edificio que vamos a construir:
    public Motor.TiposConstrusClass tipoSeleccionado;


    /// <summary>
    /// Start resets this counter to 0.
    /// </summary>
    int cuantosRecursosMuestro;
    int cuantasVariablesGlobalesMuestro;

    
    public int vecesQueHeMirado;
    public int edificiosDesbloqueados;
    public GameObject tooltipBoton;

    public List<string> historiaClics;
    public GameObject textoHistoricoAtras;

    public float step;

    public float timerAviso;
    public float timerArribaAviso;

    public int segundaVez;

    public int antiguaVitesse;
    //Si una cosa depende del tiempo pero necesita retrasarse, usa esto
    public float contadorPrePreConstru;

    



    //Para ver si estoy dentro de los constrainer o no
    public int i0;
    public int j0;
    public int i1;
    public int j1;
    public int aux;
    public bool cliqueoEnMapa;

    ///

    public int oui;
    public int ouj;
    //Para ver si es igual de una frame a otra, para evitar el action mecanico
    public int ouiAvant;
    public int oujAvant;

    //Con estos hago mencioooon
    public GameObject dondeConstruyo;
    public GameObject dondeAlcance;
    //el cuadradito blanco
    public GameObject elCubo;
    //El cubo rojo de selección a un lado
    public GameObject elCuboRojo;
    //El cubo azul de prev construccion
    public GameObject elCuboAzul;
    //El cubo rojo que aparece donde no se puede construir
    public GameObject elCuboRojoBajo;
    //El cubo rojo del alcance
    public GameObject elCuboAlcance;
    //El cubo rojo del alcance máximo
    public GameObject elCuboAlcance2;
    //El cubo pequeño de donde estoy, solo cuando se pide
    public GameObject elCuboAcaEstoy;

    public Button elBoton;
    public Button elBotonRedondo;
    public Button elBotonDesactivado;
    public GameObject elCanvasTotal;
    public GameObject elCanvasTultip;
    public GameObject elCanvas;
    public TextMeshProUGUI cuadroRecurso;
    public Image cuadroRecursoSlike;
    public Image potoRecursos;
    public Image cuadroVGSlike;
    public List<GameObject> botonesDeConstru;

    public bool hagoAreas;
    public int inici0;
    public int inicj0;
    public int valX;
    public int valY;

    //Para setear las transparencias y hacer previews
    public Material texturaTransparente;
    public Material texturaTransparenteRoja;
    public Material texturaTransparenteBrillante;
    public Material materialesAntes;



    ////Por si somos mafiosos, avisar de si tenemos plata para todos
    public bool tienePlataParaTodas;

    public string ayuya;

    //Ligado a camara

    public Vector3 posCamara;
    public Quaternion rotCamara;

    public Vector3 posCamaraAerea;
    public Quaternion rotCamaraAerea;
    public float sizCamaraAerea;

    public Vector3 posCamaraAereaInicial;
    public Quaternion rotCamaraAereaInicial;
    public float sizCamaraAereaInicial;

    //Ligado a teclas
    public float mDelta;
    public float mSpeed;

    public float inclinacionIso;
    public float inclinacionPer;

    public float pitch;
    public float yat;

    public Text textoVariables;

    public Text textoVelocidad;

    public TextMeshProUGUI textoInfo;
    public TextMeshProUGUI textoRecursos;

    public TextMeshProUGUI textoAviso;
    public TextMeshProUGUI textoArribaAviso;

    public GameObject fondoInfo;
    public GameObject fondoConstrus;
    public GameObject fondoRecursos;
    public GameObject fondoAviso;
    public GameObject fondoArribaAviso;

    public GameObject fondoVariablesGlobales;

    public GameObject fondoInfoYeyuna;
    public GameObject fondoInfoNatruaYeyuna;

    public List<TextMeshProUGUI> listaCadaRecurso;
    public List<Image> listaCadaRecursoSlike;
    public List<TextMeshProUGUI> listaCadaVariableGlobal;
    public List<Image> listaCadaVGSlike;

    /// <summary>
    /// Created with the object, so these two lists are never null, even before Start runs.
    /// </summary>
    public List<Motor.EdificioEmplazado> listaRecursos = new List<Motor.EdificioEmplazado>();
    public List<Motor.EdificioEmplazado> listaVariablesGlobales = new List<Motor.EdificioEmplazado>();


    public float finRecursos;
    public float finVG;

    public Image prevInfo;

    public GameObject fondoTutorial;
    public GameObject vuelveTutorial;
    public GameObject fondoChicoTutorial;
    public TextMeshProUGUI textoTutorial;

    public TextMeshProUGUI nextTutorial;
    public TextMeshProUGUI prevTutorial;
    public Image nextTutorialFlecha;
    public Image prevTutorialFlecha;

    public GameObject flechaTutorial;

    public GameObject botonVitesse0;
    public GameObject botonVitesse1;
    public GameObject botonVitesse2;
    public GameObject botonVitesse22;
    public GameObject botonVitesse3;

    public List<Button> listaTodosBotonesCuadrados;

    public float tiempoMuestraInfo;

    public int cidInformada;


    public Sprite cuadroVerde;
    public Sprite cuadroRojo;
    public Sprite ultimaVG;
    public Sprite iconoVacio;
    public Image recursoBloqueado;

    public Sprite construProd;
    public Sprite construCons;
    public Sprite construHas;
    public Sprite construNeed;
    public Sprite construUpgrade;

    public GameObject prePreConstru;
    public GameObject nombreCiudadObjeto;

    public int tutorialViendo;
    public GameObject tutorialAca;



    //Para hacer historias y firmas de zonas especiales
    public Dictionary<string, Vector3> botonPosicion;

    public TextMeshProUGUI textoInfoPost;

    public int iInfo;
    public int jInfo;


    public AudioSource audioClicSource;

    public AudioClip[] audioClipArray;

    public Text textoCamara;

    public bool eraIsometrico;

    public bool yaLaCago;

    public float contador;

    public TextMeshProUGUI contamigos;

    /// <summary>
    /// Private copies of the main camera's orthographic size and field of view, read once in Start
    /// before anything else changes them.
    /// </summary>
    float zoom;
    float zoomField;

    public TextMeshProUGUI MostrarHora;

    public  Button BotonAvanzarCiclo;

    public bool vistaNormal;
    public bool verMiniMapa;
    public GameObject elMiniMapa;
    public GameObject CamaraMiniMapa;

    public bool hovereandoBoton;



    ////////// políticas

    public Vector3 posYeyunaInicial;
    public Canvas canvas;

    public GameObject menuPolitica;
    public GameObject reperePolitica;

    public GameObject politicaPrefab;
    public GameObject politicaPrefabTexto;


    public List<GameObject> botonesPolitica;
    public List<GameObject> titulosPolitica;

    public GameObject esperaUnPoco;


    ////////// logros
    public GameObject logroPrefab;
    public GameObject[] listaLogros;

    public List<GameObject> listaLogruitos;
    public GameObject textoLogritos;
    public GameObject menuLogros;
    public GameObject menuLogrado;

    public GameObject repereLogro;
    public GameObject repereLogrado;

    public GameObject ObjetivoEstrellas;

    public GameObject vehiculoADesblo;

    public GameObject repereUrbepedia;

    public GameObject filtrosVL;
    public GameObject filtrosVG;
    public GameObject filtrosRec;

    public Motor.VariablesLocalesClass filtroVL;
    public Motor.VariableGlobalClass filtroVG;
    public Motor.RecursosAcumulablesClass filtroRec;

    //campaña new
    public GameObject menuAyudaConstrus;
    public GameObject logrosTime;
    public GameObject logrosTime2;
    public GameObject logrosTime2Res;
    public GameObject logrosPob;
    public GameObject logrosPobRes;
    public GameObject logrosFel;
    public GameObject logrosFelRes;
    public GameObject logrosDif;
    public GameObject logrosDifRes;
    public GameObject logrosPuntos;
    public GameObject menuVictoria;
    public GameObject menuPausa;
    public Image logrosEstrella1;
    public Image logrosEstrella2;
    public Image logrosEstrella3;
    public Sprite estrellaBlanca;

    public GameObject textoLogros;


    public float stepAntes;
    public float escaquesPorTurnoAntes;

    public GameObject barraMenuses;

    public GameObject botonLayers;
    public GameObject botonMiniMapa;
    public GameObject botonMain;
    public GameObject botonUI;
    public GameObject botonPoli;
    public GameObject botonLogros;
    public GameObject botonAyuya;
    public GameObject botonMenuMenu;


    public GameObject setDay;
    public GameObject setNight;
    public GameObject setPause;

    public GameObject botonTerminaPrologue;
    public GameObject botonFidbak;
    public GameObject botonTerminaNormal;
    public Button botonResume;
    public GameObject versiones;
    public GameObject versiones2;
    public GameObject botonDemoler;
    public GameObject botonInfo;



    /// <summary>
    /// Start sets this to false.
    /// </summary>
    bool estoyLuminoso;

    public TMP_Dropdown acaChantoLosIdiomas;
    public List<SystemLanguage> nombresIdiomasLista;

    //Para poner en el boton de atrás
    public GameObject textoAtras;

    //Menú del Menú
    public GameObject menuHotkeys;
    public GameObject menuOpciones;

    //Pª cursor arriba
    public float ejeX;
    public float ejeY;//Para controles los otros

    //Para rotar despues

    public int rotalo; //en -2, ni rotes, en -1 rotalo un poco, en 0 ,1,2, 3 rotalo
    /// <summary>
    /// Grid coordinates used with rotalo for the rotation step.
    /// </summary>
    public int absii;
    public int absjj;
    public GameObject rotaFondo;
    public GameObject weaPaCambiar;

    public TMP_Text NuevoNombreObjeto;
    public TMP_InputField cambiandoNombre;

    public GameObject menuPausaA;
    public GameObject menuPausaO;


    public float tailleFuente;

    public GameObject repereYeyuna;

    public TMP_Text skolkaFuente;

    // Use this for initialization
    void Start()
    {
        

        // Resets the cursor axes so no pointer movement carries over from the Inspector.
        ejeX = 0;
        ejeY = 0;

        // Camera tilt values for the isometric and perspective views, in the same units the rest
        // of the class uses for pitch.
        inclinacionIso = 30f;
        inclinacionPer = 50f;


        // Start sets these movement and step values in code, so any Inspector values for them have
        // no effect at runtime.
        maxSpeed = 1;
        TimeToRotate = 0.5f;
        // These components are looked up on this same GameObject, and if one is absent the field
        // stays null until something else sets it.
        rigidbodyp = GetComponent<Rigidbody>();
        MotorSc = GetComponent<Motor>();
        InicSc = GetComponent<Inicializar>();

        rotalo = -1;

        step = 5;

        step = 5;

        // The camera speed values are fixed here. mDelta sets the fast movement rate and mSpeed
        // sets the slow horizontal and vertical rate.
        mDelta = 3f; //Antes 3 rapide
        mSpeed = 0.1f; //Antes 0.1, hori y vert lent          0.1 es bon
        rapidezVIaje = 1.5f;

        panSpeed = 4f;

        cuantosRecursosMuestro = 0;

        //Para poder clicar y linkar les coses
        textoInfoPost.GetComponent<LinksInfoPost>().ControlSc = this;

        textoTutorial.GetComponent<LinksTutorial>().ControlSc = this;
        nextTutorial.GetComponent<LinksTutorial>().ControlSc = this;



        // Replaces any AudioSource assigned in the Inspector with the one on this GameObject.
        audioClicSource = GetComponent<AudioSource>();

        whichBuilding = -2;

        tiempoMuestraInfo = 0;

        vecesQueHeMirado = 0;
        segundaVez = 0;

        buildingButtonPressed = false;



        eraIsometrico = true;
        yaLaCago = false;

        antiguaVitesse = 1;

        tienePlataParaTodas = true;


        //Ligado a camara
        zoom = Camera.main.orthographicSize;
        // The perspective field of view is stored next to the orthographic size, so both camera
        // modes have a baseline to go back to.
        zoomField = Camera.main.fieldOfView;



        vistaNormal = true;
        verMiniMapa = false;

        // Stores the starting aerial view from this object's own transform together with the main
        // camera's orthographic size, so the view can later be reset to these three values.
        posCamaraAereaInicial = transform.position;
        rotCamaraAereaInicial = transform.rotation;
        sizCamaraAereaInicial = Camera.main.orthographicSize;

        // Stores the info panel's starting world position so it can be put back in place after it
        // moves.
        posYeyunaInicial = fondoInfoYeyuna.GetComponent<RectTransform>().position;

        // The language must be set before PonerAtras runs, because that method looks up its text
        // through Localization.Get.
        Localization.Language = DatosEternos.Instance.idioma;
        PonerNombre();
        
        // Start sets queEraAntes to -2 before the first frame.
        queEraAntes = -2;

        estoyLuminoso = false;

        PoneAtajos();

        // In prologue mode both version labels get the letter p added after the stored version
        // string. Otherwise the string is shown as it is.
        if (DatosEternos.Instance.prologue)
        {
            versiones.GetComponent<TMP_Text>().text = DatosEternos.Instance.version + "p";
            versiones2.GetComponent<TMP_Text>().text = DatosEternos.Instance.version + "p";

        }
        else
        {
            versiones.GetComponent<TMP_Text>().text = DatosEternos.Instance.version;
            versiones2.GetComponent<TMP_Text>().text = DatosEternos.Instance.version;

        }

        // Runs after the language assignment above, so the back link uses the selected language.
        PonerAtras();
    }

    /// <summary>
    /// Writes the stored city name in upper case into the first child's text and widens the label
    /// when the name is long. Being public, it can be called again to redraw the label from the
    /// current stored name.
    /// </summary>
    public void PonerNombre()
    {
        nombreCiudadObjeto.transform.GetChild(0).GetComponent<TMP_Text>().text = DatosEternos.Instance.nombreCiudad.ToUpper();
        // Names of 10 characters or fewer leave the label's size as set in the scene. The width
        // only grows, and never shrinks here.
        if (DatosEternos.Instance.nombreCiudad.Length > 10)
        {
            // Width grows by 7 units for each character beyond 10, starting from 124, and the
            // height is kept. For example, a 14 character name gives 124 + (14 - 10) * 7 = 152.
            nombreCiudadObjeto.GetComponent<RectTransform>().sizeDelta = new Vector2(124 + ((DatosEternos.Instance.nombreCiudad.Length-10) * 7), nombreCiudadObjeto.GetComponent<RectTransform>().sizeDelta.y);
        }
    }

    /// <summary>
    /// Builds the back link text as TextMeshPro rich text. The link id "atras" is what a click
    /// handler reads to know which link was pressed.
    /// </summary>
    private void PonerAtras()
    {
        // The visible text is "<<" followed by the localized string for key "13", underlined and
        // bold, and the whole of it is wrapped in the link tag.
        textoAtras.GetComponent<TMP_Text>().text = "<u><b><LINK=\"atras\"><< " + Localization.Get("13") + "</LINK></u></b>";

    }
}
