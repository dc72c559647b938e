using UnityEngine;

// displays a box of text
[ExecuteInEditMode]
public class GuiBox : GuiElement {
	public string text;
	public string guiStyleName="box";
	
	void Start() {
	}
	
	
	void OnGUI() {
		Rect r=BaseDraw();
		GUI.Box(r,text,skin.GetStyle(guiStyleName));
	}
}
