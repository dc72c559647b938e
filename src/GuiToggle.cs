/*
 * Draws a checkbox bound by reflection to a bool property on another component. On each OnGUI call
 * it reads the property by name, draws the toggle, and writes the new value back only when the
 * user changed it and the control is enabled. The rect is sized from the button style's background
 * image, which keeps its aspect ratio when a dimension is zero or fixHeight is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiToggle : GuiElement
{
    public string text;
    public MonoBehaviour target;
    public string targetProp;
    public int overrideFontSize = 0;

    public bool fixHeight = false;

    void OnGUI()
    {
        GUI.depth = guiDepth;
        GUI.color = GuiColor;

        // Scale to screen
        float scl = Screen.height / (float)GuiScaleH;
        Matrix4x4 svMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scl,scl,1));
        GUI.matrix = svMatrix;

        GUIStyle use;

        if( overrideFontSize > 0 )
        {
            // The style is copied before the font size is changed, so the shared skin's button
            // style is left as it was.
            use = new GUIStyle( skin.button );
            use.fontSize = overrideFontSize;
        }
        else
        {
            use = skin.button;
        }

        float x = this.location.x;
        float w = this.location.width;
        // A missing width or height is derived from the background texture's aspect ratio. The
        // drawing itself uses skin.toggle, and this style serves only for measuring.
        if (w == 0 && use.normal.background!=null)
            w = (float)use.normal.background.width / (float)use.normal.background.height * location.height * Screen.height / Screen.width;
        float h = this.location.height;
        if (h == 0 && use.normal.background!=null)
            h = (float)use.normal.background.height / (float)use.normal.background.width * location.width * Screen.width / Screen.height;

        // The height is always recomputed from the width. If the result is taller than the
        // allotted height, the height is clamped, the width is shrunk to keep the aspect ratio,
        // and x is shifted to centre the toggle. For a 100x50 background with width 0.2 and height
        // 0.05 on 1600x900, h is 0.178 and gets clamped to 0.05. Then w is 0.05625 and x moves by
        // 0.0719.
        if( fixHeight && use.normal.background != null )
        {
            h = (float)use.normal.background.height / (float)use.normal.background.width * location.width * Screen.width / Screen.height;
        if( h > this.location.height )
        {
                h = this.location.height;
                w = this.location.height / ((float)use.normal.background.height / (float)use.normal.background.width * Screen.width / Screen.height);
                x += (location.width- w)/2;
            }
        }

        Rect r = new Rect( x * Screen.width/scl,
                           this.location.y * GuiScaleH,
                            w * Screen.width/scl,
                            h * GuiScaleH );

        // Convert.ToBoolean accepts any property type that converts to bool.
        bool val = System.Convert.ToBoolean( target.GetType().GetProperty( targetProp ).GetValue( target, null ) );

        bool b = GUI.Toggle( r, val, text, skin.toggle );

        if( b != val && ControlEnabled )
        {
            target.GetType().GetProperty( targetProp ).SetValue( target, b, null );
        }
    }
}
