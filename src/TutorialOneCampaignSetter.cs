/*
 * Scripts the first tutorial game, from the opening turn to the return to the main menu. It waits
 * for standard input and pushes a TutorialNullInputHandler as a marker. It then alternates message
 * boxes, highlights, zoom lessons and restricted prompts, and after each one waits for IsUiReady.
 * Cards are picked by hand index or by name when each step starts, so earlier plays decide which
 * card an index reaches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialOneCampaignSetter : TutorialCampaignSetter {

	public override IEnumerator StartGameCoroutine() {
		AppUi ui = AppUi.Find();
		while (!ui.IsStandardInputMode) { yield return 0; }
	
		ui.PushInputHandler(new TutorialNullInputHandler(ui));
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler(new MessageBoxInputHandler(ui,
			"Welcome to the Star Realms Tutorial!", "OK", null,
			delegate {}));
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		// The glow stays on until the Authority message is dismissed.
		HighlightOn(GameObject.Find("OppAuth"));
		
		ui.PushInputHandler(new MessageBoxInputHandler(ui, 
			"The object of Star Realms is to defeat your opponent by reducing his <color=lime>Authority</color>, currently set at 50, to zero.", "OK", null,
			delegate {}));
			
		while (!IsUiReady(ui)) { yield return 0; }
		
		HighlightOff(GameObject.Find("OppAuth"));
		
		ui.PushInputHandler(new MessageBoxInputHandler(ui, 
			"To accomplish this, you have to play cards from your hand.", "OK", null,
			delegate {}) { tintCards = ui.game.currentPlayer.hand.ToArray() });
			
		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler(new MessageBoxInputHandler(ui, 
			"Every turn, you will draw five cards from your deck into your hand.", "OK", null,
			delegate {}));
				
		HighlightOn(GameObject.Find("DeckGlow"));
		
		while (!IsUiReady(ui)) { yield return 0; }
		
		HighlightOff(GameObject.Find("DeckGlow"));
		
		ui.PushInputHandler(new MessageBoxInputHandler(ui, 
			"At the end of every turn, your cards will be moved to your discard pile. " +
			"When your deck runs out of cards, your discard pile will be shuffled to form your new deck.",
			"OK", null,
			delegate {}) { tintCards = ui.game.currentPlayer.discard.ToArray() });
		
		// Index 0 is the left-most hand card, which the messages call the Viper.
		IEnumerator e = ZoomCardCoroutine2(ui.game.currentPlayer.hand[0],
			ZoomCardString + " Try zooming in on your left-most card.",
			new string[] { "The Viper gives you one <color=red>Combat</color>, which is " +
			"what you use for attacking your opponent and their bases." },
			"Now dismiss the Viper by clicking on it.", "ZoomCard-IconGlow");
		while (e.MoveNext()) { yield return 0; }


		while (!IsUiReady(ui)) { yield return 0; }
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui, playableCards = new GameCard[] { ui.game.currentPlayer.hand[0] },
			message = "Now play the Viper by dragging it into the empty space on top of it (the Play Zone)." } );
			
		while (!IsUiReady(ui)) { yield return 0; }
		
		HighlightOn(GameObject.Find("CombatIcon"));
		ui.PushInputHandler( new MessageBoxInputHandler(ui, "Notice your <color=red>Combat</color> increased!", "OK", null,
			delegate {}));
			
		while (!IsUiReady(ui)) { yield return 0; }
		HighlightOff(GameObject.Find("CombatIcon"));
		
		while (!IsUiReady(ui)) { yield return 0; }
		// No playable cards are listed, so this prompt pops only when the player double clicks the
		// opponent, which IsPlayerAttackable allows.
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui, IsPlayerAttackable = true,
			message = "Use your <color=red>Combat</color> to attack your opponent by double clicking." } );

		while (!IsUiReady(ui)) { yield return 0; }
		
		ui.PushInputHandler( new MessageBoxInputHandler(ui, "When you reduce your opponent's <color=lime>Authority</color> to zero, you win!", "OK", null,
			delegate {}));
			
		// ZoomCardCoroutine2 first waits for IsUiReady, so this lesson starts only after the
		// message above is dismissed. With the Viper played, a five-card hand has four cards left,
		// and index 3 is the right-most.
		e = ZoomCardCoroutine2(ui.game.currentPlayer.hand[3],
			"Try Zooming in on your right-most card. " + ZoomCardString,
			new string[] { "The Scout card gives you one <color=yellow>Trade</color>. " +
				"<color=yellow>Trade</color> is used to acquire new cards.",
				"New cards you acquire first go into your discard pile.",
				"When your deck runs out of cards, the cards in the discard pile are then shuffled into your deck."},
			"Dismiss the Scout.", "ZoomCard-IconGlow");
		while (e.MoveNext()) { yield return 0; }
	
		while (!IsUiReady(ui)) { yield return 0; }
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui,
			AllowPlayAll = true, message = "Click the Play All button in the bottom right." } );

		// Play All does not pop a TutorialInputHandler, so the script waits for the hand to empty
		// and then pops the prompt itself.
		while (ui.game.currentPlayer.hand.Count != 0) { yield return 0; }

		ui.PopInputHandler();

		while (!IsUiReady(ui)) { yield return 0; }
		
		HighlightOn(GameObject.Find("CoinIcon"));
		ui.PushInputHandler( new MessageBoxInputHandler(ui, "Playing the Scouts has increased your <color=yellow>Trade</color> to 4.", "OK", null,
			delegate {}));

		while (!IsUiReady(ui)) { yield return 0; }
		HighlightOff(GameObject.Find("CoinIcon"));
		
		// Tints the whole center row plus the first explorer as the places where trade can be
		// spent.
		List<GameCard> l = new List<GameCard>();
		l.AddRange(ui.game.CenterRowCardList);
		l.Add(ui.game.explorerRow[0]);
		
		ui.PushInputHandler( new MessageBoxInputHandler(ui, 
			"<color=yellow>Trade</color> can be used to acquire cards in the center Trade Row.", "OK", null,
			delegate {}) { tintCards = l.ToArray() } );

		while (!IsUiReady(ui)) { yield return 0; }	
		
		e = ZoomCardCoroutine2(GameCard.Find(ui.game.CenterRowCardList, "Trade Bot")[0], 
			"Zoom in on the Trade Bot in the Trade Row. " + ZoomCardString,
			new string[] { "The <color=yellow>Trade</color> cost to acquire a card is indicated in the top right." },
			"Dismiss the Trade Bot", "ZoomCard-CostGlow");
		while (e.MoveNext()) { yield return 0; }
	
		while (!IsUiReady(ui)) { yield return 0; }	
		// The Trade Bot was found by name above, but the acquire prompt allows only centerRow[0].
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui, playableCards = new GameCard[] { ui.game.centerRow[0] },
			message = "Acquire the Trade Bot by dragging it to your discard pile." });
	
		while (!IsUiReady(ui)) { yield return 0; }	
		
		HighlightOn(GameObject.Find("CoinIcon"));
		// Trade was 4 after the Scouts, so the one-trade cost leaves 3.
		ui.PushInputHandler( new MessageBoxInputHandler(ui, "Note that you paid one <color=yellow>Trade</color> to acquire the Trade Bot.", "OK", null,
			delegate {}));

		while (!IsUiReady(ui)) { yield return 0; }
		HighlightOff(GameObject.Find("CoinIcon"));
		
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui, playableCards = new GameCard[] { ui.game.explorerRow[0] },
			message = "Now acquire an Explorer." });

		while (!IsUiReady(ui)) { yield return 0; }
	
		// Ending the turn is not an action this handler pops itself on, so the script waits for
		// standard input mode instead of IsUiReady.
		ui.PushInputHandler( new TutorialInputHandler() { ui = ui,
			AllowPlayAll = true, message = "Click End Turn in the bottom right to end your turn." } );

		while (!ui.IsStandardInputMode) { yield return 0; }
		
		ui.PushInputHandler( new MessageBoxInputHandler(ui, 
			"End Part One", "OK", null,
			delegate {}));
		
		// Waits for the closing message to be dismissed before leaving the game.
		while (!ui.IsStandardInputMode) { yield return 0; }
		ui.BackToMainMenu();
	}
}
