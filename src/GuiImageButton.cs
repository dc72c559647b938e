using UnityEngine;

[ExecuteInEditMode]
public class GuiImageButton : GuiElement {

	public Texture2D image;
    public GameObject target;
    public string targetMessage;
    public bool fixHeight;
    public string targetParam = string.Empty;
    public Color HoverTint = Color.cyan;
    public Texture2D HoverImage;
    Texture2D mHoverImage;

	/// <summary>
	/// Adds the tint, weighted by its own alpha, to every pixel that is not fully transparent, so
	/// transparent areas stay clear. Apply(true, true) rebuilds mipmaps and makes the copy
	/// non-readable.
	/// </summary>
	Texture2D CreateImageFromTint (Texture2D src, Color tint)
	{

		Color[] pix = src.GetPixels();
		for (int i=0; i < pix.Length; i++) {
			if (pix[i].a == 0)
				continue;
			pix[i] = pix[i] + (tint.a*tint);
		}

		Texture2D tex = new Texture2D(src.width, src.height, TextureFormat.ARGB32, true);
        tex.filterMode = src.filterMode;
        tex.anisoLevel = src.anisoLevel;
		tex.SetPixels(pix);
		tex.Apply(true, true);
		return tex;
	}

    /// <summary>
    /// An explicit HoverImage wins; otherwise a tinted copy of image is generated, so image must be
    /// set in that case.
    /// </summary>
    public void ApplyImage()
    {
        if (HoverImage != null)
            mHoverImage = HoverImage;
        else
            mHoverImage = CreateImageFromTint(image, HoverTint);
    }

	// Use this for initialization
	public void Start () {        
		// Without an image, no hover texture is generated.
		if (image != null)
			ApplyImage();
	}

    /// <summary>
    /// A click sound plays first; a non-blank targetParam is passed with the message, and otherwise
    /// the message is sent with no argument.
    /// </summary>
    protected virtual void HandleButtonClick()
    {
        if (targetParam.Trim().Length > 0)
        {
            SoundManager.Play("click");
            target.SendMessage(targetMessage, targetParam);
        }
        else
        {
            SoundManager.Play("click");
            target.SendMessage(targetMessage);
        }
    }
	
	void OnGUI ()
	{
		GUIStyle s = new GUIStyle();
		s.normal.background = image;
		s.hover.background = mHoverImage;
		Rect r = BaseDraw();
		if (GUI.Button(r, string.Empty, s))
        {
            // The button still draws and reacts visually while disabled, but the click is ignored.
            if (ControlEnabled)
                HandleButtonClick();            
        }
	}
}
