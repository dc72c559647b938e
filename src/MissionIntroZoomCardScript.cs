/*
 * Shows a large image of one card over the screen and hides it again. ViewCard loads the card's
 * hires texture and turns on the image and a cancel plane; DismissZoom and Start turn both off.
 */
using UnityEngine;
using UnityExtensions;

public class MissionIntroZoomCardScript : MonoBehaviour {

    public GuiImage cardImage;
    public GuiButton cancelPlane;

    public void ViewCard(GameCardDef def)
    {
        Texture2D tex = Resources.Load("hires/" + def.name) as Texture2D;
        // Landscape cards are rotated 90 degrees with a width ratio of 1.408; portrait cards use
        // 0.71, roughly its reciprocal.
        cardImage.rotation = def.IsLandscape ? 90 : 0;
        cardImage.aspectWidthRatio = def.IsLandscape ? 1.408f : 0.71f;
        cardImage.texture = tex.ToGuiTexture();
        cardImage.enabled = true;
        cancelPlane.enabled = true;
    }

    public void DismissZoom()
    {
        cardImage.enabled = false;
        cancelPlane.enabled = false;
    }

	// Use this for initialization
	void Start () {
        cardImage.enabled = false;
        cancelPlane.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
