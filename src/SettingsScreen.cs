/*
 * Settings menu that hides the store button and shows the notification button only on Android. Its
 * actions go to a music refresh, the store screen, a contact page and the notification settings.
 */
using UnityEngine;

public class SettingsScreen : StartMenuScreen
{
	public GuiButton storeBtn;
    public GuiButton androidNotifButton;

    // Use this for initialization
	public void Start () {
		base.Start();

		// The buy button is disabled indefinitely
        storeBtn.enabled = false;

        // Only shown on android
        androidNotifButton.gameObject.SetActive(AppUtils.IsAndroid);
	}

    public void MusicChanged() {
		SoundManager.Find().RefreshMusicEffects();
	}

	public void GoStore() {
        BuyNowScript.SkipResumePurchases = true;
		LoadMenu("BuyMainPackageScreen");
	}

	public void ContactUs() {
		Application.OpenURL("http://cardgame.example/contact-us/");
	}

    public void NotifSettings()
    {
        LoadMenu("PushNotificationSettingsMenu");
    }
}
