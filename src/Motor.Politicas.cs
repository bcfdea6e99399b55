using System.Collections.Generic;
using UnityEngine;

public partial class Motor : MonoBehaviour
{
    // Policies -------------------------------------------------------------------------------

    /// <summary>
    /// Index of the policy with this code in InicSc.politicas, or -1 when there is none.
    /// </summary>
    public int string2Polint(string s)
    {
        for (int i = 0; i < InicSc.politicas.Count; i++)
        {
            if (InicSc.politicas[i].codeName == s) return i;
        }
        return -1;
    }

    /// <summary>
    /// While a policy is enacted its rates are added to the rates per month, as a building's
    /// production is; revoking it takes the same amounts away.
    /// </summary>
    public void AgregaPoliticaATasas(int cual, bool activar)
    {
        Dictionary<RecursosAcumulablesClass, float> tasas = new Dictionary<RecursosAcumulablesClass, float>();
        foreach (parClases par in InicSc.politicas[cual].rates)
        {
            tasas[RecursosAcumulablesX[recursoAcumulableString2int(par.rec)]] = par.q;
        }
        SumarRecursosX(tasas, misRecursosAcumulablesTasaX, activar, true);
        SumarRecursosXAbs(tasas, misRecursosAcumulablesTasaBruta, activar);
    }

    /// <summary>
    /// Each "from,to" pair of the policy turns every standing "from" building into a "to" one
    /// on the same place; revoking turns the "to" buildings back into "from".
    /// </summary>
    public void AgregaPoliticaAConstrus(int cual, bool activar)
    {
        foreach (string par in InicSc.politicas[cual].buildings)
        {
            string[] deA = par.Split(',');
            string de = deA[0].Trim();
            string a = deA[1].Trim();
            if (!activar)
            {
                de = deA[1].Trim();
                a = deA[0].Trim();
            }
            int cidA = cidString2int(a);
            // The anchors are gathered first, since every change rewrites the map.
            List<int[]> anclas = new List<int[]>();
            for (int i = 0; i < L; i++)
            {
                for (int j = 0; j < L; j++)
                {
                    if (mapa[i, j].tipoEsc == TipoEscaque.construccion && mapa[i, j].constru.noCod == de) anclas.Add(new int[] { i, j });
                }
            }
            foreach (int[] ij in anclas)
            {
                EmplazamientoClass viejo = mapa[ij[0], ij[1]].emplazamiento;
                // The new building takes a model of the same footprint, so it fits the place the
                // old one leaves; without one the building stays as it is.
                int figura = -1;
                foreach (ModeloClass m in ModelosTodos)
                {
                    if (m.noCodCon == a && m.porteX == viejo.patioX && m.porteY == viejo.patioZ)
                    {
                        figura = m.figura;
                        break;
                    }
                }
                if (figura < 0) continue;
                EmplazamientoClass nuevo = new EmplazamientoClass(figura, viejo.rotacion, viejo.escalamientoX, viejo.escalamientoZ, viejo.degalageX, viejo.degalageZ, viejo.patioX, viejo.patioZ);
                Destruir(ij[0], ij[1]);
                Construir(cidA, ij[0], ij[1], nuevo, false, true, true);
            }
        }
    }

    /// <summary>
    /// A building with a policyEffect enacts its policy while at least one stands, and revokes it
    /// when the last one goes. It goes through CambiarPolitica without the wait of the cooldown,
    /// so the needs and incompatibilities still hold.
    /// </summary>
    public void ActivaPoliticaAsociadaConstruccion(int cid)
    {
        string codigo = ConstruccionesTodas[cid].policyEffect;
        if (codigo == null) return;
        bool hay = ConstruccionesTodas[cid].nHay > 0;
        if (hay != InicSc.politicas[string2Polint(codigo)].activate)
        {
            ControlSc.CambiarPolitica(codigo, false);
        }
    }

