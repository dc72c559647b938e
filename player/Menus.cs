/*
 * Builds the vs-computer difficulty screen and three pieces that other screens reuse: the
 * expansion button prefab, an expansion picker that fills itself from that prefab, and a text
 * toggle. Each builder creates objects through Kit and fills in the component fields that the
 * screen scripts read. A click is routed as a message name sent to a target object, which here is
 * always the screen's own root.
 */
using UnityEngine;

// The vs-computer menu screens and the expansion picker they share with the other start screens.
public static partial class Scenes
{
	[Prefab("prefabs/ExpansionButton")]
	static void ExpansionButton(GameObject root) {
		// On and Off both cover the whole button, and only one of them is meant to show at a time.
		// The lock label covers the bottom 30% (y 0.7, height 0.3).
		var on = Kit.Gui<GuiElement>(root, "On", 0, 0, 1, 1).gameObject;
		var off = Kit.Gui<GuiElement>(root, "Off", 0, 0, 1, 1).gameObject;
		var lockIcon = Kit.Gui<GuiLabel>(root, "Lock", 0, 0.7f, 1, 0.3f, l => l.text = "Locked").gameObject;
		// In each state the image fills its content object and the label takes the upper half
		// (height 0.5).
		Kit.Add<ExpansionToggleButton>(root, b => {
			b.onContent = on;
			b.offContent = off;
			b.lockContent = lockIcon;
			b.onImage = Kit.Gui<GuiImage>(on, "OnImage", 0, 0, 1, 1);
			b.onLabel = Kit.Gui<GuiLabel>(on, "OnLabel", 0, 0, 1, 0.5f);
			b.offImage = Kit.Gui<GuiImage>(off, "OffImage", 0, 0, 1, 1);
			b.offLabel = Kit.Gui<GuiLabel>(off, "OffLabel", 0, 0, 1, 0.5f);
			b.scaleFromParent = true;
		});
	}

	// The expansion toggles: Gambits, Gambit ships, Crisis bases and battleships, each behind its package lock.
	public static SelectedExpansionsScript2 Expansions(GameObject parent, float y) {
		return Kit.Gui<SelectedExpansionsScript2>(parent, "Expansions", 0.2f, y, 0.6f, 0.12f, e => {
			// This is the same path as the Prefab attribute on ExpansionButton, which RegisterAll
			// registers as the builder for that path.
			e.buttonPrefab = Kit.Asset("prefabs/ExpansionButton");
			// Both Gambit entries share LockType.GambitExpansion, so one package lock gates two
			// toggles.
			e.buttonInfo = new[] {
				Expansion(StarRalmsExpansion.GambitCardsOnly, "Gambits", LockType.GambitExpansion),
				Expansion(StarRalmsExpansion.GambitShipsOnly, "Gambit Ships", LockType.GambitExpansion),
				Expansion(StarRalmsExpansion.CrisisBasesAndShips, "Crisis Bases and Battleships", LockType.CrisisBasesBattleships),
			};
		});
	}

	static ExpansionButtonInfo Expansion(StarRalmsExpansion exp, string text, LockType lockType) {
		// The texture paths come from the enum value's name: GambitCardsOnly gives
		// "gui/GambitCardsOnly-on" and "gui/GambitCardsOnly-off".
		return new ExpansionButtonInfo { expansion = exp, text = text, lockType = lockType,
			selectedTexture = Resources.Load<Texture2D>("gui/" + exp + "-on"), deselectedTexture = Resources.Load<Texture2D>("gui/" + exp + "-off") };
	}

	// A toggle button whose on and off states show as a mark beside its text.
	public static GuiToggleButton Toggle(GameObject parent, string text, GameObject target, string message, float x, float y) {
		// Every toggle gets the same size (0.15 by 0.06), and its text also becomes its object
		// name.
		return Kit.Gui<GuiToggleButton>(parent, text, x, y, 0.15f, 0.06f, b => {
			b.text = text;
			b.target = target;
			b.targetMessage = message;
			b.onContent = Kit.Gui<GuiLabel>(b.gameObject, "Selected", 0, 1, 1, 0.5f, l => l.text = "(selected)").gameObject;
			// The off state is an empty object, so an unselected toggle shows no mark at all.
			b.offContent = Kit.Obj("Off", b.gameObject);
		});
	}

	[Scene("SelectAIDifficulty")]
	static void SelectAIDifficulty() {
		var screen = Kit.Screen<SelectAiDifficultyScreen>("SelectAIDifficulty", "MainMenu");
		var root = screen.gameObject;
		Kit.Label(root, "Title", "Choose your opponent", 0.1f);
		// The three toggles sit 0.22 apart (x 0.2, 0.42, 0.64), and each sends its own message to
		// the screen root.
		screen.easyBtn = Toggle(root, "Easy", root, "EasyClick", 0.2f, 0.25f);
		screen.medBtn = Toggle(root, "Medium", root, "MedClick", 0.42f, 0.25f);
		screen.hardBtn = Toggle(root, "Hard", root, "HardClick", 0.64f, 0.25f);
		// The screen keeps the picker so it can read the chosen expansions when the game starts.
		screen.expansions = Expansions(root, 0.45f);
		Kit.Button(root, "Start Game", root, "StartGame", "", 0.75f);
		Kit.Button(root, "Back", root, "GoBack", "", 0.85f);
	}
}
