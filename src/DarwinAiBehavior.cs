/*
 * Decides one move at a time for an AI player in a deck-building card game: which card to play,
 * activate or scrap, what to discard or recycle, what to buy, and how to spend combat. TryPlayCard
 * walks a fixed priority ladder, first BasicTryPlayCard, then TryScrapGambits, then conditions for
 * individual cards, and returns true at the first step that reports an action. The choice
 * callbacks turn each candidate into a number and pass that scoring function to
 * GameCardConsiderRec or ObjectConsiderRec. Combat uses CalcBestAttackBases, which handles
 * outposts first and then uses CalcBestAttack to search combinations of the remaining bases. All
 * state comes from the inherited ai object, and the faction counts it holds are refreshed by
 * ai.SetupCounts inside TryAcquire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DarwinAiBehavior : AiBehavior
{
	public DarwinAiBehavior()
	{
	}

    /// <summary>
    /// Tries ordered filters and stops at the first one that ai.PlayCards or ai.ActivateBases
    /// reports as done. Bases go down first, then draw cards, then named base activations, then
    /// scrap cards. Stealth Needle waits until the other ships are played, and Battle Barge waits
    /// until after ally and base activations.
    /// </summary>
    public bool BasicTryPlayCard()
    {
        if (ai.PlayCards((gc) => gc.def.cardType == CardType.Base))
            return true;

        // && binds tighter than ||, so a card qualifies by a draw play ability alone, or by an
        // ally draw ability whose ally is available.
        if (ai.PlayCards((gc) => gc.def.HasPlayAbility(typeof(DrawCardAbility)) || gc.game.IsAllyAvailable(gc) && gc.def.HasAllyAbility(typeof(DrawCardAbility))))
            return true;

        // The negated test means Embassy Yacht is played only when the current player has two or
        // more real bases.
        if (ai.PlayCards((gc) => gc.def.name == "Embassy Yacht" && !(gc.game.currentPlayer.RealBaseCount < 2)))
            return true;

        if (ai.ActivateBases((gc) => gc.def.name == "Recycling Station"))
            return true;

        if (ai.ActivateBases((gc) => gc.def.name == "Junkyard"))
            return true;

        if (ai.ActivateBases((gc) => gc.def.name == "Machine Base"))
            return true;

        if (ai.ActivateBases((gc) => gc.def.name == "Brain World"))
            return true;

        if (ai.PlayCards((gc) => gc.def.HasPlayAbility(typeof(ScrapHandDiscardAbility)) || gc.game.IsAllyAvailable(gc) && gc.def.HasAllyAbility(typeof(ScrapHandDiscardAbility))))
            return true;

        if (ai.PlayCards((gc) => gc.def.name != "Stealth Needle" && gc.def.name != "Battle Barge"))
            return true;
        
        if (ai.PlayCards((gc) => gc.def.name != "Battle Barge"))
            return true;

        if (ai.ActivateAlly((gc) => true))
            return true;

        if (ai.ActivateBases((gc) => true))
            return true;

        if (ai.PlayCards((gc) => true))
            return true;

        return false;
    }

    /// <summary>
    /// Each gambit is scrapped only when its condition holds, and the first scrap that succeeds
    /// ends the call.
    /// </summary>
    public  bool TryScrapGambits()
    {
        // try political maneuver
        if (ai.ScrapCards("Political Maneuver", (gc) => ai.IsTradeUseful(ai.player.trade + 2, ai.player, 2)))
        {
            return true;
        }

        // don't scrap run if no big cards available
        if (ai.ScrapCards("Smuggling Run", (gc) =>
        {
            // The Smuggling Run scrap goes ahead if any center-row card costs 4, or costs 3 and
            // belongs to a faction the AI already counts more than once.
            foreach (var gc2 in ai.game.CenterRowCardList)
            {
                if (gc2.def.tradeCost == 4)
                    return true;

                if (gc2.def.tradeCost == 3 && ai.GetCount(gc2.def.faction) > 1)
                    return true;
            }

            return false;
        }))
        {
            return true;
        }

        // combat gambits
        if (ai.ScrapCards("Bold Raid", (gc) => ai.player.combat < ai.GetBaseAuthority(ai.opponent)))
        {
            return true;
        }

        if (ai.ScrapCards("Surprise Assault", (gc) => ai.player.combat < ai.GetBaseAuthority(ai.opponent)))
        {
            return true;
        }

        // Rise to Power and Unlikely Alliance use the same three tests in the same order: combat
        // short of the bases, own authority 30 or less, or one extra trade judged useful.
        if (ai.ScrapCards("Rise to Power", (gc) =>
        {
            if (ai.player.combat < ai.GetBaseAuthority(ai.opponent)) return true;
            if (ai.player.authority <= 30) return true;
            if (ai.IsTradeUseful(ai.player.trade + 1, ai.player, 1)) return true;
            return false;
        }))
        {
            return true;
        }

        if (ai.ScrapCards("Unlikely Alliance", (gc) =>
        {
            if (ai.player.combat < ai.GetBaseAuthority(ai.opponent)) return true;
            if (ai.player.authority <= 30) return true;
            if (ai.IsTradeUseful(ai.player.trade + 1, ai.player, 1)) return true;
            return false;
        }))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each call performs at most one action. The per-card scrap checks run only after every normal
    /// play and every gambit has failed.
    /// </summary>
    public override bool TryPlayCard()
    {
        if (BasicTryPlayCard())
            return true;

        if (TryScrapGambits())
            return true;

        // These base scrap conditions pass fixed trade amounts (6 and 7) to IsTradeUseful, not the
        // player's current trade plus the gain.
        if (ai.ScrapCards("Ram", (gc) => ai.opponent.authority >= 30 && ai.IsTradeUseful(6, ai.player, 3)))
        {
            return true;
        }

        if (ai.ScrapCards("Blob Wheel", (gc) => ai.opponent.authority >= 25 && ai.IsTradeUseful(6, ai.player, 3)))
        {
            return true;
        }

        if (ai.ScrapCards("Space Station", (gc) => ai.player.authority >= 35 && ai.opponent.authority >= 25 && ai.IsTradeUseful(7, ai.player, 4)))
        {
            return true;
        }

		// Explorers are counted in the played pile, and each one adds 2 combat when scrapped, so
		// the delta passed below is twice the count.
		var explorerCount = GameAI.FilterCards(ai.player.played, (gc) => gc.def.name == "Explorer").Count;
        if (explorerCount > 0)
		{
			Debug.Log("Consider scrapping explorers=" + explorerCount);
	        if (ai.ScrapCards("Explorer", (gc) => 
	        {
                // No explorer is scrapped while the cheapest trade-row card costs 5 or more.
                // Otherwise one is scrapped when the extra combat helps against bases, or from
                // turn 12 on. For example, with 3 explorers the test asks whether combat plus 6
                // kills more bases or becomes lethal.
                if (ai.MinTradeRow() >= 5)
                    return false;
                if (IsCombatUsefulToKillBases(ai.player.combat, explorerCount * 2))          
		        	return true;
	            if (ai.game.Turn >= 12)
	                return true;
	            return false;
	        }))
	        {
	            return true;
	        }
		}

        if (ai.ScrapCards("Imperial Frigate", 
		    (gc) => 
                        {
                        // scrap if we are in danger
                        if (ai.player.authority < 20)
                            return true;
                        // scrap to win
                        if (ai.opponent.authority < 20 && ai.player.deck.Count >= 5)
                            return true;
                        return false;
                        }))
        {
            return true;
        }  

        // Dreadnaught and Battle Blob are scrapped when combat is within 20 of ai.GetKillAuthority
        // for the opponent and the deck still has at least 5 cards.
        if (ai.ScrapCards("Dreadnaught", (gc) => ai.player.combat >= ai.GetKillAuthority(ai.opponent) - 20 && !(ai.player.deck.Count < 5)))
        {
            return true;
        }

        if (ai.ScrapCards("Battle Blob", (gc) => ai.player.combat >= ai.GetKillAuthority(ai.opponent) - 20 && !(ai.player.deck.Count < 5)))
        {
            return true;
        }

        // Battlecruiser allows a gap of 15 and Port of Call a gap of 10, and both also require the
        // opponent to have outposts.
        if (ai.ScrapCards("Battlecruiser", (gc) => ai.player.combat >= ai.GetKillAuthority(ai.opponent) - 15 && ai.opponent.HasOutposts))
        {
            return true;
        }

        if (ai.ScrapCards("Port of Call", (gc) => ai.player.combat >= ai.GetKillAuthority(ai.opponent) - 10 && ai.opponent.HasOutposts))
        {
            return true;
        }

        if (ai.ScrapCards("Survey Ship",
				         (gc) => 
						{
							// The Survey Ship scrap goes ahead once the opponent has a discard
							// pending at turn start, or when the opponent's authority is below 20.
							if (ai.opponent.discardAtStart >= 1)
								return true;
							if (ai.opponent.authority < 20)
								return true;
							return false;
						}))
        {
            return true;
        }

        // As a last step, if ai.CanScrapToKill(0) holds, any scrappable card is accepted.
        if (ai.CanScrapToKill(0))
        {
            if (ai.ScrapCards((gc) => true))
            {
                return true;
            }
        }

		return false;
    }

	/// <summary>
	/// Runs after a purchase. Salvage Operation is scrapped only if the discard pile holds a card
	/// costing 4 or more.
	/// </summary>
	public override bool TryPlayCardAfterAcquire()
	{
	    if (ai.ScrapCards("Salvage Operation", (gc) =>
	    {
	        foreach (var c in ai.player.discard)
	        {
	            if (c.def.tradeCost >= 4)
	                return true;
	        }

	        return false;
	    }))
	    {
	        return true;
	    }

		return false;
	}

    /// <summary>
    /// Scores one ability for SelectChoice, with higher numbers for options the AI prefers. A
    /// SeqAbility scores the sum of its parts, so a trade step plus a combat step that cannot set
    /// up a kill scores 3 + 2 = 5.
    /// </summary>
    private float evaluateChoice(System.Type abtype, CardAbility ab, GameCard card)    
    {
        if (abtype == typeof(SeqAbility))
        {
            var seq = ab as SeqAbility;
            float total = 0;
            foreach (var a2 in seq.mAbilties)
            {
                total += evaluateChoice(a2.GetType(), a2, card);
            }
            return total;
        }
        if (abtype == typeof(DiscardHandAndRedrawAbility))
        {
            // Redrawing scores 10 only with at least two cards in hand and a Scout or Viper among
            // them; otherwise it scores 1.
            if (ai.player.hand.Count < 2)
                return 1;
            foreach (var c in ai.player.hand)
            {
                if (c.def.name == "Scout" || c.def.name == "Viper")
                    return 10;
            }
            return 1;
        }
        if (abtype == typeof(AddFactionAbility))
        {
            var addab = ab as AddFactionAbility;
            var fac = addab.Faction;
            // c counts the other in-play cards of the offered faction, and c2 counts those of them
            // that have an ally ability. The card making the choice is excluded from both.
            int c = ai.player.EveryCardInPlay((gc)=>(gc != card) && gc.HasFaction(fac));
            int c2 = ai.player.EveryCardInPlay((gc)=>(gc != card) && gc.HasFaction(fac) && !gc.def.allyAbility.IsNull());
			Debug.Log("Considering " + fac + " count=" + c + " allycount=" + c2);
			// A faction with no matching cards scores 0. Otherwise the score is 100 - c, plus 0.5
			// if c2 > 0; for example, c = 3 and c2 = 1 gives 97.5.
			if (c == 0)
				return 0;

			// choose a faction that is already known so we don't dilute hand
            return 100 - c + (c2 > 0 ? 0.5f : 0f);
        }
        if (abtype == typeof(DrawForEachBlobPlayedAbility))
        {
            // This ability scores 5 once two or more blobs have been played this turn, and 1
            // before that.
            return card.game.blobsPlayedThisTurn >= 2 ? 5 : 1;
        }
        if (abtype == typeof(AddTradeAbility))
        {
            return 3;
        }
        if (abtype == typeof(AddCombatAbility))
        {
            // Combat scores 10 if this ability's potential gain plus 10 would let
            // ai.CanScrapToKill succeed, and 2 otherwise.
            return ai.CanScrapToKill(ab.GetPotentialCombatGain() + 10) ? 10 : 2;
        }
        return 1;
    }

    /// <summary>
    /// ObjectConsiderRec works on objects, so the choices are copied into a List&lt;object&gt; and
    /// the result is cast back to ChoiceItem.
    /// </summary>
    public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx)
    {
        var l = new List<object>(choices);
        return (ChoiceItem)ObjectConsiderRec.ConsiderObjects(l, (obj) =>
        {
            var ci = (ChoiceItem)obj;
            var abtype = ci.Ability.GetType();

            return evaluateChoice(abtype, ci.Ability, ctx.card);
        });
    }

    /// <summary>
    /// Scores the current player's hand in tiers: Viper 3000, Scout 2000, Explorer 1000, then ships
    /// at 500 minus cost and bases at 100 minus cost. For example, a ship costing 3 scores 497,
    /// while a base costing 3 scores only 97.
    /// </summary>
    public override GameCard ChooseDiscardFromHand()
    {
         var card = GameCardConsiderRec.Consider(ai.game.currentPlayer.hand, (gc) =>
         {
             if (gc.def.name == "Viper")
                 return 3000;
             if (gc.def.name == "Scout")
                 return 2000;
             if (gc.def.name == "Explorer")
                 return 1000;
             if (gc.def.cardType == CardType.Ship)
                 return 500 - gc.def.tradeCost;
             if (gc.def.cardType == CardType.Base)
                 return 100 - gc.def.tradeCost;
             return 1;
         });       

         return card;
    }

    /// <summary>
    /// Scrapping from hand uses the discard ranking unchanged and does not use ctx.
    /// </summary>
    public override GameCard ChooseScrapFromHand(GameContext ctx)
    {
        return ChooseDiscardFromHand();
    }

    public override GameCard TryScrapTradeRow(GameContext ctx)
    {
        // Three keys are passed to ConsiderTies: cost, the opponent's count for the card's faction
        // under the "opp:" prefix, and 1000 minus the AI's own count for that faction. The third
        // key is larger for factions the AI holds fewer of.
        var list = ai.game.CenterRowCardList;

        var result = GameCardConsiderRec.ConsiderTies(list,
                                             (gc) => gc.def.tradeCost,
                                             (gc) => ai.GetCount("opp:" + gc.def.faction),
												(gc) => 1000-ai.GetCount(gc.def.faction));
        return result;
    }

    /// <summary>
    /// count is not used here. Viper scores 500 and Scout 200. Any other card scores 100 minus its
    /// cost only when the top deck card costs more, so with a top card costing 5, a hand card
    /// costing 2 scores 98.
    /// </summary>
    public override GameCard TryRecycleCard(GameContext ctx, int count)
    {
        var cardlist = new List<GameCard>();
        cardlist.AddRange(ctx.card.owner.hand);
        return GameCardConsiderRec.Consider(cardlist, (c) =>
          {
              if (c.def.name == "Viper")
                  return 500;
              if (c.def.name == "Scout")
                  return 200;
              var deck = ai.player.PeekDeck(0);
              // With an empty deck, every card other than a Viper or Scout scores -1.
              if (deck == null)
                  return -1;
              if (deck.def.tradeCost > c.def.tradeCost)
                  return 100 - c.def.tradeCost;
              return -1;
          });
    }

    /// <summary>
    /// Bases are pushed to -1, so among ships the costliest scores highest.
    /// </summary>
    public override GameCard AcquireShipToTop(GameContext ctx)
    {
        var list = ctx.card.game.CenterRowCardList;
        return GameCardConsiderRec.Consider(list, (c) =>
            {
                if (c.def.cardType == CardType.Base)
                    return -1;
                else
                    return c.def.tradeCost;
            });
    }
    
    public override GameCard AcquireCardForFree(GameContext ctx, int max)
    {
        return GameCardConsiderRec.Consider(ctx.card.game.CenterRowCardList, (c) =>
        {
            if (c.def.tradeCost > max)
                return -1;
            // The faction count adds a tenth per card. For example, a card costing 3 in a faction
            // with 4 cards scores 3.4, so it only decides between cards of equal cost while the
            // count stays below 10.
            return c.def.tradeCost + ai.GetCount(c.def.faction) * 0.1f;
        });
    }
    
	public override GameCard SalvageCard(GameContext ctx)
	{
		return GameCardConsiderRec.Consider(ctx.card.owner.discard, (c) =>
			{
				// Squaring the cost lets price dominate: a card costing 5 with faction count 0
				// scores 25, beating a card costing 4 with count 8, which scores 24.
				return c.def.tradeCost * c.def.tradeCost + ai.GetCount(c.def.faction);
			});
	}


    public override GameCard TryScrapHandDiscard(GameContext ctx)
    {
        var play = ctx.card;

        Debug.Log("Hard AI TryScrapHandDiscard()");
        var cardlist = new List<GameCard>();
        cardlist.AddRange(play.owner.hand);
        cardlist.AddRange(play.owner.discard);

        // With an empty hand and an empty discard pile, there is nothing to choose and null is
        // returned.
        if (cardlist.Count == 0)
            return null;

        float scoutHand = 2;

        // consider all the cards in my hand
        int trade = play.owner.trade;
        foreach (var card in play.owner.hand)
        {
            trade += card.def.GetPotentialTradeGain();
        }

        Debug.Log("Potential trade = " + trade);
        // Acquisitions are simulated with one trade less, the amount a hand Scout would add. If
        // that changes the pick, hand Scouts get -1 so they are kept. These calls also run
        // ai.SetupCounts when trade is 4 or more.
        var best1 = TryAcquire(trade);
        var best2 = TryAcquire(trade - 1);

        Debug.Log("Acquire b4 " + best1);
        Debug.Log("Acquire after " + best2);
        if (best1 != best2)
        {
            scoutHand = -1;
            Debug.Log("AI will not scrap scouts in hand");
        }
        else
        {
            Debug.Log("AI scrap scouts in hand");
        }

        // Cards in the discard pile beat those in hand: discard Viper 5, discard Scout 4, hand
        // Viper 3, and hand Scout 2 or -1. Every other card scores -1.
        return GameCardConsiderRec.Consider(cardlist, (c) =>
        {
            if (c.def.name == "Viper" && c.loc == CardLoc.Discard) return 5;
            if (c.def.name == "Viper" && c.loc == CardLoc.Hand) return 3;
            if (c.def.name == "Scout" && c.loc == CardLoc.Discard) return 4;
            if (c.def.name == "Scout" && c.loc == CardLoc.Hand) return scoutHand;
            return -1;
        });
    }
    
		/// <summary>
		/// The offered cards and count are not used; the choice is delegated to
		/// TryScrapHandDiscard.
		/// </summary>
		public override GameCard TryScrapRedraw(GameContext ctx, List<GameCard> cards, int count)
    {
		return TryScrapHandDiscard(ctx);
    }

    
    /// <summary>
    /// Works through a cascade and returns the first pick found: early-turn Freighter or Barter
    /// World, then the four-or-more path, early Trade Pod, scrap cards, trade cards, the largest
    /// faction, Explorer while the deck is thin, and finally the costliest affordable card.
    /// </summary>
    public override GameCard TryAcquire(int trade)
    {
        string bestfac;
        var game = ai.game;

        if (game.Turn <= 4)
        {
            var allCards = AiLib.BuildConsiders(game, 0, trade, false);
            var cards = GameAI.FilterCards(allCards, (gc) => gc.def.name == "Freighter" || gc.def.name == "Barter World");
            if (cards.Count > 0)
            {
                // Freighter scores 5 and Barter World 2.5, so Freighter wins whenever both are
                // offered.
                var consider = GameCardConsiderRec.Consider(cards, (gc) => gc.def.name == "Freighter" ? 5f : 2.5f);
                Debug.Log("Special acquire case for first two turns = " + consider.def.name);
                    return consider;
            }
        }

        if (trade >= 4)
        {
            Debug.Log("Trade >= 4 path");
            var allCards = AiLib.BuildConsiders(game, 4, trade, false);
            if (allCards.Count > 0)
            {
                // The faction counts read by GetCount below are refreshed here, before
                // ConsiderTies uses them.
                ai.SetupCounts();

                var consider = GameCardConsiderRec.ConsiderTies(allCards,
                                                     (gc) => gc.def.tradeCost,
                                                     (gc) => ai.GetCount(gc.def.faction),
                                                     (gc) => ai.GetCount("opp:" + gc.def.faction));
                if (consider != null)
                {
                    Debug.Log("Selecting " + consider.def.name + " from >= 4 path");
                    return consider;
                }
            }
            Debug.Log("Trade >= 4 path not executing");
        }

        if (game.Turn <= 4)
        {
            var allCards = AiLib.BuildConsiders(game, 0, trade, false);
            var cards = GameAI.FilterCards(allCards, (gc) =>
                                   gc.def.name == "Trade Pod");
            if (cards.Count > 0)
            {
                Debug.Log("Special Trade Pod case for first two turns");
                // The first Trade Pod in the filtered list is returned without any scoring.
                return cards[0];
            }
        }

        // This candidate list, built with 0, is reused by each later step up to the
        // largest-faction step.
        var cs = AiLib.BuildConsiders(game, 0, trade, false);
        var scrapable = GameAI.FilterCards(cs, (gc) => gc.def.HasAbility(typeof(ScrapHandDiscardAbility)));
        if (scrapable.Count > 0)
        {
            var bestcard = GameCardConsiderRec.Consider(scrapable, gc => gc.def.tradeCost);
            Debug.Log("Acquire " + bestcard.def.name + " as it can scrap");
            return bestcard;
        }

        var buildable = GameAI.FilterCards(cs, (gc) => gc.def.HasAbility(typeof(AddTradeAbility)));
        if (buildable.Count > 0)
        {
            var build = GameCardConsiderRec.Consider(buildable, gc => gc.def.tradeCost);
            Debug.Log("Acquire " + build.def.name + " as it can trade");
            return build;
        }

        // Cards outside the top faction score -1. The null checks here and below let the cascade
        // fall through when nothing qualifies.
        bestfac = ai.GetHighestFactionCount();
        if (bestfac != null)
        {
            var consider = GameCardConsiderRec.Consider(cs,
                                       (gc) => gc.def.faction == bestfac ? gc.def.tradeCost : -1);
            if (consider != null)
            {
                Debug.Log("Acquire " + consider.def.name + " as most populous faction");
                return consider;
            }
        }

        // early on thin deck
        if (ai.GetCount("AllCards") <= 15)
        {
            var allCards = AiLib.BuildConsiders(game, 0, trade, true);
            var consider = GameCardConsiderRec.Consider(allCards, (c) => c.def.name == "Explorer" ? 1 : -1);
            if (consider != null)
            {
                Debug.Log("Acquire " + consider.def.name + " as <= 15 cards");
                return consider;
            }
        }

        // cut back
        if (ai.GetCount("AllCards") > 15 && ai.GetCount("AllCards") <= 20 && ai.MinTradeRow() >= 5)
        {
            var allCards = AiLib.BuildConsiders(game, 0, trade, true);
            var consider = GameCardConsiderRec.Consider(allCards, (c) => c.def.name == "Explorer" ? 1 : -1);
            if (consider != null)
            {
                Debug.Log("Acquire " + consider.def.name + " as 15-20 cards and MinTradeRow >= 5");
                return consider;
            }
        }

        // default highest trade
        var consider2 = GameCardConsiderRec.Consider(cs, (c) => c.def.tradeCost);

        if (consider2 != null)
        {
            Debug.Log("Acquire " + consider2 + " as it is the most expensive");
        }
        // A null result from this fallback is returned unchanged to the caller.
        return consider2;
    }

	/// <summary>
	/// Returns true when delta extra combat either makes the attack lethal or lets it take out more
	/// bases than combat alone can.
	/// </summary>
	public bool IsCombatUsefulToKillBases(int combat, int delta)
    {
        if (ai.opponent.RealBaseCount == 0)
            return false;

        var best = CalcBestAttackBases(combat);
        var best2 = CalcBestAttackBases(combat + delta);

        return best2.IsLethal || best2.AttackBases.Count > best.AttackBases.Count;
    }

    private string PrintCardList(List<GameCard> l)
    {
        string s = string.Empty;
        for (int i = 0; i < l.Count; i++)
        {
            s += l[i].def.name + " ";
        }
        return s;
    }

    
    /// <summary>
    /// Searches combinations of base indexes with AiLib.MaxCombi. A combination whose total health
    /// fits within combat scores its summed trade cost, and any other scores -1. For example, with
    /// combat 6 and bases A (health 5, cost 4), B (health 4, cost 3) and C (health 2, cost 2), {A}
    /// scores 4 but {B, C} scores 5.
    /// </summary>
    private List<GameCard> CalcBestAttack(int combat, IList<GameCard> bases)
    {
        if (bases.Count == 0)
            return new List<GameCard>();
        
        int[] list;
        AiLib.MaxCombi(bases.Count, (indexes) =>
        {
            int total = 0;
            int tradeTotal = 0;
            for (int i = 0; i < indexes.Length; i++)
            {
                var gc = bases[indexes[i]];
                total += gc.def.health;
                tradeTotal += gc.def.tradeCost;
            }
            if (combat >= total)
            {
                string desc = "Considering Attack:";
                for (int i = 0; i < indexes.Length; i++)
				{
					desc += bases[indexes[i]].def.name + " ";
				}
				Debug.Log("Attack: " + desc + " score=" + tradeTotal);
                return tradeTotal;
            }
            
            return -1;
        }, out list);

		// MaxCombi hands back the chosen indexes, and SelectList turns them back into cards.
		var ret = AiLib.SelectList(bases, list);

		Debug.Log("CalcBestAttack MaxCombi returns " + PrintCardList(ret));

        return ret;
    }

    /// <summary>
    /// Outposts must fall before other bases or the player can be hit. If their total health
    /// exceeds combat, only outposts are candidates. If combat covers every outpost and the
    /// remainder reaches authority, the result is lethal. Otherwise the leftover combat is spent on
    /// other bases.
    /// </summary>
    public CalcBestAttackResults CalcBestAttackBases(int combat)
    {
		Debug.Log("CalcBestAttackBases() combat=" + combat);
        if (ai.opponent.RealBaseCount == 0)
        {
            return new CalcBestAttackResults
            {
                IsLethal = (combat >= ai.opponent.authority),
                    AttackBases = new List<GameCard>(),
                    AuthDamage = combat,
            };
        }

        var outposts = GameAI.FilterCards(ai.opponent.RealBases, (gc) => gc.def.isOutpost);
        int outpostHealth = 0;
        foreach (var gc in outposts)
        {
            outpostHealth += gc.def.health;
        }

        if (outpostHealth > combat)
        {
            // must kill an outpost and can't go around
           return new CalcBestAttackResults
            {
                AttackBases = CalcBestAttack(combat, outposts)
            };
        }

        // For example, with combat 10, one outpost of health 4 and authority 12, 6 is left, which
        // is short of 12, so other bases are searched with 6.
        int combatLeft = combat - outpostHealth;
        if (combatLeft >= ai.opponent.authority)
        {
            // killed the outpost and there is enough to kill
            return new CalcBestAttackResults
            {
                IsLethal = true,
                    AttackBases = outposts,
                    AuthDamage = combatLeft
            };
        }

        var bases = GameAI.FilterCards(ai.opponent.RealBases, (gc) => !gc.def.isOutpost);
        var basePick = CalcBestAttack(combatLeft, bases);
        var picked = new List<GameCard>(outposts);
        picked.AddRange(basePick);
        
		Debug.Log("CalcBestAttackBases() combat=" + combat + " ret=" + PrintCardList(picked));

        // AuthDamage is the combat left after paying the health of every picked base.
        int totalHealth = 0;
        foreach(var gc in picked)
        {
            totalHealth += gc.def.health;
        }
        return new CalcBestAttackResults
        {
            AttackBases = picked,
            AuthDamage = combat - totalHealth
        };
    }

	/// <summary>
	/// Sets how close to zero an attack must bring the opponent's authority before direct attacks
	/// take priority over bases. Subclasses can override it.
	/// </summary>
	public virtual int GetDirectAttackCombat()
	{
		return 10;
	}

    /// <summary>
    /// Makes one attack per call: the first base of the best plan if there is one. With no target
    /// and outposts still standing, nothing can be hit, so it returns false. Otherwise it attacks
    /// the player directly.
    /// </summary>
    public override bool TrySpendCombat()
    {
        var game = ai.game;
        if (game.currentPlayer.combat == 0)
            return false;

        var best = CalcBestAttackBases(ai.player.combat);
        if (best.AttackBases.Count > 0)
        {
            game.AttackCard(best.AttackBases[0]);
            return true;
        }

        if (game.otherPlayer.HasOutposts)
        {
            return false;
        }

        // bases depleted, go for the throat
        if (game.otherPlayer.authority - game.currentPlayer.combat <= GetDirectAttackCombat())
        {
            game.AttackCard(null);
            return true;
        }
			
        best = CalcBestAttackBases(ai.player.combat);
        if (best.AttackBases.Count > 0)
        {
            game.AttackCard(best.AttackBases[0]);
            return true;
        }

        // out of bases, take player damage
        game.AttackCard(null);
        return true;
    }
}
