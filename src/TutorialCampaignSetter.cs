/*
 * Base for scripted tutorial games: a subclass's coroutine pushes prompt handlers onto the UI
 * stack above a TutorialNullInputHandler. IsUiReady turns true once that marker is back on top,
 * which means the last prompt has been popped. ZoomCardCoroutine2 runs a reusable lesson: the
 * player zooms one card, the zoom stays frozen while OK-dismissed messages play, and then the
 * player dismisses the card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialCampaignSetter : CampaignSetter {
	public override bool IsSaveable() {
		return false;
	}
	
	public void ShowMsg2(string msg) {
		GameObject.Find("MsgBox2").GetComponent<MessageBoxScript>().ShowMessage(msg);
	}
	
	public void HideMsg2() {
		GameObject.Find("MsgBox2").GetComponent<MessageBoxScript>().Hide();
	}
	
	/// <summary>
	/// Single-message form of ZoomCardCoroutine2, with no highlighted object.
	/// </summary>
	public IEnumerator ZoomCardCoroutine(GameCard gc, string msg1, string msg2, string msg3) {
		return ZoomCardCoroutine2(gc, msg1, new string[] { msg2 }, msg3, null);
	}
	
	public IEnumerator ZoomCardCoroutine2(
		GameCard gc, string msg1, string[] msgs, string msg3, string highlight)
	{
		AppUi ui = AppUi.Find();
		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler(new TutorialInputHandler() { ui = ui, playableCards = new GameCard[] { gc }, zoomOnly = true, message = msg1 });
		
		ZoomCardScript2 zcs = UnityEngine.Object.FindObjectOfType(typeof(ZoomCardScript2)) as ZoomCardScript2;
		// The zoom-only handler lets only gc be zoomed, so this loop ends when the player zooms
		// that card. Freezing it next keeps the card up while the messages are read.
		while (!zcs.IsZoomed) { yield return 0; }
		ui.PopInputHandler();
		zcs.frozen = true;

		if (highlight != null)
			HighlightOn( GameObject.Find(highlight) );
		
		for (int i=0; i<msgs.Length; i++) {
			// Each of these handlers pops itself when its OK button is pressed, so the messages
			// appear one at a time.
			ui.PushInputHandler(new TutorialInputHandler() { ui = ui, message2 = msgs[i], okText = "OK" });
			while (!IsUiReady(ui)) { yield return 0; }
		}
		
		if (highlight != null)
			HighlightOff( GameObject.Find(highlight) );
		zcs.frozen = false;
		
		ui.PushInputHandler(new TutorialInputHandler() { ui = ui, message2 = msg3 });
		while (zcs.IsZoomed)  { yield return 0; }
		ui.PopInputHandler();
	}
	
	public void HighlightOn(GameObject g) {
		// The glow may sit on a child object, so both the script and that object's renderer are
		// switched.
		GlowScript gs = g.GetComponentInChildren<GlowScript>();
		gs.enabled = true;
		gs.gameObject.renderer.enabled = true;
	}
	
	public void HighlightOff(GameObject g) {
		GlowScript gs = g.GetComponentInChildren<GlowScript>();
		gs.enabled = false;
		gs.gameObject.renderer.enabled = false;
	}
	
	public bool IsUiReady(AppUi ui) { return (ui.TopInputHandler.GetType() == typeof(TutorialNullInputHandler)); }
	
	public string ZoomCardString {
		get {
			if (AppUtils.IsMobile)
				return "You can zoom in on a card by holding your finger over it.";
			else
				return "You can zoom in on a card by right clicking on it.";
		}
	}
	
}

public class TutorialNullInputHandler : NullInputHandler {
	
	public TutorialNullInputHandler(AppUi ui) {
	}
	
}
