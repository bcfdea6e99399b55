/*
 * Applies the stored master, effects and music volumes to the in-game sliders and audio at start.
 * Effects use sfx × master and music uses music × master × 0.5, so the defaults give 0.25 and
 * 0.125.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class SliderVolumenMueves : MonoBehaviour{

    public Motor MotorSc;
    public MusicPlayer MusicaPlayer;
    public Slider maestro, sfx, musica;
    
    // Start is called before the first frame update
    void Start(){
        maestro.value=PlayerPrefs.GetFloat("VolumenMaestro", .5f);
        sfx.value=PlayerPrefs.GetFloat("Volumen", .5f);
        MotorSc.GetComponent<AudioSource>().volume=sfx.value*maestro.value;
        musica.value=PlayerPrefs.GetFloat("VolumenMusica", .5f);
        MusicaPlayer.GetComponent<AudioSource>().volume=musica.value*maestro.value*.5f;
    }

}
