/*
 * Runs the in-game pause menu. Escape switches between Pause and Resume unless the game is over.
 * Pause saves the Motor's step and escaquesPorTurno, sets both to zero, shows the pause panel and
 * frees the cursor. Resume puts the saved values back and sets the cursor according to air mode.
 * While paused, holding X fades the menu's CanvasGroup out, and releasing X fades it back in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Steamworks;

using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class PauseMenu : MonoBehaviour{
    public Motor MotorSc;
    public GameObject pauseMenuUI;
    public GameObject UIjuego;
    public GameObject elCanvas;
    public GameObject fondoTutorial;
    public CanvasGroup canvasGrupo;
    public float stepAntes;
    public float escaquesPorTurnoAntes;
    public float desiredAlpha;

    // Start is called before the first frame update
    void Start(){
        desiredAlpha=1;
    }

    // Update is called once per frame
    void Update(){
        if(Input.GetKeyDown(KeyCode.Escape) && !MotorSc.gameOver ){
            if(MotorSc.estaPausado)
                Resume();
            else
                Pause();
            
        }

        // X only changes the target alpha while paused. If X is let go after resuming, the target
        // stays at 0, which is why Pause sets it back to 1.
        if(MotorSc.estaPausado){
            if(Input.GetKeyDown(KeyCode.X)){
                desiredAlpha=0;
            }
            if(Input.GetKeyUp(KeyCode.X)){
                desiredAlpha=1;
            }
        }
        // Alpha moves toward the target by at most 0.2 per frame and stops exactly on it. For
        // example, going from 1 to 0 passes through 0.8, 0.6, 0.4 and 0.2, and takes five frames.
        if(desiredAlpha>canvasGrupo.alpha){
            canvasGrupo.alpha=Mathf.Min(desiredAlpha, canvasGrupo.alpha+.2f);
        }else if(desiredAlpha<canvasGrupo.alpha){
            canvasGrupo.alpha=Mathf.Max(desiredAlpha, canvasGrupo.alpha-.2f);
        }
    }

    /// <summary>
    /// This puts back whatever values stepAntes and escaquesPorTurnoAntes hold, so it depends on
    /// Pause having saved them first. When devuelveMaus is true, the cursor is left visible even
    /// outside air mode.
    /// </summary>
    public void Resume(bool devuelveMaus=false){
        pauseMenuUI.SetActive(false);
        UIjuego.SetActive(true);
        MotorSc.step=stepAntes;
        MotorSc.escaquesPorTurno=escaquesPorTurnoAntes;
        MotorSc.estaPausado=false;
        if(MotorSc.ControlSc.airMode || devuelveMaus){
            Cursor.visible=true;
            Cursor.lockState=MotorSc.modoMaus;
        }else{
            Cursor.visible=false;
            Cursor.lockState=CursorLockMode.Locked;
        }
    }

    public void Pause(){
        MotorSc.ControlSc.PasaTutorial("esc");
        pauseMenuUI.SetActive(true);
        UIjuego.SetActive(false);
        desiredAlpha=1;
        // The current values must be saved before they are set to zero; in the other order, Resume
        // would restore zero.
        stepAntes=MotorSc.step;
        escaquesPorTurnoAntes=MotorSc.escaquesPorTurno;
        MotorSc.step=0;
        MotorSc.escaquesPorTurno=0;
        // Every submenu is closed and only the root pause panel is opened, so the menu always
        // opens on the same screen.
        MotorSc.ControlSc.menuAyudaConstrus.SetActive(false);
        MotorSc.ControlSc.menuLogros.SetActive(false);
        MotorSc.ControlSc.menuPolitica.SetActive(false);
        MotorSc.ControlSc.menuHotkeys.SetActive(false);
        MotorSc.ControlSc.menuOpciones.SetActive(false);
        MotorSc.ControlSc.menuVictoria.SetActive(false);
        MotorSc.ControlSc.menuPausa.SetActive(true);
        MotorSc.ControlSc.menuPausaA.SetActive(false);
        MotorSc.ControlSc.menuPausaO.SetActive(false);
        MotorSc.estaPausado=true;

        Cursor.visible=true;
        Cursor.lockState=MotorSc.modoMaus;
        if(MotorSc.ControlSc.airMode)
            MotorSc.ControlSc.MostrarEsconderUI(true);
    }

    public void LoadMenu(){
        Debug.Log("Menú interno");
    }

    public void QuitGame(){
        // Resuming first restores the speeds and forces a visible cursor before the scene changes.
        Resume(true);
        DatosEternos.Instance.ReiniciarRecursos();
        // This loads the scene whose build index is one below the active scene.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex-1);
    }

}
