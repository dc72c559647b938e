/*
 * Toggle that shows a PlayerPrefs integer as a boolean and, on click, can write it back and send a
 * message to a target. It can be hidden on mobile.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiPrefToggle : GuiElement {
    public string text;
    public string prefName;
    public bool prefDefaultValue;
    public GameObject target;
    public string targetMessage;
    public string styleName = "toggle";
    public bool OnMobile = true;
    public bool SetPrefWhenChanged = true;

    bool GetProp()
    {
        // Any stored value above zero reads as on; a missing key falls back to prefDefaultValue.
        return PlayerPrefs.GetInt(prefName, prefDefaultValue ? 1 : 0) > 0;
    }

    void SetProp(bool v)
    {
        // With SetPrefWhenChanged off, the pref stays unchanged, so the toggle keeps showing the
        // old state while the target is still messaged.
        if (!string.IsNullOrEmpty(prefName) && SetPrefWhenChanged)
        {
            PlayerPrefs.SetInt(prefName, v ? 1 : 0);
            PlayerPrefs.Save();
        }
        if (target != null)
            target.SendMessage(targetMessage);
    }

    void OnGUI()
    {
        if (!OnMobile && AppUtils.IsMobile)
            return;

        Rect r = BaseDraw();
        
        bool on = GetProp();        
        // The displayed state is read from prefs every frame, and a click is detected as a
        // difference between the drawn state and the stored one.
        if (on != GUI.Toggle(r, on, text, skin.GetStyle(styleName)))
            if (ControlEnabled)
                SetProp(!on);
    }
}
