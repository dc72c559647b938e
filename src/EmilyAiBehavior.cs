using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Hand-tuned AI. It plays cards in a fixed priority order and rates purchases with counts prepared
/// by ai.SetupCounts. Scraping, redraw and recycle choices target the starting Vipers and Scouts.
/// Combat spending goes through the base class with a threshold of 10. An end-game check on the
/// opponent's reachable authority turns on scrapping cards for extra combat.
/// </summary>
public class EmilyAiBehavior : AiBehavior
{
    public int DirectAttackAuthorityThreshold = 9;
    /// <summary>
    /// Used by IsEndGame. The end game starts once the opponent's authority minus this turn's
    /// combat is at or below this value.
    /// </summary>
    public int ScrapCardAuthorityThreshold = 19;

    public override GameCard ChooseScrapFromHand(GameContext ctx)
    {
        GameCard play = ctx.card;
        List<GameCard> candidates = new List<GameCard>();
        candidates.AddRange(play.owner.hand);
        // The scores rank Viper in discard (5), then Scout in discard (4), then Viper in hand (3),
        // then Scout in hand (2). Every other card gets -1, so a non-starter card never outranks a
        // starter.
        return GameCardConsiderRec.Consider(candidates, delegate (GameCard c) {
            if (c.def.name == "Viper" && c.loc == CardLoc.Discard) return 5;
            if (c.def.name == "Viper" && c.loc == CardLoc.Hand) return 3;
            if (c.def.name == "Scout" && c.loc == CardLoc.Discard) return 4;
            if (c.def.name == "Scout" && c.loc == CardLoc.Hand) return 2;
            return -1;
        });
    }


    public override GameCard TryScrapRedraw(GameContext ctx, List<GameCard> cards, int count)
    {
        // Uses the same location-aware scoring as ChooseScrapFromHand, applied to the cards the
        // caller supplies.
        return GameCardConsiderRec.Consider(cards, delegate (GameCard c) {
            if (c.def.name == "Viper" && c.loc == CardLoc.Discard) return 5;
            if (c.def.name == "Viper" && c.loc == CardLoc.Hand) return 3;
            if (c.def.name == "Scout" && c.loc == CardLoc.Discard) return 4;
            if (c.def.name == "Scout" && c.loc == CardLoc.Hand) return 2;
            return -1;
        });
    }

    public override GameCard TryRecycleCard(GameContext ctx, int count)
    {
        List<GameCard> candidates = new List<GameCard>();
        candidates.AddRange(ctx.card.owner.hand);
        // Location is ignored here: a Viper scores 5 and a Scout scores 2.
        return GameCardConsiderRec.Consider(candidates, delegate(GameCard c) {
            if (c.def.name == "Viper") return 5;
            if (c.def.name == "Scout") return 2;
            return -1;
        });
    }

    public override GameCard TryScrapHandDiscard(GameContext ctx)
    {

        GameCard play = ctx.card;
        List<GameCard> candidates = new List<GameCard>();
        candidates.AddRange(play.owner.hand);
        candidates.AddRange(play.owner.discard);
        // Returns null straight away when both the hand and the discard pile are empty.
        if (candidates.Count == 0) return null;
        return GameCardConsiderRec.Consider(candidates, delegate (GameCard c) {
            if (c.def.name == "Viper" && c.loc == CardLoc.Discard) return 5;
            if (c.def.name == "Viper" && c.loc == CardLoc.Hand) return 3;
            if (c.def.name == "Scout" && c.loc == CardLoc.Discard) return 4;
            if (c.def.name == "Scout" && c.loc == CardLoc.Hand) return 2;
            return -1;
        });
    }

    public override GameCard ChooseDiscardFromHand()
    {
        // The starters score 1500, 1499 and 1498. Other cards score 1000 minus their buy rating,
        // so weaker cards are discarded first. For example, a card rated 35 scores 965, which is
        // below any starter.
        return GameCardConsiderRec.Consider(ai.game.currentPlayer.hand, delegate (GameCard gc) {
            if (gc.def.name == "Viper") return 1500;
            if (gc.def.name == "Scout") return 1499;
            if (gc.def.name == "Explorer") return 1498;
            return 1000-BuyCardRating(gc);
        });
    }