    // Paths and stars ------------------------------------------------------------------------

    /// <summary>
    /// The models of the chosen path whose level pathEstrellas has reached become available.
    /// With reiniciar every path model is first locked again, so only those reached stay open.
    /// </summary>
    public void DesbloqueaPorEstrellitas(bool reiniciar)
    {
        foreach (ModeloClass m in ModelosTodos)
        {
            if (m.pathDesbloqueo == null) continue;
            bool alcanzado = m.pathDesbloqueo == pathTipo && m.nivelDesbloqueo <= pathEstrellas;
            if (alcanzado || reiniciar) m.bloqueado = !alcanzado;
        }
    }

    /// <summary>
    /// Names of the buildings whose models the path unlocks at exactly this level, joined as
    /// "A, B and C"; "" when it unlocks none.
    /// </summary>
    public string QueDesbloqueaPorEstrellitas(string path, int estrellas)
    {
        List<string> nombres = new List<string>();
        foreach (ModeloClass m in ModelosTodos)
        {
            if (m.pathDesbloqueo == path && m.nivelDesbloqueo == estrellas)
            {
                string nombre = ControlSc.NombreConstru(m.noCodCon);
                if (!nombres.Contains(nombre)) nombres.Add(nombre);
            }
        }
        return ControlSc.Lista2And(nombres);
    }

    /// <summary>
    /// Icons of the models the path unlocks at exactly this level, one per model (null when the
    /// model has no icon).
    /// </summary>
    public List<Sprite> QueDesbloqueaPorEstrellitasModelo(string path, int estrellas)
    {
        List<Sprite> iconos = new List<Sprite>();
        foreach (ModeloClass m in ModelosTodos)
        {
            if (m.pathDesbloqueo == path && m.nivelDesbloqueo == estrellas) iconos.Add(m.iconoDesbloqueo);
        }
        return iconos;
    }

    // The end -----------------------------------------------------------------------------------

    // Base difficulty of each map: temperate, desert, archipelago, rainforest, ruins
    static readonly float[] dificultadBioma = { 1f, 1.2f, 1.2f, 1.1f, 1.3f };

    /// <summary>
    /// Difficulty factor of the map's options, 1 for map 0 at the new-game choices; it scales the
    /// score at the end. A smaller map (less room for people), fewer starting resources, no
    /// water at all, an island, a desert without silt and more ruins make it harder; no snow and
    /// no desert make it easier. Rounded to two decimals, as it is shown as "x 1.25".
    /// </summary>
    public float Dificultad(int bioma, int LReal, float recIniciales, int mar, int rio, bool sinNieve, bool sinDesierto, bool sinLimo, float ruinasSize)
    {
        float dif = dificultadBioma[bioma];
        dif *= Mathf.Sqrt(50f / LReal);
        dif *= 1.2f - 0.2f * Mathf.Min(recIniciales, 3f);
        // Without river or sea the buildings that need water are not offered (actualizaTutorial)
        if (rio == misRios.sinRio && mar == misMares.sinMar) dif *= 1.2f;
        if (mar == 2) dif *= 1.1f;
        if (sinNieve) dif *= 0.9f;
        if (sinDesierto) dif *= 0.9f;
        // Silt and ruins exist only on maps 1 and 4
        if (bioma == 1 && sinLimo) dif *= 1.1f;
        if (bioma == 4) dif *= 1f + 0.1f * ruinasSize;
        return Mathf.Round(dif * 100f) / 100f;
    }

    /// <summary>
    /// The prologue ends when the city reaches poblacionLimite people (the limit the end text
    /// names). Victoria(true) sets gameOver, so it ends only once.
    /// </summary>
    public void TerminaPrologue()
    {
        if (DatosEternos.Instance.prologue && !gameOver && ControlSc.MiVG("poblacion") >= poblacionLimite)
        {
            ControlSc.Victoria(true);
        }
    }
}
