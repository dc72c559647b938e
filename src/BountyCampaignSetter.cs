/*
 * Gives the AI a growing card supply. At the end of each AI turn it picks a random base-set or
 * gambit card whose cost rises with the turn number. It then refills the AI hand with four cards
 * and puts the picked card into that hand. Human turns use the default end-of-turn handling.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public class BountyCampaignSetter : CampaignSetter {

    public BountyCampaignSetter() { }

    /// <summary>
    /// Filters the shared definition table to base-set or gambit cards of exactly this cost, then
    /// picks one uniformly.
    /// </summary>
    public GameCardDef GetRandomCardByCost(int cost) {
        var arr = new List<GameCardDef>();
        foreach (var kvp in CardDefs.Instance.cardDefs) {
            if (kvp.Value.tradeCost == cost) {
                if (kvp.Value.IsGambitExpansionCard|| kvp.Value.IsBaseExpansionCard) {
                    arr.Add(kvp.Value);
                }                                
            }
        }            

        return arr[UnityEngine.Random.Range(0, arr.Count)];
    }

    public virtual GameCardDef CalcCreateCard(GameState game) {
        int calcTurn = game.Turn;
        Debug.Log("Calculating added card for turn=" + calcTurn);
        // Turns 1-4 give cost 1 and turns 5-8 give cost 2; turn 10 gives 9/4+1 = 3, and cost stops
        // rising at 8 from turn 29.
        int costLimit = Math.Min(8, (calcTurn - 1) / 4 + 1);
        return GetRandomCardByCost(costLimit);
    }

    public override void EndTurn(GameState game) {
        if (game.currentPlayer.IsAi) {

            // Picked before the hand is discarded and redrawn.
            var createCard = CalcCreateCard(game);

            game.DiscardPlayerCards(game.currentPlayer, 0);
            game.DrawCards(game.currentPlayer, 4);

            if (createCard != null) {
                game.ShowMessage(createCard.name + " joins the Hunters!");
                game.CreateCardIntoGame(createCard.name, game.currentPlayer, game.currentPlayer.hand, CardLoc.Hand);
            }
        } else {
            base.EndTurn(game);
        }
    }
}
