using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: the main menu's choices from the command line, the scene, then the player's input
/// script from standard input until it ends or the game loads another scene.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var o = new Opciones();
        for (int k = 0; k < args.Length; k++)
        {
            switch (args[k])
            {
                case "--map": o.mapa = int.Parse(args[++k]); break;
                case "--size": o.tamano = int.Parse(args[++k]); break;
                case "--river": o.rio = int.Parse(args[++k]); break;
                case "--sea": o.mar = int.Parse(args[++k]); break;
                case "--city": o.ciudad = args[++k]; break;
                case "--lang": o.idioma = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++k], true); break;
                case "--prologue": o.prologo = true; break;
                case "--mods": o.mods = args[++k].Split(',', StringSplitOptions.RemoveEmptyEntries).ToList(); break;
                case "--data": o.datos = args[++k]; break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(args[++k])); break;
                case "--testing": o.probando = true; break;
                case "--bombing": o.bombing = true; break;
                case "--edge-pan": o.bordes = true; break;
                case "--invert-drag": o.alreves = true; break;
                default: Console.Error.WriteLine("unknown option " + args[k]); return 2;
            }
        }
        var jugador = new Jugador(Escena.Nueva(o));
        // The first frame (every Start) runs before the player can act, as in Unity.
        jugador.Frames(1);
        string linea;
        while (!jugador.Terminado && (linea = Console.ReadLine()) != null)
        {
            try { Console.Write(jugador.Ejecutar(linea)); }
            catch (Exception e) { Console.Error.WriteLine(linea + ": " + (e.InnerException ?? e).Message); }
        }
        return 0;
    }
}
