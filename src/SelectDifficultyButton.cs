/*
 * Button that takes the normal or hard look from a saved difficulty flag, then sends
 * DifficultyChanged to its parent and everything under it.
 */
using UnityEngine;
using Launchie;

public class SelectDifficultyButton : GuiButton {
	public GUISkin normalSkin;
	public GUISkin hardSkin;
	public string normalText;
	public string hardText;

	/// <summary>
	/// Stored under difficulty.normal and defaulting to true. The setter saves prefs at once.
	/// </summary>
	BoolPrefBackedVar mNormalMode = new BoolPrefBackedVar("difficulty.normal", true);
	
	public bool normalMode {
		get {
			return mNormalMode.Value;
		}
		set {
			mNormalMode.Value = value;
			PlayerPrefs.Save();
		}
	}
	
	public void Start() {
		if (normalMode) {
			skin = normalSkin;
			text = normalText;
		} else {
			skin = hardSkin;
			text = hardText;
		}
		transform.parent.gameObject.BroadcastMessage ("DifficultyChanged");
	}
	
	protected override void HandleButtonClick () {
	}
}
