/*
 * IMGUI panel that shows a static log, shared by all instances and capped at maxEntries, inside a
 * scroll view scaled to the reference height GuiScaleH. OnGUI draws only while GuiColor is not
 * fully transparent, and its Close button hides the panel by setting GuiColor to clear. Scroll
 * starts a timed lerp that Update advances, and the user's scroll input is ignored while it runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLogScript : GuiElement {
	public static int maxEntries = 50;
	public string title;
	public float scrollViewWidth = 0.9f;
	
	public float scrollTime = 0.5f;
	public float scrollDelta = 50;
	
	static List<string> mEntries = new List<string>();
	Vector2 mScrollPos = new Vector2(0.0f, 100000.0f);
	
	float mAnimScrollDestY = -1;
	float mAnimScrollStartY = -1;
	float mAnimScrollStartTime = -1;
	
	public static void LogEntry(string msg) {
		mEntries.Add(msg);
		// Removes the oldest entries first, so the list never grows past maxEntries.
		while(mEntries.Count > maxEntries) {
			mEntries.RemoveAt(0);
		}
	}
	
	public static void Clear() {
		mEntries.Clear();
	}
	
	/// <summary>
	/// A start time of -1 means idle. Scroll sets the start time, and Update resets it to -1 once
	/// the lerp reaches 100%.
	/// </summary>
	bool IsScrolling { get { return mAnimScrollStartTime >= 0; } }
	
	void Update() {
		if(IsScrolling) {
			float pct = (Time.time - mAnimScrollStartTime) / scrollTime;
			mScrollPos.y = Mathf.Lerp(mAnimScrollStartY, mAnimScrollDestY, pct);
			
			if (pct >= 1) {
				mAnimScrollStartTime = -1;
			}
		}		
	}
	
	void Scroll(float delt) {
		// delt is a fraction of the screen height, so 0.1 on a 1080-pixel screen scrolls 108
		// pixels.
		mAnimScrollDestY = mScrollPos.y + delt * Screen.height;
		mAnimScrollStartY = mScrollPos.y;
		mAnimScrollStartTime = Time.time;
	}
	
	public void ScrollToEnd() {
		// Jumps to the end by using a position larger than any expected content height.
		mScrollPos.y = 1000000;
	}
	
	public void OnGUI() {
		if(GuiColor.a == 0) {
			return;
		}
		
		GUI.depth = guiDepth;
		GUI.skin = skin;
		float scale = (float)Screen.height / (float)GuiScaleH;
		Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale,scale,1));
		GUI.matrix = matrix;
		GUI.color = GuiColor;
		
		float w = location.width;
		float h = location.height;
		var r = new Rect(location.x * Screen.width / scale, location.y * GuiScaleH, w * Screen.width / scale, h * GuiScaleH);
		
		GUILayout.BeginArea(r);
		GUILayout.BeginVertical(skin.box);

		GUILayout.Label(title, skin.label);
		
		Vector2 returnValue = GUILayout.BeginScrollView(mScrollPos, false, false, skin.horizontalScrollbar, skin.verticalScrollbar, GUILayout.Width (scrollViewWidth * r.width));
		if(!IsScrolling) {
			mScrollPos = returnValue;
		}
		for (int i = 0; i < mEntries.Count; i++) {
			GUILayout.Label(mEntries[i], skin.label);
		}
		
		GUILayout.EndScrollView();
		
		if(GUILayout.Button("Close", skin.button)) {
			GuiColor = Color.clear;
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
