using System.Collections.Generic;
using UnityEngine;

public partial class Motor : MonoBehaviour
{
    /// <summary>
    /// One building type of the rules (ConstruccionesTodas[cid]). nHay counts the tiles (or
    /// buildings, with porConstruccion) standing now, nHechas those ever built.
    /// </summary>
    public class ConstruClass
    {
        public string no, noCod;
        public int cid;
        public TiposConstrusClass tipo;
        public Sprite preview;
        public string texto;
        // Cost, production per tick, storage and local variables it gives
        public Dictionary<RecursosAcumulablesClass, float> pre, proAc, guarda;
        public Dictionary<VariablesLocalesClass, float> proVa;
        // Needs in a radius: buildings (by code), local variables, resources
        public Dictionary<string, RadioClass> construRadio;
        public Dictionary<VariablesLocalesClass, RadioClass> necVa;
        public Dictionary<RecursosAcumulablesClass, RadioClass> necRec;
        // Unlock conditions (buildable) and pre-unlock conditions (shown)
        public Dictionary<string, float> desbloquea, preDesbloquea;
        public List<string> evoluciona, evolucionaVisual;
        public string raiz, muestraConstruible, modeloAbandonado, policyEffect, color;
        public bool construible, zona, linea, esCamino, esPuente, porConstruccion, agua, costero;
        public bool canWaterRiver, canWaterSea, canWaterArtificial, noDisponible, fusionaCaminos, cuentaSiMisma;
        // Natural resource it extracts, how much per tick and from how far
        public RecursosAcumulablesClass extrae;
        public float cuantoExtrae;
        public int distanciaExtraccion;
        public int conexion, alcanceConexion, alcance, alcance2, maritime;
        public int nivelPolitica, nObjetivo;
        public List<int> biomaSi, biomaNo;
        public List<string> SE_list, conectaCon;
        public float SE_delay, SE_probability;
        public int nHay, nHechas;

        public ConstruClass(string no, string noCod, Dictionary<RecursosAcumulablesClass, float> pre,
            Dictionary<RecursosAcumulablesClass, float> proAc, Dictionary<string, float> desbloquea,
            Dictionary<string, RadioClass> construRadio, Dictionary<VariablesLocalesClass, RadioClass> necVa,
            Dictionary<VariablesLocalesClass, float> proVa, bool construible, List<string> evoluciona,
            List<string> evolucionaVisual, bool zona, bool linea, int cid, RecursosAcumulablesClass extrae,
            float cuantoExtrae, int distanciaExtraccion, string raiz, int conexion, bool esCamino, bool esPuente,
            Dictionary<RecursosAcumulablesClass, float> guarda, Dictionary<string, float> preDesbloquea,
            bool porConstruccion, bool evita1x1, TiposConstrusClass tipo, bool agua, List<int> biomaSi,
            List<int> biomaNo, bool costero, int profundidadCostera, string muestraConstruible, bool fachada,
            Sprite preview, string texto, int alcance, int alcance2, bool canWaterRiver, bool canWaterSea,
            bool canWaterArtificial, string reemplaza, bool abandonoRapido, bool noDisponible, bool fusionaCaminos,
            int alcanceConexion, int maritime, bool ribereno, Dictionary<RecursosAcumulablesClass, RadioClass> necRec,
            List<string> SE_list, float SE_delay, float SE_probability, string color, int nivelPolitica,
            int nObjetivo, string modeloAbandonado, bool cuentaSiMisma, bool miraAlSol, bool sinAutos,
            List<string> conectaCon, string policyEffect, List<int> mapaSi, List<int> mapaNo)
        {
            this.no = no; this.noCod = noCod; this.pre = pre; this.proAc = proAc; this.desbloquea = desbloquea;
            this.construRadio = construRadio; this.necVa = necVa; this.proVa = proVa; this.construible = construible;
            this.evoluciona = evoluciona; this.evolucionaVisual = evolucionaVisual; this.zona = zona; this.linea = linea;
            this.cid = cid; this.extrae = extrae; this.cuantoExtrae = cuantoExtrae; this.distanciaExtraccion = distanciaExtraccion;
            this.raiz = raiz; this.conexion = conexion; this.esCamino = esCamino; this.esPuente = esPuente;
            this.guarda = guarda; this.preDesbloquea = preDesbloquea; this.porConstruccion = porConstruccion;
            this.tipo = tipo; this.agua = agua; this.biomaSi = biomaSi; this.biomaNo = biomaNo;
            this.costero = costero; this.muestraConstruible = muestraConstruible;
            this.preview = preview; this.texto = texto; this.alcance = alcance; this.alcance2 = alcance2;
            this.canWaterRiver = canWaterRiver; this.canWaterSea = canWaterSea; this.canWaterArtificial = canWaterArtificial;
            this.noDisponible = noDisponible;
            this.fusionaCaminos = fusionaCaminos; this.alcanceConexion = alcanceConexion; this.maritime = maritime;
            this.necRec = necRec; this.SE_list = SE_list; this.SE_delay = SE_delay;
            this.SE_probability = SE_probability; this.color = color; this.nivelPolitica = nivelPolitica;
            this.nObjetivo = nObjetivo; this.modeloAbandonado = modeloAbandonado; this.cuentaSiMisma = cuentaSiMisma;
            this.conectaCon = conectaCon;
            this.policyEffect = policyEffect;
        }
    }

