/*
 * Pushes a text flash at a game object's world position the first time IsEnded is read, then
 * reports ended at once.
 */
using System;
using UnityEngine;

public class ScoreFlashAnim : ICardAnim {

	public GameObject target;
	string mText;
	public ScoreFlash flash;
	GUIStyle mStyle;
	bool mStarted;
	
	public ScoreFlashAnim(ScoreFlash aflash, GameObject atgt, string text, GUIStyle astyle) {
		flash = aflash;
		target = atgt;
		mText = text;
		mStyle = astyle;
	}

	public Holoville.HOTween.IHOTweenComponent CreateTweener () {
			return null;
	} 

	#region ICardAnim implementation
	public bool IsEnded {
		get {
			if (!mStarted) {
				// Any exception is logged as a warning and mStarted is still set, so a failed
				// flash is never retried.
				try {
					// The screen offset is -50 on the vertical axis, scaled by GuiSetup.Scale.
					flash.PushWorld(target.transform.position, new Vector2 (0, -50*GuiSetup.Scale ()), this.mText, this.mStyle);
				} catch (Exception e) {
					Debug.LogWarning (e);
				}
				mStarted = true;
			}
			return true;
		}
	}
	#endregion

	public override string ToString () {
		return string.Format ("[ScoreFlashAnim: text={0}]", mText);
	}
}
