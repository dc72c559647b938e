/*
 * Same start-of-turn boosts as Level34: 6 trade for the human and 5 combat for the AI, set at game
 * creation and at each end of turn. In addition, every base the AI holds is marked as an outpost:
 * those in its hand and deck at game creation, and each base it acquires later.
 */
using UnityEngine;


public class Level34HardCampaignSetter : CampaignSetter {

    public override void EndTurn(GameState game) {
        if (game.currentPlayer.IsAi) {
            game.SetTrade(game.otherPlayer, 6);
        } else {
            game.SetCombat(game.otherPlayer, 5);
        }
        base.EndTurn(game);
    }

    public override bool AcquireToHand(GameState gs, GameCard gc) {
        if (gs.currentPlayer.IsAi && gc.def.IsBase) {
            // Changes the definition's outpost flag, then keeps the default choice of not
            // acquiring to hand.
            gc.def.isOutpost = true;
        }
        return base.AcquireToHand(gs, gc);
    }


    public override void OnGameCreated(GameState gs) {
        if (!gs.currentPlayer.IsAi) {
            gs.currentPlayer.trade = 6;
        } else {
            gs.currentPlayer.combat = 5;
        }

        // Only hand and deck are covered here; the discard pile is not.
        for (int i = 0; i< gs.players.Length; ++i) {
            if (gs.players[i].IsAi) {
                GamePlayer ai = gs.players[i];
                ai.hand.ForEach(obj =>
                {
                    if(obj.def.IsBase) {
                        obj.def.isOutpost = true;
                    }
                });

                ai.deck.ForEach(obj =>
                {
                    if(obj.def.IsBase) {
                        obj.def.isOutpost = true;
                    }
                });
            }
        }
    }
}
