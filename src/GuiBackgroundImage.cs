/*
 * Fills the whole screen with the image, cropping it centred so the image keeps its aspect ratio.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiBackgroundImage : GuiElement {
	public Texture2D image;
	
	void OnGUI() {
		if (image==null) {
			return;
		}
		GUI.depth=guiDepth;
		GUI.color=GuiColor;
		Rect r=new Rect(0,0,Screen.width,Screen.height);
		float scaleAspect=(float)Screen.width/(float)Screen.height;
		float imageAspect=(float)image.width/(float)image.height;

		float ratio=scaleAspect/imageAspect;
		if (ratio>1) {		// image is too tall, cut off the top and bottom
			float newY=imageAspect/scaleAspect;
			Rect uv=new Rect(0,(1- newY)/2,1,newY);
			GUI.DrawTextureWithTexCoords(r,image,uv);
		}
		else {
			// On a screen narrower than the image, only the middle part of its width is shown. A
			// 4:3 screen over a 16:9 image keeps the central 0.75.
			Rect uv=new Rect((1-ratio)/2,0,ratio,1);
			GUI.DrawTextureWithTexCoords(r,image,uv);
		}
	}
}
