using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Day and night, ambient sound, speed, camera and view modes, language and interface scale,
// through the host's scene and the player's commands.
public class CamaraTests
{
    static Opciones Mapa(int mar = 0) => new Opciones { mapa = 0, tamano = 30, rio = 0, mar = mar };

    static Transform Cam => Camera.main.transform;

    // How far the camera went to its right since p.
    static float ADerecha(Vector3 p) { Vector3 d = Cam.position - p, r = Cam.right; return d.x * r.x + d.y * r.y + d.z * r.z; }

    // The hour goes on with time and with the light key; the sun and the building lights
    // follow night and day.
    [Fact]
    public void DiaYNoche()
    {
        using var j = new Juego(Mapa());
        var luz = new GameObject("casa luz", typeof(MeshRenderer)) { tag = "luces" };
        float hora = j.Motor.horaDia;
        j.Ejecutar("frames 200");
        Assert.True(j.Motor.horaDia > hora);
        j.Ejecutar("hold T", "frames 100", "release T");
        Assert.True(j.Motor.noche && luz.GetComponent<MeshRenderer>().enabled);
        Assert.True(j.Motor.sol.transform.forward.y > 0);
        j.Ejecutar("hold T", "frames 120", "release T");
        Assert.False(j.Motor.noche || luz.GetComponent<MeshRenderer>().enabled);
        Assert.True(j.Motor.sol.transform.forward.y < 0);
    }

    // Over the countryside the nature layer plays at its full share; over the sea its
    // share falls and the one-shot sound is the water's.
    [Fact]
    public void SonidoAmbiente()
    {
        using var j = new Juego(Mapa(1));
        var naturaleza = j.O("sonidoNaturaleza").GetComponent<AudioSource>();
        j.Ejecutar("frames 100");
        float campo = naturaleza.volume;
        j.Ejecutar("hold LeftArrow", "hold DownArrow", "frames 150", "release LeftArrow", "release DownArrow", "frames 400");
        Assert.True(naturaleza.volume < campo);
        Assert.Equal("olas", j.O("chincolMovil").GetComponent<AudioSource>().clip.name);
        Assert.Empty(StandIn.Exceptions);
    }

    // A speed button, the faster and slower keys, the pause key and back.
    [Fact]
    public void VelocidadYPausa()
    {
        using var j = new Juego(Mapa());
        float s = j.Motor.stepInicial, e = j.Motor.escaquesPorTurnoInicial;
        j.Ejecutar("button botonVitesse22");
        Assert.Equal((s / 2, e * 2), (j.Motor.step, j.Motor.escaquesPorTurno));
        Assert.Equal("botonVitesse22On", j.O("botonVitesse22").GetComponent<Image>().sprite.name);
        j.Ejecutar("key Equals");
        Assert.Equal(s / 4, j.Motor.step);
        j.Ejecutar("key Minus", "key Minus");
        Assert.Equal(s, j.Motor.step);
        j.Ejecutar("key Space");
        Assert.Equal(0f, j.Motor.step + j.Motor.escaquesPorTurno);
        j.Ejecutar("key Space");
        Assert.Equal(s, j.Motor.step);
    }

    // Pan with the keys, a middle drag (inverted by the option) and the screen edge (with
    // the option), zoom with the wheel, rotate and tilt.
    [Fact]
    public void MoverZoomGirarInclinar()
    {
        using var j = new Juego(new Opciones { mapa = 0, tamano = 30, rio = 0, mar = 0, bordes = true, alreves = true });
        j.Ejecutar("mouse 960 540");
        Vector3 p = Cam.position;
        j.Ejecutar("hold RightArrow", "frames 10", "release RightArrow", "frames 20");
        Assert.True((p + Cam.right * 5 - Cam.position).magnitude < (p - Cam.position).magnitude && Cam.position.y == p.y);
        p = Cam.position;
        j.Ejecutar("hold Mouse2", "frames 1", "mouse 1160 540", "frames 1", "release Mouse2");
        Assert.True(ADerecha(p) < 0);
        p = Cam.position;
        j.Ejecutar("mouse 0 540", "frames 5", "mouse 960 540");
        Assert.True(ADerecha(p) < 0);
        float tamano = Camera.main.orthographicSize;
        j.Ejecutar("scroll 1", "frames 60");
        Assert.Equal(tamano - 10, Camera.main.orthographicSize, 1);
        j.Ejecutar("hold Q", "frames 10", "release Q", "hold PageUp", "frames 10", "release PageUp");
        Assert.True(Cam.eulerAngles.y > 45.5f && Cam.eulerAngles.x > 30.5f);
    }

