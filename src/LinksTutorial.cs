using UnityEngine;

/// <summary>
/// Sits on the tutorial's texts. The next link (id 1) moves the tutorial on one step, completing
/// the step being left if it is the first open one; the prev link (id -1) goes back one step.
/// ClicLink takes the id of the clicked link (as TMP gives it); no pointer handler is here to call it.
/// </summary>
public class LinksTutorial : MonoBehaviour
{
    public Control ControlSc;

    public void ClicLink(string linkId)
    {
        if (linkId == "-1")
        {
            ControlSc.retrocedeTutorial();
        }
        else if (linkId == "1")
        {
            ControlSc.actualizaTutorial(true, true);
        }
    }
}
