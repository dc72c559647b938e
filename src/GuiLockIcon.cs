/*
 * Shows the lock image only while locked, by toggling whether the component is enabled.
 */
using UnityEngine;

public class GuiLockIcon : GuiImage  {

    public void SetLocked(bool isLocked)
    {
        enabled = isLocked;
    }
}
