/*
 * Runs the third tutorial game, about ally abilities and scrapping, with card definitions changed
 * so every plain ScrapHandDiscardAbility becomes a TutorialScrapHandDiscardAbility. The script
 * sets that ability's static message and selectableCard before each play, so the selection prompt
 * that follows offers a single card. It also presets the discard prompt's static text and valid
 * card before the game reaches standard input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialThreeCampaignSetter : TutorialCampaignSetter {
	
	public override void SetupCardDefs() {
		base.SetupCardDefs();
		foreach(GameCardDef def in CardDefs.Instance.cardDefs.Values)
			SubstituteDef(def);
	}
	
	public override CardAbility SubstituteCardAbility(GameCardDef def, CardAbility ab) {
		// The exact-type check leaves subclasses unchanged, and every other ability goes to the
		// base substitution.
		if (ab.GetType() == typeof(ScrapHandDiscardAbility))
			return new TutorialScrapHandDiscardAbility();
		else
			return base.SubstituteCardAbility(def, ab);
	}
	
	public override IEnumerator StartGameCoroutine() {
		AppUi ui = AppUi.Find();
		
		Debug.Log("Override discard card input handler");
		DiscardCardInputHandler.TutorialMessage = "Some cards force players to discard. Discard the Scout in your " +
			"hand by clicking on it and confirming, or by dragging it to your discard pile.";
		// Read from hand index 2 at the start, before any card has left the hand.
		DiscardCardInputHandler.TutorialValidCard = ui.game.currentPlayer.hand[2];
			
		while (!ui.IsStandardInputMode) { yield return 0; }
	
		ui.PushInputHandler(new TutorialNullInputHandler(ui));

		// No IsUiReady wait comes before this call, because ZoomCardCoroutine2 begins with one.
		IEnumerator e = ZoomCardCoroutine2(ui.game.currentPlayer.hand[0],
			"Zoom in on your Trade Bot. " + ZoomCardString,
			new string[] { "This Card has an Ally ability (notice the faction symbol) that gets activated by a ship or " +
				"base of the same faction.",
				"It also allows you to scrap weaker cards in your deck, " +
				"so that you can draw your better cards."},
			"Dismiss the Trade Bot.", "ZoomCard-ScrapGlow");
		while (e.MoveNext()) { yield return 0; }

		while (!IsUiReady(ui)) { yield return 0; }

		TutorialScrapHandDiscardAbility.message =
			"To complete playing the Trade Bot, scrap the Scout in your discard pile by clicking on it and then selecting it.";
		TutorialScrapHandDiscardAbility.selectableCard = ui.game.currentPlayer.discard[0];
		ui.PushInputHandler(new TutorialInputHandler() { ui = ui,
			playableCards = new GameCard[] { ui.game.currentPlayer.hand[0] },
			message = "Play the Trade Bot" });
		
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		TutorialScrapHandDiscardAbility.message =
			"Scrap the Scout in your hand.";
		// Once the Trade Bot has left index 0, the remaining cards shift down: index 0 holds the
		// next card to play and index 1 the Scout to scrap.
		TutorialScrapHandDiscardAbility.selectableCard = ui.game.currentPlayer.hand[1];
		
		ui.PushInputHandler(new TutorialInputHandler() { ui = ui,
			playableCards = new GameCard[] { ui.game.currentPlayer.hand[0] },
			message = "Play the Missile Bot" });
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler(new MessageBoxInputHandler(ui, "The two Machine Cult cards trigger each other's Ally Abilities.", "OK", null,
			delegate {}));
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui, IsPlayerAttackable = true,
			message = "Attack your opponent with your new <color=red>Combat</color>!" } );

		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler( new MessageBoxInputHandler(ui, 
			"End Part Three", "OK", null,
			delegate {}));
		
		while (!IsUiReady(ui)) { yield return 0; }
		ui.BackToMainMenu();
	}
}
