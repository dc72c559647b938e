/*
 * Builds the purchase and registration screens. The buy screen has a lock button for each
 * expansion, and each lock button opens a per-package buy screen built by one shared method. The
 * code-entry screens use three short text fields, each with its own preference key. Every button
 * sends a message to its screen root, and that screen's script carries out the action.
 */
using UnityEngine;

// The purchase screens: the full game and the two expansions (billing refuses here), code entry, registration and
// restoring purchases. Every unlock stays with the game's own scripts, after the server's OK.
public static partial class Scenes
{
	[Scene("BuyMainPackageScreen")]
	static void BuyMainPackageScreen() {
		// No second scene name is given for this screen.
		var s = Kit.Screen<BuyNowScript>("BuyMainPackageScreen");
		var root = s.gameObject;
		Kit.Label(root, "Title", "Buy the Full Game", 0.1f);
		s.statusText = Kit.Label(root, "Status", "", 0.2f);
		s.buyButton = Kit.Button(root, "Buy Now", root, "BuyNow", "", 0.3f);
		Kit.Button(root, "Enter Registration Code", root, "LoadMenu", "OnlineCodeValidationScreen", 0.4f);
		// The two lock buttons stack at y 0.55 and 0.65, under the full-game buttons.
		LockButton(s, "Gambits Expansion", PackageNames.GambitsExpansion, 0.55f);
		LockButton(s, "Crisis Bases and Battleships", PackageNames.CrisisBasesAndShips, 0.65f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	// Locked: opens the package's buy screen (GuiLockButton); owned: the same screen, which says so.
	static GuiLockButton LockButton(StartMenuScreen screen, string text, PackageNames package, float y) {
		var root = screen.gameObject;
		return Kit.Gui<GuiLockButton>(root, text, 0.4f, y, 0.2f, 0.06f, b => {
			// The parameter is built from the enum name: GambitsExpansion gives
			// "BuyGambitsExpansionScreen", which is the scene name registered just below.
			// CrisisBasesAndShips likewise gives "BuyCrisisBasesAndShipsScreen".
			b.text = text; b.target = root; b.targetMessage = "LoadMenu"; b.targetParam = "Buy" + package + "Screen";
			// The button knows its package and screen and has one style for each lock state.
			b.Package = package; b.screen = screen; b.LockStyleName = "button_locked"; b.UnlockStyleName = "button";
			// The lock icon takes the right-hand 15% of the button.
			Kit.Gui<GuiLockIcon>(b.gameObject, "Lock", 0.85f, 0, 0.15f, 1, l => l.texture = Resources.Load<Texture2D>("gui/lock"));
		});
	}

	[Scene("BuyGambitsExpansionScreen")]
	static void BuyGambitsExpansionScreen() { BuyExpansion("BuyGambitsExpansionScreen", PackageNames.GambitsExpansion, "com.cardgame.gambits", "gambits", "Gambits Expansion"); }

	[Scene("BuyCrisisBasesAndShipsScreen")]
	static void BuyCrisisBasesAndShipsScreen() { BuyExpansion("BuyCrisisBasesAndShipsScreen", PackageNames.CrisisBasesAndShips, "com.cardgame.bnb", "bnb", "Crisis Bases and Battleships"); }

	// railsPurchase is the server's name for the package, as activate_purchases lists it.
	static void BuyExpansion(string name, PackageNames package, string sku, string rails, string title) {
		// The package data goes into the script while the screen is being built, and null is
		// passed where other screens name another scene.
		var s = Kit.Screen<BuyExpansionScript>(name, null, b => { b.package = package; b.androidSku = sku; b.railsPurchase = rails; b.packageName = title; });
		var root = s.gameObject;
		// The title starts empty here, unlike the fixed titles on other screens.
		s.title = Kit.Label(root, "Title", "", 0.1f);
		s.statusText = Kit.Label(root, "Status", "", 0.2f);
		s.buyButton = Kit.Button(root, "Buy", root, "BuyNow", "", 0.3f);
		Kit.Button(root, "Have a Code?", root, "RegistrationCode", "", 0.4f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	static GuiTextField Field(GameObject root, string name, float y, int max, string control = "") {
		// Each field's preference key is its own object name, and tempPref marks it. The control
		// name lets the three code boxes be told apart as code1 to code3.
		return Kit.Gui<GuiTextField>(root, name, 0.3f, y, 0.4f, 0.06f, f => { f.MaxLength = max; f.controlName = control; f.SavePref = name; f.tempPref = true; });
	}

	[Scene("OnlineExpansionCodeScreen")]
	static void OnlineExpansionCodeScreen() {
		var s = Kit.Screen<OnlineExpansionCodeScript>("OnlineExpansionCodeScreen");
		var root = s.gameObject;
		s.header = Kit.Label(root, "Header", "", 0.1f);
		// Three four-character boxes at y 0.25, 0.33 and 0.41.
		s.CodeField1 = Field(root, "expcode1", 0.25f, 4, "code1");
		s.CodeField2 = Field(root, "expcode2", 0.33f, 4, "code2");
		s.CodeField3 = Field(root, "expcode3", 0.41f, 4, "code3");
		s.RegisterBtn = Kit.Button(root, "Register", root, "PerformValidation", "", 0.55f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	[Scene("OnlineCodeValidationScreen")]
	static void OnlineCodeValidationScreen() {
		var s = Kit.Screen<OnlineCodeValidationScript>("OnlineCodeValidationScreen");
		var root = s.gameObject;
		Kit.Label(root, "Header", "Enter your registration code", 0.1f);
		// The layout matches the expansion code screen, but the "regcode" keys keep these entries
		// apart from the "expcode" ones.
		s.CodeField1 = Field(root, "regcode1", 0.25f, 4, "code1");
		s.CodeField2 = Field(root, "regcode2", 0.33f, 4, "code2");
		s.CodeField3 = Field(root, "regcode3", 0.41f, 4, "code3");
		Kit.Button(root, "Validate Code", root, "PerformValidation", "", 0.55f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}

	// Back is disabled here (GoBack does nothing); Later leaves.
	[Scene("OnlineRegisterScreen")]
	static void OnlineRegisterScreen() {
		var s = Kit.Screen<OnlineRegisterScript>("OnlineRegisterScreen");
		var root = s.gameObject;
		Kit.Label(root, "Header", "Create your account", 0.05f);
		Kit.Label(root, "NameLabel", "In-game Name", 0.12f);
		// The name allows 12 characters and each email 64. The password below is built without
		// Field, so it gets no preference key, and its limit is 32.
		s.NameField = Field(root, "reg.name", 0.18f, 12);
		Kit.Label(root, "EmailLabel", "Email", 0.26f);
		s.EmailField = Field(root, "reg.email", 0.32f, 64);
		Kit.Label(root, "ConfirmLabel", "Confirm Email", 0.4f);
		s.ConfirmEmailField = Field(root, "reg.email2", 0.46f, 64);
		Kit.Label(root, "PasswordLabel", "Password", 0.54f);
		s.PasswordField = Kit.Gui<GuiPasswordField>(root, "Password", 0.3f, 0.6f, 0.4f, 0.06f, f => f.MaxLength = 32);
		Kit.Button(root, "Register", root, "PerformRegister", "", 0.72f);
		Kit.Button(root, "Later", root, "Later", "", 0.82f);
	}

	[Scene("OnlineActivationScreen")]
	static void OnlineActivationScreen() {
		// Only the root is kept; no field of this script is filled.
		var root = Kit.Screen<OnlineActivationScript>("OnlineActivationScreen").gameObject;
		Kit.Label(root, "Header", "Restore the purchases made under your account on this device", 0.1f);
		Kit.Button(root, "Restore Purchases", root, "PerformDeviceActivation", "", 0.4f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}
}
