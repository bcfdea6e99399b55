using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;


/// <summary>
/// A game started through the host's scene, as the start command starts it: a fresh engine, a
/// fixed random seed, an empty persistentDataPath, and one frame so that every Start has run.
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
        Datos = Path.Combine(Path.GetTempPath(), "juego-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Datos);
        o = o ?? new Opciones();
        o.datos = Datos;
        Escena = Escena.Nueva(o);
        Jugador = new Jugador(Escena);
        Jugador.Frames(1);
    }

    public Motor Motor { get { return Escena.motor; } }
    public Control Control { get { return Escena.control; } }

    // Runs the player's commands; returns what they print.
    public string Ejecutar(params string[] lineas)
    {
        return string.Concat(lineas.Select(Jugador.Ejecutar));
    }

    public void Dispose()
    {
        StandIn.Reset();
        try { Directory.Delete(Datos, true); } catch (IOException) { }
    }
}
