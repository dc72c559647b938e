/*
 * Builds the gameboard scene. It sets up a top-down camera and a hidden menu camera, then an AppUi
 * object that most parts receive as their ui. Named position markers, drop zones, row scrollers,
 * player portraits, counters, the discard and card-menu planes, the zoom view and the IMGUI panels
 * follow. Small helpers (Box, Glow, Mesh, ScrollButton, Scroller, Portrait, MessageBox) build the
 * repeated pieces. The board prefabs are registered by path and loaded back with Kit.Asset. Order
 * within Gameboard matters where a step reads an earlier one, as when the card menu reuses
 * ui.cardFab and the menu camera copies the main camera's pose.
 */
using UnityEngine;
using UnityEngine.UI;

// The gameboard scene: the board lies in the XZ plane seen from above (screen up = +Z); cards are 1.4 x 2 units.
// Heights: drop zones -1, cards 0, hover 2, zoomed piles 4, card menu 5-6, zoomed card 8-9.
public static partial class Scenes
{
	/// <summary>
	/// This is the board card's collider size: 1.4 across, 2 deep and 0.1 thick.
	/// </summary>
	static readonly Vector3 CardSize = new Vector3(1.4f, 0.1f, 2f);
	// Full-screen planes: centred in a corner (where a click on them lands), large enough to cover the whole screen.
	static readonly Vector3 Screenful = new Vector3(68f, 0.1f, 40f);

	/// <summary>
	/// The box is a clickable collider with a Renderer added.
	/// </summary>
	static GameObject Box(string name, GameObject parent, Vector3 pos, Vector3 size) {
		var go = Kit.Clickable(name, parent, pos, size);
		Kit.Add<Renderer>(go);
		return go;
	}

	static void Marker(string name, float x, float y, float z, float rotZ = 0, float scale = 1) {
		// Markers have no parent and turn only about Z. The opponent hand and both decks pass 180.
		var go = Kit.Obj(name, null, new Vector3(x, y, z));
		go.transform.rotation = Quaternion.Euler(0, 0, rotZ);
		go.transform.localScale = Vector3.one * scale;
	}

	/// <summary>
	/// This creates an object carrying a Renderer and returns its TextMesh, not the object.
	/// </summary>
	static TextMesh Mesh(string name, GameObject parent) {
		var go = Kit.Obj(name, parent);
		Kit.Add<Renderer>(go);
		return Kit.Add<TextMesh>(go);
	}

	// A glow, hidden: the tutorial highlights switch on the script and its renderer, the portraits only the renderer.
	static GlowScript Glow(GameObject parent, bool running = false) {
		var go = Kit.Obj("Glow", parent, parent.transform.position);
		Kit.Add<Renderer>(go).enabled = false;
		// Each glow gets a fresh style array, and running decides only whether the script starts
		// enabled.
		return Kit.Add<GlowScript>(go, g => { g.Styles = GlowStyles(); g.enabled = running; });
	}

	static GlowColor[] GlowStyles() {
		// The array holds a single style with no tint and white for both colours.
		return new[] { new GlowColor { style = CardTintStyle.None, color1 = Color.white, color2 = Color.white } };
	}

	static ButtonScript ScrollButton(string name, Vector3 pos, GameObject target = null, string message = null) {
		// Scroll buttons are 0.6 by 1, unparented and tagged Scroller. Target and message stay
		// null unless given, as for the row scrollers.
		var go = Box(name, null, pos, new Vector3(0.6f, 0.1f, 1f));
		go.tag = "Scroller";
		return Kit.Add<ButtonScript>(go, b => { b.target = target; b.targetMessage = message; });
	}

