/*
 * Waiting screen that polls one request stored in static fields by Init and turns the reply into
 * navigation. Callers call Init, then load this screen. The handler's return string decides what
 * happens: b: backs out once, b:N backs out N screens, m: shows text in place, and anything else
 * goes to Go.
 */
using System;
using UnityEngine;

public class PerformNetworkScript : StartMenuScreen {
	public static string BackMenuStatic;
	public static string Header;
	public static string Text;
	public static WWW Www;
	public static NetworkCompletionHandler CompletionHandler;
	public static bool mStandardHandler;
	
	public GuiLabel headerLabel;
	public GuiLabel textLabel;
	public GuiButton cancelBtn;
	
	public static void Init(string header, string txt, WWW w, NetworkCompletionHandler h, bool standardHandling) {
		Header = header;
		Text = txt;
		Www = w;
		CompletionHandler = h;
		mStandardHandler = standardHandling;
	}	
	
	void Start() {
		base.Start();
		BackMenu = BackMenuStatic;
		headerLabel.text = Header;
		textLabel.text = Text;
		cancelBtn.enabled = true;
	}
	
	void Update() {
		base.Update();
		
		// Handling is held off while any GuiElementFader exists, so navigation never starts during
		// a fade.
		if (Www == null || FindObjectOfType(typeof(GuiElementFader)) != null) return;
		
		if (Www.isDone) {
			string error = Www.error;
			if (error == null) {
				try {
					string navArgs;
					// With standard handling, a reply must start with OK and the handler gets the
					// trimmed rest. EX replies and any other text become exceptions whose message
					// is shown as the error.
					if (mStandardHandler) {
						if (Www.text.StartsWith("EX")) {
							throw new Exception(Www.text.Substring(2).Trim());
						} else if (!Www.text.StartsWith("OK")) {
							throw new Exception(Www.text);
						} else {
							navArgs = CompletionHandler(this,Www.text.Substring(2).Trim());
						}
					} else {
						navArgs = CompletionHandler(this,Www.text);
					}
					// the handler may start another WWW request so don't exit until Www.isDone
					if (!Www.isDone) return;
					
					if (navArgs == "b:") {
						FadeOut();
						GuiNavManager.Instance.GoBack();
					} else if (navArgs.StartsWith("b:") && navArgs.Length == 3) {
						FadeOut();
						GuiNavManager.Instance.GoBackBy(Convert.ToInt32(navArgs.Substring(2)));
					} else if (navArgs.StartsWith("m:")) {
						// just show a message instead
						cancelBtn.text = "OK";
						error = navArgs.Substring(2);
					} else {
						FadeOut();
						GuiNavManager.Instance.PopNoGo();
						GuiNavManager.Instance.Go(navArgs);
					}
				} catch (Exception e) {
					error = e.Message;
					Debug.LogException(e);
				}
			}
			Www = null;
			textLabel.text = (error == null) ? string.Empty : error;
			cancelBtn.enabled = true;
		}
	}
	
	public new void GoBack() {
		if (Www != null && !Www.isDone) {
			Www.Dispose();
		}
		base.GoBack();
	}
}