    // The perspective key and back, then the initial view.
    [Fact]
    public void IsometricoPerspectivaYVistaInicial()
    {
        using var j = new Juego(Mapa());
        Vector3 p = Cam.position;
        j.Ejecutar("key C");
        Assert.False(Camera.main.orthographic);
        Assert.Equal(50f, Cam.eulerAngles.x, 2);
        Assert.Equal("iso", j.O("textoCamara").GetComponent<Text>().text);
        j.Ejecutar("hold Q", "frames 10", "release Q", "key Home");
        Assert.True(Camera.main.orthographic);
        Assert.Equal("per", j.O("textoCamara").GetComponent<Text>().text);
        Assert.Equal(0f, (p - Cam.position).magnitude, 2);
        Assert.Equal(0f, (new Vector3(30f, 45f, 0f) - Cam.eulerAngles).magnitude, 2);
    }

    // Down to the ground in front of the camera, the interface hidden, and back up to
    // the same view.
    [Fact]
    public void ModoAereoYTerrestre()
    {
        using var j = new Juego(Mapa());
        Vector3 p = Cam.position;
        j.Ejecutar("key LeftControl", "frames 40");
        Assert.False(j.Control.airMode || j.O("elCanvas").activeSelf);
        Assert.Equal(0.8f, Cam.position.y, 2);
        Assert.Equal(0f, Cam.eulerAngles.x, 2);
        Assert.True(Camera.main.useOcclusionCulling);
        // The mouse looks around.
        float y = Cam.eulerAngles.y;
        j.Ejecutar("mouse 960 540", "frames 1", "mouse 1060 540", "frames 1");
        Assert.True(Cam.eulerAngles.y > y);
        j.Ejecutar("key LeftControl", "frames 40");
        Assert.True(j.Control.airMode && j.O("elCanvas").activeSelf && Camera.main.orthographic);
        Assert.Equal(0f, (p - Cam.position).magnitude, 2);
        Assert.Empty(StandIn.Exceptions);
    }

    static int Capa(string n) => 1 << LayerMask.NameToLayer(n);

    // The layers key shows only the minimap layers, where the minimap squares are, and
    // the button goes back; with alerts off, the ground view also hides the alerts.
    [Fact]
    public void CapasYAlertas()
    {
        using var j = new Juego(Mapa());
        int cuadro = 1 << j.O("cuadroMiniMapa").layer;
        Assert.Equal(0, Camera.main.cullingMask & cuadro);
        j.Ejecutar("key L");
        Assert.Equal(Capa("miniMap") | Capa("miniMap2"), Camera.main.cullingMask);
        Assert.Equal(cuadro, Camera.main.cullingMask & cuadro);
        Assert.Equal("botonLayersOn", j.O("botonLayers").GetComponent<Image>().sprite.name);
        j.Ejecutar("button botonLayers");
        Assert.Equal(~Capa("miniMap"), Camera.main.cullingMask);
        j.Motor.verAlertas = false;
        j.Ejecutar("key LeftControl");
        Assert.Equal(~(Capa("miniMap") | Capa("alertas")), Camera.main.cullingMask);
    }

