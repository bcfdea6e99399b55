using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class SliderVolumenMueves : MonoBehaviour{

    public Motor MotorSc;
    public MusicPlayer MusicaPlayer;
    public Slider maestro, sfx, musica;
    
    // Start is called before the first frame update
    void Start(){
        // Keys that were never saved read as 0 here, not 0.5.
        sfx.value=PlayerPrefs.GetFloat("Volumen");
        MotorSc.GetComponent<AudioSource>().volume=sfx.value*maestro.value;
        musica.value=PlayerPrefs.GetFloat("VolumenMusica");
        MusicaPlayer.GetComponent<AudioSource>().volume=musica.value*maestro.value*.5f;
        // Master is set last, so both volumes above are computed with the slider's previous master
        // value.
        maestro.value=PlayerPrefs.GetFloat("VolumenMaestro");
    }

}
