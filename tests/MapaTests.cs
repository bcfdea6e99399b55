using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Issue 5: a new game's map, building, demolishing, the tower key, vehicles (jobs 1, 4-8, 10,
// 11), through the host's scene and the player's input.
public class MapaTests
{
    static Escena Juego(int mapa = 0, int rio = 0, int mar = 0)
    {
        StandIn.Reset();
        Random.InitState(11);
        var e = Escena.Nueva(new Opciones { mapa = mapa, rio = rio, mar = mar, tamano = 30 });
        // Start, then the first update tick (the buttons and the categories the player can use).
        StandIn.Frame();
        StandIn.Frame();
        return e;
    }

    static IEnumerable<Motor.EscaqueClass> Escaques(Motor m) => m.mapa.Cast<Motor.EscaqueClass>();

    static float Madera(Motor m) => m.misRecursosAcumulablesX[m.RecursosAcumulablesX[m.recursoAcumulableString2int("madera")]];

    // The mouse over the centre of tile (i, j).
    static void Apuntar(Escena e, int i, int j)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(e.motor.itox(i), 0f, e.motor.itox(j)));
    }

    // Press the left button on (i, j), drag to (i1, j1) and release.
    static void Arrastrar(Escena e, int i, int j, int i1, int j1)
    {
        Apuntar(e, i, j);
        StandIn.Frame();
        Input.SetMouseButton(0, true);
        StandIn.Frame();
        Apuntar(e, i1, j1);
        StandIn.Frame();
        Input.SetMouseButton(0, false);
        StandIn.Frame();
    }

    // Chooses a building and drags it from (i, j) to (i1, j1).
    static void Poner(Escena e, string noCod, int i, int j, int i1, int j1) { Elegir(e, noCod); Arrastrar(e, i, j, i1, j1); }

    static void Tecla(KeyCode k)
    {
        Input.SetKey(k, true);
        StandIn.Frame();
        Input.SetKey(k, false);
        StandIn.Frame();
    }

    static void Elegir(Escena e, string noCod) => e.control.ApretarBoton(e.motor.cidString2int(noCod), true);

    // A square of free ground of side n (no water or nature) at least 3 tiles from the edge.
    static int[] Libre(Motor m, int n)
    {
        for (int i = 3; i < m.L - 3 - n; i++)
            for (int j = 3; j < m.L - 3 - n; j++)
                if (Enumerable.Range(i - 1, n + 2).All(a => Enumerable.Range(j - 1, n + 2).All(b => m.mapa[a, b].tipoEsc == Motor.TipoEscaque.nada)))
                    return new[] { i, j };
        throw new System.Exception("no free ground");
    }

    static void SinErrores() => Assert.Empty(StandIn.Exceptions);

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void NuevoJuegoHaceSueloRioYRecursos(int mapa)
    {
        var m = Juego(mapa, rio: 1).motor;
        SinErrores();
        Assert.Equal(30, m.L);
        Assert.All(Escaques(m), c => Assert.NotNull(c.Objeto));
        Assert.DoesNotContain(Escaques(m), c => c.tipoEsc == Motor.TipoEscaque.vacio);
        Assert.Contains(Escaques(m), c => c.tipoEsc == Motor.TipoEscaque.agua && c.aguaBase && !c.aguaSalada);
        Assert.DoesNotContain(Escaques(m), c => c.aguaSalada);
        Assert.Contains(Escaques(m), c => c.tipoEsc == Motor.TipoEscaque.naturaleza && c.recurso.nombreCodigo == "arbol");
    }

    [Fact]
    public void AguaSegunMarOLagosOSinAgua()
    {
        var m = Juego(0, rio: 0, mar: 1).motor;
        Assert.Contains(Escaques(m), c => c.tipoEsc == Motor.TipoEscaque.agua && c.aguaSalada);
        Assert.DoesNotContain(Escaques(m), c => c.aguaBase && !c.aguaSalada);
        m = Juego(0, rio: 4).motor;
        Assert.Contains(Escaques(m), c => c.tipoEsc == Motor.TipoEscaque.agua && !c.aguaBase);
        m = Juego(0).motor;
        Assert.DoesNotContain(Escaques(m), c => c.tipoEsc == Motor.TipoEscaque.agua);
        SinErrores();
    }

    [Fact]
    public void TeclaDeCategoriaEligeCaminos()
    {
        var e = Juego();
        Tecla(GameManager.GM.road);
        Assert.Equal("caminos", e.control.tipoSeleccionado.nombreCodificado);
        SinErrores();
    }

    [Fact]
    public void ElegirMuestraTarjetaYCostoYCopiar()
    {
        using var j = new Juego(new Opciones { tamano = 30, rio = 0, mar = 0 });
        int[] p = Libre(j.Motor, 1);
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
        // A road placed and inspected (right button); the copy key chooses the road again.
        j.Ejecutar("key Alpha1", "click 0", "click 1");
        Assert.Equal("camino", j.Motor.mapa[p[0], p[1]].constru.noCod);
        Assert.Equal(-2, j.Control.whichBuilding);
        j.Ejecutar("key " + GameManager.GM.copy);
        Assert.Equal(j.Motor.cidString2int("camino"), j.Control.whichBuilding);
        SinErrores();
    }

    [Fact]
    public void ConstruirPagaYOcupaLaCasilla()
    {
        var e = Juego();
        var m = e.motor;
        int[] p = Libre(m, 1);
        float antes = Madera(m);
        Elegir(e, "camino");
        // The ghost of the chosen building follows the mouse.
        Apuntar(e, p[0], p[1]);
        StandIn.Frame();
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Respawn"));
        Arrastrar(e, p[0], p[1], p[0], p[1]);
        Assert.Equal(Motor.TipoEscaque.camino, m.mapa[p[0], p[1]].tipoEsc);
        Assert.Equal(1, m.cidString2Constru("camino").nHay);
        Assert.Equal(antes - 2, Madera(m));
        SinErrores();
    }

    [Fact]
    public void ArrastrarHaceUnaLineaDeCaminosUnidos()
    {
        var e = Juego();
        var m = e.motor;
        int[] p = Libre(m, 4);
        Poner(e, "camino", p[0], p[1], p[0] + 3, p[1]);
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
        var e = Juego();
        var m = e.motor;
        int[] p = Libre(m, 1);
        Poner(e, "camino", p[0], p[1], p[0], p[1]);
        // A house on the road: no room.
        Poner(e, "protoCabanha", p[0], p[1], p[0], p[1]);
        Assert.Equal("camino", m.mapa[p[0], p[1]].constru.noCod);
        Assert.Contains("No room for", e.control.textoAviso.text);
        // A pier inland: it must stand by the water.
        Poner(e, "muelle", p[0] + 1, p[1], p[0] + 1, p[1]);
        Assert.Equal(Motor.TipoEscaque.nada, m.mapa[p[0] + 1, p[1]].tipoEsc);
        Assert.Contains("by the", e.control.textoAviso.text);
        SinErrores();
    }

    [Fact]
    public void RotarCambiaElModeloPuesto()
    {
        var e = Juego();
        var m = e.motor;
        int[] p = Libre(m, 3);
        Poner(e, "camino", p[0] - 1, p[1], p[0] - 1, p[1] + 2);
        Elegir(e, "escuela");
        Assert.Equal(0, e.control.rotalo);
        Tecla(GameManager.GM.rotamela);
        Assert.Equal(90, e.control.rotalo);
        Arrastrar(e, p[0], p[1], p[0], p[1]);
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
        var e = Juego();
        var m = e.motor;
        int[] p = Libre(m, 1);
        Poner(e, "camino", p[0], p[1], p[0], p[1]);
        Tecla(GameManager.GM.buldozer);
        Assert.Equal(-1, e.control.whichBuilding);
        Arrastrar(e, p[0], p[1], p[0], p[1]);
        Assert.Equal(Motor.TipoEscaque.nada, m.mapa[p[0], p[1]].tipoEsc);
        Assert.Null(m.mapa[p[0], p[1]].constru);
        Assert.Equal(0, m.cidString2Constru("camino").nHay);
        SinErrores();
    }

    [Fact]
    public void TeclaTorreMuestraLosIguales()
    {
        var e = Juego();
        var m = e.motor;
        int[] p = Libre(m, 3);
        Poner(e, "camino", p[0], p[1], p[0], p[1] + 2);
        Poner(e, "paradero", p[0] + 1, p[1], p[0] + 1, p[1]);
        Arrastrar(e, p[0] + 1, p[1] + 2, p[0] + 1, p[1] + 2);
        Assert.Equal(2, m.cidString2Constru("paradero").nHay);
        e.control.ApretarBotonExterno(-2);
        Apuntar(e, p[0] + 1, p[1]);
        StandIn.Frame();
        Input.SetMouseButton(1, true);
        StandIn.Frame();
        Input.SetMouseButton(1, false);
        Input.SetKey(GameManager.GM.torre, true);
        StandIn.Frame();
        StandIn.Frame();
        Assert.Equal(2, e.control.escaquesLuminosos.Count);
        Input.SetKey(GameManager.GM.torre, false);
        StandIn.Frame();
        StandIn.Frame();
        Assert.Empty(e.control.escaquesLuminosos);
        SinErrores();
    }

    [Fact]
    public void LosVehiculosLleganConSusEdificios()
    {
        var e = Juego();
        var m = e.motor;
        int[] p = Libre(m, 2);
        Poner(e, "camino", p[0], p[1], p[0], p[1] + 1);
        Poner(e, "paradero", p[0] + 1, p[1], p[0] + 1, p[1]);
        Assert.Contains(m.mapa[p[0] + 1, p[1]].Objeto.transform.Cast<Transform>(), t => t.name == "autoPre2");
        SinErrores();
    }

    // Rules of the map methods ------------------------------------------------------------------

    [Fact]
    public void CualCaminoEligeLaFormaDeSusVecinos()
    {
        var m = Juego().motor;
        int[] p = Libre(m, 3);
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
    public void FueraYLimitesEnLosBordes()
    {
        var m = Juego().motor;
        Assert.True(m.Fuera(-1, 0));
        Assert.True(m.Fuera(0, m.L));
        Assert.False(m.Fuera(0, m.L - 1));
        Assert.Equal(0, m.Limites(-3));
        Assert.Equal(m.L - 1, m.Limites(m.L + 2));
        Assert.Equal(5, m.Limites(5));
        Assert.Equal(2, m.EscaquesAfectados(m.L - 1, 0, new Motor.EmplazamientoClass(0, 0, 1, 1, 0, 0, 2, 2)).Count);
        Assert.Equal(4, m.EscaquesAfectadosSinLimites(m.L - 1, 0, new Motor.EmplazamientoClass(0, 0, 1, 1, 0, 0, 2, 2)).Count);
    }

    [Fact]
    public void CosteroNecesitaAguaYPuenteVaSobreAgua()
    {
        var m = Juego(0, rio: 1).motor;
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
        var m = Juego().motor;
        int granja = m.cidString2int("granja");
        m.mapa[4, 4].bioma = 5;
        m.mapa[4, 5].bioma = 1;
        Assert.False(m.BiomaPermite(granja, 4, 4));
        Assert.True(m.BiomaPermite(granja, 4, 5));
    }
}
