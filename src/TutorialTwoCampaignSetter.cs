/*
 * Runs the second tutorial game, about bases, outposts and scrapping. Zoom lessons on the
 * opponent's bases come first. Then come Play All, attacks on the outpost and the player,
 * scrapping the Ram and an acquire, each followed by a wait for IsUiReady, before the script
 * returns to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialTwoCampaignSetter : TutorialCampaignSetter {
	
	public override IEnumerator StartGameCoroutine() {
		AppUi ui = AppUi.Find();
		while (!ui.IsStandardInputMode) { yield return 0; }
	
		ui.PushInputHandler(new TutorialNullInputHandler(ui));

		while (!IsUiReady(ui)) { yield return 0; }


		IEnumerator e = ZoomCardCoroutine2(GameCard.Find(ui.game.otherPlayer.Permanents, "Barter World")[0], 
			"Zoom in on your opponent's Barter World. " + ZoomCardString,
			new string[] { "This is a base. Bases stay in play until the opponent destroys them with " +
				"<color=red>Combat</color> equal to the number in their shield on the bottom right." },
			"Dismiss the Barter World.", "ZoomCard-ShieldGlow");
		while (e.MoveNext()) { yield return 0; }
	
		while (!IsUiReady(ui)) { yield return 0; }

		e = ZoomCardCoroutine2(GameCard.Find(ui.game.otherPlayer.Permanents, "Junkyard")[0], 
			"Zoom in on the Junkyard. " + ZoomCardString,
			new string[] {
				"This base is an Outpost (notice the black shield on the bottom right). Outposts must be destroyed " +
				"before you can attack your opponent or their other bases."  },
			"Dismiss the Junkyard.", "ZoomCard-ShieldGlow");
		while (e.MoveNext()) { yield return 0; }
		
		while (!IsUiReady(ui)) { yield return 0; }

		ui.PushInputHandler( new TutorialInputHandler() { ui = ui,
			AllowPlayAll = true, message = "Click Play All" } );

		// Play All does not pop the prompt, so the script waits for an empty hand and then pops
		// it.
		while (ui.game.currentPlayer.hand.Count != 0) { yield return 0; }

		ui.PopInputHandler();
		

		while (!IsUiReady(ui)) { yield return 0; }
			
		// Only the opponent's permanent at index 0 is playable, so double clicking it is the one
		// attack this prompt accepts.
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui, playableCards = new GameCard[] { ui.game.otherPlayer.mPermanents[0] },
			message = "You must attack the Junkyard first, because it is an Outpost. Attack it by double clicking on it." } );
		
		while (!IsUiReady(ui)) { yield return 0; }	

		ui.PushInputHandler( new TutorialInputHandler() { ui = ui, IsPlayerAttackable = true,
			message = "Use your remaining <color=red>Combat</color> on your opponent." } );
			
		// Read from played[0] after Play All and kept, so the later steps follow the same card.
		GameCard ram = ui.game.currentPlayer.played[0];


		while (!IsUiReady(ui)) { yield return 0; }
		e = ZoomCardCoroutine2(ram,
			"Zoom in on your Ram. " + ZoomCardString,
			new string[] { "Some cards may be scrapped (permanently removed) for an effect -- " +
			"this is indicated by the trash can icon on the card." },
			"Dismiss the Ram", "ZoomCard-ScrapGlow");
		while (e.MoveNext()) { yield return 0; }
		

		while (!IsUiReady(ui)) { yield return 0; }

		// Clicking the Ram pops the prompt before its menu is used. The loop therefore prompts
		// again until the Ram's location becomes CardLoc.Null.
		while (ram.loc != CardLoc.Null) {
		
			ui.PushInputHandler( new TutorialInputHandler() { ui = ui, playableCards = new GameCard[] { ram },
				message = "Scrap your Ram for 3 <color=yellow>Trade</color> by clicking on it and then selecting that ability." } );
			while (!IsUiReady(ui)) { yield return 0; }
		
		}
		
		while (!IsUiReady(ui)) { yield return 0; }	

		ui.PushInputHandler( new TutorialInputHandler() { ui = ui, playableCards = new GameCard[] { ui.game.centerRow[0] },
			message = "Now you can acquire the Port of Call!" } );
			

		while (!IsUiReady(ui)) { yield return 0; }
		ui.PushInputHandler( new MessageBoxInputHandler(ui, 
			"End Part Two", "OK", null,
			delegate {}));
			
		while (!IsUiReady(ui)) { yield return 0; }
		ui.BackToMainMenu();
	}
}