    /// <summary>
    /// Placement of a model on the grid: model index (Figuras3D/ModelosTodos), rotation in
    /// degrees, scale factors, world offset and footprint in tiles (before rotation).
    /// </summary>
    public class EmplazamientoClass
    {
        public int figura, rotacion;
        public float escalamientoX = 1f, escalamientoZ = 1f;
        public float degalageX, degalageZ;
        public int patioX = 1, patioZ = 1;

        public EmplazamientoClass(int figura, int rotacion)
        {
            this.figura = figura;
            this.rotacion = rotacion;
            // Footprint of the model; figura < 0 (generic) keeps 1x1
            ModeloClass modelo;
            if (ModeloClass.porFigura.TryGetValue(figura, out modelo))
            {
                patioX = modelo.porteX;
                patioZ = modelo.porteY;
            }
        }

        public EmplazamientoClass(int figura, int rotacion, float escalamientoX, float escalamientoZ) : this(figura, rotacion)
        {
            this.escalamientoX = escalamientoX;
            this.escalamientoZ = escalamientoZ;
        }

        public EmplazamientoClass(int figura, int rotacion, float escalamientoX, float escalamientoZ, float degalageX, float degalageZ, int patioX, int patioZ)
        {
            this.figura = figura;
            this.rotacion = rotacion;
            this.escalamientoX = escalamientoX;
            this.escalamientoZ = escalamientoZ;
            this.degalageX = degalageX;
            this.degalageZ = degalageZ;
            this.patioX = patioX;
            this.patioZ = patioZ;
        }
    }

    /// <summary>
    /// One map tile. A building's anchor tile holds constru and emplazamiento; its other tiles
    /// are patio and point to the anchor through celdaLonko.
    /// </summary>
    public class EscaqueClass
    {
        public TipoEscaque tipoEsc = TipoEscaque.vacio;
        public int bioma;
        public bool aguaBase, aguaSalada;
        public ConstruClass constru;
        public EmplazamientoClass emplazamiento;
        public RecursosClass recurso;
        public GameObject Objeto;
        public int[] celdaLonko;
        public int conectividad;
        public float edad, frustracion, miPaciencia;
    }

