/*
 * Turn-start effects for a scripted opponent. It never plays cards and returns 0 from
 * GetDirectAttackCombat. Each turn it rotates the trade row and applies an effect chosen by the
 * faction of the card that rotates in. After the animations finish, it gains 1 combat for each
 * card in the current player's hand.
 */
using System.Collections;
using UnityEngine;

public class NemesisAiBehavior : DarwinAiBehavior {

    public override bool TryPlayCard() {
        return false;
    }

    public override int GetDirectAttackCombat() {
        return 0;
    }

    public override IEnumerator StartTurnCoroutine() {
        GameState gs = ai.game;
        // The rotated-in card supplies both the faction that picks the effect and the context
        // shown in the UI.
        GameCard replace = gs.RotateCenterRow(ai.player);
        GameContext ctx = new GameContext(replace, "play");
        if(replace.def.faction == "Star Empire") {
            gs.DiscardAtStart(gs.otherPlayer, 2, ctx);
            gs.Ui.ShowMessage("Discard 2", ctx);
        } else if(replace.def.faction == "Federation") {
            gs.SetAuthority(gs.currentPlayer, gs.currentPlayer.authority + 5, ctx);
        } else if(replace.def.faction == "Blob") {
            if(gs.otherPlayer.RealBaseCount == 0) {
                gs.SetCombat(gs.currentPlayer, gs.currentPlayer.combat + 3, ctx);
            } else {
                gs.Ui.ShowMessage("Destroy Base", ctx);
                gs.DiscardCard(GameCardConsiderRec.Consider(gs.otherPlayer.RealBases,
                    delegate(GameCard c) {
                        // Weights an outpost's health by 1000, so an outpost with health 5 scores
                        // 5000 and ranks above a non-outpost with health 7.
                        if (c.def.isOutpost) return 1000 * c.def.health;
                        return c.def.health; 
                    }));
            }
        } else if(replace.def.faction == "Machine Cult") {
            // Random.Range with int bounds excludes the upper bound, so any card in the opponent's
            // hand can be picked.
            var c = gs.otherPlayer.hand[Random.Range(0, gs.otherPlayer.hand.Count)];
            gs.Ui.ShowMessage("Random Card To Deck", ctx);
            gs.Ui.ShowMessage("Returning " + c.def.name + " to top of deck");
            gs.ToTopDeck(c);
        }
        // Waits for the effect animations plus half a second before the per-card combat gain.
        yield return ai.StartCoroutine(gs.Ui.WaitAnim());
        yield return new WaitForSeconds(.5f);
        // Each card in hand adds 1 combat, so a 5-card hand gives +5.
        foreach (GameCard c in gs.currentPlayer.hand) {
            gs.SetCombat(gs.currentPlayer, gs.currentPlayer.combat + 1, new GameContext(c, "play"));
        }
    }    
}
