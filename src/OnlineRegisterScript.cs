/*
 * Account registration for a purchase. Static Init records how the purchase was made,
 * PerformRegister checks the form, and Register sends it through the shared network screen. On an
 * OK reply the main package is unlocked, the optional completion callback runs and navigation
 * backs out three screens.
 */
using System;
using UnityEngine;

public class OnlineRegisterScript : StartMenuScreen {
	public GuiTextField EmailField;
	public GuiTextField ConfirmEmailField;
	public GuiPasswordField PasswordField;
	public GuiTextField NameField;
	
	// arguments for registration
	static string RegistrationCode;
	static string RegistrationMethod;
	static string RegistrationReceipt;
	static System.Action RegCompleteDelegate;
	
	public static void Init(string method, string code, string receipt, System.Action dlg) {
		RegistrationCode = code;
		RegistrationMethod = method;
		RegistrationReceipt = receipt;
		RegCompleteDelegate = dlg;
	}
	
	public void PerformRegister() {
		string email = EmailField.text.Trim();
		string confirmEmail = ConfirmEmailField.text.Trim();
		string name = NameField.text.Trim();
		
		// Length is counted after trimming, so the name must be 3 to 12 characters. The password
		// is checked untrimmed and only for being non-empty.
		if (name.Length < 3) {
			MsgBoxScript.Show("In-game Name must be at least 3 characters.");
			return;
		}
		
		if (name.Length > 12) {
			MsgBoxScript.Show("In-game Name must be no more than 12 characters.");
			return;
		}
		
		string pwd = PasswordField.text;
		if (pwd.Length == 0) {
			MsgBoxScript.Show("Password is required.");
			return;
		}
		
		if (email != confirmEmail) {
			MsgBoxScript.Show("Email addresses do not match.");
			return;
		}
		
		if (RegistrationMethod == null) {
			MsgBoxScript.Show ("Internal Error: RegistrationMethod null");
			return;
		}
		
		// The receipt is not checked and can be passed on as null.
		if (RegistrationCode == null) {
			MsgBoxScript.Show ("Internal Error: RegistrationCode null");
			return;
		}
		
		// a blank email is sent as null
		if (email.Length == 0) {
			email = null;
		}
		
		EmailField.SavePrefs();
		ConfirmEmailField.SavePrefs();
		NameField.SavePrefs();
		PasswordField.SavePrefs();
		
		Register(email, name, pwd, RegistrationMethod, RegistrationCode, RegistrationReceipt);
	}
	
	public void Register(string email, string name, string pwd, string method, string code, string receipt) {
		string iosid = SystemInfo.deviceUniqueIdentifier;
		string devInfo = AppUtils.DeviceInfo;
		Debug.Log(devInfo);
		WWW www = OnlineInfoManager.Instance.getRegisterWww(name,pwd,email,method,code,iosid,devInfo,receipt);
		
		PerformNetworkScript.Init("Registration", "Registering...", www, delegate(PerformNetworkScript script, string wtext) {
			Registration.Instance.HasMainPackageVar.Value = true;
			//send marketing data
			UnityEngine.Cloud.Analytics.UnityAnalytics.Transaction ("mainexpansion", 4.99m, "USD");
			
			if (RegCompleteDelegate != null) {
				RegCompleteDelegate();
			}
			return "b:3";
		}, true);
		
		LoadMenu("PerformNetworkScreen");
	}
	
	public void Later() {
		// After the message is dismissed, the screen fades and goes back two screens.
		MsgBoxScript.Show("You will need to create an account to play online. To resume, just restore your purchase.", delegate() {
			FadeOut();
			GuiNavManager.Instance.GoBackBy(2);
		});
	}

	/// <summary>
	/// Left empty, so the back action does nothing on this screen.
	/// </summary>
	public override void GoBack() {
		// just prevent them from going back
	}
}
