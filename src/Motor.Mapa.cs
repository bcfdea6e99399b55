using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class Motor : MonoBehaviour
{
    // Cells in the order the per-cell updates walk them (OrdenActualizacion, shuffled once per game)
    public List<int[]> ordenActualizacion;

    // Road and water shapes by the neighbours that join, as bits N(+z)=1, E(+x)=2, S(-z)=4, W(-x)=8,
    // for the model at rotation 0: alone, end, straight, curve, T, cross.
    static readonly int[] formasCamino = { 0, 1, 5, 3, 7, 15 };

    void Start()
    {
        // Motor, Control, Inicializar and SteamTest sit on the camera object.
        ControlSc = GetComponent<Control>();
        InicSc = GetComponent<Inicializar>();
        streamTest = GetComponent<SteamTest>();

        // A new game: map size from the menu, cells of 10 world units.
        L = DatosEternos.Instance.LReal;
        escala = 10f;
        TailleMiniMap = 200f;
        semilla = Random.Range(0f, 1000f);

        // A month (one tick of step) lasts 3 s at speed 1; the map is walked once every 100 frames.
        stepInicial = 3f;
        step = stepInicial;
        escaquesPorTurnoInicial = L * L / 100f;
        escaquesPorTurno = escaquesPorTurnoInicial;
        stepSol = 0.1f;
        stepMM = 5f;
        stepConectividad = 1f;
        stepMuestra = 0.5f;
        stepActualizaciones = 1f;
        stepChincol = 1f;
        tiempoTransicion = 0.5f;
        frustracionMax = 10f;
        paciencia = 4f;
        edadMinimaParaExplotar = 12f;
        horaDia = 10f;
        conSonido = true;
        pathTipo = "";
        primero = 0;
        empeceContador = ControlSc.contador;
        // Autosave every year unless the player chose otherwise in the options.
        autoSaveCada = PlayerPrefs.GetInt("configuracion_autoSave", 1);

        // Construir reports every building to the goals list, so it must exist before the water.
        ControlSc.AgregaLogros();
        ControlSc.InicializarListaIdiomas();
        ControlSc.InicializarIdiomas();
        ControlSc.acaChantoLosIdiomas.SetValueWithoutNotify(ControlSc.IdiomaString2Int(DatosEternos.Instance.idioma.ToString()));
        PonerAutoSaveFreq();
        PonerAutoSaveDel();
        CargoNivelesCalidad();

        mapa = MapaVacioEscaques(L);
        CrearCuerposDeAgua();
        AgregarRecursosEnMapa();
        ordenActualizacion = OrdenActualizacion();
        InicSc.PonerFondo();

        ControlSc.AgregaPaths();
        ControlSc.AgregaMenuPolitica(nivelPoliticas);
        ControlSc.PoneVariablesGlobales();
    }

    public int Limites(int i)
    {
        // Clamps an index to the map, 0..L-1.
        return Mathf.Max(0, Mathf.Min(L - 1, i));
    }

    public int itox(int i)
    {
        // Tile index to world coordinate of the tile centre; Control.xtoi is the inverse.
        return (int)(i * escala);
    }

    public bool Fuera(int i, int j)
    {
        return i < 0 || j < 0 || i >= L || j >= L;
    }

    /// <summary>
    /// Tiles of the footprint whose anchor (lowest corner) is (i, j), leaving out those outside
    /// the map. patioX/patioZ are the extents along i and j; a null placement is the tile alone.
    /// </summary>
    public List<int[]> EscaquesAfectados(int i, int j, EmplazamientoClass emp)
    {
        List<int[]> escaques = new List<int[]>();
        foreach (int[] ij in EscaquesAfectadosSinLimites(i, j, emp))
        {
            if (!Fuera(ij[0], ij[1])) escaques.Add(ij);
        }
        return escaques;
    }

    public List<int[]> EscaquesAfectadosSinLimites(int i, int j, EmplazamientoClass emp)
    {
        int px = emp == null ? 1 : emp.patioX;
        int pz = emp == null ? 1 : emp.patioZ;
        List<int[]> escaques = new List<int[]>();
        for (int a = i; a < i + px; a++)
        {
            for (int b = j; b < j + pz; b++)
            {
                escaques.Add(new int[] { a, b });
            }
        }
        return escaques;
    }

    /// <summary>
    /// One of the models registered under this code (a natural resource, the ground, a vehicle),
    /// chosen at random, unturned.
    /// </summary>
    public EmplazamientoClass cid2figura(string cid, int i, int j)
    {
        List<ModeloClass> modelos = Modelos2cidOrdenados(ModelosTodos, cid, true);
        if (modelos.Count == 0) return null;
        ModeloClass m = modelos[Random.Range(0, modelos.Count)];
        return new EmplazamientoClass(m.figura, 0, 1f, 1f, 0f, 0f, m.porteX, m.porteY);
    }

    /// <summary>
    /// Placement of a building at anchor (i, j): the biggest of its models whose footprint has
    /// space there (TieneEspacio), turned as the player chose with the rotate key or at random when
    /// the model is rotable. The footprint is centred by degalage. menor takes the smallest model
    /// without looking at the space (a root put back on a tile being cleared). Null when no model
    /// fits, unless interno (the game placing a generic figure, or the ghost), which then gets the
    /// smallest model.
    /// </summary>
    public EmplazamientoClass cid2figuraX(string cid, int i, int j, bool menor = false, bool interno = false)
    {
        List<ModeloClass> modelos = Modelos2cidOrdenados(ModelosTodos, cid, true);
        int cidInt = cidString2int(cid);
        bool delJugador = ControlSc.whichBuilding == cidInt;
        if (menor) modelos.Reverse();
        EmplazamientoClass respaldo = null;
        foreach (ModeloClass m in modelos)
        {
            int rot = 0;
            if (!m.absoluto)
            {
                if (delJugador && ControlSc.rotalo >= 0) rot = ControlSc.rotalo;
                else if (m.rotable) rot = Random.Range(0, 4) * 90;
            }
            // At 90 or 270 degrees the footprint is swapped on the grid.
            int px = rot % 180 == 0 ? m.porteX : m.porteY;
            int pz = rot % 180 == 0 ? m.porteY : m.porteX;
            EmplazamientoClass emp = new EmplazamientoClass(m.figura, rot, 1f, 1f, (px - 1) * escala / 2f, (pz - 1) * escala / 2f, px, pz);
            if (menor) return emp;
            respaldo = emp;
            if (TieneEspacio(cidInt, i, j, emp)) return emp;
        }
        return interno ? respaldo : null;
    }

    /// <summary>
    /// Models of this code, shuffled so equal sizes vary, the biggest footprint first. With
    /// soloDisponibles, models still locked (a path level unlocks them) are left out.
    /// </summary>
    public List<ModeloClass> Modelos2cidOrdenados(List<ModeloClass> modelos, string cid, bool soloDisponibles)
    {
        List<ModeloClass> deCid = new List<ModeloClass>();
        foreach (ModeloClass m in modelos)
        {
            if (m.noCodCon != cid) continue;
            if (soloDisponibles && m.bloqueado) continue;
            deCid.Add(m);
        }
        return ShuffleModelos(deCid).OrderByDescending(m => m.porteX * m.porteY).ToList();
    }

    /// <summary>
    /// Road (or bridge, or connecting building) model and rotation that fit the neighbours that
    /// join it. azar picks one of the shape's variants at random; otherwise the first (previews).
    /// {-1, 0} when the code has no road shapes, so Construir falls back to its plain models.
    /// </summary>
    public int[] CualCamino(int i, int j, string noCod, bool azar)
    {
        if (!caminos2figura.ContainsKey(noCod) || caminos2figura[noCod].Count == 0) return new int[] { -1, 0 };
        ConstruClass c = ConstruccionesTodas[cidString2int(noCod)];
        int rot;
        int forma = FormaSegunVecinos(i, j, (a, b) => ConectaCamino(c, a, b), out rot);
        // A list with fewer shapes uses its last one for the rest.
        List<List<int>> formas = caminos2figura[noCod];
        List<int> variantes = formas[Mathf.Min(forma, formas.Count - 1)];
        int figura = azar ? variantes[Random.Range(0, variantes.Count)] : variantes[0];
        return new int[] { figura, rot };
    }

    /// <summary>
    /// Water model and rotation that fit the neighbouring water (the map edge counts as water).
    /// </summary>
    public int[] CualAgua(int i, int j, string noCod)
    {
        if (!agua2figura.ContainsKey(noCod) || agua2figura[noCod].Count == 0) return new int[] { -1, 0 };
        int rot;
        int forma = FormaSegunVecinos(i, j, ConectaAgua, out rot);
        List<int> figuras = agua2figura[noCod];
        return new int[] { figuras[Mathf.Min(forma, figuras.Count - 1)], rot };
    }

    /// <summary>
    /// Shape (index in the rules file's roadModels / waterModels) and rotation from the neighbours
    /// that join: 0 alone, 1 end, 2 straight, 3 curve, 4 T, 5 cross.
    /// </summary>
    int FormaSegunVecinos(int i, int j, System.Func<int, int, bool> une, out int rot)
    {
        int vecinos = 0;
        if (une(i, j + 1)) vecinos |= 1;
        if (une(i + 1, j)) vecinos |= 2;
        if (une(i, j - 1)) vecinos |= 4;
        if (une(i - 1, j)) vecinos |= 8;
        // A quarter turn (+90 about Y) takes each side to the next one clockwise: N to E, E to S,
        // S to W, W to N.
        for (int forma = 0; forma < formasCamino.Length; forma++)
        {
            int bits = formasCamino[forma];
            for (int r = 0; r < 4; r++)
            {
                if (bits == vecinos)
                {
                    rot = r * 90;
                    return forma;
                }
                bits = ((bits << 1) | (bits >> 3)) & 15;
            }
        }
        rot = 0;
        return 0;
    }

    bool ConectaCamino(ConstruClass c, int i, int j)
    {
        if (Fuera(i, j)) return false;
        int[] lonko = ijPatio2ijLonko(i, j);
        EscaqueClass e = mapa[lonko[0], lonko[1]];
        // Connecting buildings (connectWith) join their own kind and the buildings they list;
        // roads and bridges join roads, bridges and buildings that merge roads.
        if (c.conectaCon.Count > 0)
        {
            return e.constru != null && (e.constru.noCod == c.noCod || c.conectaCon.Contains(e.constru.noCod) || (e.constru.raiz != null && c.conectaCon.Contains(e.constru.raiz)));
        }
        return e.tipoEsc == TipoEscaque.camino || e.tipoEsc == TipoEscaque.puente || (e.tipoEsc == TipoEscaque.construccion && e.constru.fusionaCaminos);
    }

    bool ConectaAgua(int i, int j)
    {
        if (Fuera(i, j)) return true;
        int[] lonko = ijPatio2ijLonko(i, j);
        EscaqueClass e = mapa[lonko[0], lonko[1]];
        return e.tipoEsc == TipoEscaque.agua || e.tipoEsc == TipoEscaque.puente || (e.tipoEsc == TipoEscaque.construccion && e.constru.maritime > 0);
    }

    /// <summary>
    /// The building that stands for noCod in the biome of tile (i, j) (bioma2constru), as its cid.
    /// </summary>
    public int biomizarConstrus(string noCod, int i, int j)
    {
        if (bioma2constru.ContainsKey(mapa[i, j].bioma) && bioma2constru[mapa[i, j].bioma].ContainsKey(noCod))
        {
            return cidString2int(bioma2constru[mapa[i, j].bioma][noCod]);
        }
        return cidString2int(noCod);
    }

    /// <summary>
    /// Minimap colour of a building without a usable colour in the rules: water in the water
    /// colour, roads grey, the rest by category; -2 is bare ground.
    /// </summary>
    public Color Constru2Color(int cid)
    {
        if (cid < 0) return new Color(0.45f, 0.6f, 0.3f);
        ConstruClass c = ConstruccionesTodas[cid];
        Color miColor;
        if (c.agua && ColorUtility.TryParseHtmlString("#" + DatosEternos.Instance.colorAgua, out miColor)) return miColor;
        if (c.esCamino || c.esPuente) return new Color(0.5f, 0.5f, 0.5f);
        Color[] porTipo = { new Color(0.85f, 0.55f, 0.35f), new Color(0.9f, 0.8f, 0.4f), new Color(0.55f, 0.55f, 0.8f), new Color(0.4f, 0.75f, 0.45f), new Color(0.75f, 0.45f, 0.7f) };
        return porTipo[Mathf.Max(0, TiposConstrusX.IndexOf(c.tipo)) % porTipo.Length];
    }

    public RecursosClass CopiarRecursoClass(RecursosClass r)
    {
        RecursosClass copia = new RecursosClass(r.nombre, r.nombreCodigo, r.recurso, r.cantidad, r.frecuenteOBolas, r.valorFrecuencia1,
            r.valorFrecuencia2, r.indestructible, r.fondo, false, r.rebrota, r.bioma, r.color, r.SE_list, r.SE_probability);
        copia.xo = r.xo;
        copia.yo = r.yo;
        return copia;
    }

    /// <summary>
    /// Water tiles next to (i, j) take the model and rotation that fit their neighbours now.
    /// </summary>
    public void ActualizaAguasAdjyacentes(int i, int j)
    {
        foreach (int[] v in Vecinos4(i, j))
        {
            EscaqueClass e = mapa[v[0], v[1]];
            if (e.tipoEsc != TipoEscaque.agua || e.Objeto == null) continue;
            int[] cual = CualAgua(v[0], v[1], ConstruccionesTodas[biomizarConstrus("agua", v[0], v[1])].noCod);
            if (cual[0] >= 0) CambiarModelo(e.Objeto, cual[0], cual[1]);
        }
    }

    /// <summary>
    /// Roads, bridges and connecting buildings next to (i, j) take the shape that fits their
    /// neighbours now; a tile whose shape did not change keeps its variant.
    /// </summary>
    public void ActualizaCaminosAdjyacentes(int i, int j)
    {
        foreach (int[] v in Vecinos4(i, j))
        {
            EscaqueClass e = mapa[v[0], v[1]];
            if (e.constru == null || e.Objeto == null || e.emplazamiento == null) continue;
            if (!e.constru.esCamino && !e.constru.esPuente && e.constru.conectaCon.Count == 0) continue;
            string noCod = ConstruccionesTodas[biomizarConstrus(e.constru.noCod, v[0], v[1])].noCod;
            int[] cual = CualCamino(v[0], v[1], noCod, false);
            if (cual[0] < 0) continue;
            List<int> variantes = caminos2figura[noCod].FirstOrDefault(f => f.Contains(cual[0]));
            if (variantes.Contains(e.emplazamiento.figura)) cual[0] = e.emplazamiento.figura;
            else cual[0] = variantes[Random.Range(0, variantes.Count)];
            e.emplazamiento.figura = cual[0];
            e.emplazamiento.rotacion = cual[1];
            CambiarModelo(e.Objeto, cual[0], cual[1]);
        }
    }

    List<int[]> Vecinos4(int i, int j)
    {
        List<int[]> vecinos = new List<int[]>();
        int[,] d = { { 1, 0 }, { -1, 0 }, { 0, 1 }, { 0, -1 } };
        for (int k = 0; k < 4; k++)
        {
            if (!Fuera(i + d[k, 0], j + d[k, 1])) vecinos.Add(new int[] { i + d[k, 0], j + d[k, 1] });
        }
        return vecinos;
    }

    // Gives a placed object another model (mesh and materials) and rotation; its children stay.
    void CambiarModelo(GameObject objeto, int figura, int rotacion)
    {
        objeto.GetComponent<MeshFilter>().mesh = Figuras3D[figura].GetComponent<MeshFilter>().mesh;
        objeto.GetComponent<MeshRenderer>().materials = Figuras3D[figura].GetComponent<MeshRenderer>().materials;
        objeto.transform.rotation = Quaternion.Euler(0, rotacion, 0);
    }

    /// <summary>
    /// Raises a new model from inicio to fin over tiempoTransicion; stops if it is destroyed.
    /// </summary>
    public IEnumerator animacionConstruir(Vector3 inicio, Vector3 fin, GameObject objeto)
    {
        float t = 0f;
        while (objeto != null && t < tiempoTransicion)
        {
            objeto.transform.position = Vector3.Lerp(inicio, fin, t / tiempoTransicion);
            t += Time.deltaTime;
            yield return null;
        }
        if (objeto != null) objeto.transform.position = fin;
    }

    // River: base fresh water; sea: base salt water; artificial: water that is not base (lakes,
    // ponds the player made).
    public bool VecinoAguaRio(int i, int j)
    {
        return Vecinos4(i, j).Exists(v => mapa[v[0], v[1]].tipoEsc == TipoEscaque.agua && mapa[v[0], v[1]].aguaBase && !mapa[v[0], v[1]].aguaSalada);
    }

    public bool VecinoAguaMar(int i, int j)
    {
        return Vecinos4(i, j).Exists(v => mapa[v[0], v[1]].tipoEsc == TipoEscaque.agua && mapa[v[0], v[1]].aguaBase && mapa[v[0], v[1]].aguaSalada);
    }

    public bool VecinoAguaArtificial(int i, int j)
    {
        return Vecinos4(i, j).Exists(v => mapa[v[0], v[1]].tipoEsc == TipoEscaque.agua && !mapa[v[0], v[1]].aguaBase);
    }

    /// <summary>
    /// The biome of the tile must be in the building's allowed list (when it has one) and not in
    /// its forbidden list.
    /// </summary>
    public bool BiomaPermite(int cid, int i, int j)
    {
        ConstruClass c = ConstruccionesTodas[cid];
        if (c.biomaSi.Count > 0 && !c.biomaSi.Contains(mapa[i, j].bioma)) return false;
        return !c.biomaNo.Contains(mapa[i, j].bioma);
    }

    /// <summary>
    /// Every tile of the footprint is on the map and free: empty ground, or destructible nature for
    /// roads or while the overbuild key is held. Bridges may also stand on water and maritime
    /// buildings only on water. Coastal and water buildings need, next to the footprint, water of
    /// a kind they may use (any water for a coastal one that names none).
    /// </summary>
    public bool TieneEspacio(int cid, int i, int j, EmplazamientoClass emp)
    {
        if (emp == null) return false;
        ConstruClass c = ConstruccionesTodas[cid];
        bool usaAgua = c.canWaterSea || c.canWaterRiver || c.canWaterArtificial;
        bool junto = false;
        foreach (int[] ij in EscaquesAfectadosSinLimites(i, j, emp))
        {
            if (Fuera(ij[0], ij[1])) return false;
            EscaqueClass e = mapa[ij[0], ij[1]];
            if (e.tipoEsc == TipoEscaque.agua)
            {
                if (!c.esPuente && c.maritime <= 0) return false;
            }
            else if (c.maritime > 0) return false;
            else if (e.tipoEsc == TipoEscaque.naturaleza)
            {
                if (!(c.esCamino || Input.GetKey(GameManager.GM.sobreconstru)) || RecursosTodos[recursoString2int(e.recurso.nombreCodigo)].indestructible) return false;
            }
            else if (e.tipoEsc != TipoEscaque.vacio && e.tipoEsc != TipoEscaque.nada) return false;

            if ((c.canWaterSea && VecinoAguaMar(ij[0], ij[1])) || (c.canWaterRiver && VecinoAguaRio(ij[0], ij[1])) ||
                (c.canWaterArtificial && VecinoAguaArtificial(ij[0], ij[1])) ||
                (!usaAgua && Vecinos4(ij[0], ij[1]).Exists(v => mapa[v[0], v[1]].tipoEsc == TipoEscaque.agua))) junto = true;
        }
        if ((c.costero || usaAgua) && !junto) return false;
        return true;
    }

    /// <summary>
    /// Picks another road tile as the origin the road network spreads from; false when no road
    /// is left.
    /// </summary>
    public bool CambiarCaminoReal()
    {
        for (int i = 0; i < L; i++)
        {
            for (int j = 0; j < L; j++)
            {
                if (mapa[i, j].tipoEsc == TipoEscaque.camino && (i != caminoReali || j != caminoRealj))
                {
                    caminoReali = i;
                    caminoRealj = j;
                    return true;
                }
            }
        }
        return false;
    }

    public bool EsCamino(int i, int j, bool conPuentes)
    {
        return mapa[i, j].tipoEsc == TipoEscaque.camino || (conPuentes && mapa[i, j].tipoEsc == TipoEscaque.puente);
    }

    /// <summary>
    /// True when a road or bridge lies within conexion tiles of the footprint (of the placement, or
    /// of the building's smallest model when there is none).
    /// </summary>
    public bool CaminosEnUnRadio(int i, int j, int conexion, EmplazamientoClass emp, int cid)
    {
        int[] taille = emp == null ? ControlSc.CalcularTailleModelo(ConstruccionesTodas[cid].noCod) : new int[] { emp.patioX, emp.patioZ };
        for (int a = Limites(i - conexion); a <= Limites(i + taille[0] - 1 + conexion); a++)
        {
            for (int b = Limites(j - conexion); b <= Limites(j + taille[1] - 1 + conexion); b++)
            {
                if (EsCamino(a, b, true)) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// n cars of that code side by side from tile (i, j) along i, on the building they came with.
    /// cid is -1 when the rules hold no such vehicle.
    /// </summary>
    public void PonerAuto(int cid, int i, int j, int n)
    {
        if (cid < 0) return;
        for (int k = 0; k < n; k++)
        {
            PonerVehiculo(cid, Limites(i + k), j, Random.Range(0, 4) * 90);
        }
    }

    /// <summary>
    /// A boat on the water nearest to the building (within 3 tiles), or on the building itself.
    /// </summary>
    public void PonerBote(int cid, int i, int j)
    {
        if (cid < 0) return;
        for (int d = 1; d <= 3; d++)
        {
            for (int a = Limites(i - d); a <= Limites(i + d); a++)
            {
                for (int b = Limites(j - d); b <= Limites(j + d); b++)
                {
                    if (mapa[a, b].tipoEsc == TipoEscaque.agua)
                    {
                        PonerVehiculo(cid, a, b, Random.Range(0, 4) * 90);
                        return;
                    }
                }
            }
        }
        PonerVehiculo(cid, i, j, 0);
    }

    public void PonerAvion(int cid, int i, int j, int rotacion)
    {
        if (cid < 0) return;
        PonerVehiculo(cid, i, j, rotacion);
    }

    /// <summary>
    /// A pedestrian of one of the scene's kinds (Control.pedestrians) on the tile.
    /// </summary>
    public void PonerPeaton(int tipo, int i, int j)
    {
        GameObject peaton = Instantiate(ControlSc.pedestrians[tipo], new Vector3(itox(i) + Random.Range(-0.3f, 0.3f) * escala, 0f, itox(j) + Random.Range(-0.3f, 0.3f) * escala), Quaternion.Euler(0, Random.Range(0, 360), 0));
        if (mapa[i, j].Objeto != null) peaton.transform.parent = mapa[i, j].Objeto.transform;
    }

    // The vehicle's model on the tile, child of the tile's object so it goes when the building goes.
    void PonerVehiculo(int cid, int i, int j, int rotacion)
    {
        EmplazamientoClass figura = cid2figura(ConstruccionesTodas[cid].noCod, i, j);
        if (figura == null) return;
        GameObject vehiculo = Instantiate(Figuras3D[figura.figura], new Vector3(itox(i), 0f, itox(j)), Quaternion.Euler(0, rotacion, 0));
        vehiculo.name = ConstruccionesTodas[cid].noCod;
        if (mapa[i, j].Objeto != null) vehiculo.transform.parent = mapa[i, j].Objeto.transform;
    }
}
