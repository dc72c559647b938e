/*
 * Draws text that animates through phases, each giving a position, colors and font size. Between
 * consecutive phases it blends over the later phase's AnimTime, shaped by that phase's curve.
 * Start turns each phase's Location from an offset on the previous phase into absolute values, and
 * sums the timeline length. Update finds the two phases around the elapsed time and stores the
 * blended values, which OnGUI draws as a clickable button that sends targetMessage to target.
 * Outside play mode, only the first phase's location is drawn, as a plain label.
 */
using UnityEngine;

[System.Serializable]
public class AnimateTextPhase {
	public Rect Location;
	public Color FontColor;
	public Color GuiColor;
	public float AnimTime;
	public float FontSize;
	public AnimationCurve Curve;
}

[ExecuteInEditMode]
public class GuiAnimatedText : MonoBehaviour {
	public string Text="";
	/// <summary>
	/// The default has a single phase, so no blending happens until more are added.
	/// </summary>
	public AnimateTextPhase[] Phases=new AnimateTextPhase[] { new AnimateTextPhase{Location=new Rect(0,0,0.2f,0.2f),FontColor=Color.white,GuiColor=Color.white,FontSize=20,Curve=AnimationCurve.Linear(0,0,1,1)}};
	public GUIStyle Style;
	public int guiDepth=10;
	public int GuiScaleH=768;

	float myTotalTime;
	float myStartTime;
	public GameObject target;
	public string targetMessage;
	public object targetParam;
	
	Color myColor;
	Color myGuiColor;
	Rect myRect;
	int myFontSize;
	float myTimeInto;
	
	public bool repeat;
	public bool destroyOnDone;
	
	public void Start() {
		if (!Application.isPlaying) {
			return;
		}
		myStartTime=Time.time;
		myTotalTime=0;
		foreach (AnimateTextPhase p in Phases) {
			myTotalTime+=p.AnimTime;
		}
		// Offsets accumulate, so x offsets 0.1 then 0.2 become x 0.1 and 0.3. Running Start again
		// would add the offsets a second time.
		for (int i=1; i<Phases.Length; i++) {
			Phases[i].Location=AddRect(Phases[i-1].Location,Phases[i].Location);
		}
		// The total leaves out the first phase's AnimTime; phase times 1, 2, 3 give a total of 5.
		myTotalTime-=Phases[0].AnimTime;
	}

	private Rect AddRect(Rect a, Rect b) {
		return new Rect(a.x+b.x,a.y+b.y,a.width+b.width,a.height+b.height);
	}
	
	private Rect lerp(Rect a, Rect b, float t) {
		return new Rect(Mathf.Lerp(a.x,b.x,t), Mathf.Lerp(a.y,b.y,t),Mathf.Lerp(a.width,b.width,t),Mathf.Lerp(a.height,b.height,t));
	}
	
	/// <summary>
	/// Walks the phases, subtracting each duration until t falls inside phase n. It returns phases
	/// n-1 and n and the time into that step. For example, with times 0, 2, 3 and t=3: phase 1 uses
	/// 2 seconds, leaving 1, so the result is phases 1 and 2 with timeInto 1. Times at or before 0
	/// give the first phase twice, and times at or after the total give the last phase twice.
	/// </summary>
	void BetweenPhase(float t, out float timeInto, out AnimateTextPhase a, out AnimateTextPhase b) {
		a=null;
		b=null;
		timeInto=0;
		// t<0 or only one phase
		if (t<=0 || Phases.Length==1) {
			a=Phases[0]; b=Phases[0];
			timeInto=Mathf.Repeat(t,myTotalTime);
		}
		else if (t>=myTotalTime) {
			a=Phases[Phases.Length-1]; b=Phases[Phases.Length-1];
			timeInto=Mathf.Repeat(t,myTotalTime);
		}
		// now we can go through
		// remember fist phase is on time 0
		else {
			for (int n=1; n<Phases.Length; n++) {
				if (t<=Phases[n].AnimTime) {
					timeInto=t;
					a=Phases[n-1]; b=Phases[n];
					return;
				}
				t-=Phases[n].AnimTime;
			}
		}
	}
	
	public void Update() {
		if (!Application.isPlaying) {
			return;
		}
		float t=0;
		t=Time.time-myStartTime;
		// With repeat, time wraps over the total length. Otherwise, with destroyOnDone, the object
		// is destroyed once past the end.
		if (repeat) {
			t=Mathf.Repeat(t,myTotalTime);
		}
		else if (destroyOnDone && t>myTotalTime) {
			Destroy(gameObject);
		}
		AnimateTextPhase a,b;

		BetweenPhase(t,out myTimeInto,out a, out b);
		// When both phases are the same there is no blend. Otherwise this is the fraction of b's
		// AnimTime elapsed, reshaped by b's curve.
		float f=a==b ? 0 : myTimeInto/b.AnimTime;
		f=b.Curve.Evaluate(f);

		myGuiColor=Color.Lerp(a.GuiColor,b.GuiColor,f);
		myColor=Color.Lerp(a.FontColor,b.FontColor,f);
		myRect=lerp(a.Location,b.Location,f);
		myFontSize=(int)Mathf.Round(Mathf.Lerp(a.FontSize,b.FontSize,f));
	}
	
	void OnGUI() {
		if (Text.Length==0) {
			return;
		}
		GUI.depth=guiDepth;
		// Drawing works in a virtual height of GuiScaleH. For example, a 1536-pixel-high screen
		// with GuiScaleH 768 gives scale 2, so location y 0.5 maps to 384 units, or 768 pixels. X
		// is divided by scale so that width fractions still span the full screen.
		float scale=(float)Screen.height/(float)GuiScaleH;
		Matrix4x4 scaleMatrix=Matrix4x4.TRS(Vector3.zero,Quaternion.identity,new Vector3(scale,scale,1));
		GUI.matrix=scaleMatrix;
		if (!Application.isPlaying) {
			myRect=Phases[0].Location;
			Rect r=new Rect(myRect.x*Screen.width/scale,myRect.y*GuiScaleH,Screen.width*myRect.width/scale,myRect.height*GuiScaleH);
			GUI.Label(r, Text, Style);
		}
		else {		
			// The style is copied so that the per-frame color and size do not change the shared
			// Style.
			GUIStyle g=new GUIStyle(Style);
			g.normal.textColor=myColor;
			g.fontSize=myFontSize;
			GUI.color=myGuiColor;
			
			Rect r=new Rect(myRect.x*Screen.width/scale,myRect.y*GuiScaleH,Screen.width*myRect.width/scale,myRect.height*GuiScaleH);
			
			if (GUI.Button(r,Text,g)) {
				if (target!=null) {
					target.SendMessage(targetMessage,targetParam);
				}
			}
		}

	}
}
