/*
 * Plays each map's rules from the start through the Juego driver. Scripted keys, buttons, tile
 * moves and clicks go to Ejecutar, Hasta waits on game state, and the asserts read Motor, Control,
 * PlayerPrefs and the achievements file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules data of each map, loaded without warnings and played from its start.
public class ReglasTests
{
    [Fact]
    public void MapasUnoACuatroPoliticaPathEstrellasYVictoria()
    {
        // Indexed by map number, and maps run from 1, so entry 0 is never read.
        string[] logro = { "", "DESIERTO", "ARCHIPIELAGO", "VALDIVIA", "RUINAS" };
        for (int n = 1; n <= 4; n++)
        {
            using var j = new Juego(new Opciones { mapa = n, tamano = 30, rio = 0, mar = 0 });
            // p is the corner of a free 3-wide area, so the +2 offsets below stay on free ground.
            int[] p = j.Libre(3);
            string t = "tile " + p[0] + " ";
            j.Ejecutar("frames 5", "button Services", "key Alpha2", t + p[1], "click 0", "button botonPoli", "button ENACT", "button botonPoli");
            Assert.True(j.Escena.inicializar.politicas[0].activate);
            // Both placements lie in that free area, at columns p[0] and p[0]+2 of row p[1]+2.
            j.Ejecutar("key P", t + (p[1] + 2), "click 0", "tile " + (p[0] + 2) + " " + (p[1] + 2), "click 0");
            j.Hasta(() => j.Motor.pathEstrellas > 0);
            Assert.Equal("verde", j.Motor.pathTipo);
            // The other two paths won in earlier games: this victory makes the third star.
            PlayerPrefs.SetInt("Victoria_" + n + "_industrial", 1);
            PlayerPrefs.SetInt("Victoria_" + n + "_social", 1);
            j.Hasta(() => j.Control.menuVictoria.activeSelf);
            // The new path is recorded in PlayerPrefs beside the two set by hand.
            Assert.Equal(1, PlayerPrefs.GetInt("Victoria_" + n + "_verde"));
            var logros = File.ReadAllLines(Path.Combine(j.Datos, "steam_achievements.txt"));
            Assert.Contains(logro[n] + "_1", logros);
            Assert.Contains(logro[n] + "3_1", logros);
            Juego.SinAvisos();
        }
    }

    [Fact]
    public void PrologoTerminaConstruyendo()
    {
        using var j = new Juego(new Opciones { mapa = 0, prologo = true, tamano = 30, rio = 0, mar = 0 });
        int[] p = j.Libre(6);
        // Each pass fills column p[0]+k of the 6-wide free area, one placement on each of rows
        // p[1], p[1]+1 and p[1]+2.
        for (int k = 0; k < 6; k++)
            j.Ejecutar("key R", "key Alpha1", "tile " + (p[0] + k) + " " + (p[1] + 1), "click 0",
                "key H", "key Alpha1", "tile " + (p[0] + k) + " " + p[1], "click 0", "tile " + (p[0] + k) + " " + (p[1] + 2), "click 0");
        Assert.False(j.Motor.gameOver);
        j.Ejecutar("key P", "tile " + (p[0] + 2) + " " + (p[1] + 3), "click 0");
        j.Hasta(() => j.Motor.gameOver);
        Assert.Contains("You reached 100 inhabitants", j.Ejecutar("print logrosTime"));
        // The end button takes the place of the resume button.
        Assert.True(j.O("botonTerminaPrologue").activeSelf);
        Assert.False(j.O("botonResume").GetComponent<UnityEngine.UI.Button>().interactable);
        Juego.SinAvisos();
    }

    // A 2x2 building is counted per tile: its goal reads in buildings.
    [Fact]
    public void MetaDeEdificioGrandeSeCuentaPorEdificio()
    {
        using var j = new Juego();
        // The trailing space keeps a goal of 1 from matching a longer number such as 10.
        Assert.Contains("Sawmill 0 / 1 ", j.Ejecutar("key V", "print menuLogros"));
    }
}
