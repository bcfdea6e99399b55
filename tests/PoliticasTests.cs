using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

// Issue 7: policies, paths and stars, building goals, victory and the prologue's end, Steam
// achievements (jobs 27-31), on map 0's data through the host's scene.
public class PoliticasTests
{
    static Escena Juego(bool prologo = false, int poblacionLimite = 0)
    {
        StandIn.Reset();
        Random.InitState(5);
        string datos = Path.Combine(Path.GetTempPath(), "end_" + Guid.NewGuid().ToString("N"));
        var e = Escena.Nueva(new Opciones { mapa = 0, tamano = 30, rio = 0, mar = 0, prologo = prologo, datos = datos });
        e.motor.poblacionLimite = poblacionLimite;
        StandIn.Frame();
        StandIn.Frame();
        return e;
    }

    // A free 1x1 ground tile (no water or nature), n-th in map order, away from the edge.
    static int[] Libre(Motor m, int n = 0)
    {
        for (int i = 3; i < m.L - 3; i++)
            for (int j = 3; j < m.L - 3; j += 3)
                if (m.mapa[i, j].tipoEsc == Motor.TipoEscaque.nada && n-- == 0) return new[] { i, j };
        throw new Exception("no free ground");
    }

    static int[] Poner(Escena e, string cod, int n = 0)
    {
        var m = e.motor;
        int[] ij = Libre(m, n);
        m.Construir(m.cidString2int(cod), ij[0], ij[1], m.cid2figuraX(cod, ij[0], ij[1]));
        return ij;
    }

    static float Tasa(Motor m, string rec)
    {
        var r = m.RecursosAcumulablesX[m.recursoAcumulableString2int(rec)];
        return m.misRecursosAcumulablesTasaX.TryGetValue(r, out float q) ? q : 0f;
    }

    static politicaClase Politica(Escena e, string cod) => e.inicializar.politicas[e.motor.string2Polint(cod)];

    // Clicks the enact/revoke button of a policy's row in the menu, as the player does.
    static void Clic(Escena e, string cod)
    {
        string nombre = Politica(e, cod).name;
        var fila = e.control.botonesPolitica.First(b => b != null && b.GetComponent<TooltipTrigger>().header == nombre);
        fila.transform.GetChild(1).GetComponent<Button>().onClick.Invoke();
    }

    static string Texto(Escena e, string objeto) => e.objetos[objeto].GetComponentInChildren<TMP_Text>(true).text;

    static void Frames(int n) { for (int k = 0; k < n; k++) StandIn.Frame(); }

