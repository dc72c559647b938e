/*
 * Draws a texture in the element's rect and swaps in hoverTexture while the mouse is over that
 * rect.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiHoverImage : GuiElement {

    public Texture texture;
    public Texture hoverTexture;
    public bool useTexCoords;
    public float rotation;
    public ScaleMode scaleMode = ScaleMode.StretchToFill;
    public bool alphaBlend = true;
    public Rect texCoords = new Rect(0, 0, 1, 1);

    void OnGUI()
    {
        Rect r = BaseDraw();

        if (texture == null)
            return;

        if (rotation > 0)
        {
            // Rotation is applied about the screen centre, and only for positive angles.
            GUIUtility.RotateAroundPivot(rotation, new Vector2(Screen.width / 2f, Screen.height / 2f));
        }

        // The hover test uses the mouse position in the same GUI space as the rect returned by
        // BaseDraw.
        Texture t = r.Contains(Event.current.mousePosition) ? hoverTexture : texture;

        if (useTexCoords)
            GUI.DrawTextureWithTexCoords(r, t, texCoords, alphaBlend);
        else
            GUI.DrawTexture(r, t, scaleMode, alphaBlend);
    }
}
