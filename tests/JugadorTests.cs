using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Volumes, Urbepedia, pause menu, renaming, links, notices, testing keys, decorations, through
// the host's scene and the player's commands.
public class JugadorTests
{
    static Opciones Mapa() => new Opciones { mapa = 0, tamano = 30, rio = 0, mar = 0 };

    // The saved effects volume, and 0.5 for the master and music volumes never saved.
    [Fact]
    public void VolumenesDesdeLosAjustesGuardados()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "vol-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.SetFloat("Volumen", 0.8f);
        using var j = new Juego(new Opciones { tamano = 30, datos = Application.persistentDataPath });
        foreach (var (slider, valor) in new[] { ("eslaider", 0.8f), ("eslaiderAbsoluto", 0.5f), ("eslaiderMusica", 0.5f), ("sfx", 0.8f), ("maestro", 0.5f), ("musica", 0.5f) })
            Assert.Equal(valor, j.O(slider).GetComponent<Slider>().value);
        Assert.Equal(0.4f, j.Escena.camara.GetComponent<AudioSource>().volume, 4);
        Assert.Equal(0.4f, j.O("chincolMovil").GetComponent<AudioSource>().volume, 4);
        Assert.Equal(0.125f, j.O("MusicPlayer").GetComponent<AudioSource>().volume, 4);
        Assert.Empty(StandIn.Exceptions);
    }

    static string[] Filas(Juego j) =>
        j.O("repereUrbepedia").transform.Cast<Transform>().Select(t => t.GetChild(0).GetComponent<TMP_Text>().text).ToArray();

    // The Urbepedia key opens the list of every building within reach and pauses; the
    // local variable, global variable and production filters keep the buildings that match.
    [Fact]
    public void UrbepediaYSusFiltros()
    {
        using var j = new Juego(Mapa());
        j.Ejecutar("frames 5", "key Y", "frames 1");
        Assert.True(j.Control.menuAyudaConstrus.activeSelf);
        Assert.Equal(0f, j.Motor.step);
        var todas = Filas(j);
        Assert.Equal(j.Motor.ConstruccionesTodas.Count(c => c.construible || j.Control.ComoLlegarA(c.cid).Count > 0), todas.Length);

        // verde (local), verdes (global, the sum of verde), comida (production).
        j.Ejecutar("choose filtrosVL 3", "frames 1");
        var verde = Filas(j);
        Assert.Contains(j.Control.NombreConstru("parque"), verde);
        Assert.DoesNotContain(j.Control.NombreConstru("granja"), verde);
        j.Ejecutar("choose filtrosVL 0", "choose filtrosVG 3", "frames 1");
        Assert.Equal(verde, Filas(j));
        j.Ejecutar("choose filtrosVG 0", "choose filtrosRec 3", "frames 1");
        Assert.Equal(new[] { j.Control.NombreConstru("granja") }, Filas(j));

        j.Ejecutar("button botonAyuya");
        Assert.False(j.Control.menuAyudaConstrus.activeSelf);
        Assert.Equal(j.Motor.stepInicial, j.Motor.step);

        // The map's goals still count the buildings afterwards (a hut: 1 of 5).
        j.Ejecutar("key R", "key Alpha1", "tile 21 21", "click 0", "key H", "key Alpha1", "tile 22 22", "click 0");
        Assert.Contains("1 / 5", j.Ejecutar("print repereLogro"));
        Assert.Empty(StandIn.Exceptions);
    }

    // Escape pauses (speed saved and stopped), X held fades the overlay out and back in
    // on release, the resume button resumes at the saved speed; the menus that pause do the same
    // (PauseX, ResumeX), also one opened over another.
    [Fact]
    public void MenuDePausa()
    {
        using var j = new Juego(Mapa());
        var grupo = j.O("pauseMenuUI").GetComponent<CanvasGroup>();
        float escaques = j.Motor.escaquesPorTurno;
        j.Ejecutar("frames 5", "key Escape");
        Assert.True(j.O("pauseMenuUI").activeSelf);
        Assert.True(j.Motor.estaPausado);
        Assert.Equal(0f, j.Motor.step + j.Motor.escaquesPorTurno);
        j.Ejecutar("hold X", "frames 5");
        Assert.Equal(0f, grupo.alpha, 4);
        j.Ejecutar("release X", "frames 5");
        Assert.Equal(1f, grupo.alpha, 4);
        j.Ejecutar("button botonResume");
        Assert.False(j.O("pauseMenuUI").activeSelf);
        Assert.Equal(j.Motor.stepInicial, j.Motor.step);
        Assert.Equal(escaques, j.Motor.escaquesPorTurno);

        j.Ejecutar("button botonAyuya", "button botonPoli");
        Assert.Equal(0f, j.Motor.step);
        j.Ejecutar("button botonPoli");
        Assert.Equal(j.Motor.stepInicial, j.Motor.step);
        Assert.Empty(StandIn.Exceptions);
    }

    // The city plate opens the rename box, a typed name and Return: the plate and the settings take it; a
    // special name switches on free building and unlocks everything.
    [Fact]
    public void CambiarNombreDeLaCiudad()
    {
        using var j = new Juego(Mapa());
        j.Ejecutar("button nombreCiudadObjeto");
        Assert.True(j.O("weaPaCambiar").activeSelf);
        j.Ejecutar("type cambiandoNombre Rockgame Town", "key Return");
        Assert.StartsWith("ROCKGAME TOWN", j.Ejecutar("print nombreCiudadObjeto"));
        Assert.Equal("Rockgame Town", DatosEternos.Instance.nombreCiudad);
        Assert.True(j.Motor.gratis && j.Motor.todoDesbloqueado);
    }

    // At the prologue's end (here at once, its limit set to 0 inhabitants) the feedback
    // and end buttons, and the end screen's prologue store and survey buttons, record their addresses.
    [Fact]
    public void EnlacesAlTerminarElPrologo()
    {
        using var j = new Juego(new Opciones { mapa = 0, tamano = 30, rio = 0, mar = 0, prologo = true });
        j.Motor.poblacionLimite = 0;
        j.Ejecutar("frames 60", "button botonFidbak", "button botonTerminaPrologue", "button botonEstimProlog", "button botonSurvey");
        Assert.Equal(4, StandIn.OpenedUrls.Count);
        Assert.Contains("discussions", StandIn.OpenedUrls[0]);
        Assert.Contains("1411740", StandIn.OpenedUrls[1]);
        Assert.Contains("1785820", StandIn.OpenedUrls[2]);
        Assert.Contains("survey", StandIn.OpenedUrls[3]);
    }

    // A park zone that the wood cannot pay is refused with a notice for 5 s; AvisarArriba
    // shows the first message and keeps the second waiting until the first one's time is over,
    // then the bar hides.
    [Fact]
    public void Avisos()
    {
        using var j = new Juego(Mapa());
        j.Ejecutar("frames 5", "key P", "key Alpha1", "tile 5 5", "hold Mouse0", "frames 1", "tile 25 25", "frames 1", "release Mouse0", "frames 1");
        Assert.Equal("Cannot build Park\n", j.Ejecutar("print textoAviso"));
        j.Ejecutar("frames 260");
        Assert.False(j.O("fondoAviso").activeSelf);

        j.Control.AvisarArriba("uno", 1);
        j.Control.AvisarArriba("dos", 1);
        j.Ejecutar("frames 1");
        Assert.Equal("uno\n", j.Ejecutar("print textoArribaAviso"));
        j.Ejecutar("frames 55");
        Assert.Equal("dos\n", j.Ejecutar("print textoArribaAviso"));
        j.Ejecutar("frames 255");
        Assert.False(j.O("fondoArribaAviso").activeSelf);
    }

    // With the testing option M fills every store (without it, nothing); with the bombing
    // option, F drops a bomb on the inspected tile; a building with a goal placed while A is held
    // ends the scenario.
    [Fact]
    public void TeclasDePrueba()
    {
        using (var sin = new Juego(Mapa()))
        {
            sin.Ejecutar("key M");
            Assert.Contains(sin.Motor.RecursosAcumulablesX, r => sin.Motor.misRecursosAcumulablesX[r] < sin.Motor.misStorage[r]);
        }
        using var j = new Juego(new Opciones { mapa = 0, tamano = 30, rio = 0, mar = 0, probando = true, bombing = true });
        var m = j.Motor;
        j.Ejecutar("key M");
        Assert.All(m.RecursosAcumulablesX, r => Assert.Equal(m.misStorage[r], m.misRecursosAcumulablesX[r]));
        j.Ejecutar("tile 20 20", "click 0", "key F");
        var bomba = GameObject.Find("bomba0(Clone)") ?? GameObject.Find("bomba1(Clone)");
        Assert.Equal(new Vector3(j.Motor.itox(20), 0.1f, j.Motor.itox(20)), bomba.transform.position);

        // Stopped at a population of 12400, the goals' end counts it as the paths' end does: 12.
        j.Ejecutar("button botonVitesse0");
        m.misVariablesGlobales[m.misVariablesGlobales.Keys.Single(v => v.nombreCodificado == "poblacion")] = 12400;
        j.Ejecutar("key R", "key Alpha1", "tile 21 21", "click 0", "key H", "key Alpha1", "tile 22 22", "hold A", "click 0", "release A");
        Assert.True(j.O("menuVictoria").activeSelf);
        Assert.StartsWith("12 ", j.Control.logrosPobRes.GetComponent<TMP_Text>().text);
        Assert.True(DatosEternos.Instance.punteada && j.Motor.estaPausado);
        Assert.Empty(StandIn.Exceptions);
    }

    // The billboard faces the camera, also after the camera turns; the scene's tree, of
    // age 50, stands five times its first height, sunk to y = 0.02.
    [Fact]
    public void Decoraciones()
    {
        using var j = new Juego(Mapa());
        var cartel = j.O("bilweas").transform;
        j.Ejecutar("hold Q", "frames 20", "release Q");
        Assert.Equal(0f, ((Camera.main.transform.position - cartel.position).normalized - cartel.forward).magnitude, 3);

        Assert.Equal(new Vector3(0.1f, 5f, 0.1f), j.O("arbol").transform.localScale);
        Assert.Equal(0.02f, j.O("arbol").transform.position.y, 4);
    }
}
