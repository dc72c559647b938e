/*
 * Draws one named frame of a texture atlas inside the element's rectangle, following the chosen
 * ScaleMode: stretch, fit with centred margins, or fill with centred cropping. Nothing is drawn
 * without an atlas, an image name and a matching frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiAtlasImage : GuiElement {
	public TextureAtlas atlas;
	public string atlasImage;
	public ScaleMode scaleMode=ScaleMode.ScaleToFit;
	public bool alphaBlend=true;
	
	/// <summary>
	/// Tries scaling to the full width first, and falls back to full height if that is too tall.
	/// For example, a 200x100 rect with frame coords 0.2x0.2 gives height 200, which is too tall,
	/// so it draws 100x100 offset 50 from the left.
	/// </summary>
	private void DrawFit(Rect r, TextureAtlasFrame frame) {
		float ratio0=r.width/frame.coords.width;
		float h=frame.coords.height*ratio0;
		if (h<=r.height) {
			GUI.DrawTextureWithTexCoords(new Rect(r.x,r.y+(r.height-h)/2,r.width,h), atlas.texture, frame.coords, alphaBlend);
		}
		else {
			float ratio1=r.height/frame.coords.height;
			float w=frame.coords.width*ratio1;
			GUI.DrawTextureWithTexCoords(new Rect(r.x+(r.width-w)/2,r.y,w,r.height), atlas.texture, frame.coords, alphaBlend);
		}
	}
	
	/// <summary>
	/// Shows a centred part of the frame with the rect's aspect. For example, a 200x100 rect with
	/// coords 0.2x0.2 gives cropH 0.1, so the middle half of the frame's height is drawn, starting
	/// 0.05 in.
	/// </summary>
	private void DrawCrop(Rect r, TextureAtlasFrame frame) {
		Rect c=frame.coords;
		
		float screenAspect=r.width/c.width;
		float cropH=r.height/screenAspect;
		
		if (cropH<=c.height) {
			GUI.DrawTextureWithTexCoords(r, atlas.texture, new Rect(c.x,c.y+(c.height-cropH)/2,c.width,cropH), alphaBlend);
		}
		else {
			float screenScale=r.height/c.height;
			float cropW=r.width/screenScale;
			GUI.DrawTextureWithTexCoords(r, atlas.texture, new Rect(c.x+(c.width-cropW)/2,c.y,cropW,c.height), alphaBlend);
		}
	}
	
	void OnGUI() {
		// BaseDraw runs first to set depth, matrix and color before any early return.
		Rect r=BaseDraw();
		if (atlas==null || string.IsNullOrEmpty(atlasImage)) {
			return;
		}
		TextureAtlasFrame frame=atlas.GetFrame(atlasImage);
		if (frame==null) {
			return;
		}
		switch (scaleMode) {
			case ScaleMode.StretchToFill:
				GUI.DrawTextureWithTexCoords(r, atlas.texture, frame.coords, alphaBlend);
				break;
			case ScaleMode.ScaleToFit:
				DrawFit(r,frame);
				break;
			case ScaleMode.ScaleAndCrop:
				DrawCrop(r,frame);
				break;
		}
	}
}
