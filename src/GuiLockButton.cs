/*
 * Button that checks a package's registration: when locked it opens a purchase menu and shows a
 * lock icon, and when unlocked it acts as a normal GuiButton.
 */
using UnityEngine;

public class GuiLockButton : GuiButton  {

    public string LockStyleName;
    public string UnlockStyleName;
    public PackageNames Package;
    public StartMenuScreen screen;

    public bool IsLocked
    {
        get
        {
            // Locked means the registration value for Package is false.
            return !Registration.Instance.GetValue(Package).Value;
        }
    }


    protected override void HandleButtonClick()
    {
        if (IsLocked)
        {            
            // The menu name is built from the enum member's name; for example, a member named
            // Extra would load BuyExtraScreen.
            screen.LoadMenu ("Buy"+System.Enum.GetName(typeof(PackageNames), Package)+"Screen");

        }
        else
        {
            base.HandleButtonClick();
        }
    }

    public void Start()
    {
        // Style and icon are chosen once at Start, so a later unlock only changes click handling
        // until Start runs again. A GuiLockIcon must exist among the children.
        if(IsLocked)
        {
            guiStyleName = LockStyleName;
            GetComponentInChildren<GuiLockIcon>().SetLocked(true);
        }
        else
        {
            guiStyleName = UnlockStyleName;
            GetComponentInChildren<GuiLockIcon>().SetLocked(false);
        }


    }
}
