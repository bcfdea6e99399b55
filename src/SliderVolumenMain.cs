/*
 * Loads the effects, music and master volumes from PlayerPrefs, using 0.5 for any missing key. It
 * shows them on three sliders and sets three audio sources once, at start.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class SliderVolumenMain : MonoBehaviour{

    public GameObject Motor1, Motor2, MusicaObj;
    public Slider eslaider, eslaiderMusica, eslaiderAbsoluto;

    // Start is called before the first frame update
    void Start(){

        float voluFloat=.5f, voluMusicaFloat=.5f, voluMaestroFloat=.5f;

        if( PlayerPrefs.HasKey("Volumen") )
            voluFloat=PlayerPrefs.GetFloat("Volumen");
        
        if( PlayerPrefs.HasKey("VolumenMusica") )
            voluMusicaFloat=PlayerPrefs.GetFloat("VolumenMusica");

        if( PlayerPrefs.HasKey("VolumenMaestro") )
            voluMaestroFloat=PlayerPrefs.GetFloat("VolumenMaestro");

        // The sliders' values are read back below, so each stored value passes through the
        // slider's min/max clamp first.
        eslaider.value=voluFloat;
        eslaiderAbsoluto.value=voluMaestroFloat;
        eslaiderMusica.value=voluMusicaFloat;
        Motor1.GetComponent<AudioSource>().volume=eslaider.value*eslaiderAbsoluto.value;
        Motor2.GetComponent<AudioSource>().volume=eslaider.value*eslaiderAbsoluto.value;
        // Music gets an extra 0.5 factor. For example, music 0.8 with master 0.5 gives 0.8 × 0.5 ×
        // 0.5 = 0.2.
        MusicaObj.GetComponent<AudioSource>().volume=eslaiderMusica.value*eslaiderAbsoluto.value*.5f;
        
    }
}
