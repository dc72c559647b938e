/*
 * A button that keeps an on/off state, shows separate content objects for each state, and can
 * store the state as an int in PlayerPrefs. A lock type ties the button to a purchase flag on
 * Registration. While locked, the state loads as off and a click opens the matching purchase
 * screen instead of toggling. Awake loads the stored state and Start applies the visuals. Changing
 * Toggled or calling SetPref refreshes the visuals at once.
 */
using UnityEngine;

public class GuiToggleButton : GuiButton
{
    public string offStyle;
    public string onStyle;
    public GameObject onContent;
    public GameObject offContent;
    public GameObject lockContent;
    public LockType lockType;

    public string prefName;

    public bool ReadOnly;

    public bool Toggled { 
        get { 
            return mToggle; 
        }

        set {
            mToggle = value;
            UpdateStyle();
        }
    }
    /// <summary>
    /// This is the backing field for Toggled. Writing it directly skips UpdateStyle, which is what
    /// LoadPref relies on.
    /// </summary>
    public bool mToggle;

    public bool IsLocked
    {
        get {
            // Each lock type maps to one purchase flag, and the button is locked while that flag
            // is false. Any other lock type is never locked.
            switch(lockType)
            {
            case LockType.MainExpansion:
                return !Registration.Instance.HasMainPackageVar.Value;
            case LockType.GambitExpansion:
                return !Registration.Instance.HasGabmbitsExpansion.Value;
            case LockType.CrisisBasesBattleships:
                return !Registration.Instance.HasCrisisBasesAndShips.Value;
            default:
                return false;
            }
        }
    }

    void SetLock( bool v )
    {
        if( lockContent != null )
        {
            lockContent.SetActive(v);
        }
    }

    void UpdateStyle()
    {
        // Exactly one of onContent and offContent is active. The style name switches to onStyle or
        // offStyle to match.
        onContent.SetActive( Toggled );
        offContent.SetActive( !Toggled );
        SetLock(IsLocked);

        if( !Toggled )
            guiStyleName = offStyle;
        else
            guiStyleName = onStyle;
    }

    void LoadPref()
    {
        // A locked button always loads as off, whatever is stored.
        if( IsLocked || string.IsNullOrEmpty(prefName) )
        {
            mToggle = false;
        }
        else
        {
            // Any stored value above zero counts as on, and a missing key reads as 0, which means
            // off.
            bool b = (PlayerPrefs.GetInt(prefName) > 0) ? true : false;
            Debug.Log(string.Format("Load Pref {0} v={1}", prefName, b ));
            mToggle = b;
        }
    }

    public void SetPref(string pref)
    {
        prefName = pref;
        LoadPref();
        UpdateStyle();
    }

    public void Awake()
    {
        // Loading in Awake makes the state ready before any Start call reads Toggled; Start then
        // applies the visuals.
        LoadPref();
    }

    public void Start()
    {
        UpdateStyle();
    }

    StartMenuScreen screen
    {
        get {
            // Walks up the transform hierarchy from this object and returns the first
            // StartMenuScreen it finds, or null when it reaches the root.
            var match = transform;
            while (true)
            {
                if (match == null)
                    return null;

                var s = match.gameObject.GetComponent<StartMenuScreen>();
                if (s != null)
                    return s;

                match = match.parent;
            }
        }
    }

    protected override void HandleButtonClick()
    {
        if( !ControlEnabled || ReadOnly )
            return;

        // Check lock with prompt first
        if( IsLocked )
        {
            // A locked click opens the purchase screen for that lock type and returns, so neither
            // the state nor the stored preference changes.
            switch( lockType )
            {
            case LockType.MainExpansion:
                screen.LoadMenu("BuyMainPackageScreen");
                break;
            case LockType.GambitExpansion:
                screen.LoadMenu("BuyGambitsExpansionScreen");
                break;
            case LockType.CrisisBasesBattleships:
                screen.LoadMenu("BuyCrisisBasesAndShipsScreen");
                break;
            }
            return;
        }

        // With a target set, the click goes to GuiButton's handling, and this method does not flip
        // Toggled itself.
        if( target != null )
        {
            base.HandleButtonClick();
        }
        else
        {
            Toggled = !Toggled;
        }

        // Save pref if requested
        if( !string.IsNullOrEmpty(prefName) )
        {
            // The state is saved after either branch, as 1 for on and 0 for off, matching how
            // LoadPref reads it.
            PlayerPrefs.SetInt( prefName, Toggled ? 1 : 0 );
            Debug.Log(string.Format("Save Pref {0} v={1}", prefName, Toggled ));
            PlayerPrefs.Save();
        }
    }
}
