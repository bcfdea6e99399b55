/*
 * Moves the camera and runs part of the on-screen HUD for the partial Control class. FixedUpdate
 * reads the rebindable keys from GameManager.GM and works in one of two modes: with airMode set it
 * pans over the ground plane, sets zoom targets, orbits and tilts the view, and otherwise it flies
 * freely under mouse look. LateUpdate then eases the camera's orthographic size and field of view
 * toward the zoom targets FixedUpdate set. The Avisar methods show timed banners.
 * PoneCuadroRecursos and PoneVariablesGlobales rebuild the resource and global-variable panels
 * only when the number of shown entries changes, and TextoGlobales then fills the variable rows by
 * position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using SpiffyBit.Localization;

// This class is the one that controls the camera motion doing raycasting

public partial class Control : MonoBehaviour
{
    /// <summary>
    /// Returns true only when the construction at index cid is marked costero. A negative cid
    /// returns false before any indexing, and every other case, the minaHierro one included, also
    /// yields false.
    /// </summary>
    public bool MuestraPosicionamiento(int cid)
    {
        if (cid < 0) return false;
        if (MotorSc.ConstruccionesTodas[cid].costero) return true;
        if (MotorSc.ConstruccionesTodas[cid].noCod == "minaHierro") return false;
        
        return false;
    }


    void FixedUpdate()
    {
        // While the cambiandoNombre field has focus the whole step is skipped, so keys typed into
        // it don't pan, zoom or rotate the camera.
        if (cambiandoNombre.isFocused) return;
        // Held rather than pressed, so the M key grants all resources again on every fixed step
        // while it stays down.
        if (MotorSc.mostrarProbando && Input.GetKey(KeyCode.M))
        {
            MotorSc.GanarTodosLosRecursos();
        }


        if (airMode)
        {

            // ejeX and ejeY are fields that keep their values between steps, which lets
            // GetSmoothRawAxis ramp them up and down instead of jumping between -1, 0 and 1.
            GetSmoothRawAxis(Input.GetKey(GameManager.GM.right), Input.GetKey(GameManager.GM.left), ref ejeX);
            GetSmoothRawAxis(Input.GetKey(GameManager.GM.forward), Input.GetKey(GameManager.GM.backward), ref ejeY);

            if (ejeX != 0 && !MotorSc.estaPausado)
            {
                // Negating Cross(forward, up) gives the camera's right direction, so a positive
                // ejeX pans right.
                Vector3 vertical = -Vector3.Cross(transform.forward.normalized, transform.up.normalized);

                // Sideways steps are half the size of forward ones and scale with orthographicSize
                // / 13, so panning speeds up as the view zooms out. With ejeX = 1 and size 26 the
                // step is 1 * 0.5 * 26 / 13 = 1 unit. Only x and z are clamped.
                Vector3 nf = transform.position + ejeX * vertical * 0.5f * Camera.main.orthographicSize / 13;
                    transform.position = new Vector3(LimitePosicion(nf.x), nf.y, LimitePosicion(nf.z));
            }
            if (ejeY != 0 && !MotorSc.estaPausado)
            {
                // Forward is flattened to XZ so panning never changes height. It is not
                // renormalised, so the more the camera looks down, the shorter each forward step
                // becomes.
                Vector3 horizontal = new Vector3(transform.forward.normalized.x, 0, transform.forward.normalized.z);
                Vector3 nf = transform.position + ejeY * horizontal * Camera.main.orthographicSize / 13;
                transform.position = new Vector3(LimitePosicion(nf.x), nf.y, LimitePosicion(nf.z));
            }

            // Edge scrolling uses a full step instead of the smoothed axis, at the same scales as
            // the keys: half a step sideways and a whole step forward or back.
            if (DatosEternos.Instance.mueveBordes && !MotorSc.estaPausado)
            {
                // Edge scrolling is clamped by LimitePosicion after the moves, as keyboard panning is.
                if (Input.mousePosition.x >= Screen.width - mDelta)
                {
                    Vector3 vertical = -Vector3.Cross(transform.forward.normalized, transform.up.normalized);
                    transform.position = transform.position + vertical * 0.5f * Camera.main.orthographicSize / 13;
                }

                if (Input.mousePosition.x <= 0 + mDelta)
                {
                    Vector3 vertical = -Vector3.Cross(transform.forward.normalized, transform.up.normalized);
                    transform.position = transform.position - vertical * 0.5f * Camera.main.orthographicSize / 13;
                }



                if (Input.mousePosition.y >= Screen.height - mDelta)
                {
                    Vector3 horizontal = new Vector3(transform.forward.normalized.x, 0, transform.forward.normalized.z);
                    transform.position = transform.position + horizontal * Camera.main.orthographicSize / 13;
                }

                if (Input.mousePosition.y <= 0 + mDelta)
                {
                    Vector3 horizontal = new Vector3(transform.forward.normalized.x, 0, transform.forward.normalized.z);
                    transform.position = transform.position - horizontal * Camera.main.orthographicSize / 13;
                }
                // A single clamp after all four edge checks also covers a corner, where two of the
                // moves apply in the same step.
                transform.position = new Vector3(LimitePosicion(transform.position.x), transform.position.y, LimitePosicion(transform.position.z));
            }



            // Zoom input is ignored while the policy, achievements or construction-help menus are
            // open, so scrolling inside them leaves the camera alone.
            if (!menuPolitica.activeSelf && !menuLogros.activeSelf && !menuAyudaConstrus.activeSelf)
            {
                // Each zoom key changes the target by 1 per fixed step while it is held, and the
                // result stays within [zoomMin, zoomMax].
                zoom -= Input.GetAxis("Mouse ScrollWheel") * zoomSensitivity;
                if (Input.GetKey(GameManager.GM.zoomIn) && !MotorSc.estaPausado) zoom += 1;
                if (Input.GetKey(GameManager.GM.zoomOut) && !MotorSc.estaPausado) zoom -= 1;
                zoom = Mathf.Clamp(zoom, zoomMin, zoomMax);

                zoomField -= Input.GetAxis("Mouse ScrollWheel") * zoomSensitivity * 2;
                zoomField = Mathf.Clamp(zoomField, zoomMin * 2, zoomMax * 2);

                // The final zoomField is taken from zoom, with the clamp range set by the
                // projection. LateUpdate eases fieldOfView toward this value.
                if (Camera.main.orthographic)  // estoy en perspectiva o en isométrico
                    zoomField = Mathf.Clamp(zoom, zoomMin, zoomMax);
                else
                    zoomField = Mathf.Clamp(zoom, 2 * zoomMin, 2 * zoomMax);
            }




            if (Input.GetKey(GameManager.GM.rotaLeft) && !MotorSc.estaPausado)
            {
                // Casts a ray of up to 1000 units along the view direction and orbits about world
                // up around the point it hits.
                Physics.Raycast(transform.position, transform.forward, out hit, 1000.0f);
                Vector3 coordenadas_hit = new Vector3(hit.point.x, hit.point.y, hit.point.z);
                // Inside FixedUpdate, Time.deltaTime is the fixed step length, so the orbit turns
                // at 40 degrees per second.
                this.transform.RotateAround(coordenadas_hit, Vector3.up, 40 * Time.deltaTime);
            }

            // Same orbit in the opposite direction. If both rotate keys are held, the two turns
            // cancel out.
            if (Input.GetKey(GameManager.GM.rotaRight) && !MotorSc.estaPausado)
            {
                Physics.Raycast(transform.position, transform.forward, out hit, 1000.0f);
                Vector3 coordenadas_hit = new Vector3(hit.point.x, hit.point.y, hit.point.z);
                this.transform.RotateAround(coordenadas_hit, Vector3.up, -40 * Time.deltaTime);
            }


            if ((Input.GetKey(GameManager.GM.tiltA) || Input.GetKey(GameManager.GM.tiltB)) && !MotorSc.estaPausado && airMode)
            {
                // Advances the tutorial when its current step is waiting for the tiltL action.
                PasaTutorial("tiltL");
                // Keeps the view between nearly straight down (forward.y = -0.95) and forward.y =
                // -0.45. tiltA stops at the first limit and tiltB at the second, while a key
                // moving back into range still works.
                if (!(transform.forward.y < -0.95f && Input.GetKey(GameManager.GM.tiltA)) &&
                    !(transform.forward.y > -0.45f && Input.GetKey(GameManager.GM.tiltB)))
                {
                    // With both tilt keys held, tiltA takes precedence. The pivot is
                    // MotorSc.Listeneros at 10 degrees per second.
                    if (Input.GetKey(GameManager.GM.tiltA))
                        this.transform.RotateAround(MotorSc.Listeneros.transform.position, -transform.right, -10 * Time.deltaTime);
                    else
                        this.transform.RotateAround(MotorSc.Listeneros.transform.position, transform.right, -10 * Time.deltaTime);

                    // Saves the new pitch for the current projection only, so isometric and
                    // perspective views each keep their own tilt.
                    if (eraIsometrico)
                        inclinacionIso = transform.rotation.eulerAngles.x;
                    else
                        inclinacionPer = transform.rotation.eulerAngles.x;
                }

            }

        }




        else
        {
            // Free-flight mode: the camera does not move at all while the game is paused.
            if (!MotorSc.estaPausado)
            { 
                GetSmoothRawAxis(Input.GetKey(GameManager.GM.right), Input.GetKey(GameManager.GM.left), ref ejeX);
                GetSmoothRawAxis(Input.GetKey(GameManager.GM.forward), Input.GetKey(GameManager.GM.backward), ref ejeY);
                if (ejeX != 0)
                {

                    // The double negation leaves the camera's right vector flattened to XZ. With
                    // rapidezVIaje = 3 and a full axis, a step moves 0.07 units sideways or 0.13
                    // units forward.
                    Vector3 vertical = -new Vector3(-transform.right.x, 0f, -transform.right.z);
                    transform.position = transform.position + ejeX * vertical * 0.07f * rapidezVIaje / 3;

                }
                if (ejeY != 0)
                {

                    Vector3 horizontal = new Vector3(transform.forward.x, 0f, transform.forward.z);
                    transform.position = transform.position + ejeY * horizontal * 0.13f * rapidezVIaje / 3;
                }



                // In this mode the wheel changes speed instead of zoom. Each notch up multiplies
                // it by 1.1, capped at 15, so 3 becomes 3.3; each notch down multiplies it by
                // 0.91, with a floor of 0.2.
                if (Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    rapidezVIaje = Mathf.Min(rapidezVIaje * 1.1f, 15.0f);
                }
                if (Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    rapidezVIaje = Mathf.Max(rapidezVIaje * 0.91f, 0.2f);
                }

                // The left mouse button climbs and the right one descends, both at 0.1 *
                // rapidezVIaje / 3 per step.
                if (Input.GetMouseButton(0))
                {
                    transform.position = transform.position + Vector3.up * 0.1f * rapidezVIaje / 3;
                }
                if (Input.GetMouseButton(1))
                {
                    transform.position = transform.position - Vector3.up * 0.1f * rapidezVIaje / 3;
                }



                // The height floor is applied after the vertical moves, so holding the right
                // button at ground level keeps the camera at y = 0.
                if (transform.position.y < 0)
                {
                    transform.position = new Vector3(transform.position.x, 0f, transform.position.z);    // as we do this is never going to wander off outside the bounds
                }

                // a little bit of physics here to avoid crazy falloff of velocities on ground
                if (rigidbodyp.velocity.magnitude > maxSpeed)
                {
                    // Scales the velocity back to maxSpeed while keeping its direction.
                    rigidbodyp.velocity = rigidbodyp.velocity.normalized * maxSpeed;
                }


                // we modify the yaw value according to mouse x movement
                yat += (speedH * Input.GetAxis("Mouse X"));
                // yat and pitch add up mouse movement across steps, and the rotation is rebuilt
                // from them with zero roll. Subtracting Mouse Y makes an upward mouse movement
                // look up.
                pitch -= (speedV * Input.GetAxis("Mouse Y"));
                // this is the move itself
                transform.eulerAngles = new Vector3(pitch, yat, 0.0f);
            }
        }

        return;
    }


    /// <summary>
    /// Ramps the axis toward ±1 at 8 per second while one key is held, and decays it toward 0 at 5
    /// per second otherwise without crossing zero. With a delta of 0.02, a held key adds 0.16 per
    /// call and reaches 1 after seven calls. After release, 1 falls by 0.1 per call and reaches 0
    /// after ten. Holding both keys counts as neither.
    /// </summary>
    private void GetSmoothRawAxis(bool axisP, bool axisN, ref float axis)
    {
        int valor = (axisP ? 1 : 0) + (axisN ? -1 : 0);   // Signed 1 or 0 re: Input.GetKeyDown(...)
        float vel = 8;                                      // My smoothing speed, variable if you need it
        float cero = 5;                                     // Resolve to zero speed constant
        float delta = Time.unscaledDeltaTime;

        // If direction is pressed, modify Horizontal parameter by a constant rate, in either direction, clamp between [-1.0f, 1.0f]
        // Otherwise, find the closest axis value to zero with a constant rate, but do not overstep zero

        if (valor != 0)
            axis = Mathf.Clamp(axis + (valor * vel * delta), -1.0f, 1.0f);
        else
            axis = Mathf.Clamp01(Mathf.Abs(axis) - (cero * delta)) * Mathf.Sign(axis);
    }

    /// <summary>
    /// Only in airMode, each frame closes a Time.deltaTime * zoomSpeed share of the gap. For
    /// example, zoomSpeed 5 at 60 frames per second moves about 8% of the way per frame. Both
    /// values ease whichever projection is active.
    /// </summary>
    private void LateUpdate()
    {
        if (airMode)
        {

            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, zoom, Time.deltaTime * zoomSpeed);
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, zoomField, Time.deltaTime * zoomSpeed);
        }
    }

    /// <summary>
    /// Same as one forward keyboard pan step, with cuanto standing in for ejeY, and clamped the
    /// same way.
    /// </summary>
    public void AvanzaVerticalmente(float cuanto)
    {
        Vector3 horizontal = new Vector3(transform.forward.normalized.x, 0, transform.forward.normalized.z);
        Vector3 nf = transform.position + cuanto * horizontal * Camera.main.orthographicSize / 13;
        transform.position = new Vector3(LimitePosicion(nf.x), nf.y, LimitePosicion(nf.z));
    }

    /// <summary>
    /// Clamps one horizontal coordinate to [-259, L * escala + 136]. For example, with L * escala =
    /// 500, a value of 700 becomes 636 and -300 becomes -259.
    /// </summary>
    public float LimitePosicion(float x)
    {
        return (Mathf.Max(-259, Mathf.Min(x, MotorSc.L * MotorSc.escala - 64 + 200)));
    }



    /// <summary>
    /// Destroys every object currently tagged Respawn.
    /// </summary>
    public void MataDondeEstoy()
    {
        foreach (GameObject miObjeto in GameObject.FindGameObjectsWithTag("Respawn"))
        {
            Destroy(miObjeto);
        }
    }


    /// <summary>
    /// Destroys every object currently tagged cuboAlcance.
    /// </summary>
    public void MataCubosAlcance()
    {
        foreach (GameObject miObjeto in GameObject.FindGameObjectsWithTag("cuboAlcance"))
        {
            Destroy(miObjeto);
        }
    }


    public void Avisar(string mostrarEsto, float segundos)
    {
        textoAviso.text = mostrarEsto;
        fondoAviso.SetActive(true);
        // Stores an absolute deadline, so a new call replaces both the text and the remaining time
        // of the banner on screen.
        timerAviso = Time.time + segundos;
    }


    public void AvisarMod(string mostrarEsto)
    {
        textoAviso.text = mostrarEsto;
        fondoAviso.SetActive(true);
        // Turns the banner background red for 30 seconds; the colour is not restored here.
        fondoAviso.GetComponent<Image>().color = new Color(0.8f, 0.1f, 0.1f);
        timerAviso = Time.time + 30;
    }

    public void AvisarArriba(string mostrarEsto, float segundos, string color = null, bool esperarOtrosMensajes = true)
    {
        if (esperarOtrosMensajes)
        {
            // The queue-and-show path runs only once segundaVez is above 2; before that, waiting
            // messages are dropped. A message that comes while another is still on screen is
            // queued, and Update shows it when that one ends.
            if (segundaVez > 2)
            {
                if (timerArribaAviso > Time.time)
                {
                    listaAvisosArriba.Add(mostrarEsto); return;
                }
                textoArribaAviso.text = mostrarEsto;
                fondoArribaAviso.SetActive(true);
                timerArribaAviso = Time.time + segundos;
            }
        }
        else
        {
            // With esperarOtrosMensajes false, the message replaces the current one at once and
            // ignores both the queue and segundaVez.
            textoArribaAviso.text = mostrarEsto;
            fondoArribaAviso.SetActive(true);
            timerArribaAviso = Time.time + segundos;
        }
        // Runs when the message is shown, and also when segundaVez is 2 or less; a queued message
        // returns before reaching it. color is a hex code without the '#', for example "FF0000".
        if (color != null)
        {
            Color miColor;
            ColorUtility.TryParseHtmlString("#" + color, out miColor);

            fondoArribaAviso.GetComponent<Image>().color = miColor;
        }
    }


    /// <summary>
    /// Counts resources that have nonzero storage or a nonzero rate. It rebuilds the panel only
    /// when that count differs from cuantosRecursosMuestro, destroying the old rows by their
    /// cosasDeRecursos tag and stacking new rows 50 units apart.
    /// </summary>
    public void PoneCuadroRecursos()
    {

        int cuantosRecursosMuestroNuevo = 0;
        foreach (Motor.RecursosAcumulablesClass miR in MotorSc.RecursosAcumulablesX)
        {
            if (MotorSc.misStorage[miR] != 0 || (MotorSc.misRecursosAcumulablesTasaX.ContainsKey(miR) && MotorSc.misRecursosAcumulablesTasaX[miR] != 0))
            {
                cuantosRecursosMuestroNuevo++;
            }
        }

        if (cuantosRecursosMuestroNuevo == cuantosRecursosMuestro) return;

        cuantosRecursosMuestro = cuantosRecursosMuestroNuevo;

        foreach (GameObject miObjeto in GameObject.FindGameObjectsWithTag("cosasDeRecursos"))
        {
            Destroy(miObjeto);
        }

        float fPosY = 0;

        int nCuantosSonAhora = 0;

        // Starts true and becomes false as soon as any resource is skipped, which decides between
        // the footer and the locked placeholder.
        bool algunoDesbloqueado = true;

        listaCadaRecurso = new List<TextMeshProUGUI>();
        listaCadaRecursoSlike = new List<Image>();


        foreach (Motor.RecursosAcumulablesClass miR in MotorSc.RecursosAcumulablesX)
        {
            if (MotorSc.misStorage[miR] == 0 && (!MotorSc.misRecursosAcumulablesTasaX.ContainsKey(miR) || MotorSc.misRecursosAcumulablesTasaX[miR] == 0))
            {
                algunoDesbloqueado = false;
                continue;
            }
            // After the loop, fPosY is the y of the last row shown, or 0 if no row was shown.
            fPosY = -50 * nCuantosSonAhora;


            var thisRecurso = Instantiate(cuadroRecursoSlike, new Vector3(0, fPosY, 0), Quaternion.identity);

            thisRecurso.GetComponent<TooltipTrigger>().header = Localization.Get("resources_" + miR.nombreCodificado);
            // Descriptions under 10 characters are left out, so the tooltip shows only the header.
            if (Localization.Get("resources_desc_" + miR.nombreCodificado).Length < 10)
            {
                thisRecurso.GetComponent<TooltipTrigger>().content = "";
            }
            else
            {
                thisRecurso.GetComponent<TooltipTrigger>().content = Localization.Get("resources_desc_" + miR.nombreCodificado);
            }
            thisRecurso.transform.GetChild(2).GetComponent<Image>().sprite = miR.icono;

            listaCadaRecursoSlike.Add(thisRecurso);

            nCuantosSonAhora += 1;



            // Passing false keeps the values given to Instantiate as the local position inside
            // textoRecursos.
            thisRecurso.transform.SetParent(textoRecursos.transform, false);
            EventTrigger eventTrigger = thisRecurso.GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerEnter;
            // Hovering any row advances the tutorial step keyed hover.
            entry.callback.AddListener((eventData) => { PasaTutorial("hover"); });
            eventTrigger.triggers.Add(entry);
        }

        if (algunoDesbloqueado)
        {
            // With every resource shown, the potoRecursos footer goes 52.3 units below the last
            // row at x = -66.9. Otherwise the recursoBloqueado placeholder sits at x = -42.4 with
            // the tooltip text from key 301.
            var thisPoto = Instantiate(potoRecursos, new Vector3(-42.4f, fPosY - 52.3f, 0), Quaternion.identity);

            thisPoto.transform.SetParent(textoRecursos.transform, false);
            thisPoto.transform.localPosition = new Vector3(-(26.4f + 40.5f), fPosY - 52.3f - 2.4f, 0);
        }
        else
        {
            var thisSoyOtra = Instantiate(recursoBloqueado, new Vector3(-42.4f, fPosY - 52.3f, 0), Quaternion.identity);

            thisSoyOtra.transform.SetParent(textoRecursos.transform, false);
            thisSoyOtra.transform.localPosition = new Vector3(-(26.4f + 16), fPosY - 52.3f, 0);
            thisSoyOtra.GetComponent<TooltipTrigger>().content = Localization.Get("301");

        }


        // The background height follows the last row. For example, three rows end at fPosY = -100,
        // giving 2 * 100 + 100 = 300.
        fondoRecursos.GetComponent<RectTransform>().sizeDelta = new Vector2(250, -2 * fPosY + 100);

        // Records the bottom row's y for use outside this method.
        finRecursos = fPosY;
    }

    /// <summary>
    /// Advances the tutorial only when its current step exists and its aKey equals que. Any other
    /// key does nothing.
    /// </summary>
    public void PasaTutorial(string que)
    {
        if (DondeVoyTutorial() != null)
        {
            if (DondeVoyTutorial().aKey == que)
            {
                actualizaTutorial(false, true);
            }
        }
    }
    /// <summary>
    /// Same rebuild-on-count-change pattern as the resource panel, for global variables whose value
    /// is nonzero or that are marked mostrarSiempre.
    /// </summary>
    public void PoneVariablesGlobales()
    {

        int cuantasVariablesGlobalesMuestroNuevo = 0;
        foreach (KeyValuePair<Motor.VariableGlobalClass, float> miVG in MotorSc.misVariablesGlobales)
        {
            if (miVG.Value != 0 || miVG.Key.mostrarSiempre)
                cuantasVariablesGlobalesMuestroNuevo++;
        }

        if (cuantasVariablesGlobalesMuestroNuevo == cuantasVariablesGlobalesMuestro) return;

        foreach (GameObject miObjeto in GameObject.FindGameObjectsWithTag("cosasDeVariables"))
        {
            Destroy(miObjeto);
        }

        cuantasVariablesGlobalesMuestro = cuantasVariablesGlobalesMuestroNuevo;

        listaCadaVariableGlobal = new List<TextMeshProUGUI>();
        listaCadaVGSlike = new List<Image>();

        Image thisVG = null;

        float fPosY = 0;

        int nCuantosSonAhora = 0;


        foreach (KeyValuePair<Motor.VariableGlobalClass, float> miVG in MotorSc.misVariablesGlobales)
        {
            if (miVG.Value != 0 || miVG.Key.mostrarSiempre)
            {
                fPosY = -50 * nCuantosSonAhora - 0;

                // Rows sit 20 units to the right and 50 apart. Setting the tag lets the next
                // rebuild find and destroy them.
                thisVG = Instantiate(cuadroVGSlike, new Vector3(0 + 20, fPosY, 0), Quaternion.identity);

                thisVG.GetComponent<TooltipTrigger>().content = miVG.Key.nombre;
                thisVG.transform.GetChild(1).GetComponent<Image>().sprite = miVG.Key.icono;

                listaCadaVGSlike.Add(thisVG);

                nCuantosSonAhora += 1;


                thisVG.transform.SetParent(textoVariables.transform, false);
                thisVG.tag = "cosasDeVariables";
                EventTrigger eventTrigger = thisVG.GetComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((eventData) => { PasaTutorial("hoverVg"); });
                eventTrigger.triggers.Add(entry);
            }
        }


        // The last row shown gets the ultimaVG sprite as its background.
        if (thisVG != null)
            thisVG.GetComponent<Image>().sprite = ultimaVG;

        finVG = fPosY;
        // The height grows by 50 per extra row. For example, three rows end at fPosY = -100,
        // giving 80 + 100 = 180.
        fondoVariablesGlobales.GetComponent<RectTransform>().sizeDelta = new Vector2(154, 80 - fPosY);
    }

    /// <summary>
    /// Writes each shown variable's formatted value into child 0 of its row, matching rows by
    /// position. listaCadaVGSlike must have been built from the same set of shown variables, or the
    /// index can run past its end.
    /// </summary>
    public void TextoGlobales()
    {
        int nCuantosTocan = 0;
        foreach (KeyValuePair<Motor.VariableGlobalClass, float> miVG in MotorSc.misVariablesGlobales)
        {
            // The same test as PoneVariablesGlobales, so each value goes to its own entry.
            if (miVG.Key.mostrarSiempre || miVG.Value != 0)
            {
                listaCadaVGSlike[nCuantosTocan].transform.GetChild(0).GetComponent<TMP_Text>().text = Float2KMComas(miVG.Value, false, false);
                nCuantosTocan ++;
            }
        }
    }
}
