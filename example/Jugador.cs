using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The player's input on a scene, one command a line (see README.md); returns what the command
/// prints. The start command and the tests drive the game through it alike.
/// </summary>
public class Jugador
{
    readonly Escena escena;
    static readonly CultureInfo C = CultureInfo.InvariantCulture;

    public Jugador(Escena escena) { this.escena = escena; }

    // The game asked for another scene (the main menu): the run ends there.
    public bool Terminado { get { return StandIn.LoadedScene != null; } }

    public string Ejecutar(string linea)
    {
        var p = linea.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0 || p[0].StartsWith("#")) return "";
        string resto = linea.Trim().Substring(p[0].Length).Trim();
        switch (p[0])
        {
            case "key": Tecla(p[1], true); Frames(1); Tecla(p[1], false); return "";
            case "hold": Tecla(p[1], true); return "";
            case "release": Tecla(p[1], false); return "";
            case "mouse": Input.mousePosition = new Vector3(F(p[1]), F(p[2]), 0f); return "";
            case "tile":
                var m = escena.motor;
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(m.itox(int.Parse(p[1])), 0f, m.itox(int.Parse(p[2]))));
                return "";
            case "click":
                int b = p.Length > 1 ? int.Parse(p[1]) : 0;
                Input.SetMouseButton(b, true); Frames(1); Input.SetMouseButton(b, false); Frames(1);
                return "";
            case "scroll": Input.SetScroll(F(p[1])); Frames(1); return "";
            case "button":
                // "button NAME K": the K-th shown button that matches (1 when K is left out).
                int k = 1;
                if (p.Length > 2 && int.TryParse(p[p.Length - 1], out k)) resto = resto.Substring(0, resto.LastIndexOf(' ')); else k = 1;
                Boton(resto, k).OnPointerClick(new PointerEventData(EventSystem.current));
                return "";
            case "hover":
                foreach (var h in Propios(Buscar(resto)).OfType<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData(EventSystem.current));
                return "";
            case "link":
                // Only a link that the shown text holds, as the game writes it: <link=ID> or <link="ID">.
                var o = Buscar(p[1]);
                if (!o.activeInHierarchy || !Regex.IsMatch(o.GetComponent<TMP_Text>()?.text ?? "", "<link *= *\"?" + Regex.Escape(p[2]) + "\"?>", RegexOptions.IgnoreCase))
                    throw new ArgumentException("no link " + p[2] + " in " + p[1]);
                foreach (var mb in Propios(o))
                    mb.GetType().GetMethod("ClicLink")?.Invoke(mb, new object[] { p[2] });
                return "";
            case "type":
                // Typing into an input field: its text, shown by the text inside it.
                var campo = Buscar(p[1]);
                string tecleado = resto.Substring(p[1].Length).Trim();
                campo.GetComponent<TMP_InputField>().text = tecleado;
                foreach (var t in campo.GetComponentsInChildren<TMP_Text>(true)) t.text = tecleado;
                return "";
            case "choose":
                // A shown dropdown's option by its index, or a shown slider's value.
                var control = Buscar(p[1]);
                if (!control.activeInHierarchy) throw new ArgumentException(p[1] + " is not shown");
                var lista = control.GetComponent<TMP_Dropdown>();
                if (lista != null) lista.value = int.Parse(p[2]); else control.GetComponent<Slider>().value = F(p[2]);
                return "";
            case "call": return Llamar(p[1], p.Skip(2).ToArray());
            case "frames": Frames(int.Parse(p[1])); return "";
            case "print": return Pantalla(Buscar(resto));
            case "value": return Mostrar(Valor(resto)) + "\n";
        }
        throw new ArgumentException("unknown command: " + linea);
    }

    // Runs frames until the game asks for another scene.
    public void Frames(int n)
    {
        for (int k = 0; k < n && !Terminado; k++) StandIn.Frame();
    }

    static float F(string s) { return float.Parse(s, C); }

    // A key by its KeyCode name; Mouse0..Mouse2 are the mouse buttons.
    static void Tecla(string nombre, bool apretada)
    {
        var k = (KeyCode)Enum.Parse(typeof(KeyCode), nombre, true);
        if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2) Input.SetMouseButton(k - KeyCode.Mouse0, apretada);
        else Input.SetKey(k, apretada);
    }

    // The scripts on the object itself.
    static MonoBehaviour[] Propios(GameObject go)
    {
        return go.GetComponentsInChildren<MonoBehaviour>(true).Where(mb => mb.gameObject == go).ToArray();
    }

    // An object of the scene by name: the scene's own objects first, then anything named so.
    GameObject Buscar(string nombre)
    {
        if (escena.objetos.TryGetValue(nombre, out var go) && go != null) return go;
        return GameObject.Find(nombre) ?? throw new ArgumentException("no object " + nombre);
    }

    // An active Button: by its object's name, or the text, sprite or tooltip it shows.
    Button Boton(string nombre, int k)
    {
        foreach (var b in escena.Todos<Button>())
        {
            var tip = b.GetComponent<TooltipTrigger>();
            if (b.name == nombre || Texto(b.gameObject) == nombre || (b.image != null && b.image.sprite != null && b.image.sprite.name == nombre)
                || (tip != null && ((tip.header ?? "") == nombre || (tip.content ?? "").StartsWith(nombre))))
                if (--k == 0) return b;
        }
        throw new ArgumentException("no button " + nombre);
    }

    // The text an object shows: its own TMP or Text, else the first one among its children.
    static string Texto(GameObject go)
    {
        var tmp = go.GetComponent<TMP_Text>() ?? go.GetComponentInChildren<TMP_Text>(true);
        if (tmp != null) return tmp.text;
        var t = go.GetComponent<Text>() ?? go.GetComponentInChildren<Text>(true);
        return t != null ? t.text : "";
    }

    // What a text or a panel shows: its own text, then a line for each shown child with the
    // texts inside it, after the child's tooltip header when it has one.
    static string Pantalla(GameObject go)
    {
        var sb = new StringBuilder();
        var propio = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text;
        if (!string.IsNullOrEmpty(propio)) sb.Append(propio).Append('\n');
        for (int k = 0; k < go.transform.childCount; k++)
        {
            var hijo = go.transform.GetChild(k).gameObject;
            if (!hijo.activeSelf) continue;
            var textos = hijo.GetComponentsInChildren<TMP_Text>().Select(t => t.text)
                .Concat(hijo.GetComponentsInChildren<Text>().Select(t => t.text)).Where(t => !string.IsNullOrEmpty(t)).ToList();
            var tip = hijo.GetComponent<TooltipTrigger>();
            if (tip != null && !string.IsNullOrEmpty(tip.header)) textos.Insert(0, tip.header + ":");
            if (textos.Count > 0) sb.Append(string.Join(" ", textos)).Append('\n');
        }
        return sb.ToString();
    }

    // The scene's script of that class.
    MonoBehaviour Script(string clase)
    {
        foreach (var mb in escena.Todos<MonoBehaviour>())
            if (mb.GetType().Name == clase) return mb;
        throw new ArgumentException("no script " + clase);
    }

    string Llamar(string que, string[] args)
    {
        int punto = que.LastIndexOf('.');
        var script = Script(que.Substring(0, punto));
        var metodo = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(mi => mi.Name == que.Substring(punto + 1) && mi.GetParameters().Count(pa => !pa.IsOptional) <= args.Length
                && mi.GetParameters().Length >= args.Length);
        var pars = metodo.GetParameters();
        var valores = new object[pars.Length];
        for (int k = 0; k < pars.Length; k++)
            valores[k] = k < args.Length ? Convertir(args[k], pars[k].ParameterType) : pars[k].DefaultValue;
        var r = metodo.Invoke(script, valores);
        if (r is IEnumerator co) script.StartCoroutine(co);
        return metodo.ReturnType == typeof(void) || r is IEnumerator ? "" : Mostrar(r) + "\n";
    }

    static object Convertir(string s, Type t)
    {
        if (t.IsEnum) return Enum.Parse(t, s, true);
        return Convert.ChangeType(s, t, C);
    }

    // A field or property path from a script: Class.field.member..., a number indexes a list,
    // "i,j" a 2-D array.
    object Valor(string ruta)
    {
        var partes = ruta.Split('.');
        object v = Script(partes[0]);
        foreach (var parte in partes.Skip(1))
        {
            if (v is Array a2 && a2.Rank == 2 && parte.Contains(','))
            {
                var ij = parte.Split(',');
                v = a2.GetValue(int.Parse(ij[0]), int.Parse(ij[1]));
            }
            else if (v is IList lista && int.TryParse(parte, out int n)) v = lista[n];
            else
            {
                var t = v.GetType();
                var f = t.GetField(parte, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                v = f != null ? f.GetValue(v) : t.GetProperty(parte).GetValue(v);
            }
        }
        return v;
    }

    // A value as text: dictionaries as "key=value" lines, lists one item a line, game objects by
    // their name.
    static string Mostrar(object v)
    {
        if (v == null) return "null";
        if (v is string s) return s;
        if (v is IFormattable fo) return fo.ToString(null, C);
        if (v is IDictionary d)
        {
            var sb = new StringBuilder();
            foreach (DictionaryEntry e in d) sb.Append(Nombre(e.Key)).Append('=').Append(Mostrar(e.Value)).Append('\n');
            return sb.ToString().TrimEnd('\n');
        }
        if (v is IEnumerable l) return string.Join("\n", l.Cast<object>().Select(Nombre));
        return Nombre(v);
    }

    // What names one of the game's records: its code or name field, else its text.
    static string Nombre(object o)
    {
        if (o == null) return "null";
        if (o is UnityEngine.Object u) return u.name;
        foreach (var campo in new[] { "nombreCodificado", "noCod", "codeName", "nombre" })
        {
            var f = o.GetType().GetField(campo);
            if (f != null && f.GetValue(o) is string n) return n;
        }
        return o is IFormattable fo ? fo.ToString(null, C) : o.ToString();
    }
}
