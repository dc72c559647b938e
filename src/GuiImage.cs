/*
 * Draws a texture in the element's rect, optionally with texture coordinates and a rotation about
 * either the screen centre or the rect's centre.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiImage : GuiElement
{
    public Texture texture;    
    public bool useTexCoords;
    public float rotation;
    public bool rotateAroundCenter;
    public ScaleMode scaleMode = ScaleMode.StretchToFill;
    public bool alphaBlend = true;
    public Rect texCoords = new Rect(0, 0, 1, 1);

    /// <summary>
    /// Being protected lets GuiImageWithRotation call it after setting up its own rotation.
    /// </summary>
    protected void OnGUI()
    {
        Rect r = BaseDraw();
        if (texture == null)
            return;

        float scaleh = ((float)Screen.height) / ((float)GuiScaleH);

        if (rotation > 0)
        {
            if (!rotateAroundCenter)
            {
                GUIUtility.RotateAroundPivot(rotation, new Vector2(Screen.width / 2f, Screen.height / 2f));
            }
            else
            {
                // The rect centre is multiplied by the height scale before it is used as a pivot.
                Vector2 rc = new Vector2(r.x + r.width / 2, r.y + r.height / 2) * scaleh;
                GUIUtility.RotateAroundPivot(rotation, rc);
            }
            // At exactly 90 degrees, the rect's sides are swapped around the same centre. Example:
            // a 100x50 rect at (0,0) becomes 50x100 at (25,-25), keeping its centre at (50,25).
            if (rotation == 90)
            {
                float swap = r.width;
                r.width = r.height;
                r.height = swap;

                r.x = (r.height - r.width) / 2 + r.x;
                r.y = (r.width - r.height) / 2 + r.y;                              
            }
        }

        if (useTexCoords)
            GUI.DrawTextureWithTexCoords(r, texture, texCoords, alphaBlend);
        else
            GUI.DrawTexture(r, texture, scaleMode, alphaBlend); 
    }
}
