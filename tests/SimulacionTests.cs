/*
 * Tests Motor's monthly simulation and its placement, unlock and cost rules. Each test calls
 * Partida for a fixed 30x30 game, then clears squares with Limpiar and builds with Poner, which
 * skip the player's placement checks. It then either waits on monthly steps through Hasta or calls
 * a rule method on hand-set state, and compares exact numbers. g and m are shared by a test's
 * helpers and released in Dispose. Many tests change Motor flags or catalog entries in place, so
 * each one starts from its own Partida.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The simulation of Motor.Simulacion.cs, and the branches of its rules.
public class SimulacionTests : IDisposable
{
    /// <summary>
    /// Set by Partida; every helper below reads m, so Partida must come first in a test.
    /// </summary>
    Juego g;
    Motor m;

    /// <summary>
    /// The null check covers a test that ends before Partida.
    /// </summary>
    public void Dispose() { g?.Dispose(); }

    // A new game on map 0 (30x30, no river or sea), started.
    void Partida()
    {
        g = new Juego(new Opciones { mapa = 0, tamano = 30, rio = 0, mar = 0, ciudad = "Prueba" }, 7);
        m = g.Motor;
        // One frame runs so the game has started before a test edits its map.
        g.Ejecutar("frames 1");
    }

    /// <summary>
    /// Rec turns a resource code into its entry and Stock reads its current amount. C looks a
    /// building up by code, and En gives the code on a square, or null when nothing stands there.
    /// </summary>
    Motor.RecursosAcumulablesClass Rec(string cod) => m.RecursosAcumulablesX[m.recursoAcumulableString2int(cod)];
    float Stock(string cod) => m.misRecursosAcumulablesX[Rec(cod)];
    Motor.ConstruClass C(string cod) => m.cidString2Constru(cod);
    string En(int i, int j) => m.mapa[i, j].constru?.noCod;

    // Builds as the game does once a placement is allowed: the footprint is cleared, then Construir.
    void Poner(string cod, int i, int j)
    {
        // Clearing the anchor square first means a road also replaces whatever stood there.
        m.Destruir(i, j);
        if (C(cod).esCamino)
        {
            // The road's shape comes from its neighbours, and the adjacent roads are updated
            // afterwards so their shapes take the new one into account.
            int[] forma = m.CualCamino(i, j, cod, false);
            m.Construir(C(cod).cid, i, j, new Motor.EmplazamientoClass(forma[0], forma[1], 1f, 1f, 0f, 0f, 1, 1));
            m.ActualizaCaminosAdjyacentes(i, j);
            return;
        }
        // cid2figuraX gives the footprint, and every square it covers is cleared so a 2x2 building
        // is not built over older ones.
        Motor.EmplazamientoClass emp = m.cid2figuraX(cod, i, j, false, true);
        foreach (int[] ij in m.EscaquesAfectados(i, j, emp)) m.Destruir(ij[0], ij[1]);
        m.Construir(C(cod).cid, i, j, emp);
    }

    // Clears the square [i0, i1] x [j0, j1] to bare ground.
    void Limpiar(int i0, int i1, int j0, int j1)
    {
        for (int i = i0; i <= i1; i++) for (int j = j0; j <= j1; j++) m.Destruir(i, j);
    }

    [Fact]
    public void MesPasaFechaAvanzaYElStockSubeYBaja()
    {
        Partida();
        Limpiar(3, 8, 3, 8);
        Poner("granja", 3, 3);
        Poner("carbonera", 6, 6);
        // Reference values taken before the month passes; each expected stock below is one of
        // these plus one month's rates.
        float contador = g.Control.contador, madera = Stock("madera"), carbon = Stock("carbon"), comida = Stock("comida");
        // Waiting for exactly one month step makes each rate below apply exactly once.
        g.Hasta(() => g.Control.contador == contador + 1);
        Assert.Equal(m.Contador2Fecha(contador + 1), g.Control.contamigos.text);
        // Month 13 is February of the second year, in the game's language, with the hour.
        m.horaDia = 14.5f;
        // Contador2Fecha also reads horaDia, so 14.5 shows as 14:30.
        Assert.Equal("February 2  14:30", m.Contador2Fecha(13));
        SpiffyBit.Localization.Localization.Language = SystemLanguage.Spanish;
        Assert.Equal("Febrero 2  14:30", m.Contador2Fecha(13));
        // A 2x2 farm produces for each of its squares.
        Assert.Equal(comida + 5 * 4, Stock("comida"));
        Assert.Equal(carbon + 3, Stock("carbon"));
        Assert.Equal(madera - 2, Stock("madera"));
    }

    [Fact]
    public void ElStockNoPasaDelAlmacenajeNiBajaDeCero()
    {
        Partida();
        var tasa = new Dictionary<Motor.RecursosAcumulablesClass, float> { { Rec("madera"), 10000f } };
        // With the third argument true the sum adds and stops at misStorage; with false it
        // subtracts and stops at 0. 10000 overshoots both ways, so the results are exactly the
        // storage and then 0.
        m.SumarRecursosX(tasa, m.misRecursosAcumulablesX, true, false);
        Assert.Equal(m.misStorage[Rec("madera")], Stock("madera"));
        m.SumarRecursosX(tasa, m.misRecursosAcumulablesX, false, false);
        Assert.Equal(0f, Stock("madera"));
        // The rates and storage (sinLimite) take any value.
        m.SumarRecursosX(tasa, m.misRecursosAcumulablesTasaX, false, true);
        Assert.Equal(-10000f, m.misRecursosAcumulablesTasaX[Rec("madera")]);
        // Gross production counts only what is produced.
        m.SumarRecursosXAbs(C("carbonera").proAc, m.misRecursosAcumulablesTasaBruta, true);
        // The carbonera's 3 coal lands in TasaBruta, while its wood input leaves no key at all.
        Assert.Equal(3f, m.misRecursosAcumulablesTasaBruta[Rec("carbon")]);
        Assert.False(m.misRecursosAcumulablesTasaBruta.ContainsKey(Rec("madera")));
    }

    // The basic-work row of the resource panel turns red only once the services that use basic
    // work bring its rate to 5 or less, and back when one is demolished.
    [Fact]
    public void TrabajoBasicoEnRojoSoloSiLoGastanLosServicios()
    {
        Partida();
        // Finds the panel row whose tooltip header is "Basic work" and compares the sprite of its
        // fourth child with the red square.
        bool Rojo() => g.Control.listaCadaRecursoSlike.Find(r => r.GetComponent<TooltipTrigger>().header == "Basic work")
            .transform.GetChild(3).GetComponent<UnityEngine.UI.Image>().sprite == g.Control.cuadroRojo;
        float contador = g.Control.contador;
        g.Hasta(() => g.Control.contador == contador + 1);
        Assert.False(Rojo());
        int[] p = g.Libre(5);
        // One road along the 5-wide free area, then one service on each square beside it, one row
        // up.
        g.Poner("camino", p[0], p[1], p[0] + 4, p[1]);
        foreach (var (cod, k) in new[] { ("feria", 0), ("feria", 1), ("feria", 2), ("vulcanizacion", 3), ("vulcanizacion", 4) })
            g.Poner(cod, p[0] + k, p[1] + 1, p[0] + k, p[1] + 1);
        g.Hasta(Rojo);
        g.Ejecutar("key " + GameManager.GM.buldozer);
        // Demolishing the last vulcanizacion lifts the rate back above the red limit.
        g.Arrastrar(p[0] + 4, p[1] + 1, p[0] + 4, p[1] + 1);
        g.Hasta(() => !Rojo());
    }

    [Fact]
    public void CasaConSusNecesidadesMejoraYSinEllasSeAbandona()
    {
        Partida();
        Limpiar(2, 6, 2, 6);
        Limpiar(20, 24, 20, 24);
        Poner("camino", 3, 3);
        // The road at (3,3) is adjacent, so this house has what it needs to become a cabanha.
        Poner("protoCabanha", 3, 4);
        // No road within 2 of this one.
        Poner("protoCabanha", 22, 22);
        g.Hasta(() => En(3, 4) == "cabanha");
        // nHay follows each change of type, so the upgrade moved one building from protoCabanha to
        // cabanha.
        Assert.Equal(1, C("cabanha").nHay);
        Assert.Equal("protoCabanha", En(22, 22));
        // Waiting on miPaciencia first shows that the house loses patience before it is abandoned.
        g.Hasta(() => m.mapa[22, 22].miPaciencia > 0);
        g.Hasta(() => En(22, 22) == "abandonado");
        Assert.Equal(0, C("protoCabanha").nHay);
        Assert.Equal(1, C("abandonado").nHay);
        Assert.Equal("cabanha", En(3, 4));
    }

    [Fact]
    public void ElAserraderoAgotaLosArbolesYVuelvenACrecer()
    {
        Partida();
        Limpiar(0, 12, 0, 12);
        Poner("camino", 5, 4);
        Poner("aserradero", 5, 5);
        // A tree old enough to be cut, holding 7 wood, beside the sawmill's square.
        m.PonerRecurso("arbol", 4, 5);
        m.mapa[4, 5].edad = 20;
        m.mapa[4, 5].recurso.cantidad = 7;
        float madera = Stock("madera");
        float contador = g.Control.contador;
        g.Hasta(() => g.Control.contador == contador + 1);
        // The sawmill's entry holds the very tree object of (4,5) as what it works.
        Assert.Same(m.mapa[4, 5].recurso, m.misNaturalezaExplotada2[new Motor.Coordenadas(5, 5)].recurso);
        // It cuts 5 a month, so 7 becomes 2 and the stock gains 5. The next month only the last 2
        // are left, which makes +7 in all.
        Assert.Equal(2f, m.mapa[4, 5].recurso.cantidad);
        Assert.Equal(madera + 5, Stock("madera"));
        g.Hasta(() => g.Control.contador == contador + 2);
        // Used up: it starts again young and full, and the sawmill has nothing old enough left.
        Assert.Equal(madera + 7, Stock("madera"));
        Assert.Equal("arbol", m.mapa[4, 5].recurso.nombreCodigo);
        Assert.Equal(50f, m.mapa[4, 5].recurso.cantidad);
        Assert.True(m.mapa[4, 5].edad < m.edadMinimaParaExplotar);
        // With no tree old enough, the entry stays empty until the regrowing tree passes
        // edadMinimaParaExplotar again.
        Assert.Null(m.misNaturalezaExplotada2[new Motor.Coordenadas(5, 5)].recurso);
        g.Hasta(() => m.mapa[4, 5].edad > m.edadMinimaParaExplotar);
        g.Hasta(() => m.misNaturalezaExplotada2[new Motor.Coordenadas(5, 5)].recurso == m.mapa[4, 5].recurso);
    }

    [Fact]
    public void SinModeloQueQuepaLaFrustracionBaja()
    {
        Partida();
        Limpiar(2, 6, 2, 6);
        Poner("camino", 3, 3);
        Poner("protoCabanha", 3, 4);
        // Every model of cabanha is bigger than the place.
        foreach (Motor.ModeloClass modelo in m.ModelosTodos.Where(x => x.noCodCon == "cabanha")) modelo.noCodCon = "otro";
        float antes = m.mapa[3, 4].frustracion;
        // A direct call runs one update of (3,4) now, without waiting for the simulation.
        m.ActualizaConstruccion(0, 3, 4);
        Assert.Equal("protoCabanha", En(3, 4));
        Assert.Equal(antes - 1, m.mapa[3, 4].frustracion);
    }

    [Fact]
    public void LasVariablesGlobalesCambianYDesbloqueanConAviso()
    {
        Partida();
        Limpiar(2, 8, 2, 8);
        Poner("camino", 3, 3);
        Poner("camino", 3, 4);
        Poner("cabanha", 4, 3);
        Poner("cabanha", 4, 4);
        Poner("abandonado", 6, 6);
        // Recomputed at once: each cabanha counts 4 and the abandonado adds nothing, so 8 in all.
        m.ActualizaVariablesGlobales();
        Assert.Equal(8f, g.Control.MiVG("poblacion"));
        Assert.Equal(0f, g.Control.MiVG("bienestar"));
        // The first unlocks of a game are announced only after a few looks (vecesQueHeMirado).
        g.Ejecutar("frames 350");
        Assert.DoesNotContain(C("plaza"), m.construsPosibles);
        // A third cabanha brings poblacion to 12, which meets plaza's unlock.
        Poner("cabanha", 4, 5);
        g.Ejecutar("frames 150");
        Assert.Equal(12f, g.Control.MiVG("poblacion"));
        Assert.Contains(C("plaza"), m.construsPosibles);
        Assert.Contains(C("plaza").cid, m.construsYaDesbloqueadas);
        Assert.True(g.O("fondoArribaAviso").activeSelf);
        Assert.Contains(g.Control.NombreConstru("plaza"), g.O("textoArribaAviso").GetComponent<TMPro.TMP_Text>().text);
        // A negative variable that is not always shown is written in its own entry of the panel.
        m.misVariablesGlobales[m.misVariablesGlobales.Keys.Single(v => v.nombreCodificado == "verdes")] = -2;
        g.Control.PoneVariablesGlobales();
        g.Control.TextoGlobales();
        // Index 2 is the panel entry that holds verdes here.
        Assert.Equal(g.Control.Float2KMComas(-2), g.Control.listaCadaVGSlike[2].transform.GetChild(0).GetComponent<TMPro.TMP_Text>().text);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void LaConexionSeExtiendeDesdeElPrimerCamino()
    {
        Partida();
        Limpiar(2, 12, 2, 12);
        // A straight road on column 4 from j 3 to 8; the connection spreads along it from the
        // first road placed.
        for (int j = 3; j <= 8; j++) Poner("camino", 4, j);
        // An isolated road with no road next to it stays at conectividad 0.
        Poner("camino", 10, 10);
        g.Ejecutar("frames 60");
        for (int j = 3; j <= 8; j++) Assert.Equal(1, m.mapa[4, j].conectividad);
        Assert.Equal(0, m.mapa[10, 10].conectividad);
        Poner("camino", 10, 9);
        // (10,9) and row 8 from column 5 to 10 join (10,10) to the end of the first road at (4,8).
        for (int i = 5; i <= 10; i++) Poner("camino", i, 8);
        g.Ejecutar("frames 60");
        Assert.Equal(1, m.mapa[10, 10].conectividad);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void ElAutoguardadoEscribeSuArchivo()
    {
        Partida();
        // Setting the counter one month short of empeceContador + 12 avoids waiting through all
        // the earlier month steps.
        m.autoSaveCada = 1;
        g.Control.contador = m.empeceContador + 11;
        g.Hasta(() => g.Control.contador == m.empeceContador + 12);
        // Files are named autosave_<city>_<counter>.json in Saves under Datos, and the city is the
        // ciudad option given in Partida.
        string[] archivos = Directory.GetFiles(Path.Combine(g.Datos, "Saves"), "autosave_Prueba_*.json");
        Assert.Single(archivos);
        using JsonDocument partida = JsonDocument.Parse(File.ReadAllText(archivos[0]));
        Assert.Equal("Prueba", partida.RootElement.GetProperty("nombreCiudad").GetString());
        // 30 entries, matching tamano 30.
        Assert.Equal(30, partida.RootElement.GetProperty("biomas").GetArrayLength());
        Assert.Equal(Stock("madera"), partida.RootElement.GetProperty("recursos").GetProperty("madera").GetSingle());
        // The next autosave replaces it when old ones are deleted.
        m.borrarAutoSaves = true;
        g.Control.contador = m.empeceContador + 23;
        g.Hasta(() => g.Control.contador == m.empeceContador + 24);
        // Single checks both that the first file is gone and that the one left carries the current
        // counter.
        Assert.Equal(Path.Combine(g.Datos, "Saves", "autosave_Prueba_" + (int)g.Control.contador + ".json"),
            Directory.GetFiles(Path.Combine(g.Datos, "Saves"), "autosave_Prueba_*.json").Single());
    }

    [Fact]
    public void Reglas_NecesidadesEnUnRadio_MasQueMenosQueUmbralYSoloMejora()
    {
        Partida();
        Limpiar(0, 14, 0, 14);
        Poner("camino", 2, 2);
        // masQue: at least one sawmill within 5.
        Assert.False(m.SatisfaceRestricciones(C("ferreteria").cid, 3, 3, null));
        Poner("aserradero", 6, 6);
        // The 2x2 sawmill at (6,6) counts once for each of its squares within radius 5 of (3,3),
        // giving 4.
        Assert.Equal(4f, m.ConstrusEnUnRadio(3, 3, "ferreteria", "aserradero", 5));
        Assert.True(m.SatisfaceRestricciones(C("ferreteria").cid, 3, 3, null));
        // masQue false: at most 0 sawmills within 5 ("No sawmill").
        C("ferreteria").construRadio["aserradero"] = new Motor.RadioClass(5, 0, false, false);
        Assert.False(m.SatisfaceRestricciones(C("ferreteria").cid, 3, 3, null));
        // (14,2) is too far from the sawmill to break the new rule. The call with the extra true
        // passes there while the plain call fails on road distance, so that argument sets the road
        // check aside.
        Assert.True(m.SatisfaceRestricciones(C("ferreteria").cid, 14, 2, null, false, true));
        // Road within distanceToRoad.
        Assert.False(m.SatisfaceRestricciones(C("ferreteria").cid, 14, 2, null));

        // umbral: squares with at least 3 densidad (casa 4, cabanha 2); the building's own square
        // is left out.
        Poner("cabanha", 2, 3);
        Poner("casa", 2, 4);
        Motor.VariablesLocalesClass densidad = m.VariableLocalStrging2VL("densidad");
        // Around (2,5) within 2, casa 4 plus cabanha 2 gives 6, and with a threshold of 3 only the
        // casa square counts, giving 1. Centred on the casa at (2,4) its own square is left out,
        // giving 2, and with the last argument false it is kept, giving 6.
        Assert.Equal(6f, m.VariablesEnUnRadio(2, 5, densidad, 2, 0, C("casa").cid, true));
        Assert.Equal(1f, m.VariablesEnUnRadio(2, 5, densidad, 2, 3, C("casa").cid, true));
        Assert.Equal(2f, m.VariablesEnUnRadio(2, 4, densidad, 2, 0, C("casa").cid, true));
        Assert.Equal(6f, m.VariablesEnUnRadio(2, 4, densidad, 2, 0, 0, false));

        // soloMejora: the minimercado need of casa counts only as an upgrade.
        Poner("parque", 1, 4);
        // With the parque at (1,4), casa passes its plain rules. The last argument true also asks
        // for the upgrade-only need, which fails until a minimercado stands at (1,2).
        Assert.True(m.SatisfaceRestricciones(C("casa").cid, 2, 3, null));
        Assert.False(m.SatisfaceRestricciones(C("casa").cid, 2, 3, null, false, false, true));
        Poner("minimercado", 1, 2);
        Assert.True(m.SatisfaceRestricciones(C("casa").cid, 2, 3, null, false, false, true));
        // satisfaceTodo makes the check pass at (12,12), far from the only road.
        m.satisfaceTodo = true;
        Assert.True(m.SatisfaceRestricciones(C("ferreteria").cid, 12, 12, null));
    }

    [Fact]
    public void Reglas_RecursosEnUnRadioYMares()
    {
        Partida();
        Limpiar(0, 9, 0, 9);
        m.PonerRecurso("arbol", 3, 3);
        m.PonerRecurso("arbol", 3, 4);
        // Each tree in range counts 1 toward madera, giving 2, while carbon finds none.
        Assert.Equal(2f, m.RecursosEnUnRadio(2, 2, Rec("madera"), 2, C("parque").cid));
        Assert.Equal(0f, m.RecursosEnUnRadio(2, 2, Rec("carbon"), 2, C("parque").cid));
        Assert.Equal(0f, m.MaresEnUnRadio(5, 5, 2));
        m.mapa[5, 5].tipoEsc = Motor.TipoEscaque.agua;
        m.mapa[5, 5].aguaSalada = true;
        // Radius 2 spans 5x5 = 25 squares, and one salt-water square among them gives 1/25.
        Assert.Equal(1f / 25f, m.MaresEnUnRadio(5, 5, 2));
    }

    [Fact]
    public void Reglas_Bloqueado_VariableGlobalConteoPreYYaDesbloqueado()
    {
        Partida();
        Motor.VariableGlobalClass poblacion = g.Control.StringVg2Vg("poblacion");
        Motor.ConstruClass plaza = C("plaza"), carbonera = C("carbonera");
        // Emptied so that no earlier unlock hides the threshold checks.
        m.construsYaDesbloqueadas.Clear();
        m.construsYaPreDesbloqueadas.Clear();
        // At poblacion 5 plaza's unlock is not met but its pre-unlock is. At 3 the pre-unlock
        // fails too, and 10 meets the unlock.
        m.misVariablesGlobales[poblacion] = 5;
        Assert.True(m.Bloqueado(plaza.desbloquea, plaza.cid));
        Assert.False(m.Bloqueado(plaza.preDesbloquea, plaza.cid, true));
        m.misVariablesGlobales[poblacion] = 3;
        Assert.True(m.Bloqueado(plaza.preDesbloquea, plaza.cid, true));
        m.misVariablesGlobales[poblacion] = 10;
        Assert.False(m.Bloqueado(plaza.desbloquea, plaza.cid));
        // Once unlocked it stays so.
        m.construsYaDesbloqueadas.Add(plaza.cid);
        m.misVariablesGlobales[poblacion] = 0;
        Assert.False(m.Bloqueado(plaza.desbloquea, plaza.cid));
        Assert.True(m.Bloqueado(plaza.preDesbloquea, plaza.cid, true));
        m.todoPreDesbloqueado = true;
        Assert.False(m.Bloqueado(plaza.preDesbloquea, plaza.cid, true));

        // nConstrus_: a count of buildings.
        Assert.True(m.Bloqueado(carbonera.desbloquea, carbonera.cid));
        Limpiar(5, 7, 5, 7);
        Poner("aserradero", 5, 5);
        // One aserradero is enough to meet carbonera's count.
        Assert.False(m.Bloqueado(carbonera.desbloquea, carbonera.cid));
        // Taking carbonera out of the unlocked set makes the count be read again; otherwise the
        // earlier unlock would keep it open after the aserradero is gone.
        m.construsYaDesbloqueadas.Remove(carbonera.cid);
        m.Destruir(5, 5);
        Assert.True(m.Bloqueado(carbonera.desbloquea, carbonera.cid));
        m.todoDesbloqueado = true;
        Assert.False(m.Bloqueado(carbonera.desbloquea, carbonera.cid));
    }

    [Fact]
    public void Reglas_CostoTasaYRecursoFaltante()
    {
        Partida();
        int carbonera = C("carbonera").cid;
        // 59 wood covers the price of one carbonera but not of two, and the failed check records
        // the missing resource's name.
        m.misRecursosAcumulablesX[Rec("madera")] = 59;
        Assert.True(m.TieneRecursosAcumulables(carbonera, 1, true));
        Assert.False(m.TieneRecursosAcumulables(carbonera, 2, true));
        Assert.Equal(Rec("madera").nombre, m.recursoFaltanteAcumulable);
        m.gratis = true;
        // gratis is honoured only when the last argument is true.
        Assert.True(m.TieneRecursosAcumulables(carbonera, 2, true));
        Assert.False(m.TieneRecursosAcumulables(carbonera, 2, false));

        // Consumption: covered by the rate or by stock left.
        m.misRecursosAcumulablesTasaX[Rec("trabajo1")] = 0;
        m.misRecursosAcumulablesX[Rec("trabajo1")] = 0;
        Assert.False(m.TieneRecursosAcumulablesTasa(carbonera));
        Assert.Equal(Rec("trabajo1").nombre, m.recursoFaltanteAcumulable);
        m.misRecursosAcumulablesTasaX[Rec("trabajo1")] = 2;
        Assert.True(m.TieneRecursosAcumulablesTasa(carbonera));
        m.misRecursosAcumulablesTasaX[Rec("trabajo1")] = 0;
        m.misRecursosAcumulablesX[Rec("trabajo1")] = 1;
        Assert.True(m.TieneRecursosAcumulablesTasa(carbonera));
    }
}
