using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A new game's map, building, demolishing, the tower key, vehicles, through the host's scene and
// the player's input.
public class MapaTests
{
    static Juego Partida(int mapa = 0, int rio = 0, int mar = 0)
    {
        var g = new Juego(new Opciones { mapa = mapa, rio = rio, mar = mar, tamano = 30 }, 11);
        // The first update tick (the buttons and the categories the player can use).
        g.Ejecutar("frames 1");
        return g;
    }

    static IEnumerable<Motor.EscaqueClass> Escaques(Motor m) => m.mapa.Cast<Motor.EscaqueClass>();

    static float Madera(Motor m) => m.misRecursosAcumulablesX[m.RecursosAcumulablesX[m.recursoAcumulableString2int("madera")]];

    static void SinErrores() => Assert.Empty(StandIn.Exceptions);

    [Fact]
    public void AguaSegunMarOLagosOSinAgua()
    {
        using (var g = Partida(0, rio: 0, mar: 1))
        {
            Assert.Contains(Escaques(g.Motor), c => c.tipoEsc == Motor.TipoEscaque.agua && c.aguaSalada);
            Assert.DoesNotContain(Escaques(g.Motor), c => c.aguaBase && !c.aguaSalada);
        }
        using (var g = Partida(0, rio: 4))
            Assert.Contains(Escaques(g.Motor), c => c.tipoEsc == Motor.TipoEscaque.agua && !c.aguaBase);
        // River choice 2: the first river is the wide one, at least 6 tiles across on every row.
        using (var g = Partida(0, rio: 2))
            for (int i = 0; i < g.Motor.L; i++)
                Assert.True(Enumerable.Range(0, g.Motor.L).Count(j => g.Motor.mapa[i, j].aguaBase) >= 6);
        using (var g = Partida(0))
            Assert.DoesNotContain(Escaques(g.Motor), c => c.tipoEsc == Motor.TipoEscaque.agua);
        SinErrores();
    }

    [Fact]
    public void TeclaDeCategoriaEligeCaminos()
    {
        using var g = Partida();
        g.Ejecutar("key " + GameManager.GM.road);
        Assert.Equal("caminos", g.Control.tipoSeleccionado.nombreCodificado);
        SinErrores();
    }

    [Fact]
    public void ElegirMuestraTarjetaYCostoYCopiar()
    {
        using var j = new Juego(new Opciones { tamano = 30, rio = 0, mar = 0 });
        int[] p = j.Libre();
        // The hover card of the roads' first square button: its name, digit key and cost.
        string carta = j.Ejecutar("frames 1", "key R", "hover elBoton(Clone)", "print prePreConstru", "print fondoInfoYeyuna");
        Assert.Contains("ROAD\n[1]", carta);
        Assert.Contains("2 <sprite name=madera>", carta);
        // Digit key 2 chooses the bridge; over a tile the ghost follows and the texts name its cost.
        string previa = j.Ejecutar("key Alpha2", $"tile {p[0]} {p[1]}", "frames 2", "print fondoInfoYeyuna", "print textoInfo");
        Assert.Equal(j.Motor.cidString2int("puente"), j.Control.whichBuilding);
        Assert.Contains("BRIDGE", previa);
        Assert.Contains("Cost: 10 <sprite name=\"madera\">", previa);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Respawn"));
        // A road placed (paid and counted) and inspected (right button); the copy key chooses the
        // road again.
        float madera = Madera(j.Motor);
        j.Ejecutar("key Alpha1", "click 0", "click 1");
        Assert.Equal("camino", j.Motor.mapa[p[0], p[1]].constru.noCod);
        Assert.Equal(1, j.Motor.cidString2Constru("camino").nHay);
        Assert.Equal(madera - 2, Madera(j.Motor));
        Assert.Equal(-2, j.Control.whichBuilding);
        j.Ejecutar("key " + GameManager.GM.copy);
        Assert.Equal(j.Motor.cidString2int("camino"), j.Control.whichBuilding);
        SinErrores();
    }

    [Fact]
    public void ArrastrarHaceUnaLineaDeCaminosUnidos()
    {
        using var g = Partida();
        var m = g.Motor;
        int[] p = g.Libre(4);
        g.Poner("camino", p[0], p[1], p[0] + 3, p[1]);
        for (int k = 0; k < 4; k++) Assert.Equal(Motor.TipoEscaque.camino, m.mapa[p[0] + k, p[1]].tipoEsc);
        // The ends are road ends turned to their neighbour (+x: 90, -x: 270), the middle a straight
        // road turned along x.
        var formas = m.caminos2figura["camino"];
        var emps = Enumerable.Range(0, 4).Select(k => m.mapa[p[0] + k, p[1]].emplazamiento).ToList();
        Assert.Equal(new[] { formas[1][0], formas[2][0], formas[2][0], formas[1][0] }, emps.Select(x => x.figura));
        Assert.Equal(new[] { 90, 90, 90, 270 }, emps.Select(x => x.rotacion));
        SinErrores();
    }

