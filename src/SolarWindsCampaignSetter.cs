/*
 * Replaces the default end of turn: the hand is discarded, six cards are drawn as one UI sequence,
 * and DiscardAtStart is called with a count of 1.
 */
using UnityEngine;


public class SolarWindsCampaignSetter : CampaignSetter {

    public override void EndTurn(GameState game) {
        game.DiscardPlayerCards(game.currentPlayer, 0);

        game.Ui.BeginSeq();
        for (int i = 0; i < 6; ++i) {
            game.DrawCard(game.currentPlayer);
        }
        game.Ui.CommitSeq();
        game.DiscardAtStart(game.currentPlayer, 1, null);

    }
}