	static ScrollerManager Scroller(AppUi ui, string name, bool stacked, float x0, float x1, float z) {
		return Kit.Add<ScrollerManager>(Kit.Obj(name), s => {
			s.Ui = ui;
			s.StackedMode = stacked;
			// Stacked rows get no arrow buttons, which is why the opponent hand passes zeros for
			// the unused positions.
			if (!stacked) {
				// Up sits at x0 and down at x1, both at the row's z. For the hand row, ±4.6 lies
				// just outside the outermost markers at ±3.2.
				s.upScroller = ScrollButton(name + "Up", new Vector3(x0, 0, z));
				s.downScroller = ScrollButton(name + "Down", new Vector3(x1, 0, z));
			}
		});
	}

	static PlayerClick Portrait(AppUi ui, string name, bool opp, float z) {
		// The portrait is a 2.4 square at x -12. The authority child sits at the same point with
		// its own renderer and a hidden glow.
		var go = Box(name, null, new Vector3(-12, 0, z), new Vector3(2.4f, 0.1f, 2.4f));
		var auth = Kit.Obj(opp ? "OppAuth" : "LocalAuth", go, go.transform.position);
		Kit.Add<Renderer>(auth);
		Glow(auth);
		return Kit.Add<PlayerClick>(go, p => {
			p.IsOppPlayer = opp;
			p.ui = ui;
			p.cardRenderer = go.renderer;
			p.authorityText2Digit = Mesh(name + "Authority", auth);
			p.authorityText3Digit = Mesh(name + "Authority3", auth);
			p.nameText = Mesh(name + "Name", go);
			p.detonator = Kit.Add<Detonator>(Kit.Obj("Detonator", go));
			p.bigDetonator = Kit.Add<Detonator>(Kit.Obj("BigDetonator", go));
			// This second glow sits on the portrait itself with its script running and its
			// renderer off.
			p.glowObject = Glow(go, true);
		});
	}

	static void MessageBox(AppUi ui, string name, float y) {
		var root = Kit.Obj(name);
		// The root holds MessageBoxScript, while the child holds the GUI. The OK button sends
		// PopInputHandler to the AppUi object, not to the box.
		var box = Kit.Obj(name + "Ui", root);
		Kit.Add<GuiBox>(box, b => { b.location = new Rect(0.25f, y, 0.5f, 0.2f); b.guiDepth = 0; });
		Kit.Add<MessageBoxScript>(root, m => {
			m.uiObject = box;
			m.label = Kit.Gui<GuiLabel>(box, "Text", 0.05f, 0.05f, 0.9f, 0.6f, l => l.guiDepth = 0);
			m.okBtn = Kit.Gui<GuiButton>(box, "OK", 0.4f, 0.7f, 0.2f, 0.25f, b => { b.text = "OK"; b.target = ui.gameObject; b.targetMessage = "PopInputHandler"; b.guiDepth = 0; });
		});
	}

	[Prefab("prefabs/board/Card")]
	static void Card(GameObject root) {
		Kit.Add<Collider>(root).size = CardSize;
		Kit.Add<CardScript>(root, c => {
			c.cardRenderer = Kit.Add<Renderer>(root);
			c.GlowPrefab = Kit.Asset("prefabs/board/CardGlow");
			// This stores the Detonator component of the prefab built by DetonatorFab, not a
			// GameObject.
			c.detonatorPrefab = Kit.Asset("prefabs/board/Detonator").GetComponent<Detonator>();
			c.cardBackTex = Resources.Load<Texture2D>("cardback");
		});
	}

	[Prefab("prefabs/board/CardGlow")]
	static void CardGlow(GameObject root) {
		Kit.Add<Renderer>(root);
		Kit.Add<GlowScript>(root, g => g.Styles = GlowStyles());
	}

	[Prefab("prefabs/board/Detonator")]
	static void DetonatorFab(GameObject root) {
		Kit.Add<Detonator>(root);
	}

	// Thinner than the ZoomCard plane under it, so that a click there still reaches the plane (and unzooms).
	[Prefab("prefabs/board/ZoomedCard")]
	static void ZoomedCard(GameObject root) {
		Kit.Add<Renderer>(root);
		Kit.Add<Collider>(root).size = new Vector3(1.4f, 0.02f, 2f);
	}