    [Fact]
    public void MenuDePoliticasAbreConElNivelConstruido()
    {
        var e = Juego();
        Assert.Equal(0, e.motor.nivelPoliticas);
        Poner(e, "juntaVecinos");
        Assert.Equal(1, e.motor.nivelPoliticas);
        // The three level-1 policies, and levels 2 and 3 locked
        Assert.Equal(3, e.control.botonesPolitica.Count);
        Assert.Equal(2, e.control.titulosPolitica.Count(t => t.transform.GetChild(0).GetComponent<TMP_Text>().text.StartsWith("Locked")));
        Input.SetKey(GameManager.GM.politicasKey, true);
        StandIn.Frame();
        Input.SetKey(GameManager.GM.politicasKey, false);
        Assert.True(e.objetos["menuPolitica"].activeSelf);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void PoliticaCambiaTasasYRevocarDeshace()
    {
        var e = Juego();
        Poner(e, "juntaVecinos");
        float antes = Tasa(e.motor, "trabajo1");
        Clic(e, "toqueQueda");
        Assert.True(Politica(e, "toqueQueda").activate);
        Assert.Equal(antes - 1, Tasa(e.motor, "trabajo1"));
        e.control.contador += 6;
        Clic(e, "toqueQueda");
        Assert.False(Politica(e, "toqueQueda").activate);
        Assert.Equal(antes, Tasa(e.motor, "trabajo1"));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void PoliticaConvierteConstruccionesYRevocarLasDevuelve()
    {
        var e = Juego();
        var m = e.motor;
        Poner(e, "juntaVecinos");
        int[] a = Poner(e, "parque", 1);
        int[] b = Poner(e, "parque", 2);
        Clic(e, "huertosComunitarios");
        Assert.Equal(0, m.cidString2Constru("parque", true).nHay);
        Assert.Equal(2, m.cidString2Constru("huerto", true).nHay);
        Assert.Equal("huerto", m.mapa[a[0], a[1]].constru.noCod);
        // +2 of the policy and +1 of each garden
        Assert.Equal(4f, Tasa(m, "comida"));
        e.control.contador += 6;
        Clic(e, "huertosComunitarios");
        Assert.Equal(2, m.cidString2Constru("parque", true).nHay);
        Assert.Equal(0, m.cidString2Constru("huerto", true).nHay);
        Assert.Equal("parque", m.mapa[b[0], b[1]].constru.noCod);
        Assert.Equal(0f, Tasa(m, "comida"));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void IncompatibleONecesariaSeRechazaConSuRazon()
    {
        var e = Juego();
        e.motor.gratis = true;  // no cooldown, so only the needs and incompatibilities refuse
        Poner(e, "juntaVecinos");
        Poner(e, "municipio", 1);
        Assert.Equal(2, e.motor.nivelPoliticas);
        Clic(e, "toqueQueda");
        Clic(e, "fiestaBarrio");
        Assert.False(Politica(e, "fiestaBarrio").activate);
        Assert.True(e.objetos["esperaUnPoco"].activeSelf);
        Assert.Contains("Curfew", Texto(e, "esperaUnPoco"));
        Clic(e, "reciclaje");
        Assert.False(Politica(e, "reciclaje").activate);
        Assert.Contains("Community gardens", Texto(e, "esperaUnPoco"));
        Clic(e, "huertosComunitarios");
        Clic(e, "reciclaje");
        Assert.True(Politica(e, "reciclaje").activate);
        Assert.False(e.objetos["esperaUnPoco"].activeSelf);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void EnfriamientoRetieneElSiguienteCambio()
    {
        var e = Juego();
        Poner(e, "juntaVecinos");
        Clic(e, "toqueQueda");
        Clic(e, "toqueQueda");
        Assert.True(Politica(e, "toqueQueda").activate);
        Assert.True(e.objetos["esperaUnPoco"].activeSelf);
        Assert.Contains("6", Texto(e, "esperaUnPoco"));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void ConstruccionConPoliticaLaActivaYLaUltimaEnIrseLaRevoca()
    {
        var e = Juego();
        var m = e.motor;
        float antes = Tasa(m, "trabajo1");
        int[] a = Poner(e, "comisaria");
        int[] b = Poner(e, "comisaria", 1);
        Assert.True(Politica(e, "toqueQueda").activate);
        Assert.Equal(antes - 1, Tasa(m, "trabajo1"));
        m.Destruir(a[0], a[1]);
        Assert.True(Politica(e, "toqueQueda").activate);
        m.Destruir(b[0], b[1]);
        Assert.False(Politica(e, "toqueQueda").activate);
        Assert.Equal(antes, Tasa(m, "trabajo1"));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void PathSubeDeNivelConAvisoYDesbloqueaSusModelos()
    {
        var e = Juego();
        var m = e.motor;
        var plazaEstrella = m.ModelosTodos.First(x => x.pathDesbloqueo == "verde" && x.nivelDesbloqueo == 1);
        Assert.DoesNotContain(plazaEstrella, m.Modelos2cidOrdenados(m.ModelosTodos, "plaza", true));
        Poner(e, "parque");
        for (int k = 0; k < 300 && m.pathEstrellas == 0; k++) StandIn.Frame();
        Assert.Equal("verde", m.pathTipo);
        Assert.Equal(1, m.pathEstrellas);
        Assert.True(e.objetos["menuLogrado"].activeSelf);
        Assert.Contains("(1/8)", string.Join("|", e.objetos["repereLogrado"].GetComponentsInChildren<TMP_Text>(true).Select(t => t.text)));
        Assert.Contains(plazaEstrella, m.Modelos2cidOrdenados(m.ModelosTodos, "plaza", true));
        Assert.Equal("<b>Square</b>", m.QueDesbloqueaPorEstrellitas("verde", 1));
        Assert.Single(m.QueDesbloqueaPorEstrellitasModelo("verde", 1));
        Assert.True(m.ModelosTodos.First(x => x.pathDesbloqueo == "verde" && x.nivelDesbloqueo == 2).bloqueado);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void ReiniciarDejaAbiertosSoloLosModelosAlcanzados()
    {
        var e = Juego();
        var m = e.motor;
        m.pathTipo = "verde";
        m.pathEstrellas = 2;
        m.DesbloqueaPorEstrellitas(false);
        Assert.All(m.ModelosTodos.Where(x => x.pathDesbloqueo == "verde"), x => Assert.False(x.bloqueado));
        m.pathEstrellas = 1;
        m.DesbloqueaPorEstrellitas(true);
        Assert.False(m.ModelosTodos.First(x => x.pathDesbloqueo == "verde" && x.nivelDesbloqueo == 1).bloqueado);
        Assert.True(m.ModelosTodos.First(x => x.pathDesbloqueo == "verde" && x.nivelDesbloqueo == 2).bloqueado);
        Assert.True(m.ModelosTodos.First(x => x.pathDesbloqueo == "industrial").bloqueado);
        Assert.Equal("", m.QueDesbloqueaPorEstrellitas("verde", 3));
    }

    [Fact]
    public void MetasDeConstruccionTerminanElEscenario()
    {
        var e = Juego();
        for (int k = 0; k < 5; k++) Poner(e, "protoCabanha", k);
        Assert.False(DatosEternos.Instance.punteada);
        for (int k = 5; k < 8; k++) Poner(e, "parque", k);
        Assert.True(DatosEternos.Instance.punteada);
        Assert.Equal("100%", Texto(e, "ObjetivoEstrellas"));
        Assert.True(e.objetos["menuVictoria"].activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("Estrellas_0", 0));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void VictoriaMuestraPuntajeEstrellasYDificultadYGuardaRecords()
    {
        var e = Juego();
        e.motor.pathTipo = "verde";
        e.motor.pathEstrellas = 8;
        e.control.contador = 40;
        e.control.Victoria();
        Assert.True(e.objetos["menuVictoria"].activeSelf);
        // A 30-tile map without river or sea: sqrt(50/30) x 1.2
        Assert.Equal("155%", Texto(e, "logrosDif"));
        Assert.Equal("x 1.55", Texto(e, "logrosDifRes"));
        Assert.EndsWith("points", Texto(e, "logrosPuntos").ToLower());
        // The star takes the path's colour (44AA44)
        Assert.Equal(new Color(0x44 / 255f, 0xAA / 255f, 0x44 / 255f), e.objetos["logrosEstrella1"].GetComponent<Image>().color);
        Assert.Equal(3, PlayerPrefs.GetInt("Estrellas_0", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Victoria_0_verde", 0));
        Assert.Equal(40, PlayerPrefs.GetInt("Tiempo_0", 0));
        string ranking = File.ReadAllText(Path.Combine(Application.persistentDataPath, "ranking.txt"));
        Assert.Contains(DatosEternos.Instance.nombreCiudad, ranking);
        Assert.Contains("verde", ranking);
        Assert.False(e.motor.gameOver);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void PrologoTerminaAlLlegarASuPoblacion()
    {
        var e = Juego(true, 4);
        var m = e.motor;
        Frames(50);
        Assert.False(m.gameOver);
        Poner(e, "cabanha");
        for (int k = 0; k < 300 && !m.gameOver; k++) StandIn.Frame();
        Assert.True(m.gameOver);
        Assert.Contains("You reached 4 inhabitants", Texto(e, "logrosTime"));
        Assert.True(e.objetos["botonTerminaPrologue"].activeSelf);
        Assert.False(e.objetos["botonResume"].GetComponent<Button>().interactable);
        Assert.True(e.objetos["menuVictoria"].activeSelf);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void FueraDelPrologoLaPoblacionNoTerminaElJuego()
    {
        var e = Juego();
        Frames(100);
        Assert.False(e.motor.gameOver);
        Assert.False(e.objetos["menuVictoria"].activeSelf);
    }

    [Fact]
    public void LogrosDeSteamSeMarcanYGuardan()
    {
        var e = Juego();
        for (int k = 0; k < 10; k++) Poner(e, "parque", k);
        // The parks choose the green path; its notice pauses the game until the player closes it
        for (int k = 0; k < 300 && e.motor.pathEstrellas == 0; k++) StandIn.Frame();
        e.objetos["menuLogrado"].SetActive(false);
        e.control.ResumeX();
        for (int k = 0; k < 400 && e.control.MiVG("verdes") < 20; k++) StandIn.Frame();
        Frames(60);
        string archivo = Path.Combine(Application.persistentDataPath, "steam_achievements.txt");
        Assert.Contains("GREEN_AREAS_1", File.ReadAllLines(archivo));
        e.motor.pathTipo = "verde";
        e.control.Victoria();
        Assert.Contains("TEMPERADO_1", File.ReadAllLines(archivo));
    }

    [Theory]
    [InlineData(0, 50, 3f, 1, 1, false, false, false, 1f, 0.6f)]   // no option taken; more starting resources
    [InlineData(0, 50, 1f, 0, 0, false, false, false, 1f, 1.2f)]   // no water at all
    [InlineData(0, 50, 1f, 2, 1, false, false, false, 1f, 1.1f)]   // island
    [InlineData(0, 50, 1f, 1, 1, true, true, false, 1f, 0.81f)]    // no snow, no desert
    [InlineData(1, 50, 1f, 1, 1, false, false, true, 1f, 1.32f)]   // desert without silt
    [InlineData(4, 50, 1f, 1, 1, false, false, false, 2f, 1.56f)]  // ruins
    public void DificultadSegunLasOpcionesDelMapa(int bioma, int LReal, float rec, int mar, int rio, bool sinNieve, bool sinDesierto, bool sinLimo, float ruinas, float esperada)
    {
        var e = Juego();
        Assert.Equal(esperada, e.motor.Dificultad(bioma, LReal, rec, mar, rio, sinNieve, sinDesierto, sinLimo, ruinas), 3);
    }
}
