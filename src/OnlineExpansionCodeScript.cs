/*
 * Collects an expansion code typed across three uppercase fields and submits it through the shared
 * network screen. Start reads the screen arguments (header, purchase key, package id).
 * ValidateCode sends the joined code. On an OK reply the handler unlocks the package locally and
 * backs out two screens.
 */
using System;
using System.Collections;
using UnityEngine;

public class OnlineExpansionCodeScript : StartMenuScreen {
	public GuiTextField CodeField1;
	public GuiTextField CodeField2;
	public GuiTextField CodeField3;
	public GuiButton RegisterBtn;
	public GuiLabel header;
	
	Hashtable mArgs;
	
	public void Start() {
		base.Start();
		mArgs = InitArgs.Get(typeof(OnlineExpansionCodeScript),false);
		header.text = mArgs["header"].ToString();
		RegisterBtn.text = "Register for " + OnlineInfoManager.Instance.PlayerName;
		// Each filter uppercases the input. Once this field reaches its MaxLength, focus jumps to
		// the control named code2, so a full entry carries on without a tap.
		CodeField1.Filter = delegate (GuiTextField f, string s) {
			s = s.ToUpper();
			if (s.Length == f.MaxLength) {
				GUI.FocusControl("code2");
			}
			return s;
		};
		
		CodeField2.Filter = delegate (GuiTextField f, string s) {
			s = s.ToUpper();
			if (s.Length == f.MaxLength) {
				GUI.FocusControl("code3");
			}
			return s;
		};
		
		CodeField3.Filter = delegate (GuiTextField f, string s) {
			s = s.ToUpper();
			return s;
		};
	}
	
	public void PerformValidation() {
		CodeField1.SavePrefs();
		CodeField2.SavePrefs();
		CodeField3.SavePrefs();
		
		// The code is a plain concatenation with no separators, e.g. AB12 + CD34 + EF56 gives
		// AB12CD34EF56.
		string s = CodeField1.text + CodeField2.text + CodeField3.text;
		ValidateCode(s);
	}
	
	public void ValidateCode(string code) {
		string railsPurchase = mArgs["railsPurchase"].ToString();
		WWW www = OnlineInfoManager.Instance.getRegisterPurchaseWww(railsPurchase, "regcode", code);
		PerformNetworkScript.Init("Register Purchase","Validating code...",www,delegate(PerformNetworkScript script, string wtext) {
			// The (int) unboxing needs the stored package argument to be a boxed int; any other
			// type throws, and the network screen shows that as the error.
			PackageNames pacName = (PackageNames)(int)mArgs["package"];
			
			//register the package
			Registration.Instance.GetValue(pacName).Value = true;
			
			//send marketing data
			UnityEngine.Cloud.Analytics.UnityAnalytics.Transaction ( pacName.ToString() , 3.99m, "USD");
			
			return "b:2";}, true);
		
		LoadMenu("PerformNetworkScreen");
	}
}
