/*
 * A card-game AI built on a ranking behavior that loads its rankings from a named file and decides
 * three things: which played cards to scrap, which option of a two-way card to take, and which
 * trade-row ship to scrap. TryPlayCard runs a fixed chain of scrap rules and stops at the first
 * that acts. SelectChoice applies per-card rules before a scored fallback. All decisions read
 * shared player, opponent and game state through ai.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ControlAiBehavior : RankingAiBehavior
{
	public override string GetRankingXmlFilename()
	{
		return "control_ai_ranking";
	}

	/// <summary>
	/// Order is priority: base play first, then gambits, then per-card scrap rules; the first step
	/// that acts returns true, and false means nothing was done.
	/// </summary>
	public override bool TryPlayCard()
	{
		if (BasicTryPlayCard())
		{
			return true;
		}

		if (TryScrapGambits())
		{
			return true;
		}

		// The first number rises with the card (5, 6, 7), and Space Station also needs authority
		// of at least 35.
		if (ai.ScrapCards("Ram", gc => IsTradeUsefulMinAcquire(5, ai.player, 3)))
		{
			return true;
		}
		if (ai.ScrapCards("Blob Wheel", gc => IsTradeUsefulMinAcquire(6, ai.player, 3)))
		{
			return true;
		}
		if (ai.ScrapCards("Space Station", gc => IsTradeUsefulMinAcquire(7, ai.player, 3) && ai.player.authority >= 35))
		{
			return true;
		}
		// Explorers are counted so the combat check can add 2 per explorer; with 3 played, 6 is
		// added when testing whether bases can be killed.
		int explorerCount = GameAI.FilterCards(ai.player.played, gc => (gc.def.name == "Explorer")).Count;
		if (explorerCount > 0)
		{
			Debug.Log("Consider scrapping explorers=" + explorerCount);
			if (ai.ScrapCards("Explorer", gc =>
				{
					// When MinTradeRow is 5 or more, explorers are kept whatever the combat or
					// turn.
					if (ai.MinTradeRow() >= 5)
					{
						return false;
					}

					// NOTE: can the currently played explorers kill opponent
					if (IsCombatUsefulToKillBases(ai.player.combat, explorerCount * 2))
					{
						return true;
					}

					// NOTE: don't keep explorers
					if (ai.game.Turn >= 12)
					{
						return true;
					}

					return false;
				}))
			{
				return true;
			}
		}

		// Scrapped only while the opponent has a real base costing 7 or more whose health exceeds
		// the current combat.
		if (ai.ScrapCards("Battlecruiser", cc => GameAI.AnyCards(ai.opponent.RealBases, gc => (gc.def.tradeCost >= 7) && (ai.player.combat < gc.def.health))))
		{
			return true;
		}

		if (ai.ScrapCards("Port of Call", cc => GameAI.AnyCards(ai.opponent.RealBases, gc => (gc.def.tradeCost >= 7) && (ai.player.combat < gc.def.health))))
		{
			return true;
		}

		// Scrapped when the opponent already has a discard pending or authority below 20.
		if (ai.ScrapCards("Survey Ship", gc =>
				{
					if (ai.opponent.discardAtStart >= 1)
					{
						return true;
					}
					if (ai.opponent.authority < 20)
					{
						return true;
					}
					return false;
				}))
		{
			return true;
		}

		if (IsKillMode)
		{
			// In kill mode any remaining card may be scrapped.
			if (ai.ScrapCards(gc => true))
			{
				return true;
			}
		}

		return false;
	}
	
	public override ChoiceItem SelectChoice(ChoiceItem[] choices, GameContext ctx)
	{
		// Kill mode takes the first combat option ahead of every card-specific rule.
		if (IsKillMode)
		{
			foreach (ChoiceItem item in choices)
			{
				if (item.Ability.GetType() == typeof(AddCombatAbility))
				{
					return item;
				}
			}
		}

		List<object> list = new List<object>(choices);

		if (ctx.card.def.name == "Patrol Mech")
		{
			if (ai.IsCombatUsefulToKillBases(ai.player, ai.player.combat, 5))
			{
				return ChoiceItem.SelectChoice1(choices, typeof(AddCombatAbility));
			}

			return ChoiceItem.SelectChoice1(choices, typeof(AddTradeAbility));
		}
		if (ctx.card.def.name == "Defense Center")
		{
			if (ai.IsCombatUsefulToKillBases(ai.player, ai.player.combat, 2) ||
			    (ctx.card.game.Campaign != null) && (ctx.card.game.Campaign is Level32CampaignSetter))
			{
				return ChoiceItem.SelectChoice1(choices, typeof(AddCombatAbility));
			}

			return ChoiceItem.SelectChoice1(choices, typeof(AddAuthorityAbility));
		}
		if (ctx.card.def.name == "Barter World")
		{
			// Authority 40 or more picks trade, below 25 picks authority; in between, trade wins
			// only if the acquire check passes, so authority 30 with a failing check gives
			// authority.
			if (ai.player.authority >= 40)
			{
				return ChoiceItem.SelectChoice1(choices, typeof(AddTradeAbility));
			}
			if (ai.player.authority < 25)
			{
				return ChoiceItem.SelectChoice1(choices, typeof(AddAuthorityAbility));
			}
			if (IsTradeUsefulMinAcquire(3, ai.player, 2))
			{
				return ChoiceItem.SelectChoice1(choices, typeof(AddTradeAbility));
			}
			return ChoiceItem.SelectChoice1(choices, typeof(AddAuthorityAbility));
		}
		if (ctx.card.def.name == "Recycling Station")
		{
			if (ai.player.hand.Count >= 2)
			{
				if (GameAI.AnyCards(ai.player.hand, c => (c.def.name=="Scout") || (c.def.name=="Viper")))
				{
					return ChoiceItem.SelectChoice1(choices, typeof(DiscardHandAndRedrawAbility));
				}
			}
			return ChoiceItem.SelectChoice1(choices, typeof(AddTradeAbility));
		}
		if (ctx.card.def.name == "Blob World")
		{
			if (ai.IsCombatUsefulToKillBases(ai.player, ai.player.combat, 5))
			{
				return ChoiceItem.SelectChoice1(choices, typeof(AddCombatAbility));
			}
			if (ctx.card.game.blobsPlayedThisTurn >= 1)
			{
				return ChoiceItem.SelectChoice1(choices, typeof(DrawForEachBlobPlayedAbility));
			}
			return ChoiceItem.SelectChoice1(choices, typeof(AddCombatAbility));
		}


		// With no named card, trade scores 3, combat 2 and anything else 1, and the best-scoring
		// choice is returned.
		return (ChoiceItem)ObjectConsiderRec.ConsiderObjects(list, delegate(object obj)
		{
			ChoiceItem item = (ChoiceItem)obj;
			Type t = item.Ability.GetType();
			if (t == typeof(AddTradeAbility))
			{
				return 3f;
			}
			if (t == typeof(AddCombatAbility))
			{
				return 2f;
			}
			return 1f;
		});
	}

	public override GameCard TryScrapTradeRow(GameContext ctx)
	{
		var acqlist = BuildAcquireList(ai.player.trade);
		// Cards already in the acquire list for current trade, non-ships and ships with no combat
		// gain score -1; other ships score by their potential combat gain.
		return GameCardConsiderRec.Consider(ctx.card.game.CenterRowCardList, gc =>
		{
			if (acqlist.Contains(gc))
			{
				return -1;
			}
			if (gc.def.cardType != CardType.Ship)
			{
				return -1;
			}
			if (gc.def.GetPotentialCombatGainFromPlay() <= 0)
			{
				return -1;
			}
			return gc.def.GetPotentialCombatGainFromPlay();
		});
	}
}
