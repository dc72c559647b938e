/*
 * Runs a fixed tutorial turn in which each step pushes a prompt limited to named cards. It then
 * waits for IsUiReady, which turns true once the player's allowed action pops that prompt. Cards
 * are looked up by name in the hand or permanents when each step starts. Unlike the other tutorial
 * scripts, which return to the main menu, this one ends by popping its TutorialNullInputHandler,
 * so normal play continues.
 */
using System.Collections;
using UnityEngine;

public class TutorialFourCampaignSetter : TutorialCampaignSetter {
	
	public override IEnumerator StartGameCoroutine() {
		AppUi ui = AppUi.Find();
		while (!ui.IsStandardInputMode) { yield return 0; }
		
		ui.PushInputHandler(new TutorialNullInputHandler(ui));
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui,
			playableCards = GameCard.Find(ui.game.currentPlayer.hand, "The Hive"),
			message = "Play The Hive" });

		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui,
			playableCards = GameCard.Find(ui.game.currentPlayer.hand, "Blob Fighter"),
			message = "Play the Blob Fighter to trigger Ally abilities" });
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		IEnumerator e = ZoomCardCoroutine(GameCard.Find(ui.game.currentPlayer.hand, "Cutter")[0], 
			"Zoom in on your Cutter. " + ZoomCardString,
			"Some cards increase your <color=lime>Authority</color> (the number in the green symbol). " +
				"Remember: when you run out of authority, you lose.",
			"Dismiss the Cutter");
		// The nested coroutine is stepped by hand, waiting one frame for each of its yields.
		while (e.MoveNext()) { yield return 0; }
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui,
			playableCards = GameCard.Find(ui.game.currentPlayer.hand, "Cutter"),
			message = "Play the Cutter and see your <color=yellow>Trade</color> and " +
					"<color=lime>Authority</color> increase."});
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui,
			playableCards = GameCard.Find(ui.game.currentPlayer.hand, "Blob World"),
			message = "Play out the Blob World" });
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		e = ZoomCardCoroutine(GameCard.Find(ui.game.currentPlayer.Permanents, "Blob World")[0], 
			"Zoom in on your Blob World. " + ZoomCardString,
			"When you activate Blob World, you will have to choose which ability to use.",
			"Dismiss the Blob World.");
		while (e.MoveNext()) { yield return 0; }
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		// Clicking Blob World pops this prompt before its menu is used, so closing the menu
		// without choosing also makes the UI ready. The loop therefore pushes the prompt again
		// until the permanent at index 1 reports its action activated.
		while (!ui.game.currentPlayer.mPermanents[1].actionActivated) {
			ui.PushInputHandler( new TutorialInputHandler() { ui = ui,
				playableCards = GameCard.Find(ui.game.currentPlayer.Permanents, "Blob World"),
				message = "Activate Blob World by clicking on it " +
					"and then selecting which ability to use." });

			while (!IsUiReady(ui)) { yield return 0; }
			
		}
		
		ui.PushInputHandler( new MessageBoxInputHandler(ui, "End of tutorial: Now defeat your opponent!", "OK", null,
			delegate {}));
		
		while (!IsUiReady(ui)) { yield return 0; }
		// Removes the TutorialNullInputHandler pushed at the start and returns input to the normal
		// game.
		ui.PopInputHandler();
	}
}
