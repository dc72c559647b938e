/*
 * Draws an optional background image and a line of text in a box whose size and font scale with
 * screen height. The box is placed either at a fraction of the screen or at the object's projected
 * world position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiFixedText : MonoBehaviour {

	public string Text = string.Empty;
    public Rect Location;
    public bool LocationRelativeToParent;
    public GUIStyle Style;
    public int FontSize;
    public GuiFixedTextAlignEnum TextAlign;
    public Texture2D BackgroundImage;    
    /// <summary>
    /// Setting an integer replaces Text with its decimal string; ResetValue is a method form of the
    /// same setter.
    /// </summary>
    public int TargetValue { set { Text = value.ToString(); } }
    public Vector2 TextOffset;

    public int GuiScaleH = 768;

    public void ResetValue(int v)
    {
        TargetValue = v;        
    }

    void OnGUI()
    {
        // Example: a 1080-pixel-high screen with GuiScaleH 768 gives a scale of 1.40625, so a
        // FontSize of 20 becomes 28.
        float scaleh = ((float)Screen.height) / ((float)GuiScaleH);

        GUIStyle g = new GUIStyle(Style);
        g.fontSize = (int)(FontSize * scaleh);

        Rect r;

        if (LocationRelativeToParent)
        {
            // Screen points count y upward from the bottom, while GUI counts y downward from the
            // top, so y is flipped.
            var sp = Camera.main.WorldToScreenPoint(transform.position);
            r = new Rect(sp.x, Screen.height - sp.y, scaleh * Location.width, scaleh * Location.height);
        }
        else
        {
            // Here x and y are fractions of the screen, while width and height are reference
            // pixels scaled by height.
            r = new Rect(Location.x * Screen.width, Location.y * Screen.height, scaleh * Location.width, scaleh * Location.height);
        }   

        if (BackgroundImage != null)
        {            
            GUI.Label(r, BackgroundImage);
        }

        if (Text.Length > 0)
        {
            Rect textRect = new Rect(r);

            // Left keeps the box's x; Center shifts by half the box width minus half the measured
            // text width; Right starts the text at the box's right edge.
            if (TextAlign != GuiFixedTextAlignEnum.Right)
            {

                if (TextAlign == GuiFixedTextAlignEnum.Center)
                {
                    var sz = g.CalcSize(new GUIContent(Text));
                    textRect.x += scaleh * Location.width / 2 - sz.x / 2;
                }
            }
            else
            {
                textRect.x += scaleh * Location.width;
            }

            textRect.x += TextOffset.x * scaleh;
            textRect.y += TextOffset.y * scaleh;

            GUI.Label(textRect, Text, g);
        }
	}
}
