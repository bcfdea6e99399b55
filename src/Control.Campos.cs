using System.Collections.Generic;
using UnityEngine;

public partial class Control : MonoBehaviour
{
    // The game starts in air mode, over the map.
    public bool airMode = true;

    // Highlight of the selected building and category buttons.
    public Color amarillito = new Color(1f, 0.9f, 0.4f, 1f);

    // Cells lit by MarcaDondePuedoConstruir, to switch off again.
    public List<int[]> escaquesLuminosos = new List<int[]>();

    // Pitch taken off when going down to ground mode and given back when going up.
    public Vector3 EulerRotation = new Vector3(30f, 0f, 0f);

    // Notices waiting for the top notice bar.
    public List<string> listaAvisosArriba = new List<string>();

    // Middle-drag panning speed and ground-mode flying speed (Start sets them too).
    public float panSpeed = 4f;
    public float rapidezVIaje = 1.5f;

    // Last height of the tutorial panel, to move the minimap when it changes.
    public float posicionTutorialY;

    // The building selected in the previous frame; -2 is none.
    public int queEraAntes = -2;

    // Mouse look in ground mode.
    public float speedH = 2f;
    public float speedV = 2f;

    // Orthographic size range of the air camera (twice this as field of view in perspective),
    // wheel sensitivity and easing speed of the zoom.
    public float zoomMin = 5f;
    public float zoomMax = 40f;
    public float zoomSensitivity = 10f;
    public float zoomSpeed = 5f;
}
