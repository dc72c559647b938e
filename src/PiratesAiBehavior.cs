/*
 * Turn-start effects for a scripted raider. It returns 0 from GetDirectAttackCombat and, with no
 * play override, keeps the base class play logic. Each turn it rotates the trade row and scales
 * its gains by the rotated-in card's trade cost, with the effect chosen by that card's faction.
 */
using System.Collections;
using UnityEngine;

public class PiratesAiBehavior : DarwinAiBehavior
{
    public override int GetDirectAttackCombat()
    {
        return 0;
    }

    public override IEnumerator StartTurnCoroutine() {
        GameState gs = ai.game;
        GameCard replace = gs.RotateCenterRow(null);
        GameContext ctx = new GameContext(replace, "play");
        if(replace.def.faction == "Star Empire") {
            // Star Empire gives combat equal to twice the trade cost, so a cost-3 card gives +6,
            // and also makes the opponent discard 2.
            gs.SetCombat(gs.currentPlayer, gs.currentPlayer.combat + (replace.def.tradeCost * 2), ctx);
            gs.DiscardAtStart(gs.otherPlayer, 2, ctx);
            gs.Ui.ShowMessage("Discard 2", ctx);
        } else if(replace.def.faction == "Federation") {
            gs.SetCombat(gs.currentPlayer, gs.currentPlayer.combat + (replace.def.tradeCost * 2), ctx);
            gs.SetAuthority(gs.currentPlayer, gs.currentPlayer.authority + (replace.def.tradeCost * 2), ctx);
        } else if(replace.def.faction == "Blob") {
            // Blob gives three times the trade cost as combat, for example +12 for a cost-4 card.
            gs.SetCombat(gs.currentPlayer, gs.currentPlayer.combat + (replace.def.tradeCost * 3), ctx);
        } else if(replace.def.faction == "Machine Cult") {
            gs.Ui.ShowMessage("Scrap Center Row", ctx);
            // The scraps are batched between BeginSeq and CommitSeq and then awaited, so the row
            // is scanned only after the scrap animations and a one-second pause.
            gs.Ui.BeginSeq();
            for (int i = 0; i < gs.centerRow.Length; i++) {
                gs.ScrapCard(gs.centerRow[i]);
            }
            gs.Ui.CommitSeq();
            yield return ai.StartCoroutine(gs.Ui.WaitAnim());
            yield return new WaitForSeconds(1);
            GameCard highest = null;
            for (int i = 0; i < gs.centerRow.Length; i++) {
                var gc = gs.centerRow[i];
                // Keeps the first card with the highest trade cost, because the comparison is
                // strict. Twice that cost is then added as combat.
                if (highest == null || highest.def.tradeCost < gc.def.tradeCost) highest = gc;
            }
            gs.SetCombat(gs.currentPlayer, gs.currentPlayer.combat + (highest.def.tradeCost * 2), new GameContext(highest, "play"));
        }
    }    
}
