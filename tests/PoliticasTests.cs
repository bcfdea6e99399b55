/*
 * Every test starts map 0 at size 30 without river or sea and runs the harness command "frames 1".
 * It then changes the game either directly through Motor or through the UI the way a player would.
 * Poner builds straight through Motor.Construir, Tasa reads a resource's rate, and Clic presses
 * the button in a policy's menu row. The assertions compare rates, building counts, map tiles,
 * printed UI text, PlayerPrefs and written files before and after each change. Control.contador is
 * raised by hand to get past the policy cooldown.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Policies, paths and stars, building goals, victory and the prologue's end, Steam achievements,
// on map 0's data through the host's scene.
public class PoliticasTests
{
    static Juego Partida()
    {
        var g = new Juego(new Opciones { mapa = 0, tamano = 30, rio = 0, mar = 0 }, 5);
        g.Ejecutar("frames 1");
        return g;
    }

    // Builds on the n-th free tile.
    static int[] Poner(Juego g, string cod, int n = 0)
    {
        // Takes the tile from g.Libre(1, n), passes Construir the building's cid and the figure
        // that cid2figuraX picks for that tile, and returns the tile so that the test can inspect
        // or destroy it.
        var m = g.Motor;
        int[] ij = g.Libre(1, n);
        m.Construir(m.cidString2int(cod), ij[0], ij[1], m.cid2figuraX(cod, ij[0], ij[1]));
        return ij;
    }

    static float Tasa(Motor m, string rec)
    {
        var r = m.RecursosAcumulablesX[m.recursoAcumulableString2int(rec)];
        // A resource with no entry in the rate table reads as 0.
        return m.misRecursosAcumulablesTasaX.TryGetValue(r, out float q) ? q : 0f;
    }

    static politicaClase Politica(Juego g, string cod) => g.Escena.inicializar.politicas[g.Motor.string2Polint(cod)];

    // Clicks the enact/revoke button of a policy's row in the menu, as the player does.
    static void Clic(Juego g, string cod)
    {
        string nombre = Politica(g, cod).name;
        // The row is the one whose tooltip header equals the policy's display name, skipping null
        // slots; the button is the row's second child, and onClick.Invoke runs its listeners as a
        // press would.
        var fila = g.Control.botonesPolitica.First(b => b != null && b.GetComponent<TooltipTrigger>().header == nombre);
        fila.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void MenuDePoliticasAbreConElNivelConstruido()
    {
        using var g = Partida();
        Assert.Equal(0, g.Motor.nivelPoliticas);
        // A new game's menu: every level locked, the first naming what unlocks it.
        Assert.Contains("Locked. Build a neighbours' council", g.Ejecutar("print reperePolitica"));
        Poner(g, "juntaVecinos");
        Assert.Equal(1, g.Motor.nivelPoliticas);
        // The three level-1 policies, and levels 2 and 3 locked
        Assert.Equal(3, g.Control.botonesPolitica.Count);
        Assert.Equal(2, g.Control.titulosPolitica.Count(t => t.transform.GetChild(0).GetComponent<TMP_Text>().text.StartsWith("Locked")));
        // Once a level is unlocked, the policies key opens the menu.
        g.Ejecutar("key " + GameManager.GM.politicasKey);
        Assert.True(g.O("menuPolitica").activeSelf);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void PoliticaCambiaTasasYRevocarDeshace()
    {
        using var g = Partida();
        Poner(g, "juntaVecinos");
        float antes = Tasa(g.Motor, "trabajo1");
        Clic(g, "toqueQueda");
        Assert.True(Politica(g, "toqueQueda").activate);
        Assert.Contains("Curfew REVOKE", g.Ejecutar("print reperePolitica"));
        // Curfew takes 1 off trabajo1's rate while it is enacted.
        Assert.Equal(antes - 1, Tasa(g.Motor, "trabajo1"));
        // The cooldown holds the next change back for 6 months.
        Clic(g, "toqueQueda");
        Assert.True(Politica(g, "toqueQueda").activate);
        Assert.Contains("6", g.Ejecutar("print esperaUnPoco"));
        // Adding 6 to contador covers the cooldown, so the third click revokes the policy and the
        // rate returns to its earlier value.
        g.Control.contador += 6;
        Clic(g, "toqueQueda");
        Assert.False(Politica(g, "toqueQueda").activate);
        Assert.Equal(antes, Tasa(g.Motor, "trabajo1"));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void PoliticaConvierteConstruccionesYRevocarLasDevuelve()
    {
        using var g = Partida();
        var m = g.Motor;
        Poner(g, "juntaVecinos");
        int[] a = Poner(g, "parque", 1);
        int[] b = Poner(g, "parque", 2);
        // Both parks become gardens on their own tiles; tile a is checked here and tile b after
        // revoking, so both conversions are covered.
        Clic(g, "huertosComunitarios");
        Assert.Equal(0, m.cidString2Constru("parque", true).nHay);
        Assert.Equal(2, m.cidString2Constru("huerto", true).nHay);
        Assert.Equal("huerto", m.mapa[a[0], a[1]].constru.noCod);
        // +2 of the policy and +1 of each garden
        Assert.Equal(4f, Tasa(m, "comida"));
        g.Control.contador += 6;
        Clic(g, "huertosComunitarios");
        Assert.Equal(2, m.cidString2Constru("parque", true).nHay);
        Assert.Equal(0, m.cidString2Constru("huerto", true).nHay);
        Assert.Equal("parque", m.mapa[b[0], b[1]].constru.noCod);
        Assert.Equal(0f, Tasa(m, "comida"));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void IncompatibleONecesariaSeRechazaConSuRazon()
    {
        using var g = Partida();
        g.Motor.gratis = true;  // no cooldown, so only the needs and incompatibilities refuse
        Poner(g, "juntaVecinos");
        Poner(g, "municipio", 1);
        Assert.Equal(2, g.Motor.nivelPoliticas);
        // With curfew enacted, fiestaBarrio is refused as incompatible, and the wait message names
        // Curfew.
        Clic(g, "toqueQueda");
        Clic(g, "fiestaBarrio");
        Assert.False(Politica(g, "fiestaBarrio").activate);
        Assert.True(g.O("esperaUnPoco").activeSelf);
        Assert.Contains("Curfew", g.Ejecutar("print esperaUnPoco"));
        // Recycling is refused while community gardens is off and accepted once that policy is
        // enacted, after which the message is hidden.
        Clic(g, "reciclaje");
        Assert.False(Politica(g, "reciclaje").activate);
        Assert.Contains("Community gardens", g.Ejecutar("print esperaUnPoco"));
        Clic(g, "huertosComunitarios");
        Clic(g, "reciclaje");
        Assert.True(Politica(g, "reciclaje").activate);
        Assert.False(g.O("esperaUnPoco").activeSelf);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void ConstruccionConPoliticaLaActivaYLaUltimaEnIrseLaRevoca()
    {
        using var g = Partida();
        var m = g.Motor;
        float antes = Tasa(m, "trabajo1");
        // Building a police station enacts curfew on its own; the policy stays while any station
        // remains and is revoked only when the last one is destroyed, which also restores the
        // rate.
        int[] a = Poner(g, "comisaria");
        int[] b = Poner(g, "comisaria", 1);
        Assert.True(Politica(g, "toqueQueda").activate);
        Assert.Equal(antes - 1, Tasa(m, "trabajo1"));
        m.Destruir(a[0], a[1]);
        Assert.True(Politica(g, "toqueQueda").activate);
        m.Destruir(b[0], b[1]);
        Assert.False(Politica(g, "toqueQueda").activate);
        Assert.Equal(antes, Tasa(m, "trabajo1"));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void PathSubeDeNivelConAvisoYDesbloqueaSusModelos()
    {
        using var g = Partida();
        var m = g.Motor;
        // A model that the green path unlocks at level 1 is missing from plaza's buildable models
        // until the first star.
        var plazaEstrella = m.ModelosTodos.First(x => x.pathDesbloqueo == "verde" && x.nivelDesbloqueo == 1);
        Assert.DoesNotContain(plazaEstrella, m.Modelos2cidOrdenados(m.ModelosTodos, "plaza", true));
        Poner(g, "parque");
        g.Hasta(() => m.pathEstrellas > 0);
        Assert.Equal("verde", m.pathTipo);
        Assert.Equal(1, m.pathEstrellas);
        Assert.True(g.O("menuLogrado").activeSelf);
        // (1/8) is star 1 of the 8 that the path can reach.
        Assert.Contains("(1/8)", g.Ejecutar("print repereLogrado"));
        Assert.Contains(plazaEstrella, m.Modelos2cidOrdenados(m.ModelosTodos, "plaza", true));
        Assert.Equal("<b>Square</b>", m.QueDesbloqueaPorEstrellitas("verde", 1));
        Assert.Single(m.QueDesbloqueaPorEstrellitasModelo("verde", 1));
        Assert.True(m.ModelosTodos.First(x => x.pathDesbloqueo == "verde" && x.nivelDesbloqueo == 2).bloqueado);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void ReiniciarDejaAbiertosSoloLosModelosAlcanzados()
    {
        using var g = Partida();
        var m = g.Motor;
        m.pathTipo = "verde";
        m.pathEstrellas = 2;
        // With false, two green stars open every green model.
        m.DesbloqueaPorEstrellitas(false);
        Assert.All(m.ModelosTodos.Where(x => x.pathDesbloqueo == "verde"), x => Assert.False(x.bloqueado));
        m.pathEstrellas = 1;
        // With true and one star, locking follows the current stars: level 1 stays open, while
        // level 2 and the industrial models are locked again.
        m.DesbloqueaPorEstrellitas(true);
        Assert.False(m.ModelosTodos.First(x => x.pathDesbloqueo == "verde" && x.nivelDesbloqueo == 1).bloqueado);
        Assert.True(m.ModelosTodos.First(x => x.pathDesbloqueo == "verde" && x.nivelDesbloqueo == 2).bloqueado);
        Assert.True(m.ModelosTodos.First(x => x.pathDesbloqueo == "industrial").bloqueado);
        Assert.Equal("", m.QueDesbloqueaPorEstrellitas("verde", 3));
    }

    [Fact]
    public void MetasDeConstruccionTerminanElEscenario()
    {
        using var g = Partida();
        // Five plots alone leave the scenario unfinished; three parks on further free tiles
        // complete its goals, and the objective then prints 100%.
        for (int k = 0; k < 5; k++) Poner(g, "protoCabanha", k);
        Assert.False(DatosEternos.Instance.punteada);
        for (int k = 5; k < 8; k++) Poner(g, "parque", k);
        Assert.True(DatosEternos.Instance.punteada);
        Assert.Equal("100%\n", g.Ejecutar("print ObjetivoEstrellas"));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void VictoriaMuestraPuntajeEstrellasYDificultadYGuardaRecords()
    {
        using var g = Partida();
        g.Motor.pathTipo = "verde";
        g.Motor.pathEstrellas = 8;
        // This 40 is the value that PlayerPrefs stores under Tiempo_0 below.
        g.Control.contador = 40;
        g.Control.Victoria();
        Assert.True(g.O("menuVictoria").activeSelf);
        // A 30-tile map without river or sea: sqrt(50/30) x 1.2
        Assert.Equal("155%\n", g.Ejecutar("print logrosDif"));
        Assert.Equal("x 1.55\n", g.Ejecutar("print logrosDifRes"));
        Assert.EndsWith("points\n", g.Ejecutar("print logrosPuntos").ToLower());
        // The star takes the path's colour (44AA44)
        Assert.Equal(new Color(0x44 / 255f, 0xAA / 255f, 0x44 / 255f), g.O("logrosEstrella1").GetComponent<Image>().color);
        // Victory stores the map's records under keys ending in the map number 0 and writes the
        // city name and path into ranking.txt in persistentDataPath.
        Assert.Equal(3, PlayerPrefs.GetInt("Estrellas_0", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Victoria_0_verde", 0));
        Assert.Equal(40, PlayerPrefs.GetInt("Tiempo_0", 0));
        string ranking = File.ReadAllText(Path.Combine(Application.persistentDataPath, "ranking.txt"));
        Assert.Contains(DatosEternos.Instance.nombreCiudad, ranking);
        Assert.Contains("verde", ranking);
        Assert.False(g.Motor.gameOver);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void LogrosDeSteamSeMarcanYGuardan()
    {
        using var g = Partida();
        // Outside the prologue a population limit does not end the game.
        g.Motor.poblacionLimite = 0;
        for (int k = 0; k < 10; k++) Poner(g, "parque", k);
        // Ten parks bring the green value to at least 20, then 60 more frames run before the
        // achievements file under g.Datos is read.
        g.Hasta(() => g.Control.MiVG("verdes") >= 20);
        g.Ejecutar("frames 60");
        Assert.Contains("GREEN_AREAS_1", File.ReadAllLines(Path.Combine(g.Datos, "steam_achievements.txt")));
        Assert.False(g.Motor.gameOver);
    }

    [Fact]
    public void DificultadSegunLasOpcionesDelMapa()
    {
        // Dificultad is called below with explicit arguments, and each result is compared to 3
        // decimal places.
        using var g = Partida();
        // Desert: more starting resources, island, no snow, no desert, no silt.
        Assert.Equal(0.71f, g.Motor.Dificultad(1, 50, 3f, 2, 1, true, true, true, 1f), 3);
        // Ruins of size 2, no water at all.
        Assert.Equal(1.87f, g.Motor.Dificultad(4, 50, 1f, 0, 0, false, false, false, 2f), 3);
    }
}
