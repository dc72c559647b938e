/*
 * Replaces normal scrapping so scrapped cards change owner, and counts the local player's scraps.
 */
using UnityEngine;


// scrapped cards go to the other player's discard pile
public class Level31CampaignSetter : CampaignSetter {

    public override bool ScrapCard(GameState gs, ref GameCard gc) {
        if (gc.owner == gs.localPlayer) {
            if (gc.loc == CardLoc.Hand || gc.loc == CardLoc.Discard) {
                // Counts only the local player's cards scrapped from hand or discard pile.
                gs.totalScrapHandDiscard++;
            }
        }

        gc.NullLoc();
        gs.otherPlayer.discard.Add(gc);
        gc.owner = gs.otherPlayer;
        gc.loc = CardLoc.Discard;
        // True tells the caller the scrap is already done.
        return true;

    }
}