    /// <summary>
    /// Natural resource (RecursosTodos) or its copy on a tile (xo, yo). valorFrecuencia1 is the
    /// probability per tile when scattered (frecuenteOBolas) or the number of clusters,
    /// valorFrecuencia2 the cluster size.
    /// </summary>
    public class RecursosClass
    {
        public string nombre, nombreCodigo;
        public RecursosAcumulablesClass recurso;
        public float cantidad;
        public bool frecuenteOBolas;
        public float valorFrecuencia1, valorFrecuencia2;
        public bool indestructible, fondo, rebrota;
        public int bioma;
        public string color;
        public List<string> SE_list;
        public float SE_probability;
        public int xo, yo;

        public RecursosClass(string nombre, string nombreCodigo, RecursosAcumulablesClass recurso, float cantidad,
            bool frecuenteOBolas, float valorFrecuencia1, float valorFrecuencia2, bool indestructible, bool fondo,
            bool baldosa, bool rebrota, int bioma, string color, List<string> SE_list, float SE_probability)
        {
            this.nombre = nombre; this.nombreCodigo = nombreCodigo; this.recurso = recurso; this.cantidad = cantidad;
            this.frecuenteOBolas = frecuenteOBolas; this.valorFrecuencia1 = valorFrecuencia1;
            this.valorFrecuencia2 = valorFrecuencia2; this.indestructible = indestructible; this.fondo = fondo;
            this.rebrota = rebrota; this.bioma = bioma; this.color = color;
            this.SE_list = SE_list; this.SE_probability = SE_probability;
        }
    }

    /// <summary>
    /// A registered 3-D model: the code it belongs to, its index in Figuras3D, footprint, placement
    /// flags of the spec ("E" rotable, "A", "DA", "DE", "SI" soloInterno) and the path level that
    /// unlocks it; such a model starts bloqueado until the path reaches that level.
    /// </summary>
    public class ModeloClass
    {
        // Models by index, so a placement can read its footprint
        public static Dictionary<int, ModeloClass> porFigura = new Dictionary<int, ModeloClass>();

        public string noCodCon;
        public int figura, porteX, porteY;
        public bool rotable, absoluto, soloInterno;
        public string ruta;
        public string pathDesbloqueo;
        public int nivelDesbloqueo;
        public Sprite iconoDesbloqueo;
        public bool bloqueado;
        public Material material;

        public ModeloClass(string noCodCon, int figura, int porteX, int porteY, bool rotable, bool absoluto, bool fijoX,
            bool fijoZ, bool soloInterno, string ruta, float escala)
        {
            this.noCodCon = noCodCon; this.figura = figura; this.porteX = porteX; this.porteY = porteY;
            this.rotable = rotable; this.absoluto = absoluto;
            this.soloInterno = soloInterno; this.ruta = ruta;
            porFigura[figura] = this;
        }

        public ModeloClass(string noCodCon, int figura, int porteX, int porteY, bool rotable, bool absoluto, bool fijoX,
            bool fijoZ, bool soloInterno, string ruta, float escala, string pathDesbloqueo, int nivelDesbloqueo,
            Sprite iconoDesbloqueo) : this(noCodCon, figura, porteX, porteY, rotable, absoluto, fijoX, fijoZ, soloInterno, ruta, escala)
        {
            this.pathDesbloqueo = pathDesbloqueo;
            this.nivelDesbloqueo = nivelDesbloqueo;
            this.iconoDesbloqueo = iconoDesbloqueo;
            bloqueado = true;
        }
    }

    /// <summary>
    /// Global variable: sum of the local variable varLocal1 over the map, optionally multiplied
    /// by varLocal2.
    /// </summary>
    public class VariableGlobalClass
    {
        public string nombre, nombreCodificado;
        public bool mostrarSiempre;
        public Sprite icono;
        public VariablesLocalesClass varLocal1, varLocal2;

        public VariableGlobalClass(string nombre, string nombreCodificado, bool mostrarSiempre, Sprite icono, VariablesLocalesClass varLocal1)
        {
            this.nombre = nombre; this.nombreCodificado = nombreCodificado; this.mostrarSiempre = mostrarSiempre;
            this.icono = icono; this.varLocal1 = varLocal1;
        }

