/*
 * Shows an editable text box positioned in screen fractions, and can load and save its contents
 * under a key. The contents live either in PlayerPrefs or in a static dictionary that lasts only
 * while the app runs. Start restores the text once per play session, and SavePrefs must be called
 * explicitly to store it. OnGUI draws the box each frame and accepts an edit only if it changes
 * the text and fits MaxLength. An optional Filter can rewrite an accepted edit.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GuiTextField : GuiElement
{
    /// <summary>
    /// When true, the text goes to TempPrefDict instead of PlayerPrefs, so it survives scene
    /// changes but not an app restart.
    /// </summary>
    public bool tempPref = false;
    public string text = string.Empty;
    public int MaxLength = 12;
    public string controlName = string.Empty;
    public string SavePref = string.Empty;
    public string DefaultPref = string.Empty;

    public GuiTextFieldFilter Filter;

    /// <summary>
    /// Static, so every GuiTextField with the same SavePref key shares one session value.
    /// </summary>
    static Dictionary<string,string> TempPrefDict = new Dictionary<string, string>();

    void Start()
    {
        // Runs only in play mode, so in edit mode the text set in the inspector stays as it is. An
        // empty SavePref turns off both loading and saving.
        if( Application.isPlaying && SavePref.Length > 0 )
        {
            if( tempPref )
            {
                string val = string.Empty;

                // With no stored entry, the text keeps its inspector value; DefaultPref applies
                // only to the PlayerPrefs path.
                if( TempPrefDict.TryGetValue( SavePref, out val ) )
                {
                    this.text = val;
                }
            }
            else
            {
                this.text = PlayerPrefs.GetString( SavePref, DefaultPref );
            }
        }
    }

    public void SavePrefs()
    {
        if( SavePref.Length > 0 )
        {
            if( tempPref )
            {
                TempPrefDict[ SavePref ] = text;
            }
            else
            {
                PlayerPrefs.SetString( SavePref, this.text );
                // The value is flushed to disk at once instead of waiting for the app to quit.
                PlayerPrefs.Save();
            }
        }
    }

    protected string FilterText(string s)
    {
        if( Filter != null )
            return Filter(this,s);

        return s;
    }

    void OnGUI()
    {
        GUI.depth = guiDepth;

        // Scale to screen
        float scl = Screen.height / (float)GuiScaleH;
        Matrix4x4 svMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scl,scl,1));
        GUI.matrix = svMatrix;
        GUI.color= GuiColor;

        Rect r = this.location;
        float w = r.width;
        float h = r.height;

        // X and width are divided by scl so that GUI.matrix scales them back to pixels. For
        // example, at 1920x1080 with GuiScaleH 768, scl is 1.40625, and r.x of 0.5 becomes 682.7
        // units, which is drawn at 960 px.
        Rect abs = new Rect( r.x * Screen.width/scl,
                             r.y * GuiScaleH,
                             w * Screen.width/scl,
                             h * GuiScaleH );

        if( !string.IsNullOrEmpty(controlName) )
            GUI.SetNextControlName(controlName);

        if( ControlEnabled )
        {
            var a = GUI.TextField( abs, text, skin.textField );
            // An edit that makes the text longer than MaxLength is dropped whole and the old text
            // stays. The filter runs only on real changes.
            if (a.Length<=MaxLength&&(a!=text))
                text =  FilterText(a);
        }
        else
        {
            // The box is still drawn when the control is disabled, but its return value is thrown
            // away, so typing has no effect.
            GUI.TextField( abs, text, skin.textField );
        }        
    }
}
