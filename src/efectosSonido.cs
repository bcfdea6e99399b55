using UnityEngine;

/// <summary>
/// A building's sound emitter: every espera seconds it plays one of its clips, chosen at random,
/// through the AudioSource on its object.
/// </summary>
public class efectosSonido : MonoBehaviour
{
    public AudioClip[] clips;
    public float espera;

    float siguiente;

    void Start()
    {
        // The first sound comes after a random part of the wait, so buildings placed together do
        // not sound together.
        siguiente = Time.time + Random.Range(0f, espera);
    }

    void Update()
    {
        if (Time.time < siguiente || clips.Length == 0) return;
        siguiente = Time.time + espera;
        AudioSource fuente = GetComponent<AudioSource>();
        fuente.clip = clips[Random.Range(0, clips.Length)];
        fuente.Play();
    }
}
