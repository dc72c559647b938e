/*
 * The player about to start gets a fixed boost: a human starts each turn with 6 trade and the AI
 * with 5 combat. This is set at game creation for the first player and at every end of turn for
 * the next one.
 */
using UnityEngine;


public class Level34CampaignSetter : CampaignSetter {

    public override void EndTurn(GameState game) {
        if (game.currentPlayer.IsAi) {
            game.SetTrade(game.otherPlayer, 6);
        } else {
            game.SetCombat(game.otherPlayer, 5);
        }
        base.EndTurn(game);
    }

    public override void OnGameCreated(GameState gs) {
        if (!gs.currentPlayer.IsAi) {
            gs.currentPlayer.trade = 6;
        } else {
            gs.currentPlayer.combat = 5;
        }
    }
}