	[Prefab("prefabs/board/EndGameWin")]
	static void EndGameWin(GameObject root) {
	}

	[Scene("gameboard")]
	static void Gameboard() {
		// This is the same top-down pose as the gallery camera. Shake rotation is set to 0.
		var cam = Kit.Obj("Main Camera", null, new Vector3(0, 20, 0));
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam.tag = "MainCamera";
		Kit.Add<Camera>(cam);
		Kit.Add<CameraScript>(cam, c => c.ShakeRotateMagnitude = 0);
		// The menu camera copies the main camera's position and rotation, starts disabled, and is
		// handed to CardMenuSystem below.
		var menuCam = Kit.Obj("MenuCamera", null, cam.transform.position);
		menuCam.transform.rotation = cam.transform.rotation;
		Kit.Add<Camera>(menuCam).enabled = false;

		var uiGo = Kit.Obj("AppUi");
		uiGo.tag = "AppUi";
		var ui = Kit.Add<AppUi>(uiGo);
		// The card prefab is stored on AppUi first because the card menu reads it back from
		// ui.cardFab.
		ui.cardFab = Kit.Asset("prefabs/board/Card");
		ui.endGameWinPrefab = Kit.Asset("prefabs/board/EndGameWin");
		ui.guiSkin = Kit.Skin;
		ui.cardMsgStyle = new GUIStyle { fontSize = 24 };
		ui.msgStyle = new GUIStyle { fontSize = 32 };
		ui.cardTweenSpeeds = new AnimationSpeeds();
		ui.defFlash = Kit.Add<ScoreFlash>(Kit.Obj("ScoreFlash"));
		ui.msgFlash = Kit.Add<ScoreFlash>(Kit.Obj("MsgFlash"));

		// Position markers (captured and destroyed by SaveTransform.SaveLoc).
		for (int i = 0; i < 5; i++) {
			// x steps 1.6 from -3.2, so indices 0 to 4 lie at -3.2, -1.6, 0, 1.6 and 3.2. The rows
			// sit at z -8 (hand), -5 (played), 0 (center) and 8 (opponent hand).
			float x = -3.2f + 1.6f * i;
			Marker("hand" + i, x, 0, -8);
			Marker("played" + i, x, 0, -5);
			Marker("center" + i, x, 0, 0);
			Marker("opphand" + i, x, 0, 8, 180);
		}
		// The player's three base slots run from x 8.5 to 11.7 at z -5. The opponent's four run
		// from 7 to 11.8 at z 5, and their scrollers sit at 5.5 and 13.3 around them.
		for (int i = 0; i < 3; i++) Marker("base" + i, 8.5f + 1.6f * i, 0, -5);
		for (int i = 0; i < 4; i++) Marker("oppbase" + i, 7f + 1.6f * i, 0, 5);
		Marker("deck0", -7.5f, 0, -8, 180);
		Marker("deck1", -7.5f, 0, 8, 180);
		Marker("discard0", 7.5f, 0, -8);
		Marker("discard1", 7.5f, 0, 8);
		Marker("drawLoc0", -7.5f, 1, -5.5f);
		Marker("drawLoc1", -7.5f, 1, 5.5f);
		Marker("mainDeck0", -8, 0, 0, 180);
		Marker("explorer0", -5.6f, 0, 0);
		Marker("hover", 0, 2, -2.5f);
		Marker("ZoomDiscard0", -4.4f, 4, 3, 0, 0.7f);
		// For a menu of i entries, entry j sits at x (j - (i - 1) / 2) * 2.4, centred on 0 at
		// height 6. With i = 3 the entries fall at -2.4, 0 and 2.4; with i = 4 at -3.6, -1.2, 1.2
		// and 3.6.
		for (int i = 1; i < 5; i++)
			for (int j = 0; j < i; j++) Marker("MenuLoc" + i + "-" + j, (j - (i - 1) / 2f) * 2.4f, 6, 0);

		int zone = LayerMask.NameToLayer("MouseZone");
		// The drop zones go on the MouseZone layer. The hand zone spans x -5.3 to 5.3, which
		// covers the hand markers and their scroller buttons. The discard zone spans 6.5 to 8.5
		// around discard0.
		Kit.Clickable("HandDropZone", null, new Vector3(0, -1, -8), new Vector3(10.6f, 0.1f, 2.8f)).layer = zone;
		Kit.Clickable("AcquireDropZone", null, new Vector3(-2.2f, -1, 0), new Vector3(8.6f, 0.1f, 2.8f)).layer = zone;
		Kit.Clickable("DiscardDropZone", null, new Vector3(7.5f, -1, -8), new Vector3(2f, 0.1f, 2.8f)).layer = zone;

		ui.handScroller = Scroller(ui, "HandScroller", false, -4.6f, 4.6f, -8);
		ui.playedScroller = Scroller(ui, "PlayedScroller", false, -4.6f, 4.6f, -5);
		ui.baseScroller = Scroller(ui, "BaseScroller", false, 7f, 13.2f, -5);
		ui.oppBaseScroller = Scroller(ui, "OppBaseScroller", false, 5.5f, 13.3f, 5);
		ui.oppHandScroller = Scroller(ui, "OppHandScroller", true, 0, 0, 8);

		// The two portraits mirror each other at z -8 and 8.
		ui.LocalPlayerScript = Portrait(ui, "LocalPlayer", false, -8);
		ui.OppPlayerScript = Portrait(ui, "OppPlayer", true, 8);
		Glow(Kit.Obj("DeckGlow", null, new Vector3(-7.5f, 0, -8)));
		ui.deck0Count = Mesh("Deck0Count", null);
		ui.deck1Count = Mesh("Deck1Count", null);
		var coin = Kit.Obj("CoinIcon", null, new Vector3(6, 0, 0));
		var combat = Kit.Obj("CombatIcon", null, new Vector3(8, 0, 0));
		// The coin and combat icons each get a renderer and a hidden glow. Their counters are text
		// meshes parented to them.
		foreach (var icon in new[] { coin, combat }) { Kit.Add<Renderer>(icon); Glow(icon); }
		ui.tradeCounter = Mesh("TradeCount", coin);
		ui.combatCounter = Mesh("CombatCount", combat);

		// The plane starts invisible and unclickable. Centred at (15, -9) and 68 by 40, it spans x
		// -19 to 49 and z -29 to 11.
		var plane = Box("DiscardPlane", null, new Vector3(15, 3.5f, -9), Screenful);
		plane.renderer.enabled = false;
		plane.collider.enabled = false;
		ui.discardPlane = Kit.Add<DiscardPlane>(plane, d => {
			d.Ui = ui;
			d.xSpace = 1.1f;
			d.ySpace = 1.5f;
			// The pile scroll buttons sit at height 4.5, above the plane, and send ScrollUp or
			// ScrollDown to it.
			d.UpScroller = ScrollButton("ZoomPileUp", new Vector3(1.5f, 4.5f, 3), plane, "ScrollUp");
			d.DownScroller = ScrollButton("ZoomPileDown", new Vector3(1.5f, 4.5f, 0), plane, "ScrollDown");
			d.Label = Kit.Gui<GuiLabel>(plane, "ZoomPileLabel", 0.3f, 0.02f, 0.4f, 0.06f);
		});

		// The cancel plane has the discard plane's footprint at height 5, also starts inert, and
		// is given to CardMenuSystem as its cancelPlane.
		var cancel = Box("MenuCancel", null, new Vector3(15, 5, -9), Screenful);
		cancel.renderer.enabled = false;
		cancel.collider.enabled = false;
		Kit.Add<CardMenuPlane>(cancel, p => p.ui = ui);
		ui.cardMenuSystem = Kit.Add<CardMenuSystem>(Kit.Obj("CardMenuSystem"), m => {
			m.mMenuCamera = menuCam.GetComponent<Camera>();
			m.cancelPlane = cancel;
			m.cardPrefab = ui.cardFab;
			m.ui = ui;
		});

		// The zoom plane has a collider but no renderer, and its collider starts disabled.
		var zoom = Kit.Clickable("ZoomCard", null, new Vector3(0, 8, 0), Screenful);
		zoom.collider.enabled = false;
		var zcs = Kit.Add<ZoomCardScript2>(zoom, z => {
			z.cardPrefab = Kit.Asset("prefabs/board/ZoomedCard");
			z.UseCollider = true;
			z.leftPos = new Vector3(-5, 0, 0);
			z.rightPos = new Vector3(5, 0, 0);
			z.startPos = new Vector3(0, 0, -6);
			z.baseRotation = new Vector3(0, 90, 0);
		});
		// The zoom scrollers sit at height 9, just above the zoom plane, at x ±6. They are its
		// children and send their messages to it.
		zcs.leftScroller = Box("ZoomLeft", zoom, new Vector3(-6, 9, 0), new Vector3(1, 0.1f, 2));
		Kit.Add<ButtonScript>(zcs.leftScroller, b => { b.target = zoom; b.targetMessage = "ScrollLeft"; });
		zcs.rightScroller = Box("ZoomRight", zoom, new Vector3(6, 9, 0), new Vector3(1, 0.1f, 2));
		Kit.Add<ButtonScript>(zcs.rightScroller, b => { b.target = zoom; b.targetMessage = "ScrollRight"; });
		// These four glows sit at the zoom plane's position and are named after the card parts
		// they mark.
		foreach (var g in new[] { "Icon", "Cost", "Shield", "Scrap" }) Glow(Kit.Obj("ZoomCard-" + g + "Glow", zoom, zoom.transform.position));

		// IMGUI parts: Play All / End Turn, the game menu (Escape), the log, the end-of-game reward panel.
		ui.PlayAllBtn = Kit.Add<GuiButton>(Kit.Obj("PlayAllBtn"), b => {
			b.location = new Rect(0.82f, 0.88f, 0.16f, 0.08f);
			b.text = "Play All";
			b.target = uiGo;
			b.targetMessage = "PlayAll";
		});
		// The log is clear-coloured and drawn at depth 0 over most of the screen.
		var log = Kit.Add<GameLogScript>(Kit.Obj("GameLog"), l => { l.location = new Rect(0.1f, 0.1f, 0.8f, 0.8f); l.title = "Game Log"; l.GuiColor = Color.clear; l.guiDepth = 0; });
		var menu = Kit.Add<GameMenu>(Kit.Obj("GameMenu"));
		var panel = Kit.Obj("GameMenuPanel", menu.gameObject);
		menu.Ui = ui;
		// The panel's GuiBox serves as UiParent. Back to Game sends CloseMenu to the menu, while
		// Concede and Main Menu go to the AppUi object. The panel is hidden once built.
		menu.UiParent = Kit.Add<GuiBox>(panel, b => b.location = new Rect(0.25f, 0.1f, 0.5f, 0.8f));
		menu.TurnLabel = Kit.Gui<GuiLabel>(panel, "TurnLabel", 0.05f, 0.03f, 0.9f, 0.08f);
		menu.MainLabel = Kit.Gui<GuiLabel>(panel, "MainLabel", 0.05f, 0.12f, 0.9f, 0.15f);
		menu.OnlineLabel = Kit.Gui<GuiLabel>(panel, "OnlineLabel", 0.05f, 0.28f, 0.9f, 0.08f);
		menu.expansions = Expansions(panel, 0.37f);
		Kit.Button(panel, "Back to Game", menu.gameObject, "CloseMenu", "", 0.55f);
		Kit.Gui<GameLogScriptButton>(panel, "Game Log", 0.4f, 0.65f, 0.2f, 0.06f, b => { b.text = "Game Log"; b.targetLog = log; b.menu = menu; });
		menu.concedeButton = Kit.Button(panel, "Concede", uiGo, "Concede", "", 0.75f);
		Kit.Button(panel, "Main Menu", uiGo, "BackToMainMenu", "", 0.85f);
		panel.SetActive(false);

		var won = Kit.Obj("CardWonPanel");
		Kit.Add<GuiBox>(won, b => { b.location = new Rect(0.3f, 0.2f, 0.4f, 0.6f); b.guiDepth = 0; });
		ui.cardWonPanel = Kit.Add<EndGameScreen>(won, e => {
			e.wonCard = Kit.Gui<GuiImage>(won, "WonCard", 0.2f, 0.1f, 0.6f, 0.6f, i => i.guiDepth = 0);
			e.rewardsLabel = Kit.Gui<GuiLabel>(won, "Rewards", 0.05f, 0.72f, 0.9f, 0.1f, l => l.guiDepth = 0);
		});
		// OK sends Ok to the panel object itself. The panel starts hidden.
		Kit.Button(won, "OK", won, "Ok", "", 0.85f).guiDepth = 0;
		won.SetActive(false);

		ui.dcIndicator = Kit.Add<DcIndicatorScript>(Kit.Obj("DcIndicator"));
		var busy = Kit.Obj("NetworkBusy");
		var busyLabel = Kit.Gui<GuiLabel>(busy, "Busy", 0.85f, 0.02f, 0.15f, 0.05f, l => l.text = "Updating...");
		// The busy label is handed over as a GameObject, not as a GuiLabel.
		Kit.Add<AppUiNetworkBusyScript>(busy, b => { b.ui = ui; b.display = busyLabel.gameObject; });

		var achBtn = Kit.Obj("AchievementButton");
		Kit.Add<AchievementButton>(achBtn);
		// The button sends its message to its own object, which carries AchievementButton.
		Kit.Add<GuiButton>(achBtn, b => { b.location = new Rect(0.02f, 0.02f, 0.14f, 0.06f); b.text = "Achievements"; b.target = achBtn; b.targetMessage = "ShowAchievments"; });
		var achGo = Kit.Obj("AchievementPanel");
		var achUi = Kit.Obj("AchievementPanelUi", achGo);
		Kit.Add<AchievementPanel>(achGo, a => {
			a.panel = achUi;
			a.stars = new GameObject[3];
			a.nostars = new GameObject[3];
			a.text = new Text[3];
			a.sounds = new AudioClip[3];
			// The four arrays are filled by index. Sound clips come from sound/star1 to
			// sound/star3 (n + 1), while the object names stay zero-based.
			for (int n = 0; n < 3; n++) {
				a.stars[n] = Kit.Obj("Star" + n, achUi);
				Kit.Add<RawImage>(a.stars[n]);
				a.nostars[n] = Kit.Obj("NoStar" + n, achUi);
				Kit.Add<RawImage>(a.nostars[n]);
				a.text[n] = Kit.Add<Text>(Kit.Obj("Achievement" + n, achUi));
				a.sounds[n] = Resources.Load<AudioClip>("sound/star" + (n + 1));
			}
		});
		// Only the inner panel is hidden. The AchievementPanel object stays active to receive
		// Done.
		Kit.Add<GuiButton>(achUi, b => { b.location = new Rect(0.45f, 0.8f, 0.1f, 0.06f); b.text = "OK"; b.target = achGo; b.targetMessage = "Done"; b.guiDepth = 0; });
		achUi.SetActive(false);

		// There are two message boxes, one near the top (y 0.05) and one lower down (y 0.6).
		MessageBox(ui, "MsgBox1", 0.05f);
		MessageBox(ui, "MsgBox2", 0.6f);

		Kit.Add<GameAI>(Kit.Obj("GameAI"));
		Kit.Add<GameboardTimeTracker>(Kit.Obj("GameboardTimeTracker"));
		Kit.Add<ExploderObject>(Kit.Obj("Exploder"));
		Kit.Add<CardScriptManager>(Kit.Obj("CardScriptManager"), m => m.ui = ui);
	}
}
