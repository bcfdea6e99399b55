/*
 * Each test builds a game through Partida, runs frames of the host's scene, and then checks the
 * Motor, Inicializar and Control data or the visible UI against the rules JSON on disk. The rules
 * are read with System.Text.Json, and Lista and Codigos turn its arrays into the code names the
 * engine should hold, in the same order. The mod test writes its mod into a fresh temporary folder
 * and points Application.streamingAssetsPath, and later StandIn.ResourcesRoot, at it. A finally
 * block clears both paths. Most tests end by requiring StandIn.Exceptions to be empty, so an error
 * thrown in the scene fails the test even when the asserted values are right.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using SpiffyBit.Localization;
using UnityEngine;
using Xunit;

// Loading a map's rules and mods, the tutorial, the hotkey tooltips, the info links and quitting
// to the main menu, through the host's scene.
public class CargaTests
{
    /// <summary>
    /// Passes the map and mods into Opciones, fixes the size at 30 with river and sea at 0, and
    /// steps one frame with StandIn.Frame before returning, so every test starts from a scene that
    /// has already updated once.
    /// </summary>
    static Juego Partida(int mapa = 0, List<string> mods = null)
    {
        var j = new Juego(new Opciones { mapa = mapa, mods = mods, tamano = 30, rio = 0, mar = 0 }, 5);
        StandIn.Frame();
        return j;
    }

    /// <summary>
    /// Returns the array under key k, or an empty sequence when the object has no such key, so a
    /// list the rules file leaves out must match an empty engine list; a key holding something
    /// other than an array makes EnumerateArray throw.
    /// </summary>
    static IEnumerable<JsonElement> Lista(JsonElement o, string k)
    {
        return o.TryGetProperty(k, out var v) ? v.EnumerateArray() : Enumerable.Empty<JsonElement>();
    }

    /// <summary>
    /// For plain strings it keeps the text before the first comma, so "villaMod,1,1,E" gives
    /// "villaMod"; with campo set it reads that string property of each object instead, such as
    /// codeName.
    /// </summary>
    static IEnumerable<string> Codigos(JsonElement o, string k, string campo = null)
    {
        return Lista(o, k).Select(x => campo == null ? x.GetString().Split(',')[0] : x.GetProperty(campo).GetString());
    }

    [Fact]
    public void CargaLasReglasDelMapa()
    {
        using var juego = Partida();
        var e = juego.Escena;
        Juego.SinAvisos();
        // This is the same file the engine loads for map 0, and each Assert.Equal on a sequence
        // below also checks the order.
        var j = JsonDocument.Parse(File.ReadAllText(Path.Combine(StandIn.ResourcesRoot, "Reglas", "reglasBioma_0.json"))).RootElement;
        Motor m = e.motor;
        Inicializar ini = e.inicializar;
        Assert.Equal(Codigos(j, "resources"), m.RecursosAcumulablesX.Select(r => r.nombreCodificado));
        Assert.Equal(Codigos(j, "localVariables"), m.VariablesLocalesX.Select(v => v.nombreCodificado));
        Assert.Equal(Codigos(j, "globalVariables", "codeName"), m.misVariablesGlobales.Keys.Select(v => v.nombreCodificado));
        Assert.Equal(Codigos(j, "buildingCategories"), m.TiposConstrusX.Select(t => t.nombreCodificado));
        Assert.Equal(Codigos(j, "naturalResources", "codeName"), m.RecursosTodos.Select(r => r.nombreCodigo));
        Assert.Equal(Codigos(j, "construs", "codeName"), m.ConstruccionesTodas.Select(c => c.noCod));
        Assert.Equal(Codigos(j, "pathInfo"), m.nombrePath.Keys);
        Assert.Equal(Codigos(j, "policies", "codeName"), ini.politicas.Select(p => p.codeName));
        Assert.Equal(Lista(j, "paths").Count(), ini.Logros.Count);
        Assert.Equal(Codigos(j, "tutorial", "text"), ini.tutorial.Select(t => t.text));
        // One model (and one template) per model line, water model and road variant.
        foreach (var c in Lista(j, "construs").Concat(Lista(j, "naturalResources")))
        {
            string cod = c.GetProperty("codeName").GetString();
            // Each models and waterModels entry counts once, and each roadModels string counts
            // once per comma-separated piece; for example, two models and roadModels ["a,b,c"]
            // expect 5 models for that code.
            int n = Lista(c, "models").Count() + Lista(c, "waterModels").Count() + Lista(c, "roadModels").Sum(r => r.GetString().Split(',').Length);
            Assert.Equal(n, m.ModelosTodos.Count(x => x.noCodCon == cod));
        }
        Assert.Equal(m.ModelosTodos.Count, m.Figuras3D.Count);
        // The upgrade chains and costs as written.
        foreach (var c in Lista(j, "construs"))
        {
            var k = m.cidString2Constru(c.GetProperty("codeName").GetString());
            Assert.Equal(Codigos(c, "updates"), k.evoluciona);
            // The q of each cost entry is compared as a float, in the file's order, with the
            // values of the building's pre.
            Assert.Equal(Lista(c, "cost").Select(p => p.GetProperty("q").GetSingle()), k.pre.Values);
        }
    }

    [Fact]
    public void CargaUnModConEdificiosModelosYMejoras()
    {
        // The Guid keeps separate runs in separate folders, and the whole tree is deleted in
        // finally.
        string raiz = Path.Combine(Path.GetTempPath(), "carga-mods-" + System.Guid.NewGuid().ToString("N"));
        string mod = Path.Combine(raiz, "miMod");
        Directory.CreateDirectory(Path.Combine(mod, "3dModels"));
        Directory.CreateDirectory(Path.Combine(mod, "icons"));
        // A PNG's signature and header (16x16).
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 16, 0, 0, 0, 16, 8, 6, 0, 0, 0 };
        foreach (var n in new[] { "casaMod", "villaMod", "protoMod" })
        {
            // Each OBJ holds one object named after its file and a single triangle, which is
            // enough to read the template name back from the object line.
            File.WriteAllText(Path.Combine(mod, "3dModels", n + ".obj"), "o " + n + "\nv 0 0 0\nv 1 0 0\nv 0 1 0\nvt 0 0\nf 1/1 2/1 3/1\n");
            File.WriteAllBytes(Path.Combine(mod, "3dModels", n + ".png"), png);
        }
        File.WriteAllBytes(Path.Combine(mod, "icons", "villaMod.png"), png);
        // Makes the mod's casaMod mesh replace the built-in casa model at path casa; casa2 is
        // checked below to stay built in.
        File.WriteAllText(Path.Combine(mod, "replace1.txt"), "x,casa,casaMod");
        // Adds protoMod as a further model of protoCabanha, which gives protoCabanha the 2 models
        // counted below.
        File.WriteAllText(Path.Combine(mod, "add3dModels1.txt"), "protoCabanha,protoMod,1,1,E");
        // A buildable housing building that costs 5 madera; its updatesFrom entries insert it into
        // other upgrade lists: "cabanha,after,casa" makes cabanha's list casa, villaMod, and
        // "protoCabanha,before,cabanha" makes it villaMod, cabanha.
        File.WriteAllText(Path.Combine(mod, "newBuildings1.txt"), @"{""construs"": [{""name"": ""Villa"", ""codeName"": ""villaMod"",
            ""category"": ""viviendas"", ""buildable"": true, ""root"": ""protoCabanha"", ""models"": [""villaMod,1,1,E""],
            ""cost"": [{""rec"": ""madera"", ""q"": 5}], ""updatesFrom"": [""cabanha,after,casa"", ""protoCabanha,before,cabanha""]}]}");
        Application.streamingAssetsPath = raiz;
        try
        {
            // The mod is listed twice, yet modsActivados ends up with a single entry.
            using (var juego = Partida(mods: new List<string> { "miMod", "miMod" }))
            {
                var e = juego.Escena;
                Juego.SinAvisos();
                Motor m = e.motor;
                // A model's template is the OBJ's first object when it comes from the mod.
                string Plantilla(string cod, string ruta) => m.Figuras3D[m.ModelosTodos.Single(x => x.noCodCon == cod && x.ruta == ruta).figura].name;
                var villa = m.cidString2Constru("villaMod");
                // The mod's building comes after every built-in one, so it takes the last cid.
                Assert.Equal(m.ConstruccionesTodas.Count - 1, villa.cid);
                Assert.Equal("villaMod", Plantilla("villaMod", "miMod/3dModels/villaMod"));
                Assert.Equal(5f, villa.pre.Values.Single());
                Assert.Equal("protoMod", Plantilla("protoCabanha", "miMod/3dModels/protoMod"));
                Assert.Equal(2, m.ModelosTodos.Count(x => x.noCodCon == "protoCabanha"));
                // The replaced model keeps its place and takes the mod's mesh; the others stay built in.
                Assert.Equal("casaMod", Plantilla("casa", "casa"));
                Assert.NotEqual("casaMod", Plantilla("casa", "casa2"));
                Assert.Equal(new[] { "casa", "villaMod" }, m.cidString2Constru("cabanha").evoluciona);
                Assert.Equal(new[] { "villaMod", "cabanha" }, m.cidString2Constru("protoCabanha").evoluciona);
                Assert.Equal(new[] { "villaMod", "cabanha" }, m.cidString2Constru("protoCabanha").evolucionaVisual);
                // Its icon comes from the mod's icons folder (not the generic "mod" picture).
                Assert.NotEqual("mod", villa.preview.name);
                Assert.Single(DatosEternos.Instance.modsActivados);
            }

            // Rules in which map 0 leaves out the vegetable garden that a path needs and two mod
            // upgrades name; a blank line ends the replace file. The mod's building still takes its
            // model from the mod, the other upgrades are placed, and the path rows are all listed.
            string recursos = Path.Combine(raiz, "Resources");
            // Copies the whole resources tree under the temporary root so that the rules can be
            // edited without touching the real files.
            foreach (string f in Directory.GetFiles(StandIn.ResourcesRoot, "*", SearchOption.AllDirectories))
            {
                string copia = Path.Combine(recursos, Path.GetRelativePath(StandIn.ResourcesRoot, f));
                Directory.CreateDirectory(Path.GetDirectoryName(copia));
                File.Copy(f, copia);
            }
            string reglas = Path.Combine(recursos, "Reglas", "reglasBioma_0.json");
            var r = JsonNode.Parse(File.ReadAllText(reglas));
            // With mapUnable [0], map 0 leaves huerto out, which the null lookup below confirms.
            r["construs"].AsArray().Single(x => (string)x["codeName"] == "huerto")["mapUnable"] = new JsonArray(0);
            // Puts a need for one huerto building at the front of the first path's needs, so that
            // the path now names a missing building.
            r["paths"][0]["needs"].AsArray().Insert(0, JsonNode.Parse(@"{""isBuilding"": true, ""what"": ""huerto"", ""n"": 1}"));
            File.WriteAllText(reglas, r.ToJsonString());
            File.AppendAllText(Path.Combine(mod, "replace1.txt"), "\n\n");
            string nuevos = Path.Combine(mod, "newBuildings1.txt");
            // Prepends a ranked huerto entry and a bare huerto entry to villaMod's updatesFrom,
            // and both name the missing building.
            File.WriteAllText(nuevos, File.ReadAllText(nuevos).Replace(@"""updatesFrom"": [", @"""updatesFrom"": [""huerto,after,casa"", ""huerto"", "));
            StandIn.ResourcesRoot = recursos;
            using (var juego = Partida(mods: new List<string> { "miMod" }))
            {
                Control c = juego.Control;
                Motor m = juego.Motor;
                Assert.Empty(StandIn.Exceptions);
                Assert.Null(m.cidString2Constru("huerto", false));
                Assert.Equal("villaMod", m.Figuras3D[m.ModelosTodos.Single(x => x.noCodCon == "villaMod").figura].name);
                Assert.Equal(new[] { "villaMod", "cabanha" }, m.cidString2Constru("protoCabanha").evoluciona);
                // There is one child under repereLogro per listed row: every listaLogruitos entry
                // plus each non-null listaLogros entry.
                Assert.Equal(c.repereLogro.transform.childCount, c.listaLogruitos.Count + c.listaLogros.Count(x => x != null));
            }
        }
        finally
        {
            // Runs even when an assertion fails, so the next tests do not inherit the temporary
            // paths or folder.
            Application.streamingAssetsPath = null;
            StandIn.ResourcesRoot = null;
            Directory.Delete(raiz, true);
        }
    }

    [Fact]
    public void TutorialPasaConLoQueHaceElJugador()
    {
        using var juego = Partida();
        var e = juego.Escena;
        Control c = e.control;
        Motor m = e.motor;
        var pasos = e.inicializar.tutorial;
        var flecha = c.flechaTutorial.GetComponent<flechita>();
        var links = c.nextTutorial.GetComponent<LinksTutorial>();
        // Checks that the tutorial box begins with step n's localized text as PonerColor returns
        // it.
        void Muestra(int n) => Assert.StartsWith(c.PonerColor(Localization.Get("tutorial_" + n)), c.textoTutorial.text);
        // The first display tick draws step 1 and stands the arrow over the roads' category button.
        for (int k = 0; k < 30; k++) StandIn.Frame();
        Muestra(1);
        Assert.True(c.flechaTutorial.activeSelf);
        Assert.Equal(c.botonPosicion["bg_caminos"], flecha.posInicial);
        Assert.Equal(flecha.posInicial + Vector3.up * flecha.distancia, c.flechaTutorial.transform.position);
        // Step 1 passes on any build, step 2 on a plot; the arrow moves to the housing button.
        int[] p = juego.Libre(3);
        juego.Poner("camino", p[0], p[1], p[0], p[1]);
        Assert.True(pasos[0].done);
        Muestra(2);
        Assert.Equal(c.botonPosicion["bg_viviendas"], flecha.posInicial);
        juego.Poner("protoCabanha", p[0] + 1, p[1], p[0] + 1, p[1]);
        Assert.True(pasos[1].done);
        Muestra(3);
        // Step 3 asks for the tower key over an inspected building.
        c.ApretarBotonExterno(-2);
        juego.Ejecutar($"tile {p[0] + 1} {p[1]}", "click 1");
        juego.Ejecutar("key " + GameManager.GM.torre);
        Assert.True(pasos[2].done);
        Muestra(4);
        // Next completes the step it leaves; back shows it done; next again does not complete
        // the step after it.
        links.ClicLink("1");
        Assert.True(pasos[3].done);
        Muestra(5);
        Assert.Equal(c.botonPosicion["bg_servicios"], flecha.posInicial);
        // ClicLink takes "1" to go next and "-1" to go back.
        links.ClicLink("-1");
        Muestra(4);
        Assert.Contains(Localization.Get("ilisto"), c.textoTutorial.text);
        links.ClicLink("1");
        Muestra(5);
        Assert.False(pasos[4].done);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void LosTooltipsMuestranLasTeclas()
    {
        using var juego = Partida();
        var e = juego.Escena;
        // Reads the tooltip text on the named scene object, so each key binding is checked through
        // the text the player sees.
        string Tip(string b) => e.objetos[b].GetComponent<TooltipTrigger>().content;
        Assert.Contains("[" + GameManager.GM.layers + "]", Tip("botonLayers"));
        // The key shown on botonVitesse0 comes from localized entry 206 passed through Mayuscula,
        // not from a GameManager binding.
        Assert.Contains("[" + e.control.Mayuscula(Localization.Get("206")) + "]", Tip("botonVitesse0"));
        Assert.Contains("[+]/[-]", Tip("botonVitesse2"));
        // Each category's round button shows its key.
        Assert.Contains(Localization.Get("bg_viviendas") + " <b><color=#55BB55>[" + GameManager.GM.house + "]</color></b>", e.Todos<TooltipTrigger>().Select(t => t.content));
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void EnlaceDeLaInformacionYVuelta()
    {
        using var juego = Partida();
        var e = juego.Escena;
        Control c = e.control;
        int[] p = juego.Libre(3);
        juego.Poner("camino", p[0], p[1], p[0], p[1]);
        juego.Poner("protoCabanha", p[0] + 1, p[1], p[0] + 1, p[1]);
        // Info mode is switched on through its button before the plot is clicked, so the click
        // opens protoCabanha's info panel.
        juego.Ejecutar("button botonInfo");
        juego.Ejecutar($"tile {p[0] + 1} {p[1]}", "click 1");
        string Titulo() => e.objetos["fondoInfoYeyuna"].transform.GetChild(0).GetChild(0).GetComponent<TMPro.TMP_Text>().text;
        Assert.StartsWith(c.NombreConstru("protoCabanha").ToUpper(), Titulo());
        // The plot's text links to the cabin it upgrades to, and to nothing else.
        Assert.Throws<System.ArgumentException>(() => juego.Ejecutar("link fondoInfoYeyuna.11 comisaria"));
        juego.Ejecutar("link fondoInfoYeyuna.11 cabanha");
        Assert.StartsWith(c.NombreConstru("cabanha").ToUpper(), Titulo());
        // Each followed link is appended to historiaClics and shows the back text; the back link
        // removes the last entry and hides that text again once only one entry is left, while the
        // panel stays open.
        Assert.Equal(new[] { "protoCabanha", "cabanha" }, c.historiaClics);
        Assert.True(c.textoHistoricoAtras.activeSelf);
        juego.Ejecutar("link textoAtras atras");
        Assert.StartsWith(c.NombreConstru("protoCabanha").ToUpper(), Titulo());
        Assert.Equal(new[] { "protoCabanha" }, c.historiaClics);
        Assert.False(c.textoHistoricoAtras.activeSelf);
        Assert.True(c.fondoInfoYeyuna.activeSelf);
        Assert.Empty(StandIn.Exceptions);
    }

    [Fact]
    public void SalirAlMenuReiniciaLaPartida()
    {
        using var juego = Partida(mapa: 2);
        var e = juego.Escena;
        var d = DatosEternos.Instance;
        d.nombreCiudad = "Villa Nueva";
        d.recIniciales = 3;
        d.modsActivados.Add("otroMod");
        e.pausa.Pause();
        Assert.True(e.motor.estaPausado);
        e.pausa.QuitGame();
        Assert.False(e.motor.estaPausado);
        // QuitGame loads scene 0 and resets the chosen map, city name and starting resources to 0,
        // New City and 1.
        Assert.Equal(0, StandIn.LoadedScene);
        Assert.Equal(0, d.biomaElecto);
        Assert.Equal("New City", d.nombreCiudad);
        Assert.Equal(1f, d.recIniciales);
        // The player's own settings stay.
        Assert.Equal(new[] { "otroMod" }, d.modsActivados);
        Assert.Empty(StandIn.Exceptions);
    }
}