        public VariableGlobalClass(string nombre, string nombreCodificado, bool mostrarSiempre, Sprite icono,
            VariablesLocalesClass varLocal1, VariablesLocalesClass varLocal2) : this(nombre, nombreCodificado, mostrarSiempre, icono, varLocal1)
        {
            this.varLocal2 = varLocal2;
        }
    }

    public class VariablesLocalesClass
    {
        public string nombre, nombreCodificado;

        public VariablesLocalesClass(string nombre, string nombreCodificado)
        {
            this.nombre = nombre; this.nombreCodificado = nombreCodificado;
        }
    }

    public class RecursosAcumulablesClass
    {
        public string nombre, nombreCodificado;
        public Sprite icono;
        public string nombreIcono;

        public RecursosAcumulablesClass(string nombre, string nombreCodificado, Sprite icono, string nombreIcono, string campo3)
        {
            this.nombre = nombre; this.nombreCodificado = nombreCodificado; this.icono = icono;
            this.nombreIcono = nombreIcono;
        }
    }

    /// <summary>
    /// Building category; atajo is its keyboard shortcut letter ("" when none).
    /// </summary>
    public class TiposConstrusClass
    {
        public string nombre, nombreCodificado;
        public Sprite icono;
        public string atajo;

        public TiposConstrusClass(string nombre, string nombreCodificado, Sprite icono, string atajo)
        {
            this.nombre = nombre; this.nombreCodificado = nombreCodificado; this.icono = icono; this.atajo = atajo;
        }
    }

    /// <summary>
    /// Need in a radius: cuanto of something within radio tiles, more than (masQue) or at most;
    /// soloMejora: only needed to upgrade; umbral: minimum value a tile must have to count.
    /// </summary>
    public class RadioClass
    {
        public int radio;
        public float cuanto;
        public bool masQue, soloMejora;
        public float umbral;

        public RadioClass(int radio, float cuanto, bool masQue, bool soloMejora)
        {
            this.radio = radio; this.cuanto = cuanto; this.masQue = masQue; this.soloMejora = soloMejora;
        }

        public RadioClass(int radio, float cuanto, bool masQue, bool soloMejora, float umbral) : this(radio, cuanto, masQue, soloMejora)
        {
            this.umbral = umbral;
        }
    }

    /// <summary>
    /// Tile coordinates; equal coordinates are equal keys.
    /// </summary>
    public class Coordenadas
    {
        public int x, y;

        public Coordenadas(int x, int y)
        {
            this.x = x; this.y = y;
        }

        public override bool Equals(object obj)
        {
            Coordenadas otra = obj as Coordenadas;
            return otra != null && otra.x == x && otra.y == y;
        }

        public override int GetHashCode()
        {
            return x * 73856093 ^ y * 19349663;
        }
    }

    /// <summary>
    /// Natural resource being extracted by a building, and how much per tick.
    /// </summary>
    public class RecursosExplotando
    {
        public RecursosClass recurso;
        public float cuanto;

        public RecursosExplotando(RecursosClass recurso, float cuanto)
        {
            this.recurso = recurso; this.cuanto = cuanto;
        }
    }

    public enum TipoEscaque { vacio, nada, naturaleza, vegetacion, recurso, agua, camino, puente, construccion, patio }

    // River choices (DatosEternos.rioElecto): 0 no river, 1-3 rivers; puente is 4, for which
    // Motor.cs draws no river and lays lakes instead
    public static class misRios
    {
        public const int sinRio = 0;
        public const int puente = 4;
    }

    // Sea choices (DatosEternos.marElecto): 0 no sea, 1 coast, 2 island, 3-7 more and more sea
    public static class misMares
    {
        public const int sinMar = 0;
    }

    public class EdificioEmplazado
    {
    }

    public class EfectosRegionClass
    {
    }

    public class RegionClaseDatos
    {
    }
}