    [Fact]
    public void RechazoDicePorQue()
    {
        using var g = Partida();
        var m = g.Motor;
        int[] p = g.Libre();
        g.Poner("camino", p[0], p[1], p[0], p[1]);
        // A house on the road: no room.
        g.Poner("protoCabanha", p[0], p[1], p[0], p[1]);
        Assert.Equal("camino", m.mapa[p[0], p[1]].constru.noCod);
        Assert.Contains("No room for", g.Control.textoAviso.text);
        // A pier inland: it must stand by the water.
        g.Poner("muelle", p[0] + 1, p[1], p[0] + 1, p[1]);
        Assert.Equal(Motor.TipoEscaque.nada, m.mapa[p[0] + 1, p[1]].tipoEsc);
        Assert.Contains("by the", g.Control.textoAviso.text);
        SinErrores();
    }

    [Fact]
    public void RotarCambiaElModeloPuesto()
    {
        using var g = Partida();
        var m = g.Motor;
        int[] p = g.Libre(3);
        g.Poner("camino", p[0] - 1, p[1], p[0] - 1, p[1] + 2);
        g.Control.ApretarBoton(m.cidString2int("escuela"), true);
        Assert.Equal(0, g.Control.rotalo);
        g.Ejecutar("key " + GameManager.GM.rotamela);
        Assert.Equal(90, g.Control.rotalo);
        g.Arrastrar(p[0], p[1], p[0], p[1]);
        var emp = m.mapa[p[0], p[1]].emplazamiento;
        Assert.Equal("escuela", m.mapa[p[0], p[1]].constru.noCod);
        Assert.Equal(90, emp.rotacion);
        Assert.Equal(90f, m.mapa[p[0], p[1]].Objeto.transform.rotation.eulerAngles.y, 1);
        // The 2x1 school turned stands on 1x2 tiles.
        Assert.Equal(new[] { 1, 2 }, new[] { emp.patioX, emp.patioZ });
        Assert.Equal(Motor.TipoEscaque.patio, m.mapa[p[0], p[1] + 1].tipoEsc);
        SinErrores();
    }

    [Fact]
    public void DemolerDevuelveLaCasilla()
    {
        using var g = Partida();
        var m = g.Motor;
        int[] p = g.Libre();
        g.Poner("camino", p[0], p[1], p[0], p[1]);
        g.Ejecutar("key " + GameManager.GM.buldozer);
        Assert.Equal(-1, g.Control.whichBuilding);
        g.Arrastrar(p[0], p[1], p[0], p[1]);
        Assert.Equal(Motor.TipoEscaque.nada, m.mapa[p[0], p[1]].tipoEsc);
        Assert.Null(m.mapa[p[0], p[1]].constru);
        Assert.Equal(0, m.cidString2Constru("camino").nHay);
        SinErrores();
    }

    // An extractor demolished and built again on the same tile within the month.
    [Fact]
    public void AserraderoDemolidoSeVuelveAConstruir()
    {
        using var g = Partida();
        var m = g.Motor;
        // Trees must be a year old before a sawmill may take them.
        g.Ejecutar("frames 1900");
        var p = Enumerable.Range(0, 40).Select(k => g.Libre(2, k)).First(q =>
            Enumerable.Range(q[0] - 3, 8).Any(a => Enumerable.Range(q[1] - 3, 8).Any(b => m.mapa[a, b].tipoEsc == Motor.TipoEscaque.naturaleza)));
        g.Poner("camino", p[0] - 1, p[1], p[0] - 1, p[1]);
        string tile = $"tile {p[0]} {p[1]}", valor = $"value Motor.mapa.{p[0]},{p[1]}.constru";
        Assert.Equal("aserradero\nnull\naserradero\n", g.Ejecutar("key I", "key Alpha1", tile, "click 0", valor,
            "key B", tile, "click 0", valor, "key I", "key Alpha1", tile, "click 0", valor));
        SinErrores();
    }

    [Fact]
    public void TeclaTorreMuestraLosIguales()
    {
        using var g = Partida();
        var m = g.Motor;
        int[] p = g.Libre(3);
        g.Poner("camino", p[0], p[1], p[0], p[1] + 2);
        g.Poner("paradero", p[0] + 1, p[1], p[0] + 1, p[1]);
        g.Arrastrar(p[0] + 1, p[1] + 2, p[0] + 1, p[1] + 2);
        Assert.Equal(2, m.cidString2Constru("paradero").nHay);
        g.Ejecutar("button botonInfo", $"tile {p[0] + 1} {p[1]}", "frames 1", "click 1", "hold " + GameManager.GM.torre, "frames 2");
        Assert.Equal(2, g.Control.escaquesLuminosos.Count);
        g.Ejecutar("release " + GameManager.GM.torre, "frames 2");
        Assert.Empty(g.Control.escaquesLuminosos);
        SinErrores();
    }

