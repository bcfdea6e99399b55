using UnityEngine;

/// <summary>
/// Holds the music's AudioSource; the volume sliders set its volume.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
}
