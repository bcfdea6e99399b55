// Stands in for Dummiesman's OBJLoader: reads a Wavefront .obj into a GameObject with one child per object.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Dummiesman
{
    public class OBJLoader
    {
        public GameObject Load(string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("File not found", path);
            var v = new List<Vector3>();
            var vt = new List<Vector2>();
            var vn = new List<Vector3>();
            var partes = new List<(string nombre, List<int[]> caras)>();
            foreach (var linea in File.ReadAllLines(path))
            {
                var t = linea.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0) continue;
                switch (t[0])
                {
                    case "v": v.Add(new Vector3(-F(t, 1), F(t, 2), F(t, 3))); break;
                    case "vt": vt.Add(new Vector2(F(t, 1), F(t, 2))); break;
                    case "vn": vn.Add(new Vector3(-F(t, 1), F(t, 2), F(t, 3))); break;
                    case "o":
                    case "g":
                        partes.Add((t.Length > 1 ? string.Join(" ", t, 1, t.Length - 1) : "default", new List<int[]>()));
                        break;
                    case "f":
                        if (partes.Count == 0) partes.Add(("default", new List<int[]>()));
                        var cara = new int[t.Length - 1];
                        for (int i = 1; i < t.Length; i++)
                        {
                            int n = int.Parse(t[i].Split('/')[0], CultureInfo.InvariantCulture);
                            cara[i - 1] = n < 0 ? v.Count + n : n - 1;
                        }
                        partes[partes.Count - 1].caras.Add(cara);
                        break;
                }
            }
            var raiz = new GameObject(Path.GetFileNameWithoutExtension(path));
            foreach (var (nombre, caras) in partes)
            {
                if (caras.Count == 0) continue;
                var verts = new List<Vector3>();
                var tris = new List<int>();
                var indice = new Dictionary<int, int>();
                foreach (var cara in caras)
                {
                    var locales = new int[cara.Length];
                    for (int i = 0; i < cara.Length; i++)
                    {
                        if (!indice.TryGetValue(cara[i], out var k)) { k = verts.Count; verts.Add(v[cara[i]]); indice[cara[i]] = k; }
                        locales[i] = k;
                    }
                    // Fan triangulation, winding reversed with the mirrored x as Unity's importers do.
                    for (int i = 1; i + 1 < locales.Length; i++) { tris.Add(locales[0]); tris.Add(locales[i + 1]); tris.Add(locales[i]); }
                }
                var hijo = new GameObject(nombre);
                hijo.transform.SetParent(raiz.transform, false);
                hijo.AddComponent<MeshFilter>().mesh = new Mesh { name = nombre, vertices = verts.ToArray(), triangles = tris.ToArray() };
                hijo.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = "defaultMat" };
            }
            return raiz;
        }

        static float F(string[] t, int i) { return t.Length > i ? float.Parse(t[i], CultureInfo.InvariantCulture) : 0f; }
    }
}
