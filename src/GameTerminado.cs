/*
 * Keeps the values of one finished game in public fields, marked serializable so the whole record
 * can be written out and read back as one object. The constructor only copies its ten arguments,
 * in order, into the fields of the same names, and it neither checks nor converts any of them.
 */
using System;

/// <summary>
/// The ranking record of a finished game.
/// </summary>
[Serializable]
public class GameTerminado
{
    public int bioma;
    public int contador;
    public string nombreCiudad;
    // DateTime.ToBinary() of the moment the game ended
    public string fecha;
    public float dificultad;
    public float poblacion;
    public float felicidad;
    public int estrellas;
    public int puntos;
    public string path;

    public GameTerminado(int bioma, int contador, string nombreCiudad, string fecha, float dificultad, float poblacion, float felicidad, int estrellas, int puntos, string path)
    {
        this.bioma = bioma;
        this.contador = contador;
        this.nombreCiudad = nombreCiudad;
        this.fecha = fecha;
        this.dificultad = dificultad;
        this.poblacion = poblacion;
        this.felicidad = felicidad;
        this.estrellas = estrellas;
        this.puntos = puntos;
        this.path = path;
    }
}
