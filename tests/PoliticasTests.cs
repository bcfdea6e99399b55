using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PoliticasTests
{
    readonly ITestOutputHelper salida;
    public PoliticasTests(ITestOutputHelper s) { salida = s; }

    [Fact]
    public void Explora()
    {
        StandIn.Reset();
        Random.InitState(1);
        var e = Escena.Nueva(new Opciones { mapa = 0, tamano = 30, rio = 0, mar = 0, datos = "/tmp/end/x" });
        for (int k = 0; k < 5; k++) StandIn.Frame();
        var m = e.motor;
        salida.WriteLine("exc=" + string.Join("\n", StandIn.Exceptions.Take(3)));
        salida.WriteLine("pols=" + string.Join(",", e.inicializar.politicas.Select(p => p.codeName)));
        salida.WriteLine("models=" + string.Join(",", m.ModelosTodos.Where(x => x.pathDesbloqueo != null).Select(x => x.noCodCon + ":" + x.pathDesbloqueo + x.nivelDesbloqueo + ":" + x.bloqueado)));
        salida.WriteLine(m.QueDesbloqueaPorEstrellitas("verde", 1) + " | " + m.QueDesbloqueaPorEstrellitas("verde", 2));
        Assert.Empty(StandIn.Exceptions);
    }
}
