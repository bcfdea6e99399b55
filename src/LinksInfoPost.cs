using UnityEngine;

/// <summary>
/// Sits on the info panel's texts. A click on a building link shows that building's information
/// and adds it to historiaClics; the "atras" link goes back one step. ClicLink takes the id of
/// the clicked link (as TMP gives it, without quotes); no pointer handler is here to call it.
/// </summary>
public class LinksInfoPost : MonoBehaviour
{
    public Control ControlSc;

    public void ClicLink(string linkId)
    {
        if (linkId == "atras")
        {
            Atras();
            return;
        }
        ControlSc.historiaClics.Add(linkId);
        Motor.ConstruClass laConstru = ControlSc.MotorSc.ConstruccionesTodas[ControlSc.MotorSc.cidString2int(linkId)];
        PonerPreview(laConstru.preview);
        // The linked building is described as if placed on the inspected tile, without that
        // tile's live checks, and with its own links.
        ControlSc.TextoInformativoYeyuna(ControlSc.xInforma, ControlSc.yInforma, true, laConstru.cid, false);
        MostrarPanel(true);
        ControlSc.textoHistoricoAtras.SetActive(true);
    }

    private void Atras()
    {
        if (ControlSc.historiaClics.Count == 0) return;
        ControlSc.historiaClics.RemoveAt(ControlSc.historiaClics.Count - 1);
        // The first entry is the inspected tile's own building when it has one; going back to it,
        // or to an empty history, shows the tile again and hides the back link.
        Motor.ConstruClass delEscaque = ControlSc.MotorSc.mapa[ControlSc.xInforma, ControlSc.yInforma].constru;
        int desdeMapa = delEscaque != null ? 1 : 0;
        if (ControlSc.historiaClics.Count > desdeMapa)
        {
            Motor.ConstruClass laConstru = ControlSc.MotorSc.ConstruccionesTodas[ControlSc.MotorSc.cidString2int(ControlSc.historiaClics[ControlSc.historiaClics.Count - 1])];
            PonerPreview(laConstru.preview);
            ControlSc.TextoInformativoYeyuna(ControlSc.xInforma, ControlSc.yInforma, true, laConstru.cid, false);
            MostrarPanel(true);
        }
        else
        {
            PonerPreview(delEscaque != null ? delEscaque.preview : null);
            MostrarPanel(ControlSc.TextoInformativoYeyuna(ControlSc.xInforma, ControlSc.yInforma, true));
            ControlSc.textoHistoricoAtras.SetActive(false);
        }
    }

    private void PonerPreview(Sprite preview)
    {
        if (preview != null)
        {
            ControlSc.prevInfo.sprite = preview;
        }
        ControlSc.prevInfo.gameObject.SetActive(preview != null);
    }

    // As a click on the map does: the building panel when the text has sections below the title,
    // the nature panel otherwise; the panel then stays up for 30 s.
    private void MostrarPanel(bool yeyuna)
    {
        ControlSc.fondoInfoYeyuna.SetActive(yeyuna);
        ControlSc.fondoInfoNatruaYeyuna.SetActive(!yeyuna);
        ControlSc.tiempoMuestraInfo = Time.time + 30f;
    }
}
