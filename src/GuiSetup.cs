/*
 * Helpers for GUI drawn in a 768-unit-high reference space. Setup scales the GUI matrix by screen
 * height over 768 and EndSetup restores the previous matrix, so the two calls must be paired on
 * the same instance. The static rect helpers convert screen fractions or place rects in that
 * reference space.
 */
using UnityEngine;

public class GuiSetup {

    static public float Scale()
    {
        // Example: a 1080-pixel-high screen gives 1.40625.
        return ((float)Screen.height / 768.0f);
    }

	Matrix4x4 mOrigMatrix;

	public GuiSetup Setup ()
	{
		mOrigMatrix = GUI.matrix;
        Vector3 s = new Vector3(Scale(), 0, 0);
        s.y = s.x;
        s.z = 1;
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, s);
		return this;
	}
	
	public void EndSetup ()
	{
		GUI.matrix = mOrigMatrix;
	}
        
    /// <summary>
    /// Copies the style so the original keeps its font size.
    /// </summary>
    static public GUIStyle ScaleStyle(GUIStyle style, int fontSize)
    {
        GUIStyle sc = new GUIStyle(style);
        sc.fontSize = (int)(fontSize * Scale());
        return sc;
    }

    /// <summary>
    /// Maps screen fractions straight to pixels, for drawing without the Setup matrix.
    /// </summary>
    public static Rect ScaledRect(float x, float y, float w, float h)
    {
        Rect r = new Rect(x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height);
        return r;
    }

    public static Rect ScaledRect(Rect r)
    {
        return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
    }

    public static Rect CenterRect(float width, float height)
	{
        // Sizes of 1 or less in both directions are treated as screen fractions and converted to
        // reference units. Example: on 1920x1080, 0.5 x 0.5 becomes 682.67 x 384, centred at
        // (682.67, 384).
        if (width <= 1 && height <= 1)
        {
            width = width * Screen.width / Scale();
            height = height * 768;
        }
        Rect r =  new Rect(Screen.width / Scale() / 2 - width / 2, 768 / 2 - height / 2, width, height);
		return r;
	}

    public static Rect BottomLeft(float width, float height)
    {
        // Coordinates are in reference units, so these rects are meant to be used inside Setup and
        // EndSetup.
        Rect r = new Rect(0, 768 - height, width, height);
        return r;
    }

    public static Rect BottomRight(float width, float height)
    {
        Rect r = new Rect(Screen.width / Scale() - width, 768 - height, width, height);
        return r;
    }
}
