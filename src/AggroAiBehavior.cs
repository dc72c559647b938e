/*
 * Defines an aggressive ranking-based AI that, on each call, makes at most one move: it plays a
 * card, or it scraps a card, or it does nothing. It tries base-class plays first. Then it scraps
 * specific cards only when a condition about trade, combat, opponent bases or turn number holds.
 * In kill mode it scraps any card that has a scrap ability. When a card offers a choice of
 * abilities, some named cards get their own rules, and every other card falls back to a fixed
 * rating: trade over combat over anything else.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

// Derived AI class
public class AggroAiBehavior : RankingAiBehavior
{
	/// <summary>
	/// Supplies the ranking name that the RankingAiBehavior base asks this subclass for.
	/// </summary>
	public override string GetRankingXmlFilename() {
		return "aggro_ai_ranking";
	}
	
	public AggroAiBehavior() {
	}
	
	/// <summary>
	/// Each successful branch performs a single action and returns true, so the caller can call
	/// again and the checks restart from the top; false means nothing more is worth doing now.
	/// </summary>
	public override bool TryPlayCard() {
		if (BasicTryPlayCard()) {
			return true;
		}
		
		if (TryScrapGambits()) {
			return true; // AI can skip buys based on these
		}
		
		// The Ram, Blob Wheel and Space Station filters ignore the card itself and only test the
		// player's trade position, so the named card is scrapped as soon as that test passes.
		if (ai.ScrapCards("Ram", delegate(GameCard gc) { return this.IsTradeUsefulMinAcquire(7, ai.player, 3); })) {
			return true;
		}
		
		if (ai.ScrapCards("Blob Wheel", delegate(GameCard gc) { return this.IsTradeUsefulMinAcquire(7, ai.player, 3); })) {
			return true;
		}
		
		if (ai.ScrapCards("Space Station", delegate(GameCard gc) { return this.IsTradeUsefulMinAcquire(7, ai.player, 3); })) {
			return true;
		}
		
		// Explorer would prevent a minimum 5 cost card from being acquired if played, so only keep if you need combat to attack
		// Must act here because Consider tries to remove it which it should do because its cost makes it a default discard
		
		int explorerCount = GameAI.FilterCards(ai.player.played, delegate(GameCard gc) { return gc.def.name == "Explorer"; }).Count;
		
		if (explorerCount > 0) {
			Debug.Log("Consider scrapping explorers=" + explorerCount);
			
			// MinTradeRow returns 100000 when the center row is empty, so an empty row also keeps
			// the explorers unscrapped.
			if (ai.ScrapCards("Explorer", delegate(GameCard gc) {
				if (ai.MinTradeRow() >= 5) {
					return false;
				}

				// Each explorer is counted as 2 extra combat: with 3 explorers played, the test
				// asks whether 6 more combat destroys more bases.
				if (IsCombatUsefulToKillBases(ai.player.combat, explorerCount * 2)) {
					return true;
				}

				// from turn 12 on scrap explorers even if we cant use it to kill
				if (ai.game.Turn >= 12) {
					return true;
				}

				return false;
			})) {
				return true;
			}
		}

		// Battlecruiser is kept while the opponent's authority plus outpost health is 25 or more,
		// and is scrapped only to break an outpost with health 5 or higher.
		if (ai.ScrapCards("Battlecruiser", delegate(GameCard cc) {
			if (ai.GetKillAuthority(ai.opponent) >= 25) {
				return false;
			}
			
			return GameAI.AnyCards(ai.opponent.RealBases, delegate(GameCard gc) {
				return gc.def.isOutpost && gc.def.health >= 5;
			});
		})) {
			return true;
		}

		if (ai.ScrapCards("Port of Call", delegate(GameCard cc) {
			return GameAI.AnyCards(ai.opponent.RealBases, delegate(GameCard gc) {
				return gc.def.isOutpost && gc.def.health >= 5;
			});
		})) {
			return true;
		}
		
		// Survey Ship is scrapped when the opponent already has at least one pending start-of-turn
		// discard, or has less than 20 authority.
		if (ai.ScrapCards("Survey Ship", delegate(GameCard gc) {
			if (ai.opponent.discardAtStart >= 1) {
				return true;
			}
			
			if (ai.opponent.authority < 20) {
				return true;
			}
			
			return false;
		})) {
			return true;
		}
		
		// Kill mode scraps every card with a scrap ability, one per call, in
		// played-then-permanents order.
		if (this.IsKillMode) {
			if (ai.ScrapCards(delegate(GameCard gc) { return true; })) {
				return true;
			}
		}
		
		return false;
	}
	
	public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx) {
		// In kill mode, the first choice whose ability is exactly AddCombatAbility wins before any
		// card-specific rule is checked.
		if (this.IsKillMode) {
			foreach (var c in choices) {
				if (c.Ability.GetType() == typeof(AddCombatAbility)) {
					return c;
				}
			}
		}
		
		List<object> considers = new List<object>(choices);
		
		if (ctx.card.def.name == "Patrol Mech") {
			if (ai.opponent.authority <= 30) {
				return ChoiceItem.SelectChoice1(choices, typeof(AddCombatAbility));
			}

			if (this.IsTradeUsefulMinAcquire(6, ai.player, 3)) {
				return ChoiceItem.SelectChoice1(choices, typeof(AddTradeAbility));
			}

			return ChoiceItem.SelectChoice1(choices, typeof(AddCombatAbility));
		} else if (ctx.card.def.name == "Defense Center") {
			// The best base attack is computed twice, with current combat and with 5 more, to see
			// whether the Defense Center's combat option would change anything.
			CalcBestAttackResults best = this.CalcBestAttackBases(ai.player.combat);
			CalcBestAttackResults best2 = this.CalcBestAttackBases(ai.player.combat + 5);
			
			// If 5 extra combat kills the same number of bases and does the same authority damage,
			// the combat is wasted, so authority is taken instead.
			if (best.AttackBases.Count == best2.AttackBases.Count && best.AuthDamage == best2.AuthDamage) {
				return ChoiceItem.SelectChoice1(choices, typeof(AddAuthorityAbility));
			}
			
			return ChoiceItem.SelectChoice1(choices, typeof(AddCombatAbility));
		} else if (ctx.card.def.name == "Recycling Station") {
			// The redraw is chosen only with at least two cards in the current player's hand, and
			// only if the AI's hand holds a Scout or Viper.
			if (ai.game.currentPlayer.hand.Count >= 2) {
				if (GameAI.AnyCards(ai.player.hand, delegate(GameCard c) { return c.def.name == "Scout" || c.def.name == "Viper"; })) {
					return ChoiceItem.SelectChoice1(choices, typeof(DiscardHandAndRedrawAbility));
				}
			}
			
			return ChoiceItem.SelectChoice1(choices, typeof(AddTradeAbility));
		} else if (ctx.card.def.name == "Blob World") {
			// Blob World draws when two or more Blob cards were played this turn, otherwise it
			// gives combat.
			if (ctx.card.game.blobsPlayedThisTurn >= 2) {
				return ChoiceItem.SelectChoice1(choices, typeof(DrawForEachBlobPlayedAbility));
			}
			
			return ChoiceItem.SelectChoice1(choices, typeof(AddCombatAbility));
		}
		
		// Cards without a specific rule are ranked by ObjectConsiderRec.ConsiderObjects, with
		// trade rated 3.0, combat 2.0 and all other abilities 1.0.
		return (ChoiceItem) ObjectConsiderRec.ConsiderObjects(considers, delegate(object obj) {
			ChoiceItem ci = (ChoiceItem)obj;
			Type t = ci.Ability.GetType();

			if (t == typeof(AddTradeAbility)) {
				return 3.0f;
			}
			
			if (t == typeof(AddCombatAbility)) {
				return 2.0f;
			}

			return 1.0f;
		});
	}
}
