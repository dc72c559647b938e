/*
 * Simple rule-based AI turn logic. Card plays go through the shared basic routine first, then
 * through a fixed list of scrap abilities. Buying and free picks score each card by its trade
 * cost. Combat goes to the opponent's outposts first, then is split at random between attacking
 * the opponent and attacking a base. It never scraps from the trade row.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CalcBestAttackResults {
    public List<GameCard> AttackBases;
    public bool IsLethal = false;
    public int AuthDamage = 0;
}

public class EasyAiBehavior : DarwinAiBehavior {

	/// <summary>
	/// Each check returns as soon as one action succeeds, so a call does at most one thing and is
	/// expected to be repeated until it returns false. The scrap targets are tried in the order
	/// written.
	/// </summary>
	public override bool TryPlayCard() {
        if (this.BasicTryPlayCard())
            return true;
        // Bold Raid is scrapped only while the opponent has at least one real base. The other
        // named cards are scrapped whenever they are available.
        if (ai.ScrapCards("Bold Raid",
                gc => ai.opponent.RealBaseCount > 0))
            return true;
        if (ai.ScrapCards("Political Maneuver",
                gc => true))
            return true;
        if (ai.ScrapCards("Rise to Power",
                gc => true))
            return true;
        if (ai.ScrapCards("Unlikely Alliance",
                gc => true))
            return true;
        if (ai.ScrapCards("Surprise Assault",
                gc => true))
            return true;
        if (ai.ScrapCards("Smuggling Run",
                gc => true))
            return true;
        return false;
    }

    public override bool TryPlayCardAfterAcquire() {
        // Salvage Operation is used only when there is something in the AI's discard pile to take
        // back.
        if (ai.ScrapCards("Salvage Operation",
                gc => ai.player.discard.Count > 0))
            return true;
        return false;
    }

    public override GameCard TryAcquire(int trade) {
        var gs = ai.game;
        // Trade cost is the only score, so the pick always leans toward the more expensive cards.
        List<GameCard> avail = AiLib.BuildConsiders(gs, 0, trade, true);
        return GameCardConsiderRec.Consider(avail, 
                                            (c) => c.def.tradeCost);
    }

    public override bool TrySpendCombat() {
        GameState gs = ai.game;
        // With no combat left there is nothing to spend, and returning false ends the combat loop.
        if (gs.currentPlayer.combat == 0)
            return false;
        // first attack outposts where possible
        List<GameCard> ge = GameAI.FilterCards(gs.otherPlayer.RealBases,
                gc => gc.def.isOutpost &&
                      gc.def.health <= gs.currentPlayer.combat);
        if (ge.Count > 0) {
            gs.AttackCard(ge[UnityEngine.Random.Range(0, ge.Count)]);
            return true;
        }
        // try to attack the opp direct
        // logic here is that opp might defend with a base
        // but might not; random between the two
        if (gs.otherPlayer.HasOutposts == false) {
            // Random.Range(0, 2) gives 0 or 1, so the direct attack is taken half the time.
            if (UnityEngine.Random.Range(0, 2) == 0) {
                gs.AttackCard(null);
                return true;
            }
            ge = GameAI.FilterCards(gs.otherPlayer.RealBases,
                gc => gc.def.health <= gs.currentPlayer.combat);
            if (ge.Count > 0) {
                gs.AttackCard(ge[UnityEngine.Random.Range(0, ge.Count)]);
                return true;
            }
            // Falls back to a direct attack when no base can be killed, so once this branch is
            // reached, combat is always spent.
            gs.AttackCard(null);
            return true;
        }
        return false;
    }

    public override GameCard AcquireCardForFree(GameContext ctx, int max) {
        return GameCardConsiderRec.Consider(ctx.card.game.CenterRowCardList,
                                            (c) => {
            // With max 4, a card costing 5 scores -1 and a card costing 3 scores 3, which keeps
            // cards above the limit at the bottom of the ranking.
            if (c.def.tradeCost > max)
                return -1;
            return c.def.tradeCost;
        });
    }

    public override GameCard SalvageCard(GameContext ctx) {
        // Scores the discard pile by trade cost, so the most expensive discarded card ranks
        // highest.
        return GameCardConsiderRec.Consider(ctx.card.owner.discard,
                                            c => c.def.tradeCost);
    }

    public override GameCard TryScrapTradeRow(GameContext ctx) {
        return null;
    }
}