    public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx)
    {
        List<object> coc = new List<object>(choices);
        return (ChoiceItem)ObjectConsiderRec.ConsiderObjects(coc, delegate(object obj)
        {
            var item = (ChoiceItem)obj;
            var itype = item.Ability.GetType();
            // A redraw scores 10 if the hand still holds a Scout or Viper, and 2 otherwise.
            // Authority scores 4 below 20 authority and 2 at 20 or more. Trade scores 3, combat
            // scores 5, and any other ability scores 1.
            if (itype == typeof(DiscardHandAndRedrawAbility))
            {
                foreach (var gc in ai.game.currentPlayer.hand)
                    if (gc.def.name == "Scout" || gc.def.name == "Viper")
                        return 10;
                return 2;
            }
            if (itype == typeof(AddAuthorityAbility))
            {
                if (ai.game.currentPlayer.authority >= 20)
                    return 2;
                return 4;
            }
            if (itype == typeof(AddTradeAbility))
                return 3;
            if (itype == typeof(AddCombatAbility))
                return 5;
            return 1;
        });
    }

    public bool IsEndGame()
    {
        // An outpost must be cleared before the opponent can be hit directly, so the end game is
        // never reached while one stands.
        if (ai.game.otherPlayer.HasOutposts)
            return false;
        // For example, 25 authority minus 8 combat gives 17, which is at or below 19, so the end
        // game has started.
        return ai.game.otherPlayer.authority - ai.game.currentPlayer.combat <= ScrapCardAuthorityThreshold;
    }

    public override bool TryPlayCard()
    {
        // Bases and draw effects go first, so the drawn cards are in hand before the later checks
        // run.
        if (ai.PlayCards(gc => gc.def.cardType == CardType.Base))
            return true;
        if (ai.PlayCards(gc => gc.def.HasPlayAbility(typeof(DrawCardAbility))))
            return true;
        // Bases with a discard-and-redraw action are activated before any other base.
        if (ai.ActivateBases(gc => gc.def.actionAbility.GetType() == typeof(DiscardHandAndRedrawAbility)))
            return true;
        if (ai.ActivateBases(gc => true))
            return true;
        if (ai.PlayCards(gc => gc.def.HasPlayAbility(typeof(ScrapHandDiscardAbility))))
            return true;
        // Stealth Needle and Embassy Yacht are held back until every other ship has been played.
        // The Yacht then goes before the catch-all play.
        if (ai.PlayCards(gc => gc.def.name != "Stealth Needle" && gc.def.name != "Embassy Yacht"))
            return true;
        if (ai.PlayCards(gc => gc.def.name == "Embassy Yacht"))
            return true;
        if (ai.PlayCards(gc => true))
            return true;
        if (ai.ActivateAlly(gc => true))
            return true;

        // An Explorer is scrapped only when the prepared counts show at least 4 trade cards.
        if (ai.ScrapCards(gc => gc.def.name == "Explorer" && ai.GetCount("TradeCard") >= 4))
            return true;

        if (IsEndGame())
        {
            if (ai.ScrapCards(gc => gc.def.HasScrapAbility(typeof(AddCombatAbility))))
                return true;
            if (ai.ScrapCards(gc =>
            {
                // Inside this predicate the scrap action is performed directly, and only while the
                // opponent has no outposts and has under 10 authority left after this turn's
                // combat.
                if (gc.def.HasScrapAbility(typeof(AddCombatAbility)) &&
                        ai.game.otherPlayer.HasOutposts == false &&
                        (ai.game.otherPlayer.authority - ai.game.currentPlayer.combat) < 10)
                {
                    ai.game.ScrapCardAction(gc, null);
                    return true;
                }
                return false;
            }))
                return true;
        }
        return false;
    }

    int SortTradeCost(GameCard x)
    {
        // Gives Explorer a sort key of 100, so in the ascending cost sort it comes after every
        // card that costs less than 100.
        if (x.def.name == "Explorer") return 100;
        return x.def.tradeCost;
    }

    /// <summary>
    /// Reads the counts from ai.GetCount, so ai.SetupCounts must run first. For example, a cost-3
    /// card with 8 basics scores 3*10 + (8-3) = 35, and 2 owned cards of its faction add 10, giving
    /// 45.
    /// </summary>
    public float BuyCardRating(GameCard c)
    {
        if (c.def.name == "Explorer") return 9;
        var basics = ai.GetCount("Basic");
        float score = (c.def.tradeCost * 10) + (basics - c.def.tradeCost);
        if (c.def.faction != "Unaligned")
            score += ai.GetCount(c.def.faction) * 5;

        if (c.def.name == "Mech World") score += 20;
        if (c.def.name == "Stealth Needle") score += 20;
        if (c.game.Turn > 6 && c.def.name == "Freighter") score -= 20;
        // With 3 trade cards already counted, each further trade card loses 5*(3-1) = 10.
        if (ai.GetCount("TradeCard") > 1 && c.def.IsTradeCard())
            score -= 5 * (ai.GetCount("TradeCard") - 1);
        // Bases that are not outposts lose 10. Scrap-from-hand-or-discard cards gain 2 for each
        // basic card, since they can thin out those basics.
        if (c.def.cardType == CardType.Base && c.def.isOutpost == false)
            score -= 10;

        if (c.def.HasPlayAbility(typeof(ScrapHandDiscardAbility)) ||
            c.def.HasActionAbility(typeof(ScrapHandDiscardAbility)))
            score += ai.GetCount("Basic") * 2;

        Debug.Log("Considering "+c.def.name+" total="+score);
        return score;
    }

    public override GameCard TryAcquire(int trade)
    {
        GameState gs = ai.game;
        Debug.Log("TryAcquire() trade=" + trade);
        var avail = AiLib.BuildConsiders(gs, 0, trade, true);
        // Returns before SetupCounts when nothing is affordable.
        if (avail.Count == 0)
            return null;
        // Refreshes the counts that BuyCardRating reads during GameAI.Consider.
        ai.SetupCounts();

        var consider = GameAI.Consider(trade, avail, BuyCardRating);
        if (consider.Count > 0)
        {
            // The candidates returned by GameAI.Consider are sorted by ascending SortTradeCost,
            // and the first one is bought. That means the cheapest of them, with Explorer ranked
            // as cost 100.
            consider.Sort(delegate(GameCard x, GameCard y) {
                return SortTradeCost(x).CompareTo(SortTradeCost(y));
            });
            return consider[0];
        }
        return null;
    }

    public override bool TrySpendCombat()
    {
        // Hands the spending to the base class's threshold overload with a value of 10.
        return base.TrySpendCombat(10);
    }

    public override GameCard TryScrapTradeRow(GameContext ctx)
    {
        var l = ai.game.CenterRowCardList;
        // Passes three scoring functions: trade cost, then the opponent's count for the card's
        // faction, then 1000 minus the AI's own count for that faction.
        return GameCardConsiderRec.ConsiderTies(l, (gc) => gc.def.tradeCost,
                (gc) => ai.GetCount("opp:"+gc.def.faction), (gc) => 1000 - ai.GetCount(gc.def.faction));
    }
}
