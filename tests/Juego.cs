using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;


/// <summary>
/// A game started through the host's scene, as the start command starts it: a fresh engine, a
/// fixed random seed, an empty persistentDataPath (unless the options name one), and one frame so
/// that every Start has run. Disposing it resets the engine and the language and deletes the folder.
/// </summary>
public class Juego : IDisposable
{
    public readonly Escena Escena;
    public readonly Jugador Jugador;
    public readonly string Datos;

    public Juego(Opciones o = null, int semilla = 1)
    {
        StandIn.Reset();
        UnityEngine.Random.InitState(semilla);
        o = o ?? new Opciones();
        Datos = o.datos ?? Path.Combine(Path.GetTempPath(), "juego-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Datos);
        o.datos = Datos;
        Escena = Escena.Nueva(o);
        Jugador = new Jugador(Escena);
        Jugador.Frames(1);
    }

    public Motor Motor { get { return Escena.motor; } }
    public Control Control { get { return Escena.control; } }
    public GameObject O(string nombre) { return Escena.objetos[nombre]; }

    // The k-th square of free ground of side n (no water or nature, a free border round it) at
    // least 3 tiles from the edge, in map order, the squares tried n + 2 apart along j.
    public int[] Libre(int n = 1, int k = 0)
    {
        var m = Motor;
        for (int i = 3; i < m.L - 3 - n; i++)
            for (int j = 3; j < m.L - 3 - n; j += n + 2)
                if (Enumerable.Range(i - 1, n + 2).All(a => Enumerable.Range(j - 1, n + 2).All(b => m.mapa[a, b].tipoEsc == Motor.TipoEscaque.nada)) && k-- == 0)
                    return new[] { i, j };
        throw new Exception("no free ground");
    }

    // Runs the player's commands; returns what they print.
    public string Ejecutar(params string[] lineas)
    {
        return string.Concat(lineas.Select(Jugador.Ejecutar));
    }

    // Runs frames until listo holds (at most n); the player closes the level-reached notice that
    // pauses the game.
    public void Hasta(Func<bool> listo, int n = 2000)
    {
        for (int k = 0; k < n && !listo(); k++)
        {
            if (Control.menuLogrado.activeSelf) Ejecutar("button cerrarLogrado");
            Jugador.Frames(1);
        }
        Assert.Empty(StandIn.Exceptions);
        Assert.True(listo());
    }

    // What the loader logs or throws when the rules name something they do not define.
    public static void SinAvisos()
    {
        Assert.Empty(StandIn.Exceptions);
        string[] avisos = { "ERROR", "no existe", "doesnt exist", "No encontr", "ya ten", " no va en " };
        Assert.DoesNotContain(StandIn.Log, l => avisos.Any(l.Contains));
    }

    // Chooses a building with its category's button and its own, and drags it from (i, j) to (i1, j1).
    public void Poner(string noCod, int i, int j, int i1, int j1)
    {
        Ejecutar("button cat_" + Motor.cidString2Constru(noCod).tipo.nombreCodificado, "button " + noCod);
        Arrastrar(i, j, i1, j1);
    }

    public void Arrastrar(int i, int j, int i1, int j1)
    {
        Ejecutar($"tile {i} {j}", "frames 1", "hold Mouse0", "frames 1", $"tile {i1} {j1}", "frames 1", "release Mouse0", "frames 1");
    }

    public void Dispose()
    {
        StandIn.Reset();
        SpiffyBit.Localization.Localization.Language = SystemLanguage.English;
        try { Directory.Delete(Datos, true); } catch (IOException) { }
    }
}
