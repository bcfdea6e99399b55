/*
 * Supplies the game-screen controller's menu, tooltip and language helpers. Policy texts are built
 * by scanning every policy for names found in the chosen policy's incompatible or needPolicy
 * lists, then run through the localization lookup and joined by Lista2And. The menu toggles share
 * a pause protocol: opening a menu calls PauseX, which stores the current speed in stepAntes and
 * escaquesPorTurnoAntes, and closing calls ResumeX to restore it. CambiarIdioma indexes
 * nombresIdiomasLista, so InicializarListaIdiomas must have run first, and it then rebuilds the
 * texts that depend on the language. The file also covers the building ghost preview, font scaling
 * and a few saved settings.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static SpiffyBit.Localization.Localization; 
using System.Collections.Generic;
using System;
using System.Linq;

public partial class Control : MonoBehaviour {
	/// <summary>
	/// Turns policy button cual into its active look: the label becomes the localized "deactivate"
	/// text and the third child is shown; false restores the "activate" label and hides that child.
	/// </summary>
	public void CambiaElBotonPolitica(int cual, bool deactivate){
		if(deactivate){
			botonesPolitica [cual].transform.GetChild (1).transform.GetChild (0).GetComponent<TMP_Text> ().text = Get ("ideactivate").ToUpper();
			botonesPolitica [cual].transform.GetChild (2).gameObject.SetActive (true);
		}
		else{
			botonesPolitica [cual].transform.GetChild (1).transform.GetChild (0).GetComponent<TMP_Text> ().text = Get ("iactivate").ToUpper();
			botonesPolitica [cual].transform.GetChild (2).gameObject.SetActive (false);
		}
	}
	/// <summary>
	/// Explains why policy cual cannot be switched on yet. One sentence lists the currently active
	/// policies it conflicts with, a second lists the required policies that are still inactive,
	/// and the two are joined by a line break when both apply. It returns an empty string when
	/// nothing blocks it.
	/// </summary>
	public string CompatibilidadPolitica(int cual){
		//Incompatibles:
		bool hayIncomp = false;
		bool hayAvant = false;
		string textoInc = "";
		string textoNec = "";
		List<string> teNecesitoNew = new List<string> ();
		// The conflict text is built whenever the list is non-empty, but it is only returned if
		// hayIncomp found at least one active conflicting policy.
		if (InicSc.politicas[cual].incompatible.Count > 0) {
			foreach (politicaClase politca in InicSc.politicas) {
				if (politca.activate && InicSc.politicas [cual].incompatible.Contains (politca.codeName)) {
					teNecesitoNew.Add (Get("policy_name_" + politca.codeName));
					hayIncomp = true;
				}
			}
			textoInc = Remplazador (Get ("ipolSimul"), InicSc.politicas [cual].name, Lista2And (teNecesitoNew, "and"), "", "", "");
		}
		//Necesarias para
		List<string> teNecesito = new List<string> ();
		if (InicSc.politicas [cual].needPolicy.Count > 0) {
			foreach (politicaClase politca in InicSc.politicas) {
				// Only inactive prerequisites are gathered, because active ones do not block
				// anything.
				if (!politca.activate && InicSc.politicas [cual].needPolicy.Contains (politca.codeName)) {
					teNecesito.Add (Get("policy_name_" + politca.codeName));
					hayAvant = true;
				}
			}
			textoNec = Remplazador (Get ("ipolAvant"), Get ("policy_name_" + InicSc.politicas [cual].codeName), Lista2And (teNecesito, "and"), "", "", "");
		}
		//Final!
		if (hayIncomp && hayAvant) {
			return textoInc + "<br>" + textoNec;
		} else if (hayIncomp && !hayAvant) {
			return textoInc;
		} else if (!hayIncomp && hayAvant) {
			return textoNec;
		} else {
			return "";
		}
	}
	/// <summary>
	/// Builds the "needs" line for a policy tooltip, listing every required policy and marking in
	/// red those not yet active. It returns an empty string when the policy has no requirement that
	/// matches a known policy.
	/// </summary>
	public string politicaNesekariasTexto(politicaClase pol){
		bool hayLaAl = false;
		List<string> teNecesitoNew = new List<string> ();
		if (pol.needPolicy.Count > 0) {
			foreach (politicaClase politca in InicSc.politicas) {
				if (pol.needPolicy.Contains (politca.codeName)) {
					string pol1 = Get ("policy_name_" + politca.codeName);
					// Falls back to the policy's own name field when the localized lookup is empty
					// or starts with "[".
					if (pol1.Length == 0 || pol1.Substring (0, 1) == "[") {
						pol1 = politca.name;
					}
					if (politca.activate) {
						teNecesitoNew.Add (pol1);
					} else {
						teNecesitoNew.Add ("<color=#FF6969>" + pol1 + "</color>");
					}
					hayLaAl = true;
				}
			}
		}
		if (hayLaAl) {
			return "<br><b>" + Get ("ipolNec") + ":</b> " + Lista2And (teNecesitoNew, "and");
		} else {
			return "";
		}
	}
	/// <summary>
	/// The counterpart of the needs line for incompatible policies. Here the red marking goes on
	/// the ones that are currently active, since those are the ones that would clash.
	/// </summary>
	public string politicaRestriccionesTexto(politicaClase pol){
		bool hayLaRestri = false;
		List<string> teEnemigoNew = new List<string> ();
		if (pol.incompatible.Count > 0) {
			foreach (politicaClase politca in InicSc.politicas) {
				if (pol.incompatible.Contains (politca.codeName)) {
					string pol1 = Get ("policy_name_" + politca.codeName);
					if (pol1.Length == 0 || pol1.Substring (0, 1) == "[") {
						pol1 = politca.name;
					}
					if (!politca.activate) {
						teEnemigoNew.Add (pol1);
					} else {
						teEnemigoNew.Add ("<color=#FF6969>" + pol1 + "</color>");
					}
					hayLaRestri = true;
				}
			}
		}
		if (hayLaRestri) {
			return "<br><b>" + Get ("ipolInc") + ":</b> " + Lista2And (teEnemigoNew, "and");
		} else {
			return "";
		}
	}
	/// <summary>
	/// Returns the cids of every construction whose evolucionaVisual chain leads to construction
	/// cid. Each chain is walked in reverse, and matches are ignored until the scanning
	/// construction's own code has been passed. So cid counts only when it sits earlier in the
	/// original list than that construction, or when the construction is absent from its own list.
	/// Example: with chain [A, B, C] on construction B, the reversed walk is C, B, A; asking for A
	/// adds B, while asking for C does not.
	/// </summary>
	public List<int> ComoLlegarA(int cid){
		bool eseMal;
		List<int> reponconones = new List<int> ();
		string pos1s = MotorSc.ConstruccionesTodas [cid].noCod;
		foreach (Motor.ConstruClass construTod1 in MotorSc.ConstruccionesTodas) {
			// Copies the chain so that the Reverse below does not reorder the construction's own
			// list.
			List<string> evoListFantasma = new List<string> (construTod1.evolucionaVisual);
			if (evoListFantasma.Contains (pos1s)) {
				evoListFantasma.Reverse ();
				if (evoListFantasma.Contains (construTod1.noCod)) {
					eseMal = true;
				} else {
					eseMal = false;
				}
				foreach (string cidEvo in evoListFantasma) {
					// The presence test above compares code strings, while this test converts each
					// entry to an int cid. The Contains check stops a construction from being
					// added twice.
					if (MotorSc.cidString2int (cidEvo) == cid && !reponconones.Contains (construTod1.cid) && !eseMal) {
						reponconones.Add (construTod1.cid);
					}
					if (cidEvo == construTod1.noCod) {
						eseMal = false;
					}
				}
			}
		}
		return reponconones;
	}
	/// <summary>
	/// Linear search of the global variables by coded name. A missing name returns 0, which cannot
	/// be told apart from a variable that holds 0.
	/// </summary>
	public float MiVG(string vg){
		foreach (KeyValuePair<Motor.VariableGlobalClass, float> varglitto in MotorSc.misVariablesGlobales) {
			if (varglitto.Key.nombreCodificado == vg) {
				return varglitto.Value;
			}
		}
		return 0;
	}
	/// <summary>
	/// Same search, returning the variable object itself; a missing name prints a message and
	/// yields null, so callers must check for it.
	/// </summary>
	public Motor.VariableGlobalClass StringVg2Vg(string vg){
		foreach (KeyValuePair<Motor.VariableGlobalClass, float> varglitto in MotorSc.misVariablesGlobales) {
			if (varglitto.Key.nombreCodificado == vg) {
				return varglitto.Key;
			}
		}
		print ("ERROR: no se encontró " + vg);
		return null;
	}
	/// <summary>
	/// Maps a time value to a falling difficulty score: q=0 gives about 6.67 and q=1200 gives
	/// 1000/250 = 4.
	/// </summary>
	public float Time2Dificultad(float q){
		return 1000f / ((q / 12f) + 150f);
	}
	/// <summary>
	/// Star rating from time, using whole units of q/12. For example, q=600 gives 50 and 3 stars,
	/// q=612 gives 51 and 2 stars, q=1212 gives 101 and 1 star, and anything past 500 units gives
	/// 0.
	/// </summary>
	public int tiempo2Estrellas(float q){
		q = Mathf.Floor(q / 12);
		if (q > 500) {
			return 0;
		} else if (q > 100) {
			return 1;
		} else if (q > 50) {
			return 2;
		} else {
			return 3;
		}
	}
	/// <summary>
	/// Restores the speed values saved by PauseX and unpauses. The cursor is shown with the
	/// configured lock mode in airMode, and otherwise hidden and locked.
	/// </summary>
	public void ResumeX(){
        MotorSc.step = stepAntes;
		MotorSc.escaquesPorTurno = escaquesPorTurnoAntes;
		MotorSc.estaPausado = false;
		if (MotorSc.ControlSc.airMode) {
			Cursor.visible = true;
			Cursor.lockState = MotorSc.modoMaus;
		} else {
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
		}
	}
	public void PauseX(){
		// The speed is saved only while the game is running, so a second PauseX without a resume
		// in between does not overwrite the saved speed with zero.
		if (MotorSc.step != 0) {
			stepAntes = MotorSc.step;
			escaquesPorTurnoAntes = MotorSc.escaquesPorTurno;
		}
		MotorSc.step = 0f;
		MotorSc.escaquesPorTurno = 0f;
		MotorSc.estaPausado = true;
		Cursor.visible = true;
		Cursor.lockState = MotorSc.modoMaus;

	}
	/// <summary>
	/// Swaps between the city name display and the menu bar, so exactly one of the two is visible
	/// after each call.
	/// </summary>
	public void SeleccionarMenuses(){
		if(barraMenuses.activeSelf){
			nombreCiudadObjeto.SetActive (true);
			barraMenuses.SetActive (false);
		} else {
			nombreCiudadObjeto.SetActive (false);
			barraMenuses.SetActive (true);
		}
	}
	/// <summary>
	/// Toggles the whole canvas, or only shows it when soloMostrar is true. If the current tutorial
	/// step waits on the "u" key, that step is reported first.
	/// </summary>
	public void MostrarEsconderUI(bool soloMostrar = false){
		if (DondeVoyTutorial () != null) {
			if (DondeVoyTutorial ().aKey == "u") {
				actualizaTutorial (false, true);
			}
		}
		if (elCanvas.activeSelf && !soloMostrar) {
			elCanvas.SetActive (false);
			fondoTutorial.SetActive (false);
		} else {
			elCanvas.SetActive (true);
			// The tutorial backdrop comes back only while the "return to tutorial" control is
			// hidden.
			if (!vuelveTutorial.activeSelf) {
				fondoTutorial.SetActive (true);
			}
			actualizaTutorial (false, false);
		}
	}
	/// <summary>
	/// Toggles the minimap. On show it starts the EcharVistazoMiniMapa coroutine and gives the
	/// button its selected sprite; on hide it uses the disabled sprite.
	/// </summary>
	public void VerEsconderMiniMapa(){
		PasaTutorial ("m");
		verMiniMapa = !verMiniMapa;
		elMiniMapa.SetActive (verMiniMapa);
		if(verMiniMapa){
			StartCoroutine(EcharVistazoMiniMapa());
			botonMiniMapa.GetComponent<Button> ().image.sprite=botonMiniMapa.GetComponent<Button> ().spriteState.selectedSprite;
		}else{
			botonMiniMapa.GetComponent<Button> ().image.sprite=botonMiniMapa.GetComponent<Button> ().spriteState.disabledSprite;
		}
	}
	/// <summary>
	/// Closes the achievement and building-help panels, then toggles the policy menu, pausing on
	/// open and resuming on close.
	/// </summary>
	public void VerEsconderPoliticas(){
		menuLogros.SetActive (false);
		menuLogrado.SetActive (false);
		menuAyudaConstrus.SetActive (false);
		if (menuPolitica.activeSelf) {
			menuPolitica.SetActive (false);
			tooltipBoton.SetActive (false);
			ResumeX ();
		} else {
			esperaUnPoco.SetActive (false);
			menuPolitica.SetActive (true);
			PauseX ();
		}
	}
	/// <summary>
	/// Does nothing while the "achievement reached" panel is up. Otherwise it closes the other
	/// menus and toggles the achievements menu, and siempreEsconde forces the closing branch.
	/// </summary>
	public void VerEsconderLogros(bool siempreEsconde=false){
		PasaTutorial ("logros");
		if(!menuLogrado.activeSelf){
			menuPolitica.SetActive (false);
			menuLogrado.SetActive (false);
			menuAyudaConstrus.SetActive (false);
			if (menuLogros.activeSelf | siempreEsconde) {
				menuLogros.SetActive (false);
				ResumeX ();
			} else {
				// ModificaPath runs before the menu is made visible, so the menu opens with
				// updated content.
				ModificaPath ();
				menuLogros.SetActive (true);
				fondoInfoYeyuna.SetActive (false);
				fondoInfoNatruaYeyuna.SetActive (false);
				PauseX ();
			}
		}
	}
	/// <summary>
	/// Toggles the building help menu, rebuilding its entries through AgregaUrbepedia each time it
	/// opens.
	/// </summary>
	public void VerEsconderAyudaConstrus(){
		menuPolitica.SetActive (false);
		menuLogros.SetActive (false);
		if (menuAyudaConstrus.activeSelf) {
			menuAyudaConstrus.SetActive (false);
			ResumeX ();
		} else {
			menuAyudaConstrus.SetActive (true);
			fondoInfoYeyuna.SetActive (false);
			fondoInfoNatruaYeyuna.SetActive (false);
			AgregaUrbepedia (true);
			PauseX ();
		}
	}
	/// <summary>
	/// Shows the "achievement reached" panel with the message texto and pauses the game. The
	/// unlocked sprites are laid out in a row below the achievement entries.
	/// </summary>
	public void AvisarLogrado(string texto){
		// Passes the star count minus one; the returned height decides how far down the unlocked
		// items are placed.
		float alturita = ChantarLogros (repereLogrado.transform, MotorSc.pathTipo, MotorSc.pathEstrellas-1, "x", true);
		GameObject prefabBanana = Instantiate (politicaPrefabTexto, new Vector3 (0f, 0f, 0f), Quaternion.identity, repereLogrado.transform);
		prefabBanana.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0f, -25f, 0f);
		prefabBanana.transform.GetChild (0).GetComponent<TMP_Text>().text = texto;
		prefabBanana.transform.GetChild (0).GetComponent<TMP_Text>().color = new Color (1f, 1f, 1f);
		prefabBanana.GetComponent<Image> ().enabled = false;
		listaLogruitos.Add (prefabBanana);
		List<Sprite> unlockeado = MotorSc.QueDesbloqueaPorEstrellitasModelo (MotorSc.pathTipo, MotorSc.pathEstrellas);
		int contu=unlockeado.Count;
		int mitaditaInt = 0;
		foreach (Sprite item in unlockeado) {
			GameObject itemVehi = Instantiate (vehiculoADesblo, new Vector3 (0f, 0f, 0f), Quaternion.identity, prefabBanana.transform);
			// The x position is index*100 - count*50; with 3 items that gives -150, -50 and 50.
			// The row sits 100 units below alturita.
			itemVehi.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (mitaditaInt * 100 - (contu*50), alturita-100f, 0f);
			itemVehi.GetComponent<Image> ().sprite = item;
			// Empty sprite slots keep their place in the row but are hidden.
			if (item == null) {
				itemVehi.SetActive (false);
			} else {
				itemVehi.SetActive (true);
			}
			mitaditaInt++;
		}
		PauseX ();
		menuLogrado.SetActive (true);
	}
	/// <summary>
	/// Opens a fixed store web page in the default browser; the next three methods do the same for
	/// other fixed pages.
	/// </summary>
	public void Estim(){
		Application.OpenURL ("https://store.steampowered.com/app/1411740/Urbek/");
	}
	public void EstimProlog(){
		Application.OpenURL ("https://store.steampowered.com/app/1785820/Urbek_City_Builder_Prologue/");
	}
	public void Fidbac(){
		Application.OpenURL ("https://steamcommunity.com/app/1785820/discussions/");
	}
	public void Survey(){
		Application.OpenURL ("https://survey.example/1411740/Urbek_City_Builder/");
	}
	/// <summary>
	/// Marks an achievement as earned in PlayerPrefs. For example, bioma 2, "x" and 3 write 1 under
	/// "logrito_2_x_3".
	/// </summary>
	public void GuardarLogrito(int bioma, string paTipo, int paInt){
		PlayerPrefs.SetInt ("logrito_" + bioma + "_" + paTipo + "_" + paInt, 1);
	}
	/// <summary>
	/// Maps a shortcut letter (H, P, I, R, F) to the name of its configured key, and returns an
	/// empty string for any other letter.
	/// </summary>
	public string Atajo2atajo(string ata){
		if (ata == "H") {
			return GameManager.GM.house.ToString ();
		}
		if (ata == "P") {
			return GameManager.GM.park.ToString ();
		}
		if (ata == "I") {
			return GameManager.GM.industria.ToString ();
		}
		if (ata == "R") {
			return GameManager.GM.road.ToString ();
		}
		if (ata == "F") {
			return GameManager.GM.farm.ToString ();
		}
		return "";
	}
	/// <summary>
	/// Writes each toolbar tooltip as a localized label followed by its current key binding in
	/// green. It must be run again after a language change or a key rebinding for the tooltips to
	/// stay current.
	/// </summary>
	public void PoneAtajos(){
		botonVitesse0.GetComponent<TooltipTrigger> ().content = Get ("200") + " <color=#55BB55><b>[" + key2s(GameManager.GM.pausarKey.ToString ()) + "]</b></color>";
		botonVitesse1.GetComponent<TooltipTrigger> ().content = Get ("201") + " <color=#55BB55><b>[" + key2s(GameManager.GM.masRapido.ToString ()) + "]/[" + key2s(GameManager.GM.masLento.ToString ()) + "]</b></color> " + Get ("205") + "/" + Get ("205p");
		botonVitesse2.GetComponent<TooltipTrigger> ().content = Get ("202") + " <color=#55BB55><b>[" + key2s(GameManager.GM.masRapido.ToString ()) + "]/[" + key2s(GameManager.GM.masLento.ToString ()) + "]</b></color> " + Get ("205") + "/" + Get ("205p");
		botonVitesse22.GetComponent<TooltipTrigger> ().content = Get ("203") + " <color=#55BB55><b>[" + key2s(GameManager.GM.masRapido.ToString ()) + "]/[" + key2s(GameManager.GM.masLento.ToString ()) + "]</b></color> " + Get ("205") + "/" + Get ("205p");
		botonVitesse3.GetComponent<TooltipTrigger> ().content = Get ("204") + " <color=#55BB55><b>[" + key2s(GameManager.GM.masRapido.ToString ()) + "]/[" + key2s(GameManager.GM.masLento.ToString ()) + "]</b></color> " + Get ("205") + "/" + Get ("205p");
		botonDemoler.GetComponent<TooltipTrigger> ().content = Get ("207") + " <color=#55BB55><b>[" + key2s(GameManager.GM.buldozer.ToString ()) + "]</b></color>";
		botonInfo.GetComponent<TooltipTrigger> ().content = Get ("208") + " <color=#55BB55><b>[" + Get("212") + "]</b></color>";
		botonMain.GetComponent<TooltipTrigger> ().content = Get ("247") + " <color=#55BB55><b>[ESC]</b></color>";
		botonUI.GetComponent<TooltipTrigger> ().content = Mayuscula(Get ("228")) + " <color=#55BB55><b>[" + key2s(GameManager.GM.mostrarUI.ToString ()) + "]</b></color>";
		botonLayers.GetComponent<TooltipTrigger> ().content = Mayuscula(Get ("221")) + " <color=#55BB55><b>[" + key2s(GameManager.GM.layers.ToString ()) + "]</b></color>";
		botonMiniMapa.GetComponent<TooltipTrigger> ().content = Mayuscula(Get ("220")) + " <color=#55BB55><b>[" + key2s(GameManager.GM.minimap.ToString ()) + "]</b></color>";
		botonPoli.GetComponent<TooltipTrigger> ().content = Mayuscula(Get ("231")) + " <color=#55BB55><b>[" + key2s(GameManager.GM.politicasKey.ToString ()) + "]</b></color>";
		botonLogros.GetComponent<TooltipTrigger> ().content = Mayuscula(Get ("248")) + " <color=#55BB55><b>[" + key2s(GameManager.GM.logrosKey.ToString ()) + "]</b></color>";
		botonMenuMenu.GetComponent<TooltipTrigger> ().content = Mayuscula(Get ("249")) + " <color=#55BB55><b>[Nxx]</b></color>";
		setDay.GetComponent<TooltipTrigger>().content = Mayuscula(Get("510"));
		setNight.GetComponent<TooltipTrigger>().content = Mayuscula(Get("511"));
		setPause.GetComponent<TooltipTrigger>().content = Mayuscula(Get("512"));
		botonAyuya.GetComponent<TooltipTrigger>().content = "Urbekopedia" + " <color=#55BB55><b>[" + key2s(GameManager.GM.urbekopedia.ToString ()) + "]</b></color>";
		rotaFondo.transform.GetChild(0).GetComponent<TMP_Text>().text = Mayuscula(Get ("219")) + ": <color=#55BB55><b>[" + key2s(GameManager.GM.rotamela.ToString ()) + "]</b></color>";

	}
	/// <summary>
	/// Turns a few key code names into readable symbols and passes all other names through
	/// unchanged.
	/// </summary>
	public string key2s(string keyso){
		if (keyso == "Equals") {
			return "+";
		}
		if (keyso == "Minus") {
			return "-";
		}
		if (keyso == "Space") {
			return Mayuscula(Get ("206"));
		}
		return keyso;
	}
	/// <summary>
	/// Fills the placeholders X1 to X5 in order. Because the replacements are chained, a value that
	/// itself contains a later placeholder such as "X3" is also replaced by the later steps.
	/// </summary>
	public string Remplazador(string texto, string re1="", string re2="", string re3="", string re4="", string re5=""){
		return texto.Replace ("X1", re1).Replace ("X2", re2).Replace ("X3", re3).Replace ("X4", re4).Replace ("X5", re5);
	}
	//construccionFantasma
	public void PonerConstruFantasma(int cualConstruccion, int ii, int jj){
		Motor.EmplazamientoClass figurita;
		if (MotorSc.ConstruccionesTodas [cualConstruccion].esCamino | MotorSc.ConstruccionesTodas [cualConstruccion].esPuente) {
			int [] especialFantasmaC = MotorSc.CualCamino (ii, jj, MotorSc.ConstruccionesTodas [MotorSc.biomizarConstrus(MotorSc.ConstruccionesTodas [cualConstruccion].noCod, ii, jj)].noCod, false);
			figurita = new Motor.EmplazamientoClass (especialFantasmaC[0], especialFantasmaC [1], 1f, 1f, 0f, 0f, 1, 1);
		} else {
			figurita = MotorSc.cid2figuraX (MotorSc.ConstruccionesTodas [cualConstruccion].noCod, ii, jj, false, true);
		}

		if (figurita != null) {
			//orientación si es vertical
			if (valX != valY) {
				if (figurita.rotacion % 180f == 0) {
					dondeConstruyo = Instantiate (MotorSc.Figuras3D [figurita.figura], new Vector3 (oui + (valX - 1) * 0.5f * MotorSc.escala, 0, ouj + (valY - 1) * 0.5f * MotorSc.escala), Quaternion.Euler (0f, figurita.rotacion, 0f)) as GameObject;
				} else {
					dondeConstruyo = Instantiate (MotorSc.Figuras3D [figurita.figura], new Vector3 (oui + (valY - 1) * 0.5f * MotorSc.escala, 0, ouj + (valX - 1) * 0.5f * MotorSc.escala), Quaternion.Euler (0f, figurita.rotacion, 0f)) as GameObject;
				}
				rotaFondo.SetActive (true);
			} else {
				dondeConstruyo = Instantiate (MotorSc.Figuras3D [figurita.figura], new Vector3 (oui + (valX - 1) * 0.5f * MotorSc.escala, 0, ouj + (valY - 1) * 0.5f * MotorSc.escala), Quaternion.Euler (0f, figurita.rotacion, 0f)) as GameObject;
				rotaFondo.SetActive (false);
			}
			//transformo
			dondeConstruyo.transform.localScale = new Vector3 (dondeConstruyo.transform.localScale.x * figurita.escalamientoX, dondeConstruyo.transform.localScale.y, dondeConstruyo.transform.localScale.z * figurita.escalamientoZ);
			//modifico material
			Material[] constru3DmaterialTemp = dondeConstruyo.GetComponent <MeshRenderer>().materials;
			// The first material turns red when the placement check fails, and plain transparent
			// otherwise.
			if (!PuedeConstruir(cualConstruccion,figurita,ii,jj,false,true,1)){
				constru3DmaterialTemp[0] = texturaTransparenteRoja;
			}else{
				constru3DmaterialTemp[0] = texturaTransparente;
			}
			dondeConstruyo.GetComponent <MeshRenderer> ().materials = constru3DmaterialTemp;
			// The preview is tagged so it can be told apart from real buildings.
			dondeConstruyo.tag = "Respawn";
		}
	}
	/// <summary>
	/// Runs the same figure computation as the preview and returns the placement check result, or
	/// false when no figure can be made.
	/// </summary>
	public bool PuedoConstruirAca(int cualConstruccion, int ii, int jj){
		Motor.EmplazamientoClass figurita;
		if (MotorSc.ConstruccionesTodas [cualConstruccion].esCamino | MotorSc.ConstruccionesTodas [cualConstruccion].esPuente) {
			int [] especialFantasmaC = MotorSc.CualCamino (ii, jj, MotorSc.ConstruccionesTodas [MotorSc.biomizarConstrus(MotorSc.ConstruccionesTodas [cualConstruccion].noCod, ii, jj)].noCod, false);
			figurita = new Motor.EmplazamientoClass (especialFantasmaC[0], especialFantasmaC [1], 1f, 1f, 0f, 0f, 1, 1);
		} else {
			figurita = MotorSc.cid2figuraX (MotorSc.ConstruccionesTodas [cualConstruccion].noCod, ii, jj, false, true);
		}
		if (figurita != null) {
			if (!PuedeConstruir(cualConstruccion,figurita,ii,jj,false,true,1)){
				return false;
			}else{
				return true;
			}
		} else {
			return false;
		}
	}
	/// <summary>
	/// Switches the language to entry idioma of nombresIdiomasLista, saves it under "Idioma" and
	/// rebuilds the language-dependent UI. The localization language is set before the rebuild so
	/// the new texts use it.
	/// </summary>
	public void CambiarIdioma(int idioma){
		DatosEternos.Instance.idioma = nombresIdiomasLista [idioma];
		PlayerPrefs.SetString ("Idioma", DatosEternos.Instance.idioma.ToString ());
		SpiffyBit.Localization.Localization.Language = DatosEternos.Instance.idioma;
		PonerAtras ();
		// The game-screen parts are rebuilt only when an engine is present, and the policy menu
		// only once policies are unlocked.
		if(MotorSc != null){
			if (MotorSc.nivelPoliticas > 0) {
				AgregaMenuPolitica (MotorSc.nivelPoliticas);
			}
		}
		if (GameManager.GM != null) {
			PoneAtajos ();
		}
		if (MotorSc != null) {
			MotorSc.PonerAutoSaveFreq ();
			MotorSc.PonerAutoSaveDel ();
			MotorSc.CargoNivelesCalidad ();
			AgregaUrbepedia (true);
		}
	}
	/// <summary>
	/// The position of each language in this list is the index that CambiarIdioma expects and that
	/// IdiomaString2Int returns.
	/// </summary>
	public void InicializarListaIdiomas(){
		nombresIdiomasLista = new List<SystemLanguage> ();
		nombresIdiomasLista.Add (SystemLanguage.English);
		nombresIdiomasLista.Add (SystemLanguage.Spanish);
		nombresIdiomasLista.Add (SystemLanguage.French);
		nombresIdiomasLista.Add (SystemLanguage.Portuguese);
		nombresIdiomasLista.Add (SystemLanguage.German);
		nombresIdiomasLista.Add (SystemLanguage.Polish);
		nombresIdiomasLista.Add (SystemLanguage.Russian);
		nombresIdiomasLista.Add (SystemLanguage.ChineseSimplified);
		nombresIdiomasLista.Add (SystemLanguage.Japanese);
		nombresIdiomasLista.Add (SystemLanguage.Korean);
		nombresIdiomasLista.Add (SystemLanguage.Italian);
	}
	/// <summary>
	/// Fills the language dropdown from localization keys "401" to "439". Results that are empty or
	/// contain "ERROR" are skipped.
	/// </summary>
	public void InicializarIdiomas(){
		List<string> idiomas = new List<string> ();
		for (int n = 1; n < 40; n++) {
			if (! Get ((400 + n).ToString()).Contains ("ERROR")) {
				if (Get ((400 + n).ToString()).Length >= 1) {
					idiomas.Add (Get ((400 + n).ToString()));
				}
			}
		}
		acaChantoLosIdiomas.AddOptions (idiomas);
	}
	/// <summary>
	/// Returns the list index of a language name; an unknown name prints a message and falls back
	/// to 0, which is English.
	/// </summary>
	public int IdiomaString2Int(string idc){
		int monito = 0;
		foreach (SystemLanguage item in nombresIdiomasLista) {
			if (idc == item.ToString()) {
				return monito;
			}
			monito++;
		}
		print ("ERROR: No encontré el idioma " + idc);
		return 0;
	}
	/// <summary>
	/// Returns the localized building name, or the construction's own name when the lookup is
	/// empty.
	/// </summary>
	public string NombreConstru(string cidstring){
		string _name1 = Get("b_" + cidstring);
		if (_name1.Length == 0) {
			return MotorSc.cidString2Constru (cidstring, true).no;
		} else {
			return _name1;
		}
	}
	/// <summary>
	/// Same fallback, for the building description text.
	/// </summary>
	public string TextoConstru(int cid){
		string _name1 = Get("b_text_" + MotorSc.ConstruccionesTodas[cid].noCod);
		if (_name1.Length == 0) {
			return MotorSc.ConstruccionesTodas[cid].texto;
		} else {
			return _name1;
		}
	}
	public void CerrarTodoResume(){
		
	}
	/// <summary>
	/// Prints two semicolon-separated listings, key;fallback text, of every building name and
	/// description that has no localized entry.
	/// </summary>
	public void MostrarBText(){
		string pendejo = "";
		foreach (Motor.ConstruClass cc in MotorSc.ConstruccionesTodas) {
			if (Get ("b_" + cc.noCod).Length == 0) {
				pendejo += "b_" + cc.noCod + ";" + cc.no + "\n";
			}
		}
		print (pendejo);
		pendejo = "";
		foreach (Motor.ConstruClass cc in MotorSc.ConstruccionesTodas) {
			if (Get ("b_text_" + cc.noCod).Length == 0) {
				pendejo += "b_text_" + cc.noCod + ";" + cc.texto + "\n";
			}
		}
		print (pendejo);
	}
	public void VerWeaPaCambiarNombre(){
		weaPaCambiar.SetActive (!weaPaCambiar.activeSelf);
	}
	/// <summary>
	/// Copies the typed name into the persistent data and refreshes the displayed city name.
	/// </summary>
	public void CambiarNombre(){
		DatosEternos.Instance.nombreCiudad = NuevoNombreObjeto.text;
		PonerNombre ();
		if (DatosEternos.Instance.nombreCiudad != null) {
			if (DatosEternos.Instance.nombreCiudad.ToLower ().Contains ("rockgame") | DatosEternos.Instance.nombreCiudad.ToLower ().Contains ("fridaayuda")) {
				MotorSc.gratis = true;
				MotorSc.todoDesbloqueado = true;
			}
		}
	}

	//fuente
	public void CambiaFuenteMax(float tailleFuente){
		this.tailleFuente = tailleFuente;
		if (tailleFuente > 1.2f && Screen.width/Screen.height < 2) {
			fondoTutorial.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (fondoTutorial.GetComponent<RectTransform> ().anchoredPosition.x, 100f);
			versiones.GetComponent<RectTransform> ().anchorMin = new Vector2 (1f, 0f);
			versiones.GetComponent<RectTransform> ().anchorMax = new Vector2 (1f, 0f);
			versiones.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-236f, 1f);
			versiones.GetComponent<TMP_Text> ().alignment = TextAlignmentOptions.BottomRight;
		} else {
			fondoTutorial.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (fondoTutorial.GetComponent<RectTransform> ().anchoredPosition.x, 0f);
			versiones.GetComponent<RectTransform> ().anchorMin = new Vector2 (0f, 0f);
			versiones.GetComponent<RectTransform> ().anchorMax = new Vector2 (0f, 0f);
			versiones.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (306f, 1f);
			versiones.GetComponent<TMP_Text> ().alignment = TextAlignmentOptions.BottomLeft;
		}
		// The scale is multiplied by the screen height over 1080, so a scale of 1 becomes 2 on a
		// 2160-pixel-tall screen.
		CambiarFuente (tailleFuente*Screen.height/1080);
		// Larger fonts get a shorter info panel: 800 at scale 1, and about 472 at scale 1.5, since
		// 1.5^1.3 is about 1.69.
		float aleturita = 800f/(Mathf.Pow(tailleFuente,1.3f));
		repereYeyuna.GetComponent<RectTransform>().sizeDelta = new Vector2 (repereYeyuna.GetComponent<RectTransform>().sizeDelta.x, aleturita);
		repereYeyuna.GetComponent<ajustaMask>().maxH = aleturita;
		ActualizaBotones(true);
		PlayerPrefs.SetFloat ("configuracion_fuente", tailleFuente);
		skolkaFuente.text = Mathf.Round (tailleFuente * 100).ToString();
	}
}
