/*
 * Login screen that sends credentials and password resets through the shared network screen, and
 * fills the password from the on-screen keyboard. Each request is registered with
 * PerformNetworkScript.Init before LoadMenu opens that screen, which reads the stored state when
 * it starts.
 */
using System;
using System.Collections;
using UnityEngine;

public class OnlineLoginScript : StartMenuScreen {
	public GuiTextField LoginField;
	public GuiPasswordField PasswordField;
	public GuiButton passwordButton;
	public GuiButton getAcctBtn;
	
	TouchScreenKeyboard keyboard;
	
	public void Start() {
		base.Start();
	}
	
	public void PerformLogin() {
		LoginField.SavePrefs();
		Login(LoginField.text,PasswordField.text);
	}
	

	public void Login(string login, string pwd) {
		WWW www = OnlineInfoManager.Instance.getLoginWww(login,pwd);
		
		PerformNetworkScript.Init("Login","Logging In...",www,delegate(PerformNetworkScript script, string wtext) {
			// After the OK prefix is stripped, the reply must hold at least two space-separated
			// tokens. With fewer, the index throws and the network screen shows the exception
			// message.
			string[] lines = wtext.Split(' ');
			OnlineInfoManager.Instance.Login(login, lines[0].Trim(), lines[1].Trim());
			GuiNavManager.Instance.PopNoGo();
			return "s:OnlineMainMenu";
		},true);

		LoadMenu("PerformNetworkScreen");
	}

	public void ForgotPassword() {
		if( LoginField.text.Trim().Length == 0 ) {
			MsgBoxScript.Show("Please enter an email address.");
			return;
		}
		WWW www = OnlineInfoManager.Instance.getResetPasswordWww(LoginField.text);
		string text = string.Format("Resetting Password for {0}",LoginField.text);
		PerformNetworkScript.Init("Forgot Password",text,www,delegate(PerformNetworkScript script, string wtext) {
			// The m: prefix makes the network screen show the server's text in place instead of
			// navigating away.
			return "m:" + wtext;
		},true);

		LoadMenu("PerformNetworkScreen");
	}

	public void BuyNow() {
		LoadMenu("BuyMainPackageScreen");
	}
	
	public void OpenKeyboard()
	{
		keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false);
		StartCoroutine(CheckKeyboardInput());
	}
	
	private IEnumerator CheckKeyboardInput()
	{
		while(true)
		{
			if(keyboard.done)
			{
				PasswordField.text = keyboard.text;
				
				yield break;
			}
			
			yield return null;
		}
	}
}
