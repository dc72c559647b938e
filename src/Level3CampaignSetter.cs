/*
 * Sets up a survival scenario. In the trade deck built from the start deck, every card of the Blob
 * faction is removed, and card abilities are swapped: Blob draw effects become 2 combat and other
 * factions' discard effects become 2 authority. The human wins on reaching SurviveTurn. On the
 * AI's turns, the usual end-of-turn handling is replaced by discarding its hand and played cards.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

public class Level3CampaignSetter : CampaignSetter
{
	public int SurviveTurn = 20;
	
	public override void SetupCardDefs() {
		base.SetupCardDefs();
		
		// Every card definition goes through SubstituteDef after the base setup, so the ability
		// swaps below apply game-wide.
		foreach (GameCardDef def in CardDefs.Instance.cardDefs.Values) {
			this.SubstituteDef(def);
		}
	}
	
	public override void CreateTradeDeck(GameState owner, List<GameCard> deck, SelectedExpansions exp) {
		CardDefs.Instance.CreateStartDeck(owner, deck, exp);
		
		deck.RemoveAll(x => x.def.faction == "Blob");
		
		CardUtils.Shuffle(deck, owner.rand);
	}
	
	public override CardAbility SubstituteCardAbility(GameCardDef def, CardAbility ab) {
		// Matching uses the exact runtime type, so subclasses of DrawCardAbility or
		// DiscardCardAbility are left unchanged.
		if (def.faction == "Blob" && ab.GetType() == typeof(DrawCardAbility)) {
			Debug.Log("Substituting draw card for " + def.name);
			
			return new AddCombatAbility(2);
		}
		
		if (def.faction != "Blob" && ab.GetType() == typeof(DiscardCardAbility)) {
			Debug.Log("Substituting discard card for " + def.name);
			
			return new AddAuthorityAbility(2);
		}
		
		return base.SubstituteCardAbility(def, ab);
	}
	
	public override void EndTurn(GameState game) {
		if (game.Turn >= SurviveTurn) {
			// Once the turn counter reaches SurviveTurn, the remote player's authority is zeroed
			// and the local player is declared the winner.
			game.remotePlayer.authority = 0;
			game.Ui.EndGame(game.localPlayer, "You have survived!");
		
		} else if (game.currentPlayer.IsAi) {
			// For the AI, only the discards run inside a UI sequence; base.EndTurn is not called
			// on this path.
			game.Ui.BeginSeq();

			{
				// discard hand

				List<GameCard> cards = new List<GameCard>(game.currentPlayer.hand);
				
				// The hand is first copied to a new list, so the loop does not iterate over a
				// collection that DiscardCard may change.
				foreach (GameCard gc in cards) {
					game.DiscardCard(gc);
				}
			}
			
			{
				// discard played cards

				List<GameCard> cards = new List<GameCard>(game.currentPlayer.played);
				
				foreach (GameCard gc in cards) {
					game.DiscardCard(gc);
				}
			}
			game.Ui.CommitSeq();
		} else {
			base.EndTurn(game);
		}
	}
}
