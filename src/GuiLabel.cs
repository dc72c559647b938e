/*
 * Text label drawn from a named skin style, with optional overrides, shrink-to-fit, a drop shadow
 * and an eight-direction outline drawn beneath the main text.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiLabel : GuiElement {

	public string text;
	public string guiStyleName = "label";

    public int outlineSize;
    public Color outlineColor;

    public bool dropShadow;
    public Color dropShadowColor = Color.black;
    public int dropShadowOffsetX;
    public int dropShadowOffsetY;
    public float dropShadowSizeMultiplier = 1.0f;

    public int OverrideFontSize;
    public bool OverrideFontColor;
    public Color OverrideColor = Color.white;
    public bool OverrideTextAnchor;
    public TextAnchor Alignment = TextAnchor.MiddleCenter;
    public bool AutoFontSize;    

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// True when the rect fits inside the given size in both dimensions.
    /// </summary>
    bool IsContained(Rect r, Vector2 sz)
    {
        return r.height <= sz.y && r.width <= sz.x;
    }

    void DrawDropshadow(GUIStyle style, Rect r)
    {
        GUIStyle offsetStyle = new GUIStyle(style);
        offsetStyle.normal.textColor = dropShadowColor;
        offsetStyle.fontSize = (int)(style.fontSize * dropShadowSizeMultiplier);

        // The step sign follows each offset, so the loops fill every integer position from 0 to
        // the offset inclusive. Example: offset 2 gives 0, 1, 2; offset 0 gives only 0; offset -2
        // gives 0, -1, -2.
        int dx = dropShadowOffsetX > 0 ? 1 : -1;
        int dy = dropShadowOffsetY > 0 ? 1 : -1;

        Rect r2 = new Rect(r);

        for (int x = 0; x != dropShadowOffsetX + dx; x += dx)
            for (int y = 0; y != dropShadowOffsetY + dy; y += dy)
            {
                r2.x = r.x + x;
                r2.y = r.y + y;

                GUI.Label(r2, text, offsetStyle);
            }
    }

	void OnGUI ()
	{
		Rect r = BaseDraw();
		
		// A copy is made, so the overrides below do not change the shared skin style.
		GUIStyle style = new GUIStyle(skin.GetStyle(guiStyleName));
        if (OverrideFontSize != 0)
            style.fontSize = OverrideFontSize;
        if (OverrideFontColor)
            style.normal.textColor = OverrideColor;

        if (OverrideTextAnchor)
        {
            style.alignment = Alignment;
        }

        if (AutoFontSize)
        {
            
    		GUIContent content = new GUIContent(text);
            // Shrinks the font one point at a time until the text fits the rect's height; it stops
            // once the size drops below 8, so it can end at 7 and still overflow.
            while (style.CalcHeight(content, r.width) > r.height)
            {
                if (style.fontSize >= 8)
                    style.fontSize--;
                else
                    break;                
            }
        }

        if (dropShadow)
            DrawDropshadow(style, r);
               
        if (outlineSize > 0)
        {
            GUIStyle outlineStyle = new GUIStyle(style);
            outlineStyle.normal.textColor = outlineColor;
            Rect r2 = new Rect(r);

            // Draws the text at the eight neighbouring offsets, outlineSize pixels away, skipping
            // the centre.
            for (int x=-1; x <= 1; x++)
                for (int y=-1; y <=1; y++)
                {
                    if (x == 0 && y == 0)
                        continue;
                    r2.x = r.x + x * outlineSize;
                    r2.y = r.y + y * outlineSize;

					GUI.Label (r2, text, outlineStyle);
                }
            

        }
 
        // Drawn last, so it sits on top of the shadow and the outline.
        GUI.Label(r, text, style);
	}
}