    // The minimap key shows the minimap, its camera takes one look, the marker follows
    // the view; the button hides it.
    [Fact]
    public void MiniMapa()
    {
        using var j = new Juego(Mapa());
        var camara = j.O("CamaraMiniMapa");
        j.Ejecutar("key N");
        Assert.True(j.O("elMiniMapa").activeSelf && camara.activeSelf);
        Assert.Equal("botonMiniMapaOn", j.O("botonMiniMapa").GetComponent<Image>().sprite.name);
        Assert.Equal(Capa("miniMap") | Capa("miniMap2"), camara.GetComponent<Camera>().cullingMask);
        j.Ejecutar("frames 10");
        Assert.False(camara.activeSelf);
        var marca = j.O("circulo").GetComponent<RectTransform>().anchoredPosition;
        j.Ejecutar("hold RightArrow", "frames 30", "release RightArrow", "frames 5");
        Assert.NotEqual(marca, j.O("circulo").GetComponent<RectTransform>().anchoredPosition);
        j.Ejecutar("button botonMiniMapa");
        Assert.False(j.O("elMiniMapa").activeSelf);
    }

    // The interface button and key hide and show the interface; the menu bar and the city
    // plate take turns.
    [Fact]
    public void InterfazYMenus()
    {
        using var j = new Juego(Mapa());
        j.Ejecutar("button botonUI");
        Assert.False(j.O("elCanvas").activeSelf || j.O("fondoTutorial").activeSelf);
        j.Ejecutar("key U");
        Assert.True(j.O("elCanvas").activeSelf && j.O("fondoTutorial").activeSelf);
        // A closed tutorial stays closed when the interface comes back, until its return button.
        j.Ejecutar("button cerrarTutorial", "key U", "key U");
        Assert.True(!j.O("fondoTutorial").activeSelf && j.O("vuelveTutorial").activeSelf);
        j.Ejecutar("button vuelveTutorial");
        Assert.True(j.O("fondoTutorial").activeSelf && !j.O("vuelveTutorial").activeSelf);
        j.Ejecutar("button botonMenuMenu");
        Assert.True(j.O("barraMenuses").activeSelf && !j.O("nombreCiudadObjeto").activeSelf);
        j.Ejecutar("button botonMenuMenu");
        Assert.True(!j.O("barraMenuses").activeSelf && j.O("nombreCiudadObjeto").activeSelf);
    }

    // The options menu's language dropdown (1, Spanish) switches the texts and is saved.
    [Fact]
    public void CambiarIdioma()
    {
        using var j = new Juego(Mapa());
        string capas = j.O("botonLayers").GetComponent<TooltipTrigger>().content;
        j.Ejecutar("frames 5", "button botonMain", "button botonOpciones", "choose acaChantoLosIdiomas 1");
        Assert.Equal(SystemLanguage.Spanish, DatosEternos.Instance.idioma);
        Assert.Equal("Spanish", PlayerPrefs.GetString("Idioma"));
        Assert.NotEqual(capas, j.O("botonLayers").GetComponent<TooltipTrigger>().content);
        Assert.Contains(SpiffyBit.Localization.Localization.Get("13"), j.Ejecutar("print textoAtras"));
        Assert.Empty(StandIn.Exceptions);
    }

    // The options menu's interface scale sets both canvases' scale, the shown percentage
    // and the saved setting.
    [Fact]
    public void EscalaDeLaInterfaz()
    {
        using var j = new Juego(Mapa());
        j.Ejecutar("frames 5", "key Escape", "button botonOpciones", "choose eslaiderFuente 1.5");
        Assert.Equal("150\n", j.Ejecutar("print skolkaFuente"));
        var escalador = j.O("elCanvasTotal").GetComponent<CanvasScaler>();
        Assert.Equal((CanvasScaler.ScaleMode.ConstantPixelSize, 1.5f), (escalador.uiScaleMode, escalador.scaleFactor));
        Assert.Equal(1.5f, j.O("elCanvasTultip").GetComponent<CanvasScaler>().scaleFactor);
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("configuracion_fuente"));
        Assert.Equal(100f, j.O("fondoTutorial").GetComponent<RectTransform>().anchoredPosition.y);
        // The building bar moves right at a scale above 1.2.
        Assert.Equal(90f, j.O("fondoConstrus").GetComponent<RectTransform>().anchoredPosition.x, 3);
    }
}
