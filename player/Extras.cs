/*
 * Builds the menu screens beside the games from Kit helpers: pass-and-play with two saved name
 * fields and a hidden warning dialog, a card gallery laid out as a camera-and-objects level,
 * settings, a push notification sub-screen, and credits. PrefToggle is the shared builder for
 * preference-backed toggles on both settings screens. The notification screen wraps PrefToggle so
 * that each toggle reports to the screen instead of writing its own preference.
 */
using UnityEngine;

// The screens reached from the main menu beside the games: pass-and-play, card gallery, settings (with the push
// notification settings) and credits.
public static partial class Scenes
{
	[Scene("PassAndPlay")]
	static void PassAndPlay() {
		var s = Kit.Screen<PassAndPlayScreen>("PassAndPlay", "MainMenu");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Pass and Play", 0.05f);
		// Each field saves under its own key and shows Player 1 or Player 2 when nothing is saved.
		s.p1 = Kit.Gui<GuiTextField>(root, "Player1", 0.3f, 0.15f, 0.4f, 0.06f, f => { f.SavePref = "passandplay.p1"; f.DefaultPref = "Player 1"; });
		s.p2 = Kit.Gui<GuiTextField>(root, "Player2", 0.3f, 0.25f, 0.4f, 0.06f, f => { f.SavePref = "passandplay.p2"; f.DefaultPref = "Player 2"; });
		Kit.Button(root, "Swap", root, "Swap", "", 0.33f);
		s.expansions = Expansions(root, 0.42f);
		Kit.Button(root, "Start Game", root, "StartGame", "", 0.6f);
		s.resumeBtn = Kit.Button(root, "Resume Game", root, "ResumeGame", "", 0.7f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
		// The warning box is a child of the root and is hidden once built. Its box, text and OK
		// button are all set to guiDepth 0, and OK reports WarningOk to the root.
		var warning = Kit.Obj("WarningBox", root);
		Kit.Add<GuiBox>(warning, b => { b.location = new Rect(0.25f, 0.3f, 0.5f, 0.3f); b.guiDepth = 0; });
		Kit.Gui<GuiLabel>(warning, "WarningText", 0.05f, 0.1f, 0.9f, 0.5f, l => { l.text = "Enter two different player names."; l.guiDepth = 0; });
		Kit.Button(warning, "OK", root, "WarningOk", "", 0.75f).guiDepth = 0;
		warning.SetActive(false);
		s.warningBox = warning;
	}

	// A level, not a menu screen: CardGalleryScript leaves it with GoBack alone, which reloads the main menu in full.
	[Scene("CardGallery")]
	static void CardGallery() {
		// There is no Kit.Screen here, so the root has no BackMenu or telemetry name.
		var root = Kit.Obj("CardGallery");
		// Euler(90, 0, 0) turns the camera's forward axis to point straight down from height 20.
		// The MainCamera tag makes it the camera that Camera.main returns.
		var cam = Kit.Obj("Main Camera", null, new Vector3(0, 20, 0));
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam.tag = "MainCamera";
		Kit.Add<Camera>(cam);
		var zoom = Kit.Obj("Zoom", root);
		Kit.Add<ZoomCardScript2>(zoom, z => {
			z.cardPrefab = Kit.Asset("prefabs/gallery/Card");
			z.frozen = true;
			z.leftPos = new Vector3(-5, 0, 0);
			z.rightPos = new Vector3(5, 0, 0);
			// The scroll buttons hang under the root for layout but send their messages to the
			// zoom object.
			z.leftScroller = Kit.Gui<GuiButton>(root, "Previous", 0.05f, 0.45f, 0.1f, 0.08f, b => { b.text = "<"; b.target = zoom; b.targetMessage = "ScrollLeft"; }).gameObject;
			z.rightScroller = Kit.Gui<GuiButton>(root, "Next", 0.85f, 0.45f, 0.1f, 0.08f, b => { b.text = ">"; b.target = zoom; b.targetMessage = "ScrollRight"; }).gameObject;
		});
		Kit.Add<CardGalleryScript>(root, g => {
			// The set button starts on the first of the three toggle values.
			g.CARD_TOGGLE_VALUES = new[] { "Core Set", "Gambits", "Crisis" };
			g.cardToggle = Kit.Gui<GuiButton>(root, "Set", 0.05f, 0.02f, 0.2f, 0.06f, b => { b.text = "Core Set"; b.target = root; b.targetMessage = "ToggleCards"; });
			// The faction list starts with All as its only entry.
			g.factionToggle = Kit.Gui<GalleryFactionSelectionButton>(root, "Faction", 0.3f, 0.02f, 0.2f, 0.06f, b => { b.LabelList.Add("All"); b.target = root; b.targetMessage = "FilterFactions"; });
			g.idLabel = Kit.Gui<GuiLabel>(root, "Id", 0.55f, 0.02f, 0.15f, 0.06f);
		});
		Kit.Gui<GuiButton>(root, "Back", 0.8f, 0.02f, 0.15f, 0.06f, b => { b.text = "Back"; b.target = root; b.targetMessage = "ExitLevel"; });
	}

	[Prefab("prefabs/gallery/Card")]
	static void GalleryCard(GameObject root) {
		// The collider is 7 by 10, five times the board card's 1.4 by 2.
		Kit.Add<Renderer>(root);
		Kit.Add<Collider>(root).size = new Vector3(7, 0.1f, 10);
	}

	static GuiPrefToggle PrefToggle(GameObject parent, string text, string pref, bool def, float y, GameObject target = null, string message = null) {
		// Every preference toggle shares x 0.3, width 0.4 and height 0.05. Target and message stay
		// null unless given, as in Settings.
		return Kit.Gui<GuiPrefToggle>(parent, text, 0.3f, y, 0.4f, 0.05f, t => { t.text = text; t.prefName = pref; t.prefDefaultValue = def; t.target = target; t.targetMessage = message; });
	}

	[Scene("Settings")]
	static void Settings() {
		var s = Kit.Screen<SettingsScreen>("Settings", "MainMenu");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Settings", 0.03f);
		// Sound and Music are bound by property name on the SoundManager object rather than
		// through a preference key.
		Kit.Gui<GuiToggle>(root, "Sound", 0.3f, 0.1f, 0.4f, 0.05f, t => { t.text = "Sound Effects"; t.target = SoundManager.Find(); t.targetProp = "SoundEffects"; });
		Kit.Gui<GuiToggle>(root, "Music", 0.3f, 0.16f, 0.4f, 0.05f, t => { t.text = "Music"; t.target = SoundManager.Find(); t.targetProp = "MusicEffects"; });
		// Both preference toggles default to off.
		PrefToggle(root, "Faster Animations", AppUi.FasterAnimPref, false, 0.22f);
		PrefToggle(root, "Disable Camera Rotation", "spacecamera.disablerotate", false, 0.28f);
		// The quality block is 0.3 tall and spans 0.34 to 0.64, just above Notifications at 0.66.
		Kit.Gui<SettingsQuality>(root, "Quality", 0.3f, 0.34f, 0.4f, 0.3f);
		s.androidNotifButton = Kit.Button(root, "Notifications", root, "NotifSettings", "", 0.66f);
		Kit.Button(root, "Contact Us", root, "ContactUs", "", 0.73f);
		s.storeBtn = Kit.Button(root, "Buy Full Game", root, "GoStore", "", 0.8f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.88f);
	}

	// Each toggle shows what the GCM plug-in keeps and changes it only through the screen's handler.
	[Scene("PushNotificationSettingsMenu")]
	static void PushNotificationSettingsMenu() {
		// Back here leads to Settings, not to MainMenu.
		var s = Kit.Screen<PushNotifSettingsScreen>("PushNotificationSettingsMenu", "Settings");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Notifications", 0.05f);
		// Each key is prefixed with GCM. and defaults to on, and the toggle's message goes to the
		// root. For example, Vibration reads GCM.Vibration and sends OnVibrationToggled.
		System.Func<string, string, string, float, GuiPrefToggle> toggle = (text, key, message, y) => {
			var t = PrefToggle(root, text, "GCM." + key, true, y, root, message);
			t.SetPrefWhenChanged = false;
			return t;
		};
		// The four toggles step 0.1 down from y 0.2.
		s.notifToggle = toggle("Notifications", "Enabled", "OnNotificationsToggled", 0.2f);
		s.notif_soundToggle = toggle("Sound", "Sound", "OnSoundToggled", 0.3f);
		s.notif_vibrationToggle = toggle("Vibration", "Vibration", "OnVibrationToggled", 0.4f);
		s.notif_lightToggle = toggle("Lights", "Lights", "OnLightsToggled", 0.5f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	[Scene("Credits")]
	static void Credits() {
		// This init runs after Kit.Screen sets the full-screen rect, so it replaces that rect with
		// a thin strip at y 0.15.
		var s = Kit.Screen<CreditsScreenScript>("Credits", "MainMenu", c => { c.location = new Rect(0.1f, 0.15f, 0.8f, 0.06f); c.scrollSpeed = 0.5f; });
		// This clears the scaleFromParent that Kit.Gui set, so the button is not scaled from the
		// credits strip it belongs to.
		Kit.Button(s.gameObject, "Back", s.gameObject, "GoBack", "", 0.88f).scaleFromParent = false;
	}
}