    // Each building that brings a vehicle, built by the player, brings it.
    [Fact]
    public void CadaEdificioTraeSuVehiculo()
    {
        using var g = new Juego(new Opciones { mapa = 0, tamano = 30, rio = 1, mar = 1 }, 11);
        var m = g.Motor;
        // This city's name builds for free.
        g.Ejecutar("frames 5", "button nombreCiudadObjeto", "type cambiandoNombre Rockgame", "key Return");
        int[] p = g.Libre(5);
        g.Poner("camino", p[0], p[1], p[0] + 4, p[1]);
        foreach (var (cod, i, j) in new[] { ("hospital", p[0], p[1] + 1), ("clinica", p[0] + 2, p[1] + 1), ("aerodromoPista", p[0] + 3, p[1] + 1), ("paradero", p[0] + 1, p[1] - 1) })
            g.Poner(cod, i, j, i, j);
        // The coastal ones on the first tile that takes them, beside the sea or the river.
        foreach (var cod in new[] { "ferry", "ferry2", "marina", "muelleProfundo" })
            for (int k = 0; k < m.L * m.L && m.cidString2Constru(cod).nHay == 0; k++)
                if (m.mapa[k / m.L, k % m.L].tipoEsc == Motor.TipoEscaque.nada) g.Poner(cod, k / m.L, k % m.L, k / m.L, k % m.L);
        foreach (var vehiculo in new[] { "autoPre2", "ambulancia", "avion", "autoFerries", "autoVeleros", "autoPesquero" })
            Assert.NotNull(GameObject.Find(vehiculo));
        SinErrores();
    }

    // Rules of the map methods ------------------------------------------------------------------

    [Fact]
    public void CualCaminoEligeLaFormaDeSusVecinos()
    {
        using var g = Partida();
        var m = g.Motor;
        int[] p = g.Libre(3);
        int i = p[0] + 1, j = p[1] + 1;
        var formas = m.caminos2figura["camino"];
        Assert.Equal(formas[0][0], m.CualCamino(i, j, "camino", false)[0]);
        m.mapa[i, j + 1].tipoEsc = Motor.TipoEscaque.camino;
        m.mapa[i - 1, j].tipoEsc = Motor.TipoEscaque.puente;
        // Joined at +z and -x: the curve (drawn +z/+x) turned 270.
        Assert.Equal(new[] { formas[3][0], 270 }, m.CualCamino(i, j, "camino", false));
        m.mapa[i + 1, j].tipoEsc = Motor.TipoEscaque.camino;
        Assert.Equal(new[] { formas[4][0], 270 }, m.CualCamino(i, j, "camino", false));
    }

    [Fact]
    public void CosteroNecesitaAguaYPuenteVaSobreAgua()
    {
        using var g = Partida(0, rio: 1);
        var m = g.Motor;
        int muelle = m.cidString2int("muelle");
        var emp = new Motor.EmplazamientoClass(0, 0, 1, 1, 0, 0, 1, 1);
        // A free tile by the river.
        var orilla = Enumerable.Range(1, m.L - 2).SelectMany(i => Enumerable.Range(1, m.L - 2).Select(j => new[] { i, j }))
            .First(ij => m.mapa[ij[0], ij[1]].tipoEsc == Motor.TipoEscaque.nada && m.VecinoAguaRio(ij[0], ij[1]));
        Assert.True(m.TieneEspacio(muelle, orilla[0], orilla[1], emp));
        var agua = Escaques(m).Select((c, k) => new { c, k }).First(x => x.c.tipoEsc == Motor.TipoEscaque.agua).k;
        Assert.True(m.TieneEspacio(m.cidString2int("puente"), agua / m.L, agua % m.L, emp));
        Assert.False(m.TieneEspacio(m.cidString2int("camino"), agua / m.L, agua % m.L, emp));
    }

    [Fact]
    public void BiomaPermiteSegunLasListas()
    {
        using var g = Partida();
        var m = g.Motor;
        int granja = m.cidString2int("granja");
        m.mapa[4, 4].bioma = 5;
        m.mapa[4, 5].bioma = 1;
        Assert.False(m.BiomaPermite(granja, 4, 4));
        Assert.True(m.BiomaPermite(granja, 4, 5));
    }
}
