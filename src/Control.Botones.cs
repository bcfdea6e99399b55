/*
 * Builds and runs the construction bar of the Control behaviour and the text panels tied to it.
 * ActualizaBotones destroys every object tagged botonConstru and recreates round category buttons
 * and square building buttons from MotorSc's lists. It wires clicks to ApretarBotonCategoria and
 * ApretarBoton, and hovers to the pre-build preview. Those handlers write the shared selection
 * fields whichBuilding, tipoSeleccionado, cidInforma and recInforma, then rebuild or repaint the
 * bar. A category click sets whichBuilding to -2 before a forced rebuild, so the rebuild can
 * select that category's first building. TextoRecursos2, TextoVariables and TextoInformativoAntes
 * turn engine data into rich text.
 */
using System;
using System.Collections.Generic;
using SpiffyBit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Control : MonoBehaviour
{
	/// <summary>
	/// Rebuilds the whole bar unless the count of visible buildings is unchanged and obligado is
	/// false. For example, with 10 visible buildings and edificiosDesbloqueados already 10, a call
	/// with obligado false returns at once. Each run replaces botonPosicion and
	/// listaTodosBotonesCuadrados with fresh collections, so references taken before a rebuild
	/// point at stale ones. Category buttons are placed first because the square buttons use the
	/// leftmost category x as their origin.
	/// </summary>
	public void ActualizaBotones(bool obligado = true)
	{
		if (this.edificiosDesbloqueados == this.MotorSc.construsVisibles.Count && !obligado)
		{
			return;
		}
		this.botonPosicion = new Dictionary<string, Vector3>();
		this.listaTodosBotonesCuadrados = new List<Button>();
		// The count is stored at the start of the rebuild, so the early-return test compares
		// against it on the next call.
		this.edificiosDesbloqueados = this.MotorSc.construsVisibles.Count;
		Button button = null;
		float posX = 0f;
		int botonesPorFila = 12;
		this.botonesDeConstru = new List<GameObject>();
		// Old buttons are found by tag, so every button created below is tagged botonConstru; an
		// untagged one would survive the next rebuild. Unity's Destroy takes effect at the end of
		// the frame, so the old buttons still exist while the new ones are built.
		GameObject[] botonesViejos = GameObject.FindGameObjectsWithTag("botonConstru");
		for (int i = 0; i < botonesViejos.Length; i++)
		{
			Destroy(botonesViejos[i]);
		}
		bool marcarHechas = false;
		// When exactly one building is recorded as done, every visible building is added to
		// construsHechas during this pass, so none of them gets the new-item marker.
		if (this.MotorSc.construsHechas.Count == 1)
		{
			marcarHechas = true;
		}
		int cuantosArriba = 0;
		int cuantosEnCategoria = 0;
		bool primerBoton = true;
		// Collects categories that hold a buildable building not yet in construsHechas; it is
		// filled in the building loop further down.
		List<Motor.TiposConstrusClass> tiposConNuevas = new List<Motor.TiposConstrusClass>();
		if (this.MotorSc.construsVisibles != null)
		{
			foreach (Motor.TiposConstrusClass tipoc in this.MotorSc.TiposConstrusX)
			{
				// Categories go leftwards from x = -200 in steps of 58: the first at -200, the
				// second at -258, the third at -316. posX keeps the x of the last category for the
				// panel width below.
				posX = -200f - cuantosArriba * 58;
				bool mostrarCategoria = false;
				// A category gets a button if it is in either tiposPosibles or tiposVisibles; both
				// branches create the same round button at the current slot.
				if (this.MotorSc.tiposPosibles.Contains(tipoc))
				{
					button = Instantiate(this.elBotonRedondo, new Vector3(posX, 75f, 0f), Quaternion.identity);
					mostrarCategoria = true;
				}
				else if (this.MotorSc.tiposVisibles.Contains(tipoc))
				{
					button = Instantiate(this.elBotonRedondo, new Vector3(posX, 75f, 0f), Quaternion.identity);
					mostrarCategoria = true;
				}
				if (mostrarCategoria)
				{
					button.GetComponent<Image>().sprite = tipoc.icono;
					button.transform.SetParent(this.fondoConstrus.transform, false);
					button.transform.tag = "botonConstru";
					button.GetComponent<TooltipTrigger>().header = "";
					// A non-empty shortcut is appended to the localized name in bold green, after
					// Atajo2atajo converts it for display.
					if (tipoc.atajo.Length > 0)
					{
						button.GetComponent<TooltipTrigger>().content = Localization.Get("bg_" + tipoc.nombreCodificado, null, null) + " <b><color=#55BB55>[" + this.Atajo2atajo(tipoc.atajo) + "]</color></b>";
					}
					else
					{
						button.GetComponent<TooltipTrigger>().content = Localization.Get("bg_" + tipoc.nombreCodificado, null, null);
					}
					// tipoc is the foreach variable, which C# captures fresh on each iteration, so
					// each button selects its own category.
					button.GetComponent<Button>().onClick.AddListener(delegate ()
					{
						this.ApretarBotonCategoria(tipoc);
					});
					Text etiqueta = button.GetComponentInChildren<Text>();
					if (!tiposConNuevas.Contains(tipoc))
					{
						etiqueta.text = "";
					}
					else
					{
						etiqueta.text = "";
						ColorBlock colors = button.GetComponent<Button>().colors;
						this.PonerPuntoRojo(button);
						button.GetComponent<Button>().colors = colors;
					}
					// The highlight compares nombreCodificado, so the selected category is
					// recognised by its code rather than by object identity.
					if (this.tipoSeleccionado != null && this.tipoSeleccionado.nombreCodificado == tipoc.nombreCodificado)
					{
						this.PonercolorSeleccionado(button, true);
					}
					// botonPosicion maps "bg_" plus a category code, and "b_" plus a building code
					// below, to the button's world position. The indexer branch overwrites a
					// repeated key, where Add would throw.
					if (this.botonPosicion.ContainsKey("bg_" + tipoc.nombreCodificado))
					{
						this.botonPosicion["bg_" + tipoc.nombreCodificado] = button.transform.position;
					}
					else
					{
						this.botonPosicion.Add("bg_" + tipoc.nombreCodificado, button.transform.position);
					}
					cuantosArriba++;
				}
			}
			float corrimiento = 0f;
			// A larger font moves the bar right on screens narrower than 2:1. For example,
			// tailleFuente 1.4 gives (1.4 - 1.2) * 500 = 100.
			if (this.tailleFuente > 1.2f && (float)Screen.width / (float)Screen.height < 2f)
			{
				corrimiento = (this.tailleFuente - 1.2f) * 500f;
			}
			// Width spans from the last category's x back to the origin. With three categories
			// posX = -316, so width = 316 - 44 = 272.
			this.fondoConstrus.GetComponent<RectTransform>().sizeDelta = new Vector2(-posX - 44f, 50f);
			// Only x is changed; the panel keeps its current anchored y.
			this.fondoConstrus.GetComponent<RectTransform>().anchoredPosition = new Vector2(-60f + corrimiento, this.fondoConstrus.GetComponent<RectTransform>().anchoredPosition.y);
			// xIzquierda keeps the leftmost category x as the reference for square buttons.
			float xIzquierda = posX;
			foreach (Motor.ConstruClass con in this.MotorSc.construsVisibles)
			{
				// elbor, hayBoton and eliminaTipoSeleccionado are declared inside the loop, so the
				// click and hover closures below capture this iteration's values.
				Button elbor = null;
				bool hayBoton = false;
				bool eliminaTipoSeleccionado = false;
				// Buildings without a category sit in the top row, continuing the count cuantosArriba used
				// by the category buttons.
				if (con.tipo == null)
				{
					// xIzquierda is negative, so subtracting it pushes these buttons right by the
					// category row width. For example cuantosArriba = 3, xIzquierda = -316 gives 58 * 4 + 316 =
					// 548.
					posX = 58f * (cuantosArriba + 1f) - xIzquierda;
					// Buildable uncategorised buildings use elBoton and clear the category when
					// clicked; the others use the disabled prefab.
					if (this.MotorSc.construsPosibles.Contains(con))
					{
						elbor = Instantiate(this.elBoton, new Vector3(posX, 133f, 0f), Quaternion.identity);
						eliminaTipoSeleccionado = true;
					}
					else
					{
						elbor = Instantiate(this.elBotonDesactivado, new Vector3(posX, 133f, 0f), Quaternion.identity);
					}
					hayBoton = true;
					cuantosArriba++;
				}
				else if (this.tipoSeleccionado != null && con.tipo == this.tipoSeleccionado)
				{
					// Category buildings wrap every botonesPorFila (12) buttons into a new row 58 higher.
					// The fourteenth button (cuantosEnCategoria = 13) is row 1, column 1, at x = 58 * 2 + xIzquierda.
					int fila = cuantosEnCategoria / botonesPorFila;
					posX = 58f * (cuantosEnCategoria % botonesPorFila + 1f) + xIzquierda;
					elbor = Instantiate(this.elBoton, new Vector3(posX, 133f + 58f * fila, 0f), Quaternion.identity);
					if (con.preview != null)
					{
						elbor.GetComponent<Image>().sprite = con.preview;
					}
					// Category buildings that can't be built yet still get a button, only
					// non-interactable; the EventTrigger entries added below are separate from
					// Button.interactable.
					if (!this.MotorSc.construsPosibles.Contains(con))
					{
						elbor.interactable = false;
					}
					EventTrigger eventTrigger = elbor.GetComponent<EventTrigger>();
					EventTrigger.Entry entry = new EventTrigger.Entry();
					entry.eventID = EventTriggerType.PointerEnter;
					// ploc is copied into a local so each hover handler keeps its own 1-based slot
					// instead of the final cuantosEnCategoria.
					int ploc = cuantosEnCategoria + 1;
					entry.callback.AddListener(delegate (BaseEventData a)
					{
						// Hovering shows the preview with this button's object and slot. For a few
						// specific building codes it also advances the matching tutorial step;
						// other codes only show the preview.
						this.MostrarPrePreConstru(con.cid, elbor.gameObject, ploc);
						if (con.noCod == "casaDeCampo")
						{
							this.PasaTutorial("farmhouse");
						}
						if (con.noCod == "multicancha")
						{
							this.PasaTutorial("multicancha");
						}
						if (con.noCod == "barAnarquista")
						{
							this.PasaTutorial("anarquista");
						}
						if (con.noCod == "minaCarbonAbierta")
						{
							this.PasaTutorial("openHierro");
						}
						if (con.noCod == "acopioCarbon")
						{
							this.PasaTutorial("acopioCarbon");
						}
						if (con.noCod == "plantaComida")
						{
							this.PasaTutorial("plantaComida");
						}
						if (con.noCod == "mall")
						{
							this.PasaTutorial("mall");
						}
						if (con.noCod == "quemador")
						{
							this.PasaTutorial("quemador");
						}
					});
					eventTrigger.triggers.Add(entry);
					EventTrigger.Entry entry2 = new EventTrigger.Entry();
					entry2.eventID = EventTriggerType.PointerExit;
					entry2.callback.AddListener(delegate (BaseEventData a)
					{
						this.EsconderPrePreConstru();
					});
					eventTrigger.triggers.Add(entry2);
					if (this.botonPosicion.ContainsKey("b_" + con.noCod))
					{
						this.botonPosicion["b_" + con.noCod] = elbor.transform.position;
					}
					else
					{
						this.botonPosicion.Add("b_" + con.noCod, elbor.transform.position);
					}
					hayBoton = true;
					cuantosEnCategoria++;
				}
				// This runs for every visible building, including ones that got no button because
				// their category isn't selected.
				if (marcarHechas)
				{
					this.MotorSc.construsHechas.Add(con);
				}
				// con.tipo is null for uncategorised buildings, so null can be added to
				// tiposConNuevas.
				if (!this.MotorSc.construsHechas.Contains(con) && this.MotorSc.construsPosibles.Contains(con) && !tiposConNuevas.Contains(con.tipo))
				{
					tiposConNuevas.Add(con.tipo);
				}
				if (hayBoton)
				{
					this.listaTodosBotonesCuadrados.Add(elbor);
					elbor.transform.SetParent(this.fondoConstrus.transform, false);
					elbor.transform.tag = "botonConstru";
					int cid = con.cid;
					// Only the first square button created in construsVisibles order counts, and
					// it may be an uncategorised one. After a category click whichBuilding is -2,
					// so its building becomes the selection, which ApretarBotonCategoria then
					// reads.
					if (primerBoton)
					{
						primerBoton = false;
						if (this.whichBuilding == -2)
						{
							this.whichBuilding = cid;
						}
					}
					// eliminaTipoSeleccionado is true only for buildable uncategorised buildings;
					// clicking them clears the selected category and rebuilds the bar.
					elbor.GetComponent<Button>().onClick.AddListener(delegate ()
					{
						// cid is a per-iteration copy of con.cid, so each button reports its own
						// building.
						this.ApretarBoton(cid, eliminaTipoSeleccionado, elbor);
					});
					TextMeshProUGUI etiqueta = elbor.GetComponentInChildren<TextMeshProUGUI>();
					// Both branches set the same name. Only buildings that are buildable, not yet
					// done and not in a marcarHechas pass also call PonerPuntoRojo. The single |
					// evaluates both of its sides.
					if (this.MotorSc.construsHechas.Contains(con) | marcarHechas || !this.MotorSc.construsPosibles.Contains(con))
					{
						etiqueta.text = this.NombreConstru(con.noCod);
					}
					else
					{
						etiqueta.text = this.NombreConstru(con.noCod);
						this.PonerPuntoRojo(elbor);
					}
					// A preview sprite stands in for the name, so the label set just above is
					// blanked.
					if (con.preview != null)
					{
						etiqueta.text = "";
					}
					if (con.cid == this.whichBuilding)
					{
						this.PonercolorSeleccionado(elbor, true);
					}
					else
					{
						this.PonercolorSeleccionado(elbor, false);
					}
				}
			}
		}
	}
	public void PonerPuntoRojo(Button elboc)
	{
	}

	/// <summary>
	/// For callers outside the bar: it clears the category and rebuilds, with no button to tint.
	/// </summary>
	public void ApretarBotonExterno(int cual)
	{
		this.ApretarBoton(cual, true, null);
	}

	/// <summary>
	/// Selects building cual, or one of the negative special values, and resets rotation. It then
	/// rebuilds or repaints the bar, refreshes the info text, hides both info panels, tints the
	/// clicked button and plays sound 1.
	/// </summary>
	public void ApretarBoton(int cual, bool elimina, Button elbos = null)
	{
		this.MataCubosAlcance();
		this.whichBuilding = cual;
		this.rotalo = -1;
		// Buildings with a non-square footprint start with rotalo 0, while square ones keep -1;
		// for example sizes 2 by 3 give 0 and 2 by 2 give -1. The cual >= 0 test keeps negative
		// values from indexing ConstruccionesTodas.
		if (cual >= 0 && this.MotorSc.cid2size(this.MotorSc.ConstruccionesTodas[cual].noCod)[0] != this.MotorSc.cid2size(this.MotorSc.ConstruccionesTodas[cual].noCod)[1])
		{
			this.rotalo = 0;
		}
		// When elimina is true the whole bar is rebuilt with no category; otherwise only the
		// existing buttons are repainted for the new selection.
		if (elimina)
		{
			this.tipoSeleccionado = null;
			this.ActualizaBotones(true);
		}
		else
		{
			this.PintaTodosLosBotones(cual);
		}
		// -2 keeps the info display for 7 seconds from now; both -2 and -3 clear the inspected
		// building and resource.
		if (cual == -2)
		{
			this.tiempoMuestraInfo = Time.time + 7f;
		}
		if (cual == -2 || cual == -3)
		{
			this.cidInforma = -1;
			this.recInforma = -1;
		}
		if (cual >= 0)
		{
			this.textoInfo.text = this.TextoInformativoAntes(this.whichBuilding, false);
		}
		this.fondoInfo.SetActive(false);
		this.fondoInfoYeyuna.SetActive(false);
		// The yellow tint is applied after the rebuild or repaint, so it is the last colour
		// written to that button.
		if (elbos != null)
		{
			elbos.GetComponent<Image>().color = this.amarillito;
		}
		this.Sonar(1);
	}
	public void MuestraCuadroPreConstruir(int cual, int i, int j)
	{
		// i and j are clamped by Limites before the negative-cual early return, though only the
		// later TextoInformativoYeyuna call uses them.
		i = this.MotorSc.Limites(i);
		j = this.MotorSc.Limites(j);
		if (cual < 0)
		{
			return;
		}
		Motor.ConstruClass construClass = this.MotorSc.ConstruccionesTodas[cual];
		// When muestraConstruible names another building, that building's preview is shown; if
		// that building has none, prevInfo is left as it was.
		if (construClass.muestraConstruible != null)
		{
			if (this.MotorSc.ConstruccionesTodas[this.MotorSc.cidString2int(construClass.muestraConstruible)].preview != null)
			{
				this.prevInfo.sprite = this.MotorSc.ConstruccionesTodas[this.MotorSc.cidString2int(construClass.muestraConstruible)].preview;
				this.prevInfo.gameObject.SetActive(true);
			}
		}
		else if (this.MotorSc.ConstruccionesTodas[cual].preview != null)
		{
			this.prevInfo.sprite = this.MotorSc.ConstruccionesTodas[cual].preview;
			this.prevInfo.gameObject.SetActive(true);
		}
		else
		{
			this.prevInfo.gameObject.SetActive(false);
		}
		this.TextoInformativoYeyuna(i, j, false, cual, true);
		this.fondoInfoYeyuna.SetActive(true);
		this.fondoInfoNatruaYeyuna.SetActive(false);
		this.textoHistoricoAtras.SetActive(false);
	}
	/// <summary>
	/// Setting whichBuilding to -2 before the forced rebuild lets ActualizaBotones store the first
	/// button's building. If the category yields no square button, whichBuilding stays -2 and no
	/// info text is written.
	/// </summary>
	public void ApretarBotonCategoria(Motor.TiposConstrusClass tipoc)
	{
		this.MataCubosAlcance();
		this.whichBuilding = -2;
		this.cidInforma = -1;
		this.recInforma = -1;
		this.tipoSeleccionado = tipoc;
		this.ActualizaBotones(true);
		if (this.whichBuilding >= 0)
		{
			this.textoInfo.text = this.TextoInformativoAntes(this.whichBuilding, false);
		}
		this.fondoInfoYeyuna.SetActive(false);
		this.fondoInfoNatruaYeyuna.SetActive(false);
		this.Sonar(0);
	}

	/// <summary>
	/// Fills resource rows in order, skipping any resource with zero storage and zero rate. Row
	/// index fila only advances for shown resources, so listaCadaRecursoSlike needs at least as many
	/// rows as shown resources.
	/// </summary>
	public void TextoRecursos2()
	{
		int fila = 0;
		// Shown rates come from AgregaTrabajoMinimo's adjusted copy, while the skip test below
		// uses the raw rates.
		Dictionary<Motor.RecursosAcumulablesClass, float> tasasAjustadas = this.MotorSc.AgregaTrabajoMinimo(this.MotorSc.misRecursosAcumulablesTasaX);
		foreach (Motor.RecursosAcumulablesClass recursosAcumulablesClass in this.MotorSc.RecursosAcumulablesX)
		{
			// A resource is shown when its storage is non-zero or its raw rate exists and is
			// non-zero; with storage 0 and no rate entry it is skipped and uses no row.
			if (this.MotorSc.misStorage[recursosAcumulablesClass] != 0f || (this.MotorSc.misRecursosAcumulablesTasaX.ContainsKey(recursosAcumulablesClass) && this.MotorSc.misRecursosAcumulablesTasaX[recursosAcumulablesClass] != 0f))
			{
				float tasa;
				if (tasasAjustadas.ContainsKey(recursosAcumulablesClass))
				{
					tasa = tasasAjustadas[recursosAcumulablesClass];
				}
				else
				{
					tasa = 0f;
				}
				// Children 0, 1, 3 and 4 of each row hold the amount, the storage, the status
				// square and the rate text.
				this.listaCadaRecursoSlike[fila].transform.GetChild(0).GetComponent<TMP_Text>().text = this.Float2KM(this.MotorSc.misRecursosAcumulablesX[recursosAcumulablesClass], false);
				this.listaCadaRecursoSlike[fila].transform.GetChild(1).GetComponent<TMP_Text>().text = this.Float2KM(this.MotorSc.misStorage[recursosAcumulablesClass], false);
				if (this.MotorSc.misStorage[recursosAcumulablesClass] == 0f)
				{
					this.listaCadaRecursoSlike[fila].transform.GetChild(1).GetComponent<TMP_Text>().text = "<color=red><b>" + this.Float2KM(this.MotorSc.misStorage[recursosAcumulablesClass], false) + "</b></color>";
				}
				// Red marks a negative rate, a trabajo0 rate of 5 or less, or zero storage.
				// trabajo0 at rate 4 is red, while at 6 with non-zero storage it is green.
				if (tasa < 0f || (tasa <= 5f && recursosAcumulablesClass.nombreCodificado == "trabajo0") || this.MotorSc.misStorage[recursosAcumulablesClass] == 0f)
				{
					this.listaCadaRecursoSlike[fila].transform.GetChild(3).GetComponent<Image>().sprite = this.cuadroRojo;
					this.listaCadaRecursoSlike[fila].transform.GetChild(4).GetComponent<TMP_Text>().color = new Color(1f, 0.49019608f, 0.29411766f);
				}
				else
				{
					this.listaCadaRecursoSlike[fila].transform.GetChild(3).GetComponent<Image>().sprite = this.cuadroVerde;
					this.listaCadaRecursoSlike[fila].transform.GetChild(4).GetComponent<TMP_Text>().color = new Color(0.87058824f, 0.9647059f, 0.20392157f);
				}
				this.listaCadaRecursoSlike[fila].transform.GetChild(4).GetComponent<TMP_Text>().text = this.Float2KM(tasa, true);
				fila++;
			}
		}
	}
	/// <summary>
	/// Lists every global variable as "name: value", one per line with a trailing newline; an empty
	/// dictionary yields an empty string.
	/// </summary>
	public string TextoVariables()
	{
		string result = "";
		foreach (KeyValuePair<Motor.VariableGlobalClass, float> keyValuePair in this.MotorSc.misVariablesGlobales)
		{
			result = result + keyValuePair.Key.nombre + ": " + this.Float2KMComas(keyValuePair.Value, false, false) + "\n";
		}
		return result;
	}
	/// <summary>
	/// Builds the rich-text description. When muestraConstruible is set, construReal keeps the
	/// real building for its text and cost, while construClass points to the shown building for
	/// everything else.
	/// </summary>
	public string TextoInformativoAntes(int cualCidInforma, bool infoPost = false)
	{
		Motor.ConstruClass construClass;
		// Both branches read the same entry, so whichBuilding does not change which building is
		// described.
		if (this.whichBuilding == -2)
		{
			construClass = this.MotorSc.ConstruccionesTodas[cualCidInforma];
		}
		else
		{
			construClass = this.MotorSc.ConstruccionesTodas[cualCidInforma];
		}
		Motor.ConstruClass construReal;
		if (construClass.muestraConstruible == null)
		{
			construReal = construClass;
		}
		else
		{
			construReal = construClass;
			construClass = this.MotorSc.ConstruccionesTodas[this.MotorSc.cidString2int(construClass.muestraConstruible)];
		}
		string text = "";
		if (infoPost)
		{
			text = text + "<b>" + construClass.noCod + "</b>\n";
		}
		// An unavailable building returns only the optional bold code and the localized message,
		// skipping every section below.
		if (construClass.noDisponible)
		{
			return text + "<color=red>" + Localization.Get("52", null, null) + "</color>";
		}
		text = text + "<size=15>" + construReal.texto + "</size>" + "\n";
		// A requirement is printed only if a global variable with the same code exists. Unmet ones
		// are red: a variable at 3 against a requirement of 5 prints "3 / 5" and the variable name
		// in red.
		if (this.MotorSc.Bloqueado(construClass.desbloquea, construClass.cid, false))
		{
			text += " <color=red>Locked</color>\nUnlocked requirements:\n";
			foreach (KeyValuePair<string, float> requisito in construClass.desbloquea)
			{
				foreach (KeyValuePair<Motor.VariableGlobalClass, float> variableGlobal in this.MotorSc.misVariablesGlobales)
				{
					if (variableGlobal.Key.nombreCodificado == requisito.Key)
					{
						if (variableGlobal.Value < requisito.Value)
						{
							text = text + " <color=red>" + variableGlobal.Value.ToString() + " / " + requisito.Value.ToString() + " " + variableGlobal.Key.nombre + "</color>\n";
						}
						else
						{
							text = text + " " + variableGlobal.Value.ToString() + " / " + requisito.Value.ToString() + " " + variableGlobal.Key.nombre + "\n";
						}
					}
				}
			}
		}
		if (construReal.pre.Count > 0)
		{
			text += "Cost: ";
			foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> costo in construReal.pre)
			{
				text = text + costo.Value.ToString() + " <sprite name=\"" + costo.Key.nombreIcono + "\"> ";
			}
		}
		// Consumption lists the negative proAc values negated, and Production lists the positive
		// ones. Both headers appear whenever proAc has entries, even if one side has none.
		if (construClass.proAc.Count > 0)
		{
			text += "\nConsumption: ";
			foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> consumo in construClass.proAc)
			{
				if (consumo.Value < 0f)
				{
					text = text + (-consumo.Value).ToString() + " <sprite name=\"" + consumo.Key.nombreIcono + "\"> ";
				}
			}
		}
		if (construClass.proAc.Count > 0)
		{
			text += "\nProduction: ";
			foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> produccion in construClass.proAc)
			{
				if (produccion.Value > 0f)
				{
					text = text + produccion.Value.ToString() + "<sprite name=\"" + produccion.Key.nombreIcono + "\"> ";
				}
			}
		}
		if (construClass.guarda.Count > 0)
		{
			text += "\nStorage: ";
			foreach (KeyValuePair<Motor.RecursosAcumulablesClass, float> almacenaje in construClass.guarda)
			{
				text = text + almacenaje.Value.ToString() + "<sprite name=\"" + almacenaje.Key.nombreIcono + "\"> ";
			}
		}
		if (construClass.proVa.Count > 0)
		{
			text += "\nHas: ";
			foreach (KeyValuePair<Motor.VariablesLocalesClass, float> variableLocal in construClass.proVa)
			{
				text = text + variableLocal.Value.ToString() + " " + variableLocal.Key.nombre + ", ";
			}
			// Drops the trailing ", " after the last entry; proVa.Count > 0 means at least one was
			// appended.
			text = text.Substring(0, text.Length - 2);
		}
		if (construClass.necVa.Count > 0)
		{
			text += "\nNeeds: \n";
			foreach (KeyValuePair<Motor.VariablesLocalesClass, Motor.RadioClass> necesidad in construClass.necVa)
			{
				string comparacion;
				if (necesidad.Value.masQue)
				{
					comparacion = "at least ";
				}
				else
				{
					comparacion = "at most ";
				}
				// A positive umbral switches to the per-square wording. For example, masQue true,
				// cuanto 3, umbral 2 and radio 5 read "at least 3 squares with at least 2" of the
				// variable "in a 5 radius".
				if (necesidad.Value.umbral > 0f)
				{
					text = text + comparacion + " " + necesidad.Value.cuanto.ToString() + " squares with at least " + necesidad.Value.umbral.ToString() + " " + necesidad.Key.nombre + " in a " + necesidad.Value.radio.ToString() + " radius\n";
				}
				else
				{
					text = text + comparacion + " " + necesidad.Value.cuanto.ToString() + " " + necesidad.Key.nombre + " in a " + necesidad.Value.radio.ToString() + " radius\n";
				}
			}
		}
		if (construClass.extrae != null)
		{
			text = text + "\nExtracts: " + construClass.extrae.nombre;
		}
		if (construClass.conexion > 0 || construClass.construRadio.Count > 0)
		{
			text += "\n<b>Needs:</b> ";
		}
		if (construClass.conexion > 0)
		{
			text = text + "\nRoad within " + construClass.conexion.ToString() + " squares";
		}
		if (construClass.construRadio.Count > 0)
		{
			foreach (KeyValuePair<string, Motor.RadioClass> construCerca in construClass.construRadio)
			{
				// cuanto 0 with masQue false means none of that building is allowed, so it is
				// printed as "No" plus the building name in the radius.
				if (construCerca.Value.cuanto == 0f && !construCerca.Value.masQue)
				{
					text = text + "\nNo <b>" + this.NombreConstru(this.MotorSc.ConstruccionesTodas[this.MotorSc.cidString2int(construCerca.Key)].noCod) + "</b> in a " + construCerca.Value.radio.ToString() + " radius";
				}
				else
				{
					string comparacion;
					if (construCerca.Value.masQue)
					{
						comparacion = "At least ";
					}
					else
					{
						comparacion = "At most ";
					}
					text = text + "\n" + comparacion + " " + construCerca.Value.cuanto.ToString() + " <b>" + this.NombreConstru(this.MotorSc.ConstruccionesTodas[this.MotorSc.cidString2int(construCerca.Key)].noCod) + "</b> in a " + construCerca.Value.radio.ToString() + " radius";
				}
			}
		}
		if (construClass.evoluciona.Count > 0)
		{
			text += "\nUpgrades to:\n";
			// evolucionaVisual is copied before Reverse, so the building's own list keeps its
			// order.
			List<string> list = new List<string>(construClass.evolucionaVisual);
			list.Reverse();
			foreach (string noCod in list)
			{
				this.MotorSc.Bloqueado(this.MotorSc.cidString2Constru(noCod, true).preDesbloquea, this.MotorSc.cidString2Constru(noCod, true).cid, true);
				// With infoPost set, each upgrade name is wrapped in a LINK tag whose id is the
				// upgrade's noCod; otherwise it is written as a bold bullet line.
				if (infoPost)
				{
					text = text + "<u><b><color=#807060><LINK=" + this.MotorSc.cidString2Constru(noCod, true).noCod + ">" + this.MotorSc.cidString2Constru(noCod, true).no + "</LINK></color></b></u>\n";
				}
				else
				{
					text = text + "- <b>" + this.MotorSc.cidString2Constru(noCod, true).no + "</b>\n";
				}
			}
		}
		return text;
	}

	public void AjustarMaskYeyuna()
	{
	}
}
