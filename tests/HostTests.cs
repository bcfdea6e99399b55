using System.Linq;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void LaEscenaEmpiezaUnaPartidaConMapaYPaneles()
    {
        using var j = new Juego();
        var m = j.Motor;

        // The map: ground, the river and the coast of a new game, natural resources.
        Assert.Equal(50, m.L);
        var tipos = m.mapa.Cast<Motor.EscaqueClass>().Select(e => e.tipoEsc).ToList();
        Assert.Contains(Motor.TipoEscaque.nada, tipos);
        Assert.Contains(Motor.TipoEscaque.agua, tipos);
        Assert.Contains(Motor.TipoEscaque.naturaleza, tipos);

        // The panels: the city plate, the building categories, and after a month the resources
        // and the date.
        Assert.Equal("NEW CITY", j.Ejecutar("print nombreCiudadObjeto").Trim());
        j.Ejecutar("frames 160");
        Assert.True(j.Escena.objetos["fondoConstrus"].transform.childCount > 0);
        Assert.Contains("Wood: 150", j.Ejecutar("print textoRecursos"));
        Assert.StartsWith("February", j.Ejecutar("print contamigos"));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void ElEjemploConstruyeUnaCasaJuntoAlCamino()
    {
        using var j = new Juego();
        var salida = j.Ejecutar(System.IO.File.ReadAllLines(Ruta("example/partida.txt")));
        Assert.Contains("May 1", salida);
        // The plot's link led to the cabin, and the path notice was closed.
        Assert.Contains("CABIN", salida);
        Assert.False(j.Control.menuLogrado.activeSelf);
        Assert.EndsWith("cabanha\n", salida);
        Assert.Equal("camino", j.Ejecutar("value Motor.mapa.45,45.constru").Trim());
        Assert.Empty(StandIn.Exceptions);
    }

    static string Ruta(string relativa)
    {
        for (var d = new System.IO.DirectoryInfo(System.AppContext.BaseDirectory); d != null; d = d.Parent)
            if (System.IO.File.Exists(System.IO.Path.Combine(d.FullName, relativa))) return System.IO.Path.Combine(d.FullName, relativa);
        return relativa;
    }
}
