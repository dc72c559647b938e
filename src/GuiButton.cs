/*
 * Draws a button in the element's rectangle and calls HandleButtonClick when it is pressed.
 * Subclasses can override that method. The skin style is copied only when a font size or alignment
 * override applies, so the shared skin style stays unchanged. Text takes precedence; graphic is
 * drawn only when text is empty.
 */
using UnityEngine;

// if the target is not null , will send me message of targetMessage with targetParam
[ExecuteInEditMode]
public class GuiButton : GuiElement {
	public string text;
	public Texture graphic;
	public GameObject target;
	public string targetMessage;
	public string targetParam=string.Empty;
	public string PlaySound="click";
	public string guiStyleName="button";

	public int overrideFontSize = 0;		// if >0, override font size
	
	public bool overrideAlignment=false;
	public TextAnchor newAlignment;
	public bool fixHeight;
	
	void Start() {
	}
	
	/// <summary>
	/// The sound plays before the message is sent. A targetParam that is empty or only whitespace
	/// sends the message with no argument.
	/// </summary>
	protected virtual void HandleButtonClick() {
		if (target==null ||  string.IsNullOrEmpty(targetMessage)) {
			return;
		}
		if (targetParam.Trim().Length>0) {
			if (PlaySound.Length>0) {
				SoundManager.Play(PlaySound);
			}
			target.SendMessage(targetMessage,targetParam);
		}
		else {
			if (PlaySound.Length>0) {
				SoundManager.Play(PlaySound);
			}
			target.SendMessage(targetMessage);
		}
	}
	
	void OnGUI() {
		Rect r=BaseDraw();
		GUIStyle style;
		if (overrideFontSize>0 || overrideAlignment) {
			style=new GUIStyle(skin.GetStyle(guiStyleName));
			if (overrideFontSize>0) {
				style.fontSize=overrideFontSize;
			}
			if (overrideAlignment) {
				style.alignment=newAlignment;
			}
		}
		else {
			style=skin.GetStyle(guiStyleName);
		}
		bool pushed;
		if (string.IsNullOrEmpty(text)  && graphic!=null) {
			pushed=GUI.Button(r, graphic,style);
		}
		else {
			pushed=GUI.Button(r, text,style);
		}
		// The button is still drawn and still reports presses when ControlEnabled is false; only
		// the handling is skipped.
		if (pushed && ControlEnabled == true) {
			HandleButtonClick();
		}
	}
}
