/*
 * Unlocks Steam achievements by checking game state against fixed thresholds and then uploading
 * the result. AlgunLogroFinal works from a final score and the biome chosen in DatosEternos. It
 * uses Estrellas to count how many of that biome's rule paths have a stored victory flag in
 * PlayerPrefs. AlgunLogro reads live city state from MotorSc: indicator values through
 * ControlSc.MiVG, building counts through cidString2Constru, and accumulated resources through the
 * resource tables. Both checkers return at once when SteamManager is not initialized, and each
 * ends with one StoreStats call after all of its SetAchievement calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Steamworks;

using System.Text; //encoding





public class SteamTest : MonoBehaviour{
	public Motor MotorSc;

    // Start is called before the first frame update
    void Start(){
    	if( !SteamManager.Initialized)
    		return;
	}


    void Update(){
    	if( !SteamManager.Initialized)
    		return;
    }


    /// <summary>
    /// Meant to be called once the game ends. puntaje is the final score, and the chosen biome
    /// comes from DatosEternos.Instance.biomaElecto.
    /// </summary>
    public void AlgunLogroFinal(int puntaje){	// logros que deben pasarse despues de terminar el juego
    	// The early return keeps every SteamUserStats call below, StoreStats included, from
    	// running without an initialized Steam session.
    	if( !SteamManager.Initialized)
    		return;

		// The checks are independent rather than else-if, so a high score also sets every lower
		// tier. For example, 2500 sets the first two but not the one at 10000.
		if(puntaje>=1000){
			SteamUserStats.SetAchievement("POINTS_10K");
		}
		if(puntaje>=2000){
			SteamUserStats.SetAchievement("POINTS_20K");
		}
		if(puntaje>=10000){
			SteamUserStats.SetAchievement("POINTS_30K");
		}


    	// Each biome index from 0 to 4 has the same four checks: playing it at all, scoring at
    	// least 1000, scoring at least 5000, and holding three stars in it. For example, biome 2
    	// with a score of 6000 sets the _1, _2 and _3 entries of that group.
    	if( DatosEternos.Instance.biomaElecto==0){
    		SteamUserStats.SetAchievement("TEMPERADO_1");
    	}
    	if( DatosEternos.Instance.biomaElecto==0 && puntaje>=1000){
    		SteamUserStats.SetAchievement("TEMPERADO_2");
    	}
    	if( DatosEternos.Instance.biomaElecto==0 && puntaje>=5000){
    		SteamUserStats.SetAchievement("TEMPERADO_3");
    	}
    	// Estrellas returns -1 when the biome's rules file is missing, which never equals 3, so
    	// this achievement is simply skipped in that case.
    	if( DatosEternos.Instance.biomaElecto==0 && Estrellas(0)==3 ){
    		SteamUserStats.SetAchievement("TEMPERADO3_1");
    	}


    	if( DatosEternos.Instance.biomaElecto==1){
    		SteamUserStats.SetAchievement("DESIERTO_1");
    	}
    	if( DatosEternos.Instance.biomaElecto==1 && puntaje>=1000){
    		SteamUserStats.SetAchievement("DESIERTO_2");
    	}
    	if( DatosEternos.Instance.biomaElecto==1 && puntaje>=5000){
    		SteamUserStats.SetAchievement("DESIERTO_3");
    	}
    	if( DatosEternos.Instance.biomaElecto==1 && Estrellas(1)==3 ){
    		SteamUserStats.SetAchievement("DESIERTO3_1");
    	}


    	if( DatosEternos.Instance.biomaElecto==2){
    		SteamUserStats.SetAchievement("ARCHIPIELAGO_1");
    	}
    	if( DatosEternos.Instance.biomaElecto==2 && puntaje>=1000){
    		SteamUserStats.SetAchievement("ARCHIPIELAGO_2");
    	}
    	if( DatosEternos.Instance.biomaElecto==2 && puntaje>=5000){
    		SteamUserStats.SetAchievement("ARCHIPIELAGO_3");
    	}
    	if( DatosEternos.Instance.biomaElecto==2 && Estrellas(2)==3 ){
    		SteamUserStats.SetAchievement("ARCHIPIELAGO3_1");
    	}


    	if( DatosEternos.Instance.biomaElecto==3){
    		SteamUserStats.SetAchievement("VALDIVIA_1");
    	}
    	if( DatosEternos.Instance.biomaElecto==3 && puntaje>=1000){
    		SteamUserStats.SetAchievement("VALDIVIA_2");
    	}
    	if( DatosEternos.Instance.biomaElecto==3 && puntaje>=5000){
    		SteamUserStats.SetAchievement("VALDIVIA_3");
    	}
    	if( DatosEternos.Instance.biomaElecto==3 && Estrellas(3)==3 ){
    		SteamUserStats.SetAchievement("VALDIVIA3_1");
    	}


		if( DatosEternos.Instance.biomaElecto==4){
    		SteamUserStats.SetAchievement("RUINAS_1");
    	}
	   	if( DatosEternos.Instance.biomaElecto==4 && puntaje>=1000){
    		SteamUserStats.SetAchievement("RUINAS_2");
    	}
    	if( DatosEternos.Instance.biomaElecto==4 && puntaje>=5000){
    		SteamUserStats.SetAchievement("RUINAS_3");
    	}
    	if( DatosEternos.Instance.biomaElecto==4 && Estrellas(4)==3 ){
    		SteamUserStats.SetAchievement("RUINAS3_1");
    	}


    	// SetAchievement only changes the local stats, and this call sends them to Steam, so it
    	// has to come after all of the checks above.
    	SteamUserStats.StoreStats();
    }


    /// <summary>
    /// Counts how many paths listed in the biome's rules file have a stored victory flag, or
    /// returns -1 if the file cannot be loaded.
    /// </summary>
    public int Estrellas(int bioma){

        int nEstrellasDesbloqueadas=0;

        // Resources.Load looks for a TextAsset under a Resources folder at
        // Reglas/reglasBioma_<bioma>, for example Reglas/reglasBioma_3.
        TextAsset jsonFileConstrus=Resources.Load<TextAsset>("Reglas/reglasBioma_"+bioma);

        if( jsonFileConstrus==null ){
            return -1;
        }

        var vecCosas=new List<MainMenu.PathClass>();
        
        // The JSON is parsed into construsClasesTodas, and each string in its pathInfo list is one
        // path entry.
        foreach(var picle in JsonUtility.FromJson<construsClasesTodas>(jsonFileConstrus.text).pathInfo){
            MainMenu.PathClass miPicle=new MainMenu.PathClass();
            // Only the text before the first comma is used. An entry with no comma gives the whole
            // string as element 0.
            string[] separaPicle=picle.Split(',');
            // The flag key is built as Victoria_<bioma>_<first field>. For example, bioma 1 with
            // an entry "a,b" reads Victoria_1_a. Only the value 1 counts, and a missing key reads
            // as 0.
            if(PlayerPrefs.GetInt("Victoria_"+bioma+"_"+separaPicle[0], 0)==1)
                nEstrellasDesbloqueadas+=1;
        }
        return nEstrellasDesbloqueadas;
    }


    /// <summary>
    /// Checks achievements that can be earned during play; it can be called repeatedly because each
    /// condition is tested from the current state.
    /// </summary>
    public void AlgunLogro(){	// logros que se revisan durante el juego
    	if( !SteamManager.Initialized)
    		return;


    	// MiVG is called again for every threshold, so each tier is tested against the value read
    	// at that moment.
    	if(MotorSc.ControlSc.MiVG("verdes")>=20){
			SteamUserStats.SetAchievement("GREEN_AREAS_1");
    	}
		if(MotorSc.ControlSc.MiVG("verdes")>=300){
			SteamUserStats.SetAchievement("GREEN_AREAS_2");
		}
		if(MotorSc.ControlSc.MiVG("verdes")>=1500){
			SteamUserStats.SetAchievement("GREEN_AREAS_3");
		}


	   	if(MotorSc.ControlSc.MiVG("deporte")>=20){
			SteamUserStats.SetAchievement("SPORTS_1");
		}
		if(MotorSc.ControlSc.MiVG("deporte")>=200){
			SteamUserStats.SetAchievement("SPORTS_2");
		}
		if(MotorSc.ControlSc.MiVG("deporte")>=1000){
			SteamUserStats.SetAchievement("SPORTS_3");
		}

	   	if(MotorSc.ControlSc.MiVG("cultura")>=20){
			SteamUserStats.SetAchievement("CULTURE_1");
		}
		if(MotorSc.ControlSc.MiVG("cultura")>=200){
			SteamUserStats.SetAchievement("CULTURE_2");
		}
		if(MotorSc.ControlSc.MiVG("cultura")>=1000){
			SteamUserStats.SetAchievement("CULTURE_3");
		}


	   	if(MotorSc.ControlSc.MiVG("fe")>=10){
			SteamUserStats.SetAchievement("FAITH_1");
		}
		if(MotorSc.ControlSc.MiVG("fe")>=150){
			SteamUserStats.SetAchievement("FAITH_2");
		}
		if(MotorSc.ControlSc.MiVG("fe")>=1000){
			SteamUserStats.SetAchievement("FAITH_3");
		}


	   	// These tiers rise by a few points each, so happiness from 10 to 20 covers all four.
	   	if(MotorSc.ControlSc.MiVG("bienestar")>=10){
			SteamUserStats.SetAchievement("FELIZ_1");
		}
		if(MotorSc.ControlSc.MiVG("bienestar")>=14){
			SteamUserStats.SetAchievement("FELIZ_2");
		}
		if(MotorSc.ControlSc.MiVG("bienestar")>=18){
			SteamUserStats.SetAchievement("FELIZ_3");
		}
		if(MotorSc.ControlSc.MiVG("bienestar")>=20){
			SteamUserStats.SetAchievement("FELIZ_4");
		}
		// The low-happiness achievements also need a population of at least 5000. Because the
		// thresholds are 5, 0 and -10, a value of -10 meets all three.
		if(MotorSc.ControlSc.MiVG("bienestar")<=5 && MotorSc.ControlSc.MiVG("poblacion")>=5000){
			SteamUserStats.SetAchievement("FELIZ_01");	// infeliz
		}
		if(MotorSc.ControlSc.MiVG("bienestar")<=0 && MotorSc.ControlSc.MiVG("poblacion")>=5000){
			SteamUserStats.SetAchievement("FELIZ_02");	// muy infeliz
		}
		if(MotorSc.ControlSc.MiVG("bienestar")<=-10 && MotorSc.ControlSc.MiVG("poblacion")>=5000){
			SteamUserStats.SetAchievement("FELIZ_03");	// muy infeliz
		}


	   	if(MotorSc.ControlSc.MiVG("vidaNocturna")>=20){
			SteamUserStats.SetAchievement("NIGHT_LIFE_1");
		}
		if(MotorSc.ControlSc.MiVG("vidaNocturna")>=200){
			SteamUserStats.SetAchievement("NIGHT_LIFE_2");
		}
		if(MotorSc.ControlSc.MiVG("vidaNocturna")>=1200){
			SteamUserStats.SetAchievement("NIGHT_LIFE_3");
		}


	   	if(MotorSc.ControlSc.MiVG("poblacion")>=1000){
			SteamUserStats.SetAchievement("POPULATION_1");
		}
		if(MotorSc.ControlSc.MiVG("poblacion")>=75000){
			SteamUserStats.SetAchievement("POPULATION_2");
		}
		if(MotorSc.ControlSc.MiVG("poblacion")>=200000){
			SteamUserStats.SetAchievement("POPULATION_3");
		}
		// Both SINGAPUR tiers also require DatosEternos.Instance.LReal to equal exactly 50.
		if(MotorSc.ControlSc.MiVG("poblacion")>=40000 && DatosEternos.Instance.LReal==50){
			SteamUserStats.SetAchievement("SINGAPUR_1");
		}
		if(MotorSc.ControlSc.MiVG("poblacion")>=70000 && DatosEternos.Instance.LReal==50){
			SteamUserStats.SetAchievement("SINGAPUR_2");
		}


	   	if(MotorSc.ControlSc.MiVG("contaminacion")>=1000){
			SteamUserStats.SetAchievement("CONTAMINACION_1");
		}
		if(MotorSc.ControlSc.MiVG("contaminacion")>=10000){
			SteamUserStats.SetAchievement("CONTAMINACION_2");
		}


		// Compound achievements need every listed indicator to reach its threshold at the same
		// time.
		if(MotorSc.ControlSc.MiVG("vidaNocturna")>=200 && MotorSc.ControlSc.MiVG("verdes")>=200 && MotorSc.ControlSc.MiVG("autoorganizacion")>=200 && MotorSc.ControlSc.MiVG("bienestar")>=15){
			SteamUserStats.SetAchievement("COOL_CITY");
		}
		if(MotorSc.ControlSc.MiVG("cultura")>=100 && MotorSc.ControlSc.MiVG("deporte")>=200 && MotorSc.ControlSc.MiVG("fe")>=100 && MotorSc.ControlSc.MiVG("bienestar")>=14){
			SteamUserStats.SetAchievement("FAITH_SPORT");
		}


	   	if(MotorSc.ControlSc.MiVG("autoorganizacion")>=200 && MotorSc.ControlSc.MiVG("bienestar")>=12){
			SteamUserStats.SetAchievement("ANARQUIA_1");
		}
		if(MotorSc.ControlSc.MiVG("autoorganizacion")>=400 && MotorSc.ControlSc.MiVG("bienestar")>=13){
			SteamUserStats.SetAchievement("ANARQUIA_2");
		}


		if(MotorSc.cidString2Constru("villa", true).nHay>=10){	// CIUDAD-JARDÍN
			SteamUserStats.SetAchievement("VILLAS");
		}
		// The call with false comes first so that, through && short-circuiting, nHay is read from
		// the call with true only when that building type exists. The same pattern repeats for the
		// buildings below.
		if(MotorSc.cidString2Constru("molinoAgua",false)!=null && MotorSc.cidString2Constru("molinoAgua", true).nHay>=10 ){
			SteamUserStats.SetAchievement("MILLS");
		}


	   	if(MotorSc.cidString2Constru("banco",false)!=null && MotorSc.cidString2Constru("banco", true).nHay>=20){
			SteamUserStats.SetAchievement("BANCO_1");
		}
		if(MotorSc.cidString2Constru("banco",false) !=null && MotorSc.cidString2Constru("banco", true).nHay>=100){
			SteamUserStats.SetAchievement("BANCO_2");
		}


	   	if(MotorSc.cidString2Constru("HLM0",false)!=null && MotorSc.cidString2Constru("HLM0", true).nHay>=40){
			SteamUserStats.SetAchievement("WELFARE_1");
		}
		if(MotorSc.cidString2Constru("HLM2",false)!=null && MotorSc.cidString2Constru("HLM2", true).nHay>=400){
			SteamUserStats.SetAchievement("WELFARE_2");
		}


	   	if(MotorSc.cidString2Constru("campo",false)!=null && MotorSc.cidString2Constru("campo", true).nHay>=4000){
			SteamUserStats.SetAchievement("GRANJA_1");
		}
		if(MotorSc.cidString2Constru("campo",false)!=null && MotorSc.cidString2Constru("campo", true).nHay>=7000){
			SteamUserStats.SetAchievement("GRANJA_2");
		}


	   	if(MotorSc.cidString2Constru("rebelde",false)!=null && MotorSc.cidString2Constru("rebelde", true).nHay>=20){
			SteamUserStats.SetAchievement("REBELDES_1");
		}
		if(MotorSc.cidString2Constru("rebelde",false)!=null && MotorSc.cidString2Constru("rebelde", true).nHay>=50){
			SteamUserStats.SetAchievement("REBELDES_2");
		}


	   	if(MotorSc.cidString2Constru("abandonado",false)!=null && MotorSc.cidString2Constru("abandonado", true).nHay>=100){
			SteamUserStats.SetAchievement("CRISIS_1");
		}
		if(MotorSc.cidString2Constru("abandonado",false)!=null && MotorSc.cidString2Constru("abandonado", true).nHay>=1000){
			SteamUserStats.SetAchievement("CRISIS_2");
		}


	   	if(MotorSc.cidString2Constru("campoCalabaza",false)!=null && MotorSc.cidString2Constru("campoCalabaza", true).nHay>=10){
			SteamUserStats.SetAchievement("CALABAZA_1");
		}
		if(MotorSc.cidString2Constru("campoCalabaza",false)!=null && MotorSc.cidString2Constru("campoCalabaza", true).nHay>=100){
			SteamUserStats.SetAchievement("CALABAZA_2");
		}


	   	if(MotorSc.cidString2Constru("fantasma",false)!=null && MotorSc.cidString2Constru("fantasma", true).nHay>=1){
			SteamUserStats.SetAchievement("ENCANTADA_1");
		}
		if(MotorSc.cidString2Constru("fantasma",false)!=null && MotorSc.cidString2Constru("fantasma", true).nHay>=10){
			SteamUserStats.SetAchievement("ENCANTADA_2");
		}


		// FISHING needs both building types to exist and both counts to be reached together: 10 of
		// one and 50 of the other.
		if(MotorSc.cidString2Constru("muelle",false)!=null && MotorSc.cidString2Constru("pescadores",false)!=null && MotorSc.cidString2Constru("muelle", true).nHay>=10 && MotorSc.cidString2Constru("pescadores", true).nHay>=50){
			SteamUserStats.SetAchievement("FISHING");
		}


		if(MotorSc.cidString2Constru("panelSolar",false)!=null && MotorSc.cidString2Constru("eolica",false)!=null && MotorSc.cidString2Constru("panelSolar", true).nHay>=100 && MotorSc.cidString2Constru("eolica", true).nHay>=100){
			SteamUserStats.SetAchievement("CLEAN");
		}


		// Both MURICA tiers check that all four building types exist before reading any of their
		// four counts.
		if(MotorSc.cidString2Constru("mall",false)!=null && MotorSc.cidString2Constru("pobla",false)!=null && MotorSc.cidString2Constru("pechonhos",false)!=null && MotorSc.cidString2Constru("estacionamiento",false)!=null && MotorSc.cidString2Constru("mall", true).nHay>=5 && MotorSc.cidString2Constru("pobla", true).nHay>=100 && MotorSc.cidString2Constru("pechonhos", true).nHay>=100 && MotorSc.cidString2Constru("estacionamiento", true).nHay>=50){
			SteamUserStats.SetAchievement("MURICA_1");
		}
		if(MotorSc.cidString2Constru("mall",false)!=null && MotorSc.cidString2Constru("pobla",false)!=null && MotorSc.cidString2Constru("pechonhos",false)!=null && MotorSc.cidString2Constru("estacionamiento",false)!=null && MotorSc.cidString2Constru("mall", true).nHay>=20 && MotorSc.cidString2Constru("pobla", true).nHay>=500 && MotorSc.cidString2Constru("pechonhos", true).nHay>=1000 && MotorSc.cidString2Constru("estacionamiento", true).nHay>=100){
			SteamUserStats.SetAchievement("MURICA_2");
		}


		// The resource name is turned into an index, the index selects a key from
		// RecursosAcumulablesX, and that key reads the stored amount from misRecursosAcumulablesX.
		if(MotorSc.misRecursosAcumulablesX[MotorSc.RecursosAcumulablesX[MotorSc.recursoAcumulableString2int("madera")]]>=5000){
			SteamUserStats.SetAchievement("MADERA_0");
		}


		// ContainsKey runs first so that the indexer is only used once the food key is present in
		// misRecursosAcumulablesTasaBruta.
		if(MotorSc.misRecursosAcumulablesTasaBruta.ContainsKey( MotorSc.RecursosAcumulablesX[MotorSc.recursoAcumulableString2int("comida")] ) && MotorSc.misRecursosAcumulablesTasaBruta[MotorSc.RecursosAcumulablesX[MotorSc.recursoAcumulableString2int("comida")]]>= 100000){
			SteamUserStats.SetAchievement("COMIDA_1");
		}
		if(MotorSc.misRecursosAcumulablesTasaBruta.ContainsKey( MotorSc.RecursosAcumulablesX[MotorSc.recursoAcumulableString2int("comida")] ) && MotorSc.misRecursosAcumulablesTasaBruta[MotorSc.RecursosAcumulablesX[MotorSc.recursoAcumulableString2int("comida")]]>= 200000){
			SteamUserStats.SetAchievement("COMIDA_2");
		}


		
        // One upload covers every achievement set during this check.
        SteamUserStats.StoreStats();
    }

}   
