/*
 * Picks between a control AI and an aggro AI the first time any decision is needed, then forwards
 * every override to the one it picked. The choice compares the sum of each candidate's buy ratings
 * over the trade row at that moment. Because the pick happens lazily, ai must be assigned before
 * the first call. The chosen behavior is cached and kept for the life of this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HardAiBehavior : AiBehavior
{
    /// <summary>
    /// Stays null until the first InnerBehavior access, then holds the selected behavior for good.
    /// </summary>
    private AiBehavior innerBehaviour;


    public HardAiBehavior()
    {
    }

    public AiBehavior InnerBehavior
    {
        get
        {
            if (innerBehaviour == null)
            {
                UnityEngine.Debug.Log("========= Computing Initial AI =================");
                // Fills the counts that BuyCardRating relies on before either candidate is rated.
                // Each candidate gets this object's ai so that it rates cards against the same
                // game.
                ai.SetupCounts();
                var control = new ControlAiBehavior();
                control.ai = ai;
                var control_r = TotalRank(control);
                var aggro = new AggroAiBehavior();
                aggro.ai = ai;
                var aggro_r = TotalRank(aggro);
                UnityEngine.Debug.Log("Control=" + control_r + " aggro=" + aggro_r);
                // Control wins only when its total is strictly higher, so a tie selects aggro.
                if (control_r > aggro_r)
                {
                    UnityEngine.Debug.Log("==== Selecting Control ====");
                    innerBehaviour = control;
                }
                else
                {
                    UnityEngine.Debug.Log("==== Selecting Aggro ====");
                    innerBehaviour = aggro;
                }
            }
            return innerBehaviour;
        }
    }

    /// <summary>
    /// Adds up the candidate's buy rating for every card currently in the trade row. For example,
    /// ratings of 30, 45 and 12 give a total of 87.
    /// </summary>
    private float TotalRank(RankingAiBehavior b)
    {
        var total = 0f;
        foreach (var c in ai.game.CenterRowCardList)
        {
            var r = b.BuyCardRating(c);
            total += r;
            UnityEngine.Debug.Log(b.GetType().Name + " rating for " + c.def.name + " = " + r);
        }
        return total;
    }

    public override IEnumerator StartTurnCoroutine()
    {
        // This is the first InnerBehavior access if the turn starts here, which fixes the choice
        // of behavior for the rest of the game.
        return InnerBehavior.StartTurnCoroutine();
    }

    public override GameCard AcquireShipToTop(GameContext ctx)
    {
        return InnerBehavior.AcquireShipToTop(ctx);
    }

    public override bool TryPlayCard()
    {
        return InnerBehavior.TryPlayCard();
    }

    public override bool OverrideEndTurn()
    {
        return InnerBehavior.OverrideEndTurn();
    }

    public override void EndTurn()
    {
        InnerBehavior.EndTurn();
    }

    public override GameCard ChooseDiscardFromHand()
    {
        return InnerBehavior.ChooseDiscardFromHand();
    }

    public override GameCard ChooseScrapFromHand(GameContext ctx)
    {
        return InnerBehavior.ChooseScrapFromHand(ctx);
    }

    public override GameCard TryScrapRedraw(GameContext ctx, List<GameCard> cards, int count)
    {
        return InnerBehavior.TryScrapRedraw(ctx, cards, count);
    }

    public override GameCard TryAcquire(int trade)
    {
        return InnerBehavior.TryAcquire(trade);
    }

    public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx)
    {
        return InnerBehavior.SelectChoice(choices, ctx);
    }

    public override GameCard TryScrapHandDiscard(GameContext ctx)
    {
        return InnerBehavior.TryScrapHandDiscard(ctx);
    }

    public override GameCard TryScrapTradeRow(GameContext ctx)
    {
        return InnerBehavior.TryScrapTradeRow(ctx);
    }

    public override GameCard TryRecycleCard(GameContext ctx, int count)
    {
        return InnerBehavior.TryRecycleCard(ctx, count);
    }

    public override CardAbility SubstituteCardAbility(GameCard gc, CardAbility ab)
    {
        return InnerBehavior.SubstituteCardAbility(gc, ab);
    }

    /// <summary>
    /// Both TrySpendCombat overloads are forwarded, so the inner behavior's threshold logic is used
    /// as-is.
    /// </summary>
    public override bool TrySpendCombat(int attackThreshold)
    {
        return InnerBehavior.TrySpendCombat(attackThreshold);
    }

    public override bool TrySpendCombat()
    {
        return InnerBehavior.TrySpendCombat();
    }

    public override GameCard AcquireCardForFree(GameContext ctx, int maxcost)
    {
        return InnerBehavior.AcquireCardForFree(ctx, maxcost);
    }

    public override GameCard SalvageCard(GameContext ctx)
    {
        return InnerBehavior.SalvageCard(ctx);
    }
}
