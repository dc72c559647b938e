using UnityEngine;

public class GuiElement : MonoBehaviour {
	public Rect location=new Rect(0,0,0.2f,0.2f);
	public int guiDepth=10;
	public int GuiScaleH=768;
	public GUISkin skin;
	public Color GuiColor=Color.white;
	public bool DrawBounds;
	public bool scaleFromParent;
	public bool fixAspectHeight=false;
	public bool ControlEnabled = true;
	public float aspectWidthRatio = 1.0f;
	Texture2D mBoundsTex;
	
	public Rect ParentScaledLocation {
		get {
			Rect r=new Rect(0,0,1,1);
			ScaleRectParent(ref r,this);
			return r;
		}
	}

	private void  ScaleRectParent(ref Rect r, GuiElement thise) {
		if (thise.scaleFromParent) {
			Transform p=thise.gameObject.transform.parent;
			if (p!=null) {
				GuiElement pe=p.gameObject.GetComponent<GuiElement>();
				if (pe!=null) {
					ScaleRectParent(ref r, pe);
				}
			}
		}
		r.x=thise.location.x*r.width+r.x;
		r.y=thise.location.y*r.height+r.y;
		r.width=thise.location.width*r.width;
		r.height=thise.location.height*r.height;
	}
	
	public Rect BaseDraw() {
		GUI.depth=guiDepth;
		float scale=(float)Screen.height/(float)GuiScaleH;
		Matrix4x4 scaleMatrix=Matrix4x4.TRS(Vector3.zero,Quaternion.identity,new Vector3(scale,scale,1));
		GUI.matrix=scaleMatrix;
		GUI.color=GuiColor;
		
		Rect r=new Rect(0,0,1,1);
		ScaleRectParent(ref r,this);
		
		r.x=r.x*Screen.width/scale;
		r.y=r.y*GuiScaleH;
		r.width=r.width*Screen.width/scale;
		r.height=r.height*GuiScaleH;
		
		if (DrawBounds) {
			if (mBoundsTex==null) {
				Texture2D tex=new Texture2D(1,1);
				tex.SetPixel(0,0,Color.white);
				tex.Apply();
				mBoundsTex=tex;
			}
			GUIStyle g=new GUIStyle();
			g.normal.background=mBoundsTex;
			GUI.Box(r,string.Empty,g);
		}
		
		if (fixAspectHeight) {
			// we want to pick a square on the screen with a ratio preservedW
			// we limit the rect r to squarenness , and adjust its coords to center the rect mostly
			// we want to preserve the size of r in height
			float squareWidth=aspectWidthRatio*r.height;
			if (squareWidth>r.width) {	// make it the width of the screen, change the new y to center
				// then reduct the height to preserve ratio
				float h2=r.width/aspectWidthRatio;
				r=new Rect(r.x,r.y+(r.height-h2)/2,r.width,h2);
			}
			else {
				r=new Rect(r.x+(r.width-squareWidth)/2,r.y,squareWidth,r.height);
			}
		}
		return r;
	}

	public void SetGuiDepth(int d) {
		int delta=d-guiDepth;
		DeltaGuiDepth(gameObject,delta);
	}
	
	private void DeltaGuiDepth(GameObject e, int delta) {
		GuiElement[] ges=e.GetComponents<GuiElement>();
		foreach (GuiElement el in ges) {
			el.guiDepth+=delta;
		}
		for (int i=0; i<e.transform.childCount; i++) {
			DeltaGuiDepth(e.transform.GetChild(i).gameObject,delta);
		}
	}
}
