// Stands in for Dummiesman's OBJLoader: reads a Wavefront .obj into a GameObject with one child per object.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Dummiesman
{
    public class OBJLoader
    {
        public GameObject Load(string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("File not found", path);
            // The objects (o or g lines) and how many faces each has.
            var partes = new List<(string nombre, int caras)>();
            foreach (var linea in File.ReadAllLines(path))
            {
                var t = linea.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0) continue;
                switch (t[0])
                {
                    case "o":
                    case "g":
                        partes.Add((t.Length > 1 ? string.Join(" ", t, 1, t.Length - 1) : "default", 0));
                        break;
                    case "f":
                        if (partes.Count == 0) partes.Add(("default", 0));
                        partes[partes.Count - 1] = (partes[partes.Count - 1].nombre, partes[partes.Count - 1].caras + 1);
                        break;
                }
            }
            var raiz = new GameObject(Path.GetFileNameWithoutExtension(path));
            foreach (var (nombre, caras) in partes)
            {
                if (caras == 0) continue;
                var hijo = new GameObject(nombre);
                hijo.transform.SetParent(raiz.transform, false);
                // Each mesh is left empty here, because only the faces are counted; Dummiesman's
                // loader fills the mesh with the file's vertices and faces.
                hijo.AddComponent<MeshFilter>().mesh = new Mesh { name = nombre };
                hijo.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = "defaultMat" };
            }
            return raiz;
        }
    }
}
