/*
 * Creates the scene and prefab content that the engine host asks for by name. Attributes mark each
 * builder method, and RegisterAll hands those methods to EngineHost for every partial part of
 * Scenes. The first scene creates the long-lived game objects. Prefab builders get an existing
 * root object and add components and children to it. GameBusy tells the command shell whether the
 * game is still acting on its own.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Marks a method that builds a scene (by its name) or a prefab (by its Resources path).
[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute
{
	public string Name;
	public SceneAttribute(string name) { Name = name; }
}

[AttributeUsage(AttributeTargets.Method)]
public class PrefabAttribute : Attribute
{
	public string Path;
	public PrefabAttribute(string path) { Path = path; }
}

// The scenes and prefabs the editor would hold: one method each, creating the objects with the project's own
// components and the inspector fields the code reads.
public static partial class Scenes
{
	public static void RegisterAll() {
		// Public and non-public static methods are searched, so the private builders in every
		// partial file are found. A method may carry both attributes.
		foreach (var m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
			var s = m.GetCustomAttribute<SceneAttribute>();
			// Delegate.CreateDelegate throws if the signature doesn't match, so a scene method
			// must be static, return void and take no parameters.
			if (s != null) EngineHost.RegisterScene(s.Name, (Action)Delegate.CreateDelegate(typeof(Action), m));
			var p = m.GetCustomAttribute<PrefabAttribute>();
			// A prefab method must instead take exactly one GameObject, the root it fills.
			if (p != null) EngineHost.RegisterPrefab(p.Path, (Action<GameObject>)Delegate.CreateDelegate(typeof(Action<GameObject>), m));
		}
	}

	// Build index 0.
	[Scene("Start")]
	static void FirstScene() {
		// The four objects are created without a parent, each holding one script.
		Kit.Add<StartGameScript>(Kit.Obj("StartGame"));
		Kit.Add<OnlineGameLoader>(Kit.Obj("OnlineGameLoader"));
		// AppId is set to "local".
		Kit.Add<AnalyticsManager>(Kit.Obj("Analytics"), a => a.AppId = "local");
		Kit.Add<Console>(Kit.Obj("Console"));
	}

	// True while the game is busy on its own: the computer's turn, or cards still moving.
	public static bool GameBusy() {
		var ui = AppUi.Find();
		// With no UI or no game there is nothing to wait for, so the answer is false.
		if (ui == null || ui.game == null) return false;
		// && binds tighter than ||, so animation counts as busy even after the game has ended. The
		// handler check compares exact types, so a subclass of NullInputHandler doesn't count as
		// busy.
		if (ui.IsAnimating() || ui.TopInputHandler.GetType() == typeof(NullInputHandler) && !ui.game.IsEnded) return true;
		var cur = ui.game.currentPlayer;
		// A computer player's turn keeps this true until the game ends.
		return cur != null && cur.IsAi && !ui.game.IsEnded;
	}

	[Prefab("prefabs/SMFadeTransition")]
	static void FadeTransition(GameObject root) {
		Kit.Add<SMTransition>(root);
	}

	[Prefab("prefabs/GuiBackdrop")]
	static void Backdrop(GameObject root) {
		root.tag = "GUI_Backdrop";
		// The image covers the whole screen (Rect 0,0,1,1) at guiDepth 100.
		Kit.Add<GuiBackgroundImage>(root, b => { b.location = new Rect(0, 0, 1, 1); b.guiDepth = 100; });
		var cam = Kit.Obj("BackdropCamera", root);
		// Camera.main returns the camera tagged MainCamera, which is how the shell turns object
		// positions into screen points.
		cam.tag = "MainCamera";
		Kit.Add<Camera>(cam);
		Kit.Add<SpaceCameraRotateScript>(cam);
	}

	[Prefab("prefabs/OnlineIndicator")]
	static void OnlineIndicator(GameObject root) {
		var busy = Kit.Obj("Busy", root);
		// The busy label sits in the lower right: x 0.85–1, y 0.9–0.95.
		Kit.Add<GuiLabel>(busy, l => { l.text = "Working..."; l.location = new Rect(0.85f, 0.9f, 0.15f, 0.05f); });
		// The pusher takes the AnimatedText prefab built further down; the manager gets both the
		// busy label and the pusher.
		var pusher = Kit.Add<GuiAnimatedTextPusher>(root, p => p.AnimatedTextPrefab = Kit.Asset("prefabs/AnimatedText"));
		Kit.Add<OnlineInfoManager>(root, m => { m.busyIndicator = busy; m.TextPusher = pusher; });
	}

	[Prefab("prefabs/AnimatedText")]
	static void AnimatedText(GameObject root) {
		// a notice at the top of the screen that stays 10 seconds, then goes
		Func<float, AnimateTextPhase> phase = secs => new AnimateTextPhase { Location = secs > 0 ? new Rect() : new Rect(0.2f, 0.02f, 0.6f, 0.06f),
			FontColor = Color.white, GuiColor = Color.white, AnimTime = secs, FontSize = 20, Curve = AnimationCurve.Linear(0, 0, 1, 1) };
		// The first phase, with time 0, puts the text at the top strip; the second lasts 10
		// seconds toward an empty Rect. destroyOnDone removes the object afterwards.
		Kit.Add<GuiAnimatedText>(root, t => { t.Style = new GUIStyle(); t.destroyOnDone = true; t.Phases = new[] { phase(0), phase(10) }; });
	}

	[Prefab("prefabs/SoundEffects")]
	static void SoundEffects(GameObject root) {
		Kit.Add<SoundManager>(root, s => {
			// Each name loads "sound/" plus the name. "music" is both an effect and the default
			// music, so one clip serves both.
			s.Effects = new[] { "click", "acquire", "add-authority", "add-combat", "add-trade", "beep", "detonate", "victory", "your-turn", "music" }.Select(n => new SoundEffect { name = n, clip = Resources.Load<AudioClip>("sound/" + n) }).ToArray();
			// Music and narration each get their own AudioSource on a child object.
			s.musicSource = Kit.Add<AudioSource>(Kit.Obj("Music", root));
			s.narratorAudio = Kit.Add<AudioSource>(Kit.Obj("Narrator", root));
			s.defaultMusic = "music";
		});
	}

	[Prefab("prefabs/MsgBox")]
	static void MsgBox(GameObject root) {
		// The box spans x 0.25–0.75 and y 0.3–0.7.
		Kit.Add<GuiBox>(root, b => { b.location = new Rect(0.25f, 0.3f, 0.5f, 0.4f); b.guiDepth = 0; });
		var label = Kit.Gui<GuiLabel>(root, "Text", 0.05f, 0.1f, 0.9f, 0.6f, l => l.guiDepth = 0);
		Kit.Add<MsgBoxScript>(root, m => m.label = label);
		// OK sends Close to the root, where MsgBoxScript sits.
		Kit.Gui<GuiButton>(root, "OK", 0.4f, 0.8f, 0.2f, 0.15f, b => { b.text = "OK"; b.target = root; b.targetMessage = "Close"; b.guiDepth = 0; });
	}

	[Scene("MainMenu")]
	static void MainMenu() {
		var menu = Kit.Screen<MainMenuScreen>("MainMenu", "!!Quit");
		var root = menu.gameObject;
		menu.copyrightLabel = Kit.Label(root, "Copyright", "", 0.95f);
		var warning = Kit.Obj("VersionWarning", root);
		Kit.Label(warning, "VersionText", "A newer version is available.", 0.3f);
		Kit.Button(warning, "Ok", root, "OnVersionWarningOk", "", 0.4f);
		// The warning label and its OK button are grouped under one object kept by the menu.
		menu.versionWarning = warning;
		string[,] buttons = {
			{ "Campaign", "StartCampaign", "" },
			{ "Play vs. AI", "StartVsAi", "" },
			{ "Play Online", "StartOnline", "" },
			{ "Tutorial", "LoadMenu", "Tutorial" },
			{ "Pass and Play", "LoadMenu", "PassAndPlay" },
			{ "Card Gallery", "LoadUnityLevel", "CardGallery" },
			{ "Settings", "LoadMenu", "Settings" },
			{ "Credits", "LoadMenu", "Credits" },
			{ "Restore Purchases", "RestorePurchases", "" },
			{ "Rules", "ReadRules", "" },
		};
		// Each row gives text, message and parameter. Row i sits at y 0.15 + i × 0.065, so the
		// tenth row is at 0.735, above Quit at 0.9.
		for (int i = 0; i < buttons.GetLength(0); i++)
			Kit.Button(root, buttons[i, 0], root, buttons[i, 1], buttons[i, 2], 0.15f + i * 0.065f);
		menu.quitButton = Kit.Button(root, "Quit", root, "Quit", "", 0.9f);
		// The ad area holds both the image and a full-size button that sends OnAdClick to the ad
		// object.
		var ad = Kit.Gui<GuiElement>(root, "Ad", 0.65f, 0.3f, 0.3f, 0.15f).gameObject;
		Kit.Add<AdScript>(ad, a => { a.menu = menu; a.adButton = Kit.Gui<GuiImage>(ad, "AdImage", 0, 0, 1, 1); });
		Kit.Gui<GuiButton>(ad, "AdButton", 0, 0, 1, 1, b => { b.text = "Open Ad"; b.target = ad; b.targetMessage = "OnAdClick"; });
		// The flasher starts disabled and points at the Quit button.
		menu.firstTimeFlash = Kit.Add<FlashingGuiElementScript>(root, f => { f.target = menu.quitButton; f.enabled = false; });
		var dialog = Kit.Obj("ResumeDialog", root);
		menu.resumeGameDialog = Kit.Add<DialogBoxScript>(dialog, d => {
			d.label = Kit.Label(dialog, "ResumeText", "Resume your saved game?", 0.3f);
			// The dialog's buttons send their messages to the menu root, not to the dialog.
			d.yesBtn = Kit.Button(dialog, "Resume Game", root, "ResumeGame", "", 0.4f);
			d.noBtn = Kit.Button(dialog, "New Game", root, "StartVsAiNoSave", "", 0.5f);
		});
		// The resume dialog starts hidden.
		dialog.SetActive(false);
	}
}
