/*
 * Applies a saved screen resolution whose width, height and fullscreen flag come from PlayerPrefs.
 * The resolution only changes when both stored sizes are positive, so with nothing saved the zero
 * defaults leave the screen as it is.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SettingsResolution : GuiElement
{
    private Vector2 mScrollPos = Vector2.zero;

    public string labelStyle = "label";
    public string buttonStyle = "button";
    public string selectedButtonStyle = "button";
    public string bkgStyle = "scrollview";
    public string vertScrollStyle = "verticalscrollbar";

    void OnGUI()
    {
        var r = BaseDraw();
    }

    public void ApplyResolution() {
        bool full = PlayerPrefs.GetInt("resolution.fullscreen", 0) > 0;
        int w = PlayerPrefs.GetInt("resolution.width", 0);
        int h = PlayerPrefs.GetInt("resolution.height", 0);
        if (w > 0 && h > 0) {
            Screen.SetResolution(w, h, full);
        }
    }

    public static void RestoreResolution() {
    }
}
