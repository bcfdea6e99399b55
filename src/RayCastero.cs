/*
 * On start, fetches the GraphicRaycaster and EventSystem from its own GameObject; its per-frame
 * update does no work.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;   // Dictionary

using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using Debug = UnityEngine.Debug;
using Rnd = UnityEngine.Random;

public class RayCastero : MonoBehaviour{
	//Instancias
	GraphicRaycaster m_Raycaster;
	PointerEventData m_PointerEventData;
	EventSystem m_EventSystem;

	public Motor MotorSc;
 	
 	void Start(){
        // GetComponent searches only this GameObject, so either field stays null when that
        // component is elsewhere.
        m_Raycaster = GetComponent<GraphicRaycaster>();
        //Fetch the Event System from the Scene
        m_EventSystem = GetComponent<EventSystem>();
    }

    void Update(){
    }
}   
