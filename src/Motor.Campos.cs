using System.Collections.Generic;
using UnityEngine;

public partial class Motor : MonoBehaviour
{
    // Other scripts of the scene
    public Control ControlSc;
    public Inicializar InicSc;
    public PauseMenu PauseSc;
    public SteamTest streamTest;

    // Scene objects
    public GameObject Listeneros, chincolMovil, Chincol, circulo, cuadroMiniMapa;
    public GameObject[] bombs;
    // Rotating parts: wind turbine, water mill, oil pump, metro
    public GameObject[] Rotadores;

    // Map: side L, cell size escala, seed of the noise
    public int L;
    public float escala;
    public float semilla;
    public EscaqueClass[,] mapa;
    public float TailleMiniMap;

    // Registries that Inicializar fills from the rules
    public List<ConstruClass> ConstruccionesTodas = new List<ConstruClass>();
    public List<ModeloClass> ModelosTodos = new List<ModeloClass>();
    public List<GameObject> Figuras3D = new List<GameObject>();
    public List<RecursosClass> RecursosTodos = new List<RecursosClass>();
    public List<RecursosAcumulablesClass> RecursosAcumulablesX = new List<RecursosAcumulablesClass>();
    public List<VariablesLocalesClass> VariablesLocalesX = new List<VariablesLocalesClass>();
    public List<TiposConstrusClass> TiposConstrusX = new List<TiposConstrusClass>();
    public List<string> biomeNames = new List<string>();
    public Dictionary<string, string> nombrePath = new Dictionary<string, string>();
    public Dictionary<string, string> colorPath = new Dictionary<string, string>();
    // Building code -> model indices of its water shapes / of its road shapes (variants per shape)
    public Dictionary<string, List<int>> agua2figura = new Dictionary<string, List<int>>();
    public Dictionary<string, List<List<int>>> caminos2figura = new Dictionary<string, List<List<int>>>();
    // Biome -> (building code -> replacing building code)
    public Dictionary<int, Dictionary<string, string>> bioma2constru = new Dictionary<int, Dictionary<string, string>>();
    // Model index -> index of its light overlay model
    public Dictionary<int, int> figura2luces = new Dictionary<int, int>();
    public Dictionary<int, int> figura2lucesRojas = new Dictionary<int, int>();
    // Model indices that have no visible model (empty road variants)
    public List<int> sinModelos = new List<int>();

    // Economy: stock, rates per tick, storage, global variables
    public Dictionary<RecursosAcumulablesClass, float> misRecursosAcumulablesX = new Dictionary<RecursosAcumulablesClass, float>();
    public Dictionary<RecursosAcumulablesClass, float> misRecursosAcumulablesTasaX = new Dictionary<RecursosAcumulablesClass, float>();
    public Dictionary<RecursosAcumulablesClass, float> misRecursosAcumulablesTasaBruta = new Dictionary<RecursosAcumulablesClass, float>();
    public Dictionary<RecursosAcumulablesClass, float> misStorage = new Dictionary<RecursosAcumulablesClass, float>();
    public Dictionary<VariableGlobalClass, float> misVariablesGlobales = new Dictionary<VariableGlobalClass, float>();
    public Dictionary<RecursosClass, RecursosExplotando> misNaturalezaExplotada = new Dictionary<RecursosClass, RecursosExplotando>();
    public Dictionary<Coordenadas, RecursosExplotando> misNaturalezaExplotada2 = new Dictionary<Coordenadas, RecursosExplotando>();
    public string recursoFaltanteAcumulable;

    // Buildings and categories the player has built, can build and can see
    public List<ConstruClass> construsHechas = new List<ConstruClass>();
    public List<ConstruClass> construsPosibles = new List<ConstruClass>();
    public List<ConstruClass> construsVisibles = new List<ConstruClass>();
    public List<int> construsYaDesbloqueadas = new List<int>();
    public List<int> construsYaPreDesbloqueadas = new List<int>();
    public List<TiposConstrusClass> tiposPosibles = new List<TiposConstrusClass>();
    public List<TiposConstrusClass> tiposVisibles = new List<TiposConstrusClass>();
    public bool todoDesbloqueado, todoPreDesbloqueado;

    // Simulation
    public float step, stepInicial, stepSol, stepMM, stepChincol, stepConectividad, stepMuestra, stepActualizaciones;
    public float nextActionTime, nextActionTimeSol, nextActionMM, nextActionChincol, nextActionTimeConectividad,
        nextActionTimeMuestra, nextActionTimeActualizaciones, nextActionTimeBombing;
    public float escaquesPorTurno, escaquesPorTurnoInicial;
    public int primero;
    public float edadMinimaParaExplotar;
    public float frustracionMax;
    public float paciencia;
    public float tiempoTransicion;
    public bool estaPausado, gameOver, empezamos, puseBotonesUnaVez;
    public bool satisfaceTodo, turk, gratis, bombing;
    public int caminoReali, caminoRealj;
    public bool haConstruidoUnCamino;

    // Policies, paths, prologue
    public int nivelPoliticas;
    public float recargaPolitica;
    public int pathEstrellas;
    public string pathTipo;
    public int poblacionLimite;

    // Day/night, ambient sound, settings
    public float horaDia;
    public bool noche;
    public bool conSonido;
    public float sonidoFinal0, sonidoFinal1, sonidoFinal2;
    public float poblacionAntes, alturaAntes;
    public int autoSaveCada;
    public float empeceContador;
    public CursorLockMode modoMaus;
    public bool mostrarProbando, verAlertas, versionAntigua;
}
