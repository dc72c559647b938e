/*
 * Sets up a local two-player game from two names and the selected expansions, or resumes a saved
 * one, then loads the game board.
 */
using UnityEngine;

public class PassAndPlayScreen : StartMenuScreen {
	public GuiTextField p1;
	public GuiTextField p2;
	public GuiButton resumeBtn;
	public SelectedExpansionsScript2 expansions;
	public GameObject warningBox;
	
	public void StartGame() {
		// Both names must be non-empty and differ under an exact, case-sensitive comparison;
		// otherwise the warning box is shown.
		if (p1.text.Length > 0 && p2.text.Length > 0 && p1.text != p2.text) {
			p1.SavePrefs();
			p2.SavePrefs();
			SelectedExpansions se = expansions.GetSelectedExpansions();
			// Random.Range with int bounds excludes the maximum, so it returns 0 or 1 and each
			// name order is equally likely.
			if (UnityEngine.Random.Range(0,2) == 0) {
				AppUi.StartNewPassAndPlay(p1.text, p2.text, se);
			} else {
				AppUi.StartNewPassAndPlay(p2.text, p1.text, se);
			}
			GuiNavManager.Instance.Go("l:gameboard");
		} else {
			warningBox.SetActive(true);
		}
	}
	
	private void WarningOk() {
		warningBox.SetActive(false);
	}
	
	public void Swap() {
		string x = p1.text;
		p1.text = p2.text;
		p2.text = x;
	}

	public void Start() {
		base.Start();
		resumeBtn.enabled = SaveGameManager.HasPassAndPlaySaveGame;
	}

	public void ResumeGame() {
		AppUi.LoadPassAndPlay(SaveGameManager.LoadPassAndPlayGame());
		GuiNavManager.Instance.Go("l:gameboard");
	}
}
