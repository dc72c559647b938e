/*
 * Back button that, when it has no target, searches up the parent chain for a StartMenuScreen and
 * calls its GoBack; otherwise it uses the base button behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiGoBackButton : GuiButton
{
    /// <summary>
    /// Checks the object itself first, then recurses upward, and returns null once the root has no
    /// match.
    /// </summary>
    StartMenuScreen findScreen(GameObject gobj)
    {
        StartMenuScreen sms = gobj.GetComponent<StartMenuScreen>();

        if (sms != null)
            return sms;

        if (gobj.transform.parent == null)
            return null;

        return findScreen(gobj.transform.parent.gameObject);
    }

    protected override void HandleButtonClick()
    {
        if (target == null)
        {
            StartMenuScreen sms = findScreen(transform.parent.gameObject);

            if (sms != null)
            {
                sms.GoBack();
                return;
            }
        }

        base.HandleButtonClick();
    }
}
