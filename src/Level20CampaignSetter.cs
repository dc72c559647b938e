/*
 * At every end of turn, for either player, the cheapest center-row card is announced and acquired,
 * with its cost added to the player's trade first, before the normal discard and redraw.
 */
using UnityEngine;


public class Level20CampaignSetter : CampaignSetter {

    public override void EndTurn(GameState game) {
        GameCard min = null;
        foreach (var card in game.CenterRowCardList) {
            // Strict less-than keeps the first card on ties.
            if (min == null || card.def.tradeCost < min.def.tradeCost) {
                min = card;
            }
        }


        if (min != null) {
            game.ShowMessage("Smuggling " + min.def.name);
            game.SetTrade(game.currentPlayer, game.currentPlayer.trade + min.def.tradeCost);
            game.AcquireCard(min);
        }
        base.EndTurn(game);
    }

}
