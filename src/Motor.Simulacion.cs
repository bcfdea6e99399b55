using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public partial class Motor : MonoBehaviour
{
    // Work a city has even with nobody working yet; AgregaTrabajoMinimo adds it to the trabajo0 rate.
    // It stays above the 5 at which the resource panel shows that rate in red (Control.Botones.cs
    // TextoRecursos2), so the row turns red only once the services that use basic work bring it there.
    const float trabajoMinimo = 10f;

    //RECURSOS

    /// <summary>
    /// Adds (sumar) or takes away every amount of cuanto in destino, creating the missing entries.
    /// sinLimite false is for the stock: it never falls below 0, and a gain never lifts it above its
    /// storage (a stock already above it, from a gift or the starting resources, keeps the surplus).
    /// </summary>
    public void SumarRecursosX(Dictionary<RecursosAcumulablesClass, float> cuanto, Dictionary<RecursosAcumulablesClass, float> destino, bool sumar, bool sinLimite)
    {
        foreach (KeyValuePair<RecursosAcumulablesClass, float> par in cuanto)
        {
            if (!destino.ContainsKey(par.Key)) destino[par.Key] = 0;
            float antes = destino[par.Key];
            float despues = sumar ? antes + par.Value : antes - par.Value;
            if (!sinLimite)
            {
                if (despues > antes && misStorage.ContainsKey(par.Key)) despues = Mathf.Max(antes, Mathf.Min(despues, misStorage[par.Key]));
                despues = Mathf.Max(0, despues);
            }
            destino[par.Key] = despues;
        }
    }

    /// <summary>
    /// Gross production: only the positive amounts (what is produced, not what is consumed) are added
    /// or taken away.
    /// </summary>
    public void SumarRecursosXAbs(Dictionary<RecursosAcumulablesClass, float> cuanto, Dictionary<RecursosAcumulablesClass, float> destino, bool sumar)
    {
        foreach (KeyValuePair<RecursosAcumulablesClass, float> par in cuanto)
        {
            if (par.Value <= 0) continue;
            if (!destino.ContainsKey(par.Key)) destino[par.Key] = 0;
            destino[par.Key] += sumar ? par.Value : -par.Value;
        }
    }

    /// <summary>
    /// True when the stock pays the cost of cuantas buildings of cid; with cuentaGratis, free building
    /// (gratis) always pays. The first resource short is named in recursoFaltanteAcumulable.
    /// </summary>
    public bool TieneRecursosAcumulables(int cid, int cuantas, bool cuentaGratis)
    {
        if (cuentaGratis && gratis) return true;
        foreach (KeyValuePair<RecursosAcumulablesClass, float> par in ConstruccionesTodas[cid].pre)
        {
            if (!misRecursosAcumulablesX.ContainsKey(par.Key) || misRecursosAcumulablesX[par.Key] < par.Value * cuantas)
            {
                recursoFaltanteAcumulable = par.Key.nombre;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when every resource the building consumes is covered: the rate stays at or above zero after
    /// its consumption, or some stock is left to draw on. The first one that is not is named in
    /// recursoFaltanteAcumulable ("ready to upgrade but ..." in the info texts).
    /// </summary>
    public bool TieneRecursosAcumulablesTasa(int cid)
    {
        Dictionary<RecursosAcumulablesClass, float> tasas = AgregaTrabajoMinimo(misRecursosAcumulablesTasaX);
        foreach (KeyValuePair<RecursosAcumulablesClass, float> par in ConstruccionesTodas[cid].proAc)
        {
            if (par.Value >= 0) continue;
            float tasa = tasas.ContainsKey(par.Key) ? tasas[par.Key] : 0;
            float stock = misRecursosAcumulablesX.ContainsKey(par.Key) ? misRecursosAcumulablesX[par.Key] : 0;
            if (tasa + par.Value < 0 && stock <= 0)
            {
                recursoFaltanteAcumulable = par.Key.nombre;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Copy of the rates with the minimum work added to trabajo0; the original rates are left alone.
    /// </summary>
    public Dictionary<RecursosAcumulablesClass, float> AgregaTrabajoMinimo(Dictionary<RecursosAcumulablesClass, float> tasas)
    {
        Dictionary<RecursosAcumulablesClass, float> conMinimo = new Dictionary<RecursosAcumulablesClass, float>(tasas);
        foreach (RecursosAcumulablesClass rec in RecursosAcumulablesX)
        {
            if (rec.nombreCodificado == "trabajo0")
            {
                conMinimo[rec] = (conMinimo.ContainsKey(rec) ? conMinimo[rec] : 0) + trabajoMinimo;
            }
        }
        return conMinimo;
    }

    /// <summary>
    /// Monthly extraction. Each extracting building (misNaturalezaExplotada2, by its anchor) takes its
    /// cuanto from the natural resource it works into the stock, and looks for one with
    /// RecursoAExplotar when it has none (of the kind it extracts, old enough, within
    /// distanciaExtraccion and not taken by another: misNaturalezaExplotada holds the ones taken). A
    /// used-up resource that regrows (rebrota) starts again young and full; any other is cleared from
    /// its tile. Entries whose building is gone are dropped.
    /// </summary>
    public void ReduceRecursosExplotados2()
    {
        foreach (Coordenadas coord in misNaturalezaExplotada2.Keys.ToList())
        {
            RecursosExplotando explotando = misNaturalezaExplotada2[coord];
            ConstruClass constru = mapa[coord.x, coord.y].constru;
            // The resource's tile may have been cleared or built over since it was taken.
            if (explotando.recurso != null && mapa[explotando.recurso.xo, explotando.recurso.yo].recurso != explotando.recurso)
            {
                misNaturalezaExplotada.Remove(explotando.recurso);
                explotando.recurso = null;
            }
            if (mapa[coord.x, coord.y].tipoEsc != TipoEscaque.construccion || constru == null || constru.extrae == null)
            {
                LiberarExplotacion(coord.x, coord.y);
                continue;
            }
            if (explotando.recurso == null) explotando.recurso = RecursoAExplotar(coord.x, coord.y, constru);
            if (explotando.recurso == null) continue;
            misNaturalezaExplotada[explotando.recurso] = explotando;
            // What is cut goes to the stock, up to the storage, as any monthly gain.
            float tomado = Mathf.Min(explotando.cuanto, explotando.recurso.cantidad);
            SumarRecursosX(new Dictionary<RecursosAcumulablesClass, float> { { constru.extrae, tomado } }, misRecursosAcumulablesX, true, false);
            explotando.recurso.cantidad -= tomado;
            if (explotando.recurso.cantidad <= 0)
            {
                RecursosClass agotado = explotando.recurso;
                misNaturalezaExplotada.Remove(agotado);
                explotando.recurso = null;
                mapa[agotado.xo, agotado.yo].edad = 0;
                if (agotado.rebrota) agotado.cantidad = RecursosTodos[recursoString2int(agotado.nombreCodigo)].cantidad;
                else Destruir(agotado.xo, agotado.yo);
            }
        }
    }

    // Drops the extraction of the building anchored at (i, j) and frees the resource it was taking.
    void LiberarExplotacion(int i, int j)
    {
        Coordenadas coord = new Coordenadas(i, j);
        if (!misNaturalezaExplotada2.ContainsKey(coord)) return;
        if (misNaturalezaExplotada2[coord].recurso != null) misNaturalezaExplotada.Remove(misNaturalezaExplotada2[coord].recurso);
        misNaturalezaExplotada2.Remove(coord);
    }

    /// <summary>
    /// Testing key M (with mostrarProbando): every stock is filled up to its storage.
    /// </summary>
    public void GanarTodosLosRecursos()
    {
        foreach (RecursosAcumulablesClass rec in RecursosAcumulablesX)
        {
            if (misStorage[rec] > misRecursosAcumulablesX[rec]) misRecursosAcumulablesX[rec] = misStorage[rec];
        }
    }

    //RESTRICCIONES Y CONSULTAS

    /// <summary>
    /// Needs of building cid at (i, j), as the info texts list them: local variables, buildings and
    /// natural resources in a radius (at least cuanto when masQue, at most cuanto otherwise; equal
    /// passes both ways) and a road within conexion tiles. Needs marked soloMejora only count when
    /// the building is checked as an upgrade (esMejora). satisfaceTodo lets everything pass. habla
    /// prints the first need that fails; sinCamino skips the road.
    /// </summary>
    public bool SatisfaceRestricciones(int cid, int i, int j, EmplazamientoClass emp, bool habla = false, bool sinCamino = false, bool esMejora = false)
    {
        if (satisfaceTodo) return true;
        ConstruClass c = ConstruccionesTodas[cid];
        string falla = null;
        foreach (KeyValuePair<VariablesLocalesClass, RadioClass> par in c.necVa)
        {
            if (falla == null && (!par.Value.soloMejora || esMejora) && !Cumple(VariablesEnUnRadio(i, j, par.Key, par.Value.radio, par.Value.umbral, cid, true), par.Value)) falla = par.Key.nombreCodificado;
        }
        foreach (KeyValuePair<string, RadioClass> par in c.construRadio)
        {
            if (falla == null && (!par.Value.soloMejora || esMejora) && !Cumple(ConstrusEnUnRadio(i, j, c.noCod, par.Key, par.Value.radio), par.Value)) falla = par.Key;
        }
        foreach (KeyValuePair<RecursosAcumulablesClass, RadioClass> par in c.necRec)
        {
            if (falla == null && (!par.Value.soloMejora || esMejora) && !Cumple(RecursosEnUnRadio(i, j, par.Key, par.Value.radio, cid), par.Value)) falla = par.Key.nombreCodificado;
        }
        if (falla == null && !sinCamino && c.conexion > 0 && !CaminosEnUnRadio(i, j, c.conexion, emp, cid)) falla = "camino";
        if (falla != null && habla) print(c.noCod + " en " + i + ", " + j + " no tiene " + falla);
        return falla == null;
    }

    bool Cumple(float cuantos, RadioClass necesita)
    {
        return necesita.masQue ? cuantos >= necesita.cuanto : cuantos <= necesita.cuanto;
    }

    /// <summary>
    /// True while some condition is unmet: a global variable (by its code) or the count of a building
    /// ("nConstrus_" + code, its nHay) below the value asked. pre checks the pre-unlock list (shown in
    /// the menu). Once unlocked a building stays so (construsYaDesbloqueadas /
    /// construsYaPreDesbloqueadas); todoDesbloqueado unlocks everything and todoPreDesbloqueado shows
    /// everything.
    /// </summary>
    public bool Bloqueado(Dictionary<string, float> condiciones, int cid, bool pre = false)
    {
        if (todoDesbloqueado || (pre && todoPreDesbloqueado)) return false;
        if ((pre ? construsYaPreDesbloqueadas : construsYaDesbloqueadas).Contains(cid)) return false;
        foreach (KeyValuePair<string, float> condicion in condiciones)
        {
            float hay;
            if (condicion.Key.StartsWith("nConstrus_")) hay = cidString2Constru(condicion.Key.Substring("nConstrus_".Length)).nHay;
            else hay = ControlSc.MiVG(condicion.Key);
            if (hay < condicion.Value) return true;
        }
        return false;
    }

    /// <summary>
    /// The local variable vl within radio of (i, j): summed, or with umbral above 0 the number of
    /// squares that have at least umbral of it. desdeEdificio measures the radius from the footprint
    /// of the building there (see ConstrusAlrededor); otherwise from the tile alone.
    /// </summary>
    public float VariablesEnUnRadio(int i, int j, VariablesLocalesClass vl, int radio, float umbral, int cid, bool desdeEdificio)
    {
        float cuantos = 0;
        foreach (ConstruClass c in ConstrusAlrededor(i, j, radio, cid, desdeEdificio))
        {
            float valor;
            if (!c.proVa.TryGetValue(vl, out valor)) continue;
            if (umbral > 0)
            {
                if (valor >= umbral) cuantos++;
            }
            else cuantos += valor;
        }
        return cuantos;
    }

    /// <summary>
    /// Squares of building otra within radio of the footprint of noCod at (i, j), counted like nHay
    /// (each tile, or once per building for porConstruccion ones). A radius of 0 or less is the whole
    /// city.
    /// </summary>
    public float ConstrusEnUnRadio(int i, int j, string noCod, string otra, int radio)
    {
        float cuantos = 0;
        foreach (ConstruClass c in ConstrusAlrededor(i, j, radio > 0 ? radio : L, cidString2int(noCod), true))
        {
            if (c.noCod == otra) cuantos++;
        }
        return cuantos;
    }

    /// <summary>
    /// Natural resources of the kind rec (free tiles holding one) within radio of the footprint of
    /// cid at (i, j).
    /// </summary>
    public float RecursosEnUnRadio(int i, int j, RecursosAcumulablesClass rec, int radio, int cid)
    {
        int[] taille = TailleEn(i, j, cid);
        float cuantos = 0;
        for (int a = Limites(i - radio); a <= Limites(i + taille[0] - 1 + radio); a++)
        {
            for (int b = Limites(j - radio); b <= Limites(j + taille[1] - 1 + radio); b++)
            {
                EscaqueClass e = mapa[a, b];
                if ((e.tipoEsc == TipoEscaque.naturaleza || e.tipoEsc == TipoEscaque.nada) && e.recurso != null && e.recurso.recurso == rec) cuantos++;
            }
        }
        return cuantos;
    }

    /// <summary>
    /// Share (0 to 1) of sea squares within radio of (i, j).
    /// </summary>
    public float MaresEnUnRadio(int i, int j, int radio)
    {
        float mar = 0, todos = 0;
        for (int a = Limites(i - radio); a <= Limites(i + radio); a++)
        {
            for (int b = Limites(j - radio); b <= Limites(j + radio); b++)
            {
                todos++;
                if (mapa[a, b].tipoEsc == TipoEscaque.agua && mapa[a, b].aguaSalada) mar++;
            }
        }
        return mar / todos;
    }

    public VariablesLocalesClass VariableLocalStrging2VL(string nombre)
    {
        foreach (VariablesLocalesClass vl in VariablesLocalesX)
        {
            if (vl.nombreCodificado == nombre) return vl;
        }
        return null;
    }

    /// <summary>
    /// The building counted on each square within radio of (i, j). With desdeEdificio the square
    /// reaches radio beyond the footprint of the building at (i, j) (its placement, or the smallest
    /// model of cid when the tile holds something else), as the range is drawn (PonerAlcance), and the
    /// footprint itself counts only when cid cuentaSiMisma.
    /// </summary>
    List<ConstruClass> ConstrusAlrededor(int i, int j, int radio, int cid, bool desdeEdificio)
    {
        int[] taille = desdeEdificio ? TailleEn(i, j, cid) : new int[] { 1, 1 };
        bool cuentaSiMisma = !desdeEdificio || ConstruccionesTodas[cid].cuentaSiMisma;
        List<ConstruClass> construs = new List<ConstruClass>();
        for (int a = Limites(i - radio); a <= Limites(i + taille[0] - 1 + radio); a++)
        {
            for (int b = Limites(j - radio); b <= Limites(j + taille[1] - 1 + radio); b++)
            {
                if (!cuentaSiMisma && a >= i && a < i + taille[0] && b >= j && b < j + taille[1]) continue;
                ConstruClass c = ConstruQueCuenta(a, b);
                if (c != null) construs.Add(c);
            }
        }
        return construs;
    }

    int[] TailleEn(int i, int j, int cid)
    {
        if (mapa[i, j].tipoEsc == TipoEscaque.construccion && mapa[i, j].emplazamiento != null) return new int[] { mapa[i, j].emplazamiento.patioX, mapa[i, j].emplazamiento.patioZ };
        return ControlSc.CalcularTailleModelo(ConstruccionesTodas[cid].noCod);
    }

    // The building a square counts for: its own, or for a patio square that of its anchor, except a
    // porConstruccion building, which counts once, on its anchor (as nHay counts them).
    ConstruClass ConstruQueCuenta(int a, int b)
    {
        if (mapa[a, b].tipoEsc != TipoEscaque.patio) return mapa[a, b].constru;
        ConstruClass c = mapa[mapa[a, b].celdaLonko[0], mapa[a, b].celdaLonko[1]].constru;
        return c != null && !c.porConstruccion ? c : null;
    }

    //ACTUALIZACIONES

    /// <summary>
    /// Updates the k-th square of ordenActualizacion, or square (i, j) when given. A natural resource
    /// ages. A building whose needs (SatisfaceRestricciones), consumption and extraction hold gets its
    /// patience back and grows into the first upgrade of its evoluciona that is unlocked, whose needs
    /// as an upgrade and rates hold and that has a model fitting the place; when none fits its
    /// frustracion falls (below 0 the info texts say no model fits). One whose needs fail loses
    /// patience, and past paciencia turns into its abandoned form (modeloAbandonado), if it has one.
    /// </summary>
    public void ActualizaConstruccion(int k, int i = -1, int j = -1)
    {
        if (i < 0)
        {
            i = ordenActualizacion[k][0];
            j = ordenActualizacion[k][1];
        }
        EscaqueClass e = mapa[i, j];
        if ((e.tipoEsc == TipoEscaque.naturaleza || e.tipoEsc == TipoEscaque.nada) && e.recurso != null)
        {
            e.edad += 1;
            return;
        }
        if (e.tipoEsc != TipoEscaque.construccion || e.constru == null) return;

        ConstruClass c = e.constru;
        if (!SatisfaceRestricciones(c.cid, i, j, e.emplazamiento, mostrarProbando) || !ConsumosCubiertos(c) ||
            (c.extrae != null && (!misNaturalezaExplotada2.ContainsKey(new Coordenadas(i, j)) || misNaturalezaExplotada2[new Coordenadas(i, j)].recurso == null)))
        {
            e.miPaciencia += 1;
            int cidAbandonado = c.modeloAbandonado == null ? -1 : cidString2int(c.modeloAbandonado);
            if (e.miPaciencia > paciencia && cidAbandonado >= 0 && cidAbandonado != c.cid)
            {
                Reemplazar(i, j, cidAbandonado, FiguraEnSuLugar(c.modeloAbandonado, i, j, true));
            }
            return;
        }
        e.miPaciencia = 0;

        // The upgrades are the entries after the building itself once evoluciona is reversed (all of
        // them when it is not in its list), the next one first, as the info texts list them.
        List<string> mejoras = new List<string>(c.evoluciona);
        mejoras.Reverse();
        foreach (string codigo in mejoras.Skip(mejoras.IndexOf(c.noCod) + 1))
        {
            int cidMejora = cidString2int(codigo);
            ConstruClass mejora = ConstruccionesTodas[cidMejora];
            if (mejora.noDisponible || Bloqueado(mejora.desbloquea, cidMejora) || !BiomaPermite(cidMejora, i, j)) continue;
            if (!SatisfaceRestricciones(cidMejora, i, j, null, false, false, true) || !TieneRecursosAcumulablesTasa(cidMejora)) continue;
            EmplazamientoClass emp = FiguraEnSuLugar(codigo, i, j, false);
            if (emp == null)
            {
                e.frustracion -= 1;
                return;
            }
            Reemplazar(i, j, cidMejora, emp);
            return;
        }
    }

    // A standing building fails its consumption when the stock of something it consumes is used up
    // while the rate of it is negative.
    bool ConsumosCubiertos(ConstruClass c)
    {
        Dictionary<RecursosAcumulablesClass, float> tasas = AgregaTrabajoMinimo(misRecursosAcumulablesTasaX);
        foreach (KeyValuePair<RecursosAcumulablesClass, float> par in c.proAc)
        {
            if (par.Value < 0 && misRecursosAcumulablesX[par.Key] <= 0 && tasas.ContainsKey(par.Key) && tasas[par.Key] < 0) return false;
        }
        return true;
    }

    // Placement for a building taking the place of the one anchored at (i, j): cid2figuraX with the
    // present footprint counted as free ground, since it is cleared first.
    EmplazamientoClass FiguraEnSuLugar(string codigo, int i, int j, bool interno)
    {
        List<int[]> propios = EscaquesAfectados(i, j, mapa[i, j].emplazamiento);
        List<TipoEscaque> tipos = propios.Select(ij => mapa[ij[0], ij[1]].tipoEsc).ToList();
        foreach (int[] ij in propios) mapa[ij[0], ij[1]].tipoEsc = TipoEscaque.nada;
        EmplazamientoClass emp = cid2figuraX(codigo, i, j, false, interno);
        for (int n = 0; n < propios.Count; n++) mapa[propios[n][0], propios[n][1]].tipoEsc = tipos[n];
        return emp;
    }

    // Puts building cidNuevo in place of the one at (i, j): the old one and what lies on the new
    // footprint go through Destruir (its rates, storage and counts with it), then Construir adds the
    // new one without charging its cost.
    void Reemplazar(int i, int j, int cidNuevo, EmplazamientoClass emp)
    {
        LiberarExplotacion(i, j);
        Destruir(i, j);
        foreach (int[] ij in EscaquesAfectados(i, j, emp))
        {
            Destruir(ij[0], ij[1]);
        }
        Construir(cidNuevo, i, j, emp, false, true);
    }

    /// <summary>
    /// Each global variable from the buildings on the map (ConstruQueCuenta): the sum of its local
    /// variable varLocal1 or, when it has a multiplying one (varLocal2), the mean of varLocal1
    /// weighted by varLocal2 (sum of their products over the sum of varLocal2).
    /// </summary>
    public void ActualizaVariablesGlobales()
    {
        foreach (VariableGlobalClass vg in misVariablesGlobales.Keys.ToList())
        {
            float suma = 0, pesos = 0;
            for (int i = 0; i < L; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    ConstruClass c = ConstruQueCuenta(i, j);
                    if (c == null) continue;
                    float v1, v2;
                    c.proVa.TryGetValue(vg.varLocal1, out v1);
                    if (vg.varLocal2 == null)
                    {
                        suma += v1;
                    }
                    else
                    {
                        c.proVa.TryGetValue(vg.varLocal2, out v2);
                        suma += v1 * v2;
                        pesos += v2;
                    }
                }
            }
            misVariablesGlobales[vg] = vg.varLocal2 == null ? suma : (pesos != 0 ? suma / pesos : 0);
        }
        // The panel shows a variable once it leaves 0; PoneVariablesGlobales rebuilds its entries
        // only when that count changes.
        ControlSc.PoneVariablesGlobales();
    }

    /// <summary>
    /// Spreads the road connection (conectividad 1) from the road at (i, j) to the roads and bridges
    /// next to it, and to the buildings that merge roads (fusionaCaminos) or connect (alcanceConexion)
    /// that touch them; a connecting building passes it on to every such square within its
    /// alcanceConexion. Cells already at 1 are not visited again, so Update clears them first.
    /// </summary>
    public void MarcarVecinos(int i, int j)
    {
        Queue<int[]> cola = new Queue<int[]>();
        MarcarConectado(i, j, cola);
        while (cola.Count > 0)
        {
            int[] ij = cola.Dequeue();
            EscaqueClass e = mapa[ij[0], ij[1]];
            int alcance = e.tipoEsc == TipoEscaque.construccion ? e.constru.alcanceConexion : 0;
            foreach (int[] propio in EscaquesAfectados(ij[0], ij[1], e.emplazamiento))
            {
                if (alcance > 0)
                {
                    for (int a = Limites(propio[0] - alcance); a <= Limites(propio[0] + alcance); a++)
                    {
                        for (int b = Limites(propio[1] - alcance); b <= Limites(propio[1] + alcance); b++)
                        {
                            MarcarConectado(a, b, cola);
                        }
                    }
                }
                else
                {
                    if (propio[0] > 0) MarcarConectado(propio[0] - 1, propio[1], cola);
                    if (propio[0] < L - 1) MarcarConectado(propio[0] + 1, propio[1], cola);
                    if (propio[1] > 0) MarcarConectado(propio[0], propio[1] - 1, cola);
                    if (propio[1] < L - 1) MarcarConectado(propio[0], propio[1] + 1, cola);
                }
            }
        }
    }

    void MarcarConectado(int i, int j, Queue<int[]> cola)
    {
        int[] lonko = ijPatio2ijLonko(i, j);
        EscaqueClass e = mapa[lonko[0], lonko[1]];
        bool une = e.tipoEsc == TipoEscaque.camino || e.tipoEsc == TipoEscaque.puente ||
            (e.tipoEsc == TipoEscaque.construccion && e.constru != null && (e.constru.alcanceConexion > 0 || e.constru.fusionaCaminos));
        if (!une || e.conectividad != 0) return;
        e.conectividad = 1;
        cola.Enqueue(lonko);
    }

    /// <summary>
    /// The month counter as the date shown: month name (in the game's language) and year, counting
    /// from year 1, and the hour of the day.
    /// </summary>
    public string Contador2Fecha(float contador)
    {
        int meses = (int)contador;
        string idioma = SpiffyBit.Localization.Localization.Language.ToString();
        CultureInfo cultura = CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(c => c.EnglishName == idioma) ?? CultureInfo.InvariantCulture;
        string mes = cultura.DateTimeFormat.GetMonthName(meses % 12 + 1);
        int hora = (int)horaDia;
        int minutos = (int)((horaDia - hora) * 60);
        return mes.Substring(0, 1).ToUpper() + mes.Substring(1) + " " + (meses / 12 + 1) + "  " + hora.ToString("00") + ":" + minutos.ToString("00");
    }

    /// <summary>
    /// Writes the game as JSON to persistentDataPath/Saves: <city>.json, or for an autosave
    /// autosave_<city>_<month>.json, deleting the earlier autosaves of the city when borrarAutoSaves.
    /// It holds the settings of the map, the biome and water of every square, the buildings with their
    /// placement, the natural resources, the stock, the counter and the hour, the policies in force
    /// and the path.
    /// </summary>
    public void SavePlayer(bool autoguardado)
    {
        DatosEternos datos = DatosEternos.Instance;
        List<int[]> biomas = new List<int[]>();
        List<bool[]> agua = new List<bool[]>(), aguaSalada = new List<bool[]>();
        List<object> construcciones = new List<object>(), naturaleza = new List<object>();
        for (int i = 0; i < L; i++)
        {
            int[] filaBiomas = new int[L];
            bool[] filaAgua = new bool[L], filaSalada = new bool[L];
            for (int j = 0; j < L; j++)
            {
                EscaqueClass e = mapa[i, j];
                filaBiomas[j] = e.bioma;
                filaAgua[j] = e.tipoEsc == TipoEscaque.agua;
                filaSalada[j] = e.aguaSalada;
                if (e.constru != null && e.emplazamiento != null && e.tipoEsc != TipoEscaque.patio)
                {
                    construcciones.Add(new { i, j, cod = e.constru.noCod, e.emplazamiento.figura, e.emplazamiento.rotacion, e.emplazamiento.patioX, e.emplazamiento.patioZ, e.miPaciencia });
                }
                else if (e.constru == null && e.recurso != null)
                {
                    naturaleza.Add(new { i, j, cod = e.recurso.nombreCodigo, e.recurso.cantidad, e.edad });
                }
            }
            biomas.Add(filaBiomas);
            agua.Add(filaAgua);
            aguaSalada.Add(filaSalada);
        }
        var partida = new
        {
            datos.version, datos.nombreCiudad, datos.biomaElecto, datos.LReal, datos.rioElecto, datos.marElecto,
            datos.recIniciales, datos.sinNieve, datos.sinDesierto, datos.sinLimo, datos.ruinasSize, datos.prologue,
            datos.modsActivados, L, semilla, ControlSc.contador, horaDia, nivelPoliticas, pathTipo, pathEstrellas,
            recursos = misRecursosAcumulablesX.ToDictionary(r => r.Key.nombreCodificado, r => r.Value),
            politicas = InicSc.politicas.Where(p => p.activate).Select(p => p.codeName).ToList(),
            biomas, agua, aguaSalada, construcciones, naturaleza
        };

        string carpeta = Path.Combine(Application.persistentDataPath, "Saves");
        Directory.CreateDirectory(carpeta);
        string ciudad = string.Concat(datos.nombreCiudad.Select(ch => Path.GetInvalidFileNameChars().Contains(ch) ? '_' : ch));
        string archivo;
        if (autoguardado)
        {
            if (borrarAutoSaves)
            {
                foreach (string viejo in Directory.GetFiles(carpeta, "autosave_" + ciudad + "_*.json")) File.Delete(viejo);
            }
            archivo = "autosave_" + ciudad + "_" + (int)ControlSc.contador + ".json";
        }
        else
        {
            archivo = ciudad + ".json";
        }
        File.WriteAllText(Path.Combine(carpeta, archivo), JsonSerializer.Serialize(partida));
    }
}
