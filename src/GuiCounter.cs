/*
 * Draws an integer that rolls toward a new value like an odometer. Setting TargetValue records the
 * start value and time, and an animation length of Speed seconds per unit of change, capped at
 * MaxTime. ResetValue jumps to a value with no animation. OnGUI advances the displayed value along
 * that timeline. Between whole numbers it draws the lower number and the next one sliding
 * vertically by LineHeight, with crossfaded alpha. DebugMode adds + and - buttons for testing.
 */
using UnityEngine;

public class GuiCounter : MonoBehaviour {
	public int GuiScaleH=768;
	
	public float Speed=0.5f;
	public float MaxTime=1.0f;
	
	float mStartTime;
	float mStartDisplayValue;
	float mEndTime;
	
	public Rect Location;
	public float LineHeight;
	
	float mDisplayValue;
	int mTargetValue;
	
	public GUIStyle Style;
	public int FontSize;
	
	public bool DebugMode=false;

	public void ResetValue(int v) {
		mTargetValue=v;
		mDisplayValue=v;
	}
	
	public int TargetValue {
		get {
			return mTargetValue;
		}
		set {
			// Going from 3 to 10 with Speed 0.5 gives 3.5 seconds, which MaxTime 1 caps to 1
			// second.
			float delta=Mathf.Abs(value-mDisplayValue);
			// An unchanged value only stores the target and starts no animation.
			if (delta==0) {
				mTargetValue=value;
				return;
			}
		
			mStartTime=Time.time;
			mStartDisplayValue=mDisplayValue;
			float timeout=Mathf.Min(MaxTime,Speed*delta);
			mEndTime=mStartTime+timeout;
			mTargetValue=value;
		}
	}

	void OnGUI() {
		if (DebugMode) {
			if (GUI.Button(new Rect(100,50,100,50),"+")) {
				TargetValue++;
			}
			if (GUI.Button(new Rect(100,100,100,50),"-")) {
				TargetValue--;
			}
		}
		float ratio=(float)Screen.height/(float)GuiScaleH;
		if (mDisplayValue==mTargetValue) {
			GUIStyle gs=new GUIStyle(Style);
			gs.fontSize=(int)(FontSize*ratio );
			GUI.Label(new Rect(Location.x*Screen.width,Location.y*Screen.height,ratio*Location.width,ratio*Location.height),mTargetValue.ToString(),gs);
		}
		else {
			float t=Time.time;
			float f=Mathf.Clamp01((t-mStartTime)/(mEndTime-mStartTime));
			mDisplayValue=mStartDisplayValue+f*(mTargetValue-mStartDisplayValue);
			
			float f1=Mathf.Floor(mDisplayValue);
			float f2=f1+1;
			// remain is the fraction past the lower integer. At 4.25, the label 4 has alpha 0.75
			// and sits a quarter line down, while 5 has alpha 0.25 and sits three quarters of a
			// line above.
			float remain=mDisplayValue-f1;
			
			GUIStyle gs=new GUIStyle(Style);
			gs.fontSize=(int)(FontSize*ratio);
			gs.normal.textColor=new Color(gs.normal.textColor.r,gs.normal.textColor.g,gs.normal.textColor.b,1-remain);
			
			Rect r=new Rect(Location.x*Screen.width,Location.y*Screen.height+LineHeight*remain*ratio,Location.width*ratio,Location.height*ratio);

			GUI.Label(r,((int)f1).ToString(),gs);
			
			gs=new GUIStyle(Style);
			gs.fontSize=(int)(FontSize*ratio);
			gs.normal.textColor=new Color(gs.normal.textColor.r,gs.normal.textColor.g,gs.normal.textColor.b,remain);
			r=new Rect(Location.x*Screen.width,Location.y*Screen.height-LineHeight*(1-remain)*ratio,Location.width*ratio,Location.height*ratio);
			GUI.Label(r,((int)f2).ToString(),gs);	
		}

	}
}
