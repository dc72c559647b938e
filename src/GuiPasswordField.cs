/*
 * Masked text field whose value can be loaded at Start and stored by SavePrefs, either in
 * PlayerPrefs or in an in-memory dictionary. It draws through a height-scaled GUI matrix.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GuiPasswordField : GuiElement
{
    public string text = string.Empty;
    public int MaxLength = 12;
    public char maskChar = '*';
    public string SavePref = string.Empty;
    public bool tempPref;

    /// <summary>
    /// Static, so temporary values are shared by all instances and kept across scene loads for the
    /// life of the process, but never written to disk.
    /// </summary>
    static Dictionary<string, string> TempPrefDict = new Dictionary<string, string>();

    void Start()
    {
        // Loading happens only in play mode, so edit-mode execution does not overwrite the text
        // set in the inspector.
        if (Application.isPlaying && SavePref.Length > 0)
        {
            if (tempPref)
            {
                string val = string.Empty;
                if (TempPrefDict.TryGetValue(SavePref, out val))
                {
                    text = val;
                }
            }
            else
            {
                text = PlayerPrefs.GetString(SavePref);
            }
        }
    }

    /// <summary>
    /// Nothing is stored until this is called.
    /// </summary>
    public void SavePrefs()
    {
        if (SavePref.Length > 0)
        {
            if (tempPref)
            {
                TempPrefDict[SavePref] = text;
            }
            else
            {
                PlayerPrefs.SetString(SavePref, text);
                PlayerPrefs.Save();
            }
        }
    }

    void OnGUI()
    {        
        GUI.depth = guiDepth;
        float scaleh = ((float)Screen.height) / ((float)GuiScaleH);
        Matrix4x4 mat = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scaleh, scaleh, 1));
        GUI.matrix = mat;
        GUI.color = GuiColor;
        float w = location.width;
        float h = location.height;

        // The matrix multiplies by scaleh, so x and width are divided by it to land on screen
        // fractions. Example: on a 1920x1080 screen, scale 1.40625 and x 0.5 give 682.67 units,
        // which is 960 pixels.
        Rect r = new Rect(location.x * Screen.width / scaleh, location.y * GuiScaleH, w * Screen.width / scaleh, h * GuiScaleH);

        if (ControlEnabled)
        {
            text = GUI.PasswordField(r, text, maskChar, MaxLength, skin.textField);
        }
        else
        {
            // While disabled, the field is still drawn, but edits are thrown away each frame.
            GUI.PasswordField(r, text, maskChar, MaxLength, skin.textField);
        }
    }
}
