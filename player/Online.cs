/*
 * Builds the online screens, each as a screen script plus the labels, fields and buttons assigned
 * to it. Clicks send a message name, sometimes with a parameter, to the screen root. "LoadMenu"
 * with a scene name as the parameter moves between these screens. Shared helpers lay out repeated
 * parts: side buttons in a right-hand column, lobby rows, and radio groups whose buttons report
 * their index. Layout uses the same 0–1 numbers throughout, with rows stacked by a fixed step per
 * index.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

// The online screens: login, lobby, new game, challenges, password, leaderboard, profile, avatar and the network screen.
public static partial class Scenes
{
	// A button beside the lobby rows (x 0.75), clear of the rows that are clicked through their labels.
	static GuiButton Side(GameObject root, string text, string message, string param, float y) {
		// Kit.Button places the button only by y, so the column is set afterwards. Setting x to
		// 0.75 keeps it clear of the lobby rows, which end at x 0.65.
		var b = Kit.Button(root, text, root, message, param, y);
		b.location.x = 0.75f;
		return b;
	}

	[Scene("PerformNetworkScreen")]
	static void PerformNetworkScreen() {
		// No second scene name is passed here, unlike most other screens.
		var s = Kit.Screen<PerformNetworkScript>("PerformNetworkScreen");
		var root = s.gameObject;
		s.headerLabel = Kit.Label(root, "Header", "", 0.1f);
		s.textLabel = Kit.Label(root, "Text", "", 0.3f);
		s.cancelBtn = Kit.Button(root, "Cancel", root, "GoBack", "", 0.8f);
	}

	[Scene("OnlineLoginScreen")]
	static void OnlineLoginScreen() {
		var s = Kit.Screen<OnlineLoginScript>("OnlineLoginScreen", "MainMenu");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Log in to play online", 0.1f);
		Kit.Label(root, "LoginText", "Email or name", 0.2f);
		// The login field gets a preference key, SavePref; the password field below gets none.
		s.LoginField = Kit.Gui<GuiTextField>(root, "Login", 0.3f, 0.27f, 0.4f, 0.06f, f => { f.MaxLength = 64; f.SavePref = "OnlineLogin.Login"; });
		Kit.Label(root, "PasswordText", "Password", 0.35f);
		s.PasswordField = Kit.Gui<GuiPasswordField>(root, "Password", 0.3f, 0.42f, 0.4f, 0.06f);
		Kit.Button(root, "Log In", root, "PerformLogin", "", 0.55f);
		s.passwordButton = Kit.Button(root, "Forgot Password", root, "ForgotPassword", "", 0.63f);
		s.getAcctBtn = Kit.Button(root, "Get an Account", root, "BuyNow", "", 0.71f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	// A lobby row: one look per mode (its background names the mode), the frame button opens the game.
	static LobbyButton LobbyRow(GameObject root, OnlineMainScript screen, int i) {
		// Row i sits at y 0.2 + i × 0.1 with height 0.09, leaving a 0.01 gap. Row 4 spans 0.6 to
		// 0.69.
		return Kit.Gui<LobbyButton>(root, "Row" + i, 0.05f, 0.2f + i * 0.1f, 0.6f, 0.09f, b => {
			var go = b.gameObject;
			b.screen = screen;
			b.bkgImage = Kit.Gui<GuiImage>(go, "Bkg", 0, 0, 1, 1);
			b.headImage = Kit.Gui<GuiAtlasImage>(go, "Head", 0, 0, 0.15f, 1);
			// The frame covers the whole row and sends OnClick to the row's own object, not to the
			// screen.
			b.frame = Kit.Gui<GuiButton>(go, "Frame", 0, 0, 1, 1, f => { f.target = go; f.targetMessage = "OnClick"; });
			// The horizontal layout is head 0–0.15, text 0.15–0.7, left badge 0.7–0.85 and right
			// badge 0.85–1. Each badge is an image with a label on top of it.
			b.leftBadge = Kit.Gui<GuiImage>(go, "LeftBadge", 0.7f, 0, 0.15f, 1);
			b.leftBadgeLabel = Kit.Gui<GuiLabel>(go, "LeftBadgeLabel", 0.7f, 0, 0.15f, 1);
			b.rightBadge = Kit.Gui<GuiImage>(go, "RightBadge", 0.85f, 0, 0.15f, 1);
			b.rightBadgeLabel = Kit.Gui<GuiLabel>(go, "RightBadgeLabel", 0.85f, 0, 0.15f, 1);
			b.textLabel = Kit.Gui<GuiLabel>(go, "Text", 0.15f, 0, 0.55f, 1);
			// There is one settings entry for each LobbyButtonMode value, and its texture is
			// "gui/lobby-" plus the mode's name. Every mode shares the "button" frame style and
			// white badge text.
			b.settings = Array.ConvertAll((LobbyButtonMode[])Enum.GetValues(typeof(LobbyButtonMode)), m => new LobbyButtonSettings {
				mode = m, bkgTexture = Resources.Load<Texture2D>("gui/lobby-" + m), frameStyleName = "button",
				leftBadgeFontColor = Color.white, rightBadgeFontColor = Color.white });
		});
	}

	[Scene("OnlineMainMenu")]
	static void OnlineMainMenu() {
		var s = Kit.Screen<OnlineMainScript>("OnlineMainMenu", "MainMenu");
		var root = s.gameObject;
		s.headerLabel = Kit.Label(root, "Header", "Online Games", 0.02f);
		s.profileBtn = Kit.Gui<GuiButton>(root, "Profile", 0.05f, 0.08f, 0.6f, 0.1f, b => { b.target = root; b.targetMessage = "LoadMenu"; b.targetParam = "UserProfileScreen"; });
		s.waitLabel = Kit.Label(root, "Wait", "", 0.3f);
		// Five rows. Prev and Next below sit at y 0.2 and 0.6, level with the first and last row.
		s.rows = new LobbyButton[5];
		for (int i = 0; i < s.rows.Length; i++) s.rows[i] = LobbyRow(root, s, i);
		s.prevBtn = Side(root, "Prev", "ScrollPrev", "", 0.2f).gameObject;
		s.nextBtn = Side(root, "Next", "ScrollNext", "", 0.6f).gameObject;
		var newGame = Side(root, "New Game", "StartGame", "", 0.3f);
		// The flasher sits on the root, starts disabled and points at the New Game button. The
		// screen keeps it so that it can turn the flashing on.
		s.flashNewGameBtn = Kit.Add<FlashingGuiElementScript>(root, f => { f.target = newGame; f.enabled = false; });
		Side(root, "Challenge", "LoadMenu", "OnlineStartChallengeScreen", 0.37f);
		Side(root, "Leaderboard", "Open_Leaderboard", "", 0.44f);
		Side(root, "Refresh", "RefreshList", "", 0.51f);
		Side(root, "Change Password", "ChangePassword", "", 0.75f);
		Side(root, "Back", "GoBack", "", 0.85f);
		// The box, its text and its buttons all get guiDepth 0, the same value MsgBox uses for its
		// overlay.
		var box = Kit.Gui<GuiBox>(root, "EndedGame", 0.2f, 0.3f, 0.6f, 0.4f, b => b.guiDepth = 0);
		var go = box.gameObject;
		s.PromptEndedGameLabel = Kit.Gui<GuiLabel>(go, "Text", 0.05f, 0.1f, 0.9f, 0.3f, l => l.guiDepth = 0);
		string[] ended = { "Replay", "Rechallenge", "Close" };
		// The buttons sit at x 0.05, 0.37 and 0.69, each 0.26 wide. Each sends "EndedGame_" plus
		// its text, so Replay sends "EndedGame_Replay".
		for (int i = 0; i < ended.Length; i++)
			Kit.Gui<GuiButton>(go, ended[i], 0.05f + i * 0.32f, 0.7f, 0.26f, 0.2f, b => { b.text = ended[i]; b.target = root; b.targetMessage = "EndedGame_" + ended[i]; b.guiDepth = 0; });
		s.PromptEndedGameMsgBox = go;
		// The ended-game prompt starts hidden; the screen reaches it through
		// PromptEndedGameMsgBox.
		go.SetActive(false);
	}

	// Two or more buttons of which one is selected; a click sends Select(index) to the radio.
	static RadioButtonScript Radio(GameObject root, string name, float y, params string[] texts) {
		return Kit.Gui<RadioButtonScript>(root, name, 0.2f, y, 0.6f, 0.06f, r => {
			// OnClick is created here so callers can add listeners once Radio returns, as
			// OnlineStartGameMenu does.
			r.OnClick = new UnityEvent();
			r.radios = new GuiButton[texts.Length];
			for (int i = 0; i < texts.Length; i++) {
				var t = texts[i];
				// The buttons split the width equally: with two texts, button 0 spans 0–0.5 and
				// button 1 spans 0.5–1. Each sends Select with its index as a string parameter,
				// and t is copied per pass so each button keeps its own text.
				r.radios[i] = Kit.Gui<GuiButton>(r.gameObject, t, i * 1f / texts.Length, 0, 1f / texts.Length, 1, b => { b.text = t; b.target = r.gameObject; b.targetMessage = "Select"; b.targetParam = i.ToString(); });
			}
		});
	}

	[Scene("OnlineStartGameMenu")]
	static void OnlineStartGameMenu() {
		var s = Kit.Screen<OnlineStartGameMenuScript>("OnlineStartGameMenu", "OnlineMainMenu");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Start a new online game", 0.05f);
		Kit.Label(root, "TimeText", "Time per turn", 0.13f);
		// Only two choices, so each button takes half of the 0.6 width.
		s.TimePerTurnRadio = Radio(root, "TimePerTurn", 0.2f, "48 Hours", "3 Min (Beta)");
		Kit.Label(root, "PairingText", "Opponent", 0.3f);
		s.PairingRadio = Radio(root, "Pairing", 0.37f, "Quick Match", "Choose Expansions");
		// This works only because Radio already filled OnClick; without that, the call would hit a
		// null event.
		s.PairingRadio.OnClick.AddListener(s.OnPairingClick);
		// The quick-match label and the expansion picker below share y 0.5. The screen holds both,
		// and the label is kept as a GameObject.
		s.quickMatchLabel = Kit.Label(root, "QuickMatch", "Play the next player who starts a quick match, any expansions.", 0.5f).gameObject;
		s.expansions = Expansions(root, 0.5f);
		Kit.Button(root, "Start Game", root, "StartGame", "", 0.75f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	[Scene("OnlineStartChallengeScreen")]
	static void OnlineStartChallengeScreen() {
		var s = Kit.Screen<OnlineStartChallengeScript>("OnlineStartChallengeScreen", "OnlineMainMenu");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Challenge a player by name", 0.1f);
		// The player name gets its own preference key, separate from the login field's.
		s.playerField = Kit.Gui<GuiTextField>(root, "Player", 0.3f, 0.2f, 0.4f, 0.06f, f => f.SavePref = "OnlineChallenge.Player");
		s.selexp = Expansions(root, 0.35f);
		Kit.Button(root, "Send Challenge", root, "StartChallenge", "", 0.75f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	[Scene("OnlineAcceptChallengeScreen")]
	static void OnlineAcceptChallengeScreen() {
		var s = Kit.Screen<OnlineAcceptChallengeScript>("OnlineAcceptChallengeScreen", "OnlineMainMenu");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Challenge from", 0.1f);
		s.challengerLabel = Kit.Label(root, "Challenger", "", 0.17f);
		s.expansions = Expansions(root, 0.3f);
		Kit.Button(root, "Accept", root, "AcceptChallenge", "", 0.6f);
		Kit.Button(root, "Reject", root, "RejectChallenge", "", 0.7f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	[Scene("OnlineChangePasswordScreen")]
	static void OnlineChangePasswordScreen() {
		var s = Kit.Screen<OnlineChangePasswordScript>("OnlineChangePasswordScreen", "OnlineMainMenu");
		var root = s.gameObject;
		Kit.Label(root, "NewText", "New password", 0.15f);
		s.newPasswordField = Kit.Gui<GuiPasswordField>(root, "NewPassword", 0.3f, 0.22f, 0.4f, 0.06f);
		Kit.Label(root, "ConfirmText", "Confirm password", 0.3f);
		s.confirmField = Kit.Gui<GuiPasswordField>(root, "Confirm", 0.3f, 0.37f, 0.4f, 0.06f);
		Kit.Button(root, "Change Password", root, "DoChangePassword", "", 0.6f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	[Scene("LeaderboardScreen")]
	static void LeaderboardScreen() {
		var s = Kit.Screen<LeaderboardScreen>("LeaderboardScreen", "OnlineMainMenu");
		var root = s.gameObject;
		s.headerLabel = Kit.Label(root, "Header", "Leaderboard", 0.02f);
		string[] boards = { "lifetime", "monthly", "weekly" };
		s.toggles = new GuiToggleButton[boards.Length];
		for (int i = 0; i < boards.Length; i++) {
			// The shown text capitalises the first letter ("lifetime" becomes "Lifetime"). The
			// toggles sit at x 0.2, 0.42 and 0.64, and all send SetMode.
			s.toggles[i] = Toggle(root, char.ToUpper(boards[i][0]) + boards[i].Substring(1), root, "SetMode", 0.2f + i * 0.22f, 0.08f);
			// The mode travels as the parameter, so all three toggles share one message.
			s.toggles[i].targetParam = boards[i];
			// The object name is reset to the lower-case board name, replacing the capitalised
			// text Toggle gave it.
			s.toggles[i].name = boards[i];
		}
		s.loadingLabel = Kit.Label(root, "Loading", "", 0.2f);
		s.youLabel = Kit.Label(root, "You", "", 0.14f);
		s.time = Kit.Label(root, "Time", "", 0.9f);
		s.rowsRoot = Kit.Obj("Rows", root);
		s.rows = new LeaderboardRowScript[10];
		for (int i = 0; i < s.rows.Length; i++) {
			// Row i sits at y 0.22 + i × 0.055 with height 0.05, so row 9 spans 0.715 to 0.765.
			// All ten rows are children of Rows.
			var row = Kit.Gui<GuiElement>(s.rowsRoot, "Row" + i, 0.05f, 0.22f + i * 0.055f, 0.6f, 0.05f).gameObject;
			s.rows[i] = Kit.Add<LeaderboardRowScript>(row, r => {
				// The columns are rank 0–0.1, avatar 0.1–0.2, name 0.2–0.6, level 0.6–0.8 and
				// stars 0.8–1.
				r.rankLabel = Kit.Gui<GuiLabel>(row, "Rank", 0, 0, 0.1f, 1);
				r.avatarImage = Kit.Gui<GuiImage>(row, "Avatar", 0.1f, 0, 0.1f, 1);
				r.nameLabel = Kit.Gui<GuiLabel>(row, "Name", 0.2f, 0, 0.4f, 1);
				r.levelLabel = Kit.Gui<GuiLabel>(row, "Level", 0.6f, 0, 0.2f, 1);
				r.starsLabel = Kit.Gui<GuiLabel>(row, "Stars", 0.8f, 0, 0.2f, 1);
			});
		}
		s.prevBtn = Side(root, "Prev", "ScrollPrev", "", 0.3f);
		s.nextBtn = Side(root, "Next", "ScrollNext", "", 0.37f);
		Side(root, "First", "ScrollToFirst", "", 0.44f);
		Side(root, "Last", "ScrollToLast", "", 0.51f);
		Side(root, "Back", "GoBack", "", 0.85f);
	}

	[Scene("UserProfileScreen")]
	static void UserProfileScreen() {
		var s = Kit.Screen<UserProfileScreen>("UserProfileScreen", "OnlineMainMenu");
		var root = s.gameObject;
		s.avatarImage = Kit.Gui<GuiImage>(root, "Avatar", 0.1f, 0.05f, 0.15f, 0.15f);
		s.nameLabel = Kit.Label(root, "Name", "", 0.08f);
		s.detailLabel = Kit.Gui<GuiLabel>(root, "Detail", 0.1f, 0.22f, 0.8f, 0.25f);
		// Change Avatar and Restore Purchases both go through LoadMenu, with the target scene name
		// as the parameter.
		Kit.Button(root, "Change Avatar", root, "LoadMenu", "SelectAvatarScreen", 0.5f);
		s.syncButton = Kit.Button(root, "Sync Campaign", root, "OnSyncGameData", "", 0.57f);
		s.restorePurchasesBtn = Kit.Button(root, "Restore Purchases", root, "LoadMenu", "OnlineActivationScreen", 0.64f);
		Kit.Button(root, "Log Out", root, "Logout", "", 0.71f);
		s.okButton = Kit.Button(root, "OK", root, "GoBack", "", 0.85f);
	}

	[Scene("SelectAvatarScreen")]
	static void SelectAvatarScreen() {
		var s = Kit.Screen<SelectAvatarScreen>("SelectAvatarScreen", "UserProfileScreen");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Choose your avatar", 0.02f);
		s.loadingLabel = Kit.Label(root, "Loading", "", 0.1f);
		s.rows = new GuiAvatar[8];
		for (int i = 0; i < s.rows.Length; i++) {
			// idx is a fresh copy for each pass, so each button's parameter keeps its own index.
			int idx = i;
			// The avatars form a 4 × 2 grid: column i % 4, row i / 4. For i = 5 that gives x 0.05
			// + 0.16 = 0.21 and y 0.2 + 0.3 = 0.5.
			s.rows[i] = Kit.Gui<GuiAvatar>(root, "Avatar" + i, 0.05f + (i % 4) * 0.16f, 0.2f + (i / 4) * 0.3f, 0.15f, 0.25f, a => {
				var go = a.gameObject;
				a.avatarButton = Kit.Gui<GuiButton>(go, "Button", 0, 0, 1, 1, b => { b.target = root; b.targetMessage = "chooseAvatar"; b.targetParam = idx.ToString(); });
				a.avatarImage = Kit.Gui<GuiImage>(go, "Image", 0.1f, 0.05f, 0.8f, 0.6f);
				a.avatarText = Kit.Gui<GuiLabel>(go, "Text", 0, 0.7f, 1, 0.3f);
				// The lock image sits in the top-right 30% of each avatar cell.
				a.lockImage = Kit.Gui<GuiImage>(go, "Lock", 0.7f, 0, 0.3f, 0.3f, l => l.texture = Resources.Load<Texture2D>("gui/lock"));
			});
		}
		s.prevBtn = Side(root, "Prev", "ScrollPrev", "", 0.3f).gameObject;
		s.nextBtn = Side(root, "Next", "ScrollNext", "", 0.37f).gameObject;
		Side(root, "Back", "GoBack", "", 0.85f);
	}
}
