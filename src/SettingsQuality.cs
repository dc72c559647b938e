/*
 * Draws a scrolling list of the project's quality levels as buttons, highlighting the current
 * level. The level the player clicks is applied and saved under the "QualitySettings.QualityLevel"
 * pref.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SettingsQuality : GuiElement
{
    private Vector2 mScrollPos = Vector2.zero;

    public string labelStyle = "label";
    public string buttonStyle = "button";
    public string selectedButtonStyle = "button";
    public string bkgStyle = "scrollview";
    public string vertScrollStyle = "verticalscrollbar";

    private void SetQualityLevel(int i)
    {
        // On Android the change waits for the message box callback, where it is set without
        // expensive changes, saved, and followed by quitting the app as the message says; on other
        // platforms it applies at once with expensive changes.
        if (AppUtils.IsAndroid)
        {
            MsgBoxScript.Show("The app will now quit to apply the changes",
                             () =>
                             {
                                 QualitySettings.SetQualityLevel(i, false);
                                 PlayerPrefs.SetInt("QualitySettings.QualityLevel", i);
                                 PlayerPrefs.Save();
                                 Application.Quit();
                             });
        }
        else
        {
            QualitySettings.SetQualityLevel(i, true);
            PlayerPrefs.SetInt("QualitySettings.QualityLevel", i);
            PlayerPrefs.Save();
        }
    }

    void OnGUI()
    {
        var r = BaseDraw();

        GUI.skin = skin;
        GUILayout.BeginArea(r);
        GUILayout.Label("Graphics Quality:", skin.GetStyle(labelStyle));
        mScrollPos = GUILayout.BeginScrollView(mScrollPos, false, false, skin.horizontalScrollbar, skin.GetStyle(vertScrollStyle), skin.GetStyle(bkgStyle));
        string[] names = QualitySettings.names;
        int level = QualitySettings.GetQualityLevel();
        for (int i = 0; i < names.Length; ++i)
        {
            GUI.depth = guiDepth + 1;
            GUIStyle style = (i == level) ? skin.GetStyle(selectedButtonStyle) : skin.GetStyle(buttonStyle);
            // A click only counts while ControlEnabled is set, though the button is still drawn.
            if (GUILayout.Button(names[i], style) && ControlEnabled)
            {
                SetQualityLevel(i);
            }
        }
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    public static void RestoreQuality()
    {
    }
}
