/*
 * Draws a texture at a spot given as fractions of the screen and rotates it about its own centre.
 * In play mode, Update advances the angle by a fixed step each frame. OnGUI computes the rect,
 * rotates the GUI matrix around the rect's centre, draws the texture and then restores the matrix.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiTextureScript : MonoBehaviour
{
    public Texture2D texture;
    public float angle = 0;
    public float anglePerUpdate = 0;
    public bool centered = false;
    public Rect location = new Rect(0f, 0f, 0.2f, 0.2f);
    public int guiDepth = 10;

    void Update() {
        if (Application.isPlaying) 
        {
            // The angle is wrapped into the range 0 to 360, so it never grows without bound.
            angle = Mathf.Repeat(angle + anglePerUpdate, 360);
        }
    }

    void OnGUI()
    {
        if( texture == null )
            return;

        GUI.depth = guiDepth;

        float w = location.width;
        // A width of zero is derived from the texture's aspect ratio and the screen's aspect
        // ratio. For a 256x128 texture with height 0.2 on a 1600x900 screen, w is 2 × 0.2 ×
        // 900/1600 = 0.225. That gives 360 px by 180 px.
        if (w == 0)
            w = (float)texture.width/(float)texture.height * location.height * Screen.height / Screen.width;
        float h = location.height;
        if (h == 0)
            h = (float)texture.height/(float)texture.width * location.width * Screen.width / Screen.height;
        Rect r = new Rect( location.x * Screen.width, location.y * Screen.height, w*Screen.width, h*Screen.height );

        if( centered )
        {
            r.x -= r.width / 2;
            r.y -= r.height / 2;
        }

        Vector2 pivotP = new Vector2(r.xMin + r.width * 0.5f, r.yMin + r.height * 0.5f);

        Matrix4x4 guiMatrix = GUI.matrix;
        GUIUtility.RotateAroundPivot(angle, pivotP);
        GUI.DrawTexture(r, texture);
        // Restoring the saved matrix keeps the rotation from affecting GUI elements drawn later.
        GUI.matrix = guiMatrix;        
    }
}
