/*
 * Settings screen for push notifications that reads and flips each setting through GCM. UpdateMenu
 * enables the vibration, sound and light toggles only while notifications are on, and runs again
 * after the main toggle changes.
 */
using UnityEngine;

public class PushNotifSettingsScreen : StartMenuScreen {
	
	public enum NotificationParams {
		/// <summary>
		/// Bit flags: All is 7, the union of 1, 2 and 4.
		/// </summary>
		Sound = 1, Vibration = 2, Lights = 4, All = 7
	}
	
	public GuiPrefToggle notifToggle;
	public GuiPrefToggle notif_vibrationToggle;
	public GuiPrefToggle notif_soundToggle;
	public GuiPrefToggle notif_lightToggle;
	
	public static bool IsAndroidNotifEnabled {
		get {
			return GCM.IsNotificationEnabled();
		}
	}
	
	void Start() {
		UpdateMenu();
	}
	
	void UpdateMenu() {
		bool enabled = GCM.IsNotificationEnabled();
		if (enabled) {
			notif_vibrationToggle.enabled = true;
			notif_soundToggle.enabled = true;
			notif_lightToggle.enabled = true;
		} else {
			notif_vibrationToggle.enabled = false;
			notif_soundToggle.enabled = false;
			notif_lightToggle.enabled = false;	
		}
	}
	
	public void OnNotificationsToggled() {
		// Each handler inverts the current GCM value instead of reading the toggle's own state.
		GCM.SetNotificationsEnabled(!GCM.IsNotificationEnabled());
		UpdateMenu();
	}
	
	public void OnLightsToggled() {
		GCM.SetNotificationLights( !GCM.IsNotificationLightsEnabled() );
	}
	
	public void OnVibrationToggled() {
		GCM.SetNotificationVibration( !GCM.IsNotificationVibrationEnabled() );
	}
	
	public void OnSoundToggled() {
		GCM.SetNotificationSound( !GCM.IsNotificationSoundEnabled() );
	}
}
