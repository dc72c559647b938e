/*
 * Defines card abilities, each a CardAbility or TriggerAbility subclass that acts on the game
 * through the GameState reached from the context's card. Abilities that need a choice have two
 * paths: for a human, GetPreInputs describes a card or menu selection and Process(ctx, inputs)
 * applies the chosen cards; for the AI, AI_Process asks ctx.ai for a pick and applies it at once.
 * Simple abilities do their work in Process(ctx), and some reuse it for the AI. ChoiceAbility and
 * ConditionalAbility wrap other abilities and forward calls to them. The first runs one option
 * picked by index or by the AI, and the second runs its action only when IsTriggered holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Pairs a menu title with the ability that runs when that option is picked.
/// </summary>
public class ChoiceItem
{
		public CardAbility Ability;
		public string Title;
		
		public ChoiceItem (string atitle, CardAbility ability)
		{
				Title = atitle;
				Ability = ability;
		}

		
		/// <summary>
		/// Returns the first option whose ability's runtime type equals choicetype exactly, so a
		/// subclass does not match; otherwise it falls back to the first option, and an empty array
		/// throws on choices[0]. For example, with Draw and DestroyTargetBase options and
		/// choicetype DestroyTargetBaseAbility, the second option is returned.
		/// </summary>
		public static ChoiceItem SelectChoice1 (ChoiceItem[] choices, System.Type choicetype)
		{
				foreach (ChoiceItem ci in choices) {
						if (ci.Ability.GetType () == choicetype) {
								return ci;
						}
				}
				return choices [0];
		}
}



/// <summary>
/// Offers several abilities, of which one is carried out. Options keep the order given, and a menu
/// index or SelectedIndex refers to that order.
/// </summary>
public class ChoiceAbility : CardAbility
{
		private ChoiceItem[] mItems;
		
		public ChoiceAbility (string title, params ChoiceItem[] items)
		{
				mItems = items;
		}
		
		public ChoiceItem[] Choices {
				get {
						return mItems;
				}
		}
		
		/// <summary>
		/// True when t is this wrapper's own type or the exact type of any option, so a type query
		/// sees through the choice to the abilities it offers.
		/// </summary>
		public override bool HasAbility (Type t)
		{
				if (this.GetType () == t) {
						return true;
				}
				foreach (ChoiceItem ci in mItems) {
						if (ci.Ability.GetType () == t) {
								return true;
						}
				}
				
				return false;
		}
		
		private void promptCallback (object data, int result)
		{
				GameContext ctx = data as GameContext;
				CardAbility ability = mItems [result].Ability;
				ability.Process (ctx);
		}
		
		public override void Process (GameContext ctx)
		{
		}
		
		/// <summary>
		/// Joins every option's description, e.g. options DrawCardAbility(1) and
		/// DestroyTargetBaseAbility give "Draw 1 Cards or Destroy Target Base".
		/// </summary>
		public override string GetDescription ()
		{
				List<string> l = new List<string> ();
				foreach (ChoiceItem ci in mItems) {
						l.Add (ci.Ability.GetDescription ());
				}
				return string.Join (" or ", l.ToArray ());
		}		

		/// <summary>
		/// The AI picks one option from the full list, and only that option's AI path runs.
		/// </summary>
		public override void AI_Process (GameContext ctx)
		{
				ChoiceItem ci = ctx.ai.SelectChoice (mItems, ctx);
				ci.Ability.AI_Process (ctx);
		}

		/// <summary>
		/// Sums the gains of all options rather than choosing one, e.g. options worth 2 and 3
		/// report 5; the combat version below works the same way.
		/// </summary>
		public override int GetPotentialTradeGain ()
		{
				int gain = 0;
				foreach (ChoiceItem ci in mItems) {
						gain += ci.Ability.GetPotentialTradeGain ();
				}
				return gain;
		}
		
		public override int GetPotentialCombatGain ()
		{
				int gain = 0;
				foreach (ChoiceItem ci in mItems) {
						gain += ci.Ability.GetPotentialCombatGain ();
				}
				return gain;
		}

		/// <summary>
		/// When the input map has an entry for this wrapper, its first input's SelectedIndex picks
		/// the option, and the whole map is passed on so the chosen ability can find its own
		/// inputs. A null map or a missing entry falls back to the base handling.
		/// </summary>
		public override void ProcessWithInputs (GameContext ctx, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
		{
				if (inputs != null && inputs.ContainsKey (this)) {
						CardAbility ci = Choices [inputs [this][0].SelectedIndex].Ability;
						ci.ProcessWithInputs (ctx, inputs);
				} else {
						base.ProcessWithInputs (ctx, inputs);
				}
		}
		
		/// <summary>
		/// The player picks from a menu built from the options.
		/// </summary>
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				return new MenuPreInput (this, Choices);
		}	
}

/// <summary>
/// Sets a game flag so the next ship acquired goes on top of the deck; the AI path runs the same
/// code.
/// </summary>
public class NextAcquireTopDeckAbility : CardAbility
{
		public NextAcquireTopDeckAbility ()
		{
		}

		public override void Process (GameContext ctx)
		{
				ctx.card.game.ShowMessage ("Next Ship To Top", ctx);
				ctx.card.game.SetNextAcquireTopDeck ();
		}

		public override string GetDescription ()
		{
				return "Put the next ship you acquire on top of your deck";
		}

		public override void AI_Process (GameContext ctx)
		{
				Process (ctx);
		}

		public override bool IsSimple ()
		{
				return true;
		}
}

/// <summary>
/// Destroys one of the opponent's bases by sending it to the discard pile.
/// </summary>
public class DestroyTargetBaseAbility : CardAbility
{
		public DestroyTargetBaseAbility ()
		{
		}

		private bool selectCardCallback (object data, GameCard gc)
		{
				if (gc.loc == CardLoc.Base && gc.def.IsBase && gc.owner == gc.game.otherPlayer) {
						gc.game.DiscardCard (gc);
						return true;
				}
				return false;
		}

		/// <summary>
		/// With no opposing bases only a message is shown; the discarding is done in the
		/// input-taking overload or in AI_Process.
		/// </summary>
		public override void Process (GameContext ctx)
		{
				GameCard card = ctx.card;
				if (card.game.otherPlayer.RealBaseCount == 0) {
						card.game.Ui.ShowMessage ("No Bases to Target");
						return;
				}
		}

		/// <summary>
		/// Returns null when the opponent has no bases, so no selection is offered. Otherwise only
		/// the opponent's bases in play, other than this card, qualify. While the opponent has any
		/// outpost, only outposts qualify, so outposts must go before plain bases.
		/// </summary>
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				GameState game = ctx.card.game;
				if (game.otherPlayer.RealBaseCount == 0) {
						return null;
				}
				return new SelectCardPreInput (this, "Destroy Target Base", 1, delegate(GameCard gc) {
						// Read each time the filter runs, so it reflects the opponent's bases at
						// that moment.
						bool hasOutposts = game.otherPlayer.HasOutposts;
						return gc != ctx.card && gc.owner == game.otherPlayer && gc.loc == CardLoc.Base && gc.def.IsBase && (!hasOutposts || (hasOutposts && gc.def.isOutpost));
				});
		}

		/// <summary>
		/// Discards each selected card with a message; the pre-input asks for one.
		/// </summary>
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				GameState game = ctx.card.game;
				foreach (CardAbilityInput input in inputs) {
						game.ShowMessage ("Destroy Target Base: " + input.SelectedCard.def.name, ctx);
						game.DiscardCard (input.SelectedCard);
				}
		}
		
		public override string GetDescription ()
		{
				return "Destroy Target Base";
		}	

		public override void AI_Process (GameContext ctx)
		{
				GameCard card = ctx.card;
				if (card.game.otherPlayer.RealBaseCount == 0) {
						return;
				}
				var bases = card.game.otherPlayer.RealBases;
				// The rating delegate is built once and kept in a static field shared by all
				// instances.
				if (baseRating == null) {
						baseRating = new GameCardRatingDelegate (rateBase);
				}
				GameCard gc = GameCardConsiderRec.Consider (bases, baseRating);
				card.game.ShowMessage ("Destroy Target Base: " + gc.def.name, ctx);
				card.game.DiscardCard (gc);
		}

		private static GameCardRatingDelegate baseRating;
		 
		/// <summary>
		/// Useful only while the opponent has at least one base.
		/// </summary>
		public override bool IsUseful (GameState game)
		{
				return game.otherPlayer.RealBaseCount > 0;
		}

		/// <summary>
		/// Outposts are scaled by 1000 so they rate far above plain bases. For example, an outpost
		/// with health 5 rates 5000, while a plain base with health 6 rates 6.
		/// </summary>
		private static float rateBase (GameCard c)
		{
				if (c.def.isOutpost) {
						return 1000f * c.def.health;
				}
				return c.def.health;
		}
}

/// <summary>
/// Draws a fixed number of cards for the card's owner and adds that number to the game's drawn-card
/// tally.
/// </summary>
public class DrawCardAbility : CardAbility
{
		private int mValue;
		
		public DrawCardAbility (int v)
		{
				mValue = v;
		}
		
		public override void Process (GameContext ctx)
		{
				int cnt = 0;

				GameCard card = ctx.card;
				card.game.ShowMessage ("Draw " + mValue, ctx);
				for (int i = 0; i < mValue; i++) {
						card.game.DrawCard (card.owner);
						cnt++;
				}
				// cnt ends equal to mValue when it is positive and 0 otherwise, e.g. mValue 2 adds
				// 2 to the tally.
				card.game.addDrawnCardsThisTurn += cnt;
		}
		
		public override string GetDescription ()
		{
				return "Draw " + mValue + " Cards";
		}
		
		public override bool IsSimple ()
		{
				return true;
		}
}


/// <summary>
/// Makes the opponent discard mValue cards through DiscardAtStart.
/// </summary>
public class DiscardCardAbility : CardAbility
{
		private int mValue;
		
		public DiscardCardAbility (int v)
		{
				mValue = v;
		}

		public int value {
				get {
						return mValue;
				}
		}
		
		
		public override void Process (GameContext ctx)
		{
				GameCard card = ctx.card;
				card.game.DiscardAtStart (card.game.otherPlayer, mValue, ctx);
		}
		
		
		public override string GetDescription ()
		{
				return "Opponent Discards " + mValue + " Cards";
		}
		
		public override bool IsSimple ()
		{
				return true;
		}
}

/// <summary>
/// Draws mValue cards, then has the owner give up that many, by scrapping when mScrap is set and by
/// discarding otherwise.
/// </summary>
public class DrawAndDiscardAbility : CardAbility
{
		private int mValue;
		private bool mScrap;
		
		public DrawAndDiscardAbility (int v, bool scrap)
		{
				mValue = v;
				mScrap = scrap;
		}

		public override void Process (GameContext ctx)
		{
				GameCard card = ctx.card;
				for (int i = 0; i < mValue; i++) {
						card.game.ShowMessage ("Draw Card", ctx);
				card.game.DrawCard (card.owner);
				}
				// On the human path the discard or scrap is queued as an effect for the owner
				// after the draws, carrying the count and the scrap flag.
				card.game.PushEffect (card.owner, new DiscardCardGameEffect () {Value = mValue, ScrapCard = mScrap});
		}
		
		public override string GetDescription ()
		{
				return "Draw a card, then " + (mScrap ? "scrap" : "discard") + " a card";
		}
		
		public override bool IsSimple ()
		{
				return false;
		}

		/// <summary>
		/// The AI path draws first and then makes mValue picks from hand. A null pick is skipped,
		/// so fewer cards may leave than were drawn.
		/// </summary>
		public override void AI_Process (GameContext ctx)
		{
				GameCard card = ctx.card;

				for (int i = 0; i < mValue; i++) {
						card.game.ShowMessage ("Draw Card", ctx);
						card.game.DrawCard (card.owner);
				}
				for (int i = 0; i < mValue; i++) {
						GameCard discard = mScrap ? ctx.ai.ChooseScrapFromHand (ctx) : ctx.ai.ChooseDiscardFromHand ();
						if (discard != null) {
								string verb = mScrap ? "Scrapping " : "Discarding ";
								Debug.Log ("AI DrawAndDiscardAbility: " + verb + discard);
								card.game.ShowMessage (verb + discard.def.name, ctx);
								if (mScrap)
										card.game.ScrapCard (discard);
								else
										card.game.DiscardCard (discard);
						}
				}
		}
}

/// <summary>
/// Moves a card from the current player's discard pile to the top of their deck.
/// </summary>
public class FromDiscardToDeckTopAbility : CardAbility
{
		public FromDiscardToDeckTopAbility ()
		{
		}

		public override string GetDescription ()
		{
				return "Put target card from your discard pile on top of your deck.";
		}

		public override void AI_Process (GameContext ctx)
		{
				GameCard gc = ctx.ai.SalvageCard (ctx);
				if (gc != null) {
						ctx.card.game.ShowMessage ("Salvage: " + gc.def.name, ctx);
						ctx.card.game.ToTopDeck (gc);
				}
		}

		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				return new SelectCardPreInput (this, GetDescription (), 1, delegate(GameCard gc) {
						return gc != ctx.card && gc.owner == gc.game.currentPlayer && gc.loc == CardLoc.Discard;
				});
		}
		
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				GameState game = ctx.card.game;
				foreach (CardAbilityInput input in inputs) {
						game.ShowMessage ("Salvage: " + input.SelectedCard.def.name, ctx);
						game.ToTopDeck (input.SelectedCard);
				}
		}

		/// <summary>
		/// Input is requested only when the owner's discard pile holds a card.
		/// </summary>
		public override bool NeedsInput (GameContext ctx)
		{
				if (ctx.card.owner.discard.Count > 0) {
						return true;
				}
				return false;
		}
}

/// <summary>
/// Scraps one card from the player's hand or discard pile; the campaign may supply its own selector
/// and prompt.
/// </summary>
public class ScrapHandDiscardAbility : CardAbility
{
		public ScrapHandDiscardAbility ()
		{
		}

		public override string  GetDescription ()
		{
				return "Scrap a card from your hand or discard pile";
		}

		public override void AI_Process (GameContext ctx)
		{
				GameCard card = ctx.card;
				GameCard discard = ctx.ai.TryScrapHandDiscard (ctx);
				Debug.Log ("AI_Process ScrapHandDiscard ans=" + discard);
				if (discard != null) {
						card.game.ShowMessage ("Scrapping " + discard.def.name, ctx);
						card.game.ScrapCard (discard);
				}
		}
		
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				string desc = "Scrap a card from your hand or discard pile";
				// desc is an out argument, so GetPreInputSelector sets it and the initial text is
				// replaced. It is used only when a selector comes back.
				GameCardFilterDelegate del = ctx.card.game.Campaign.GetPreInputSelector (ctx, out desc);

				// Without a campaign selector, any card of the current player in hand or discard,
				// other than this card, can be picked.
				if (del == null) {
						return new SelectCardPreInput (this, "Scrap a card from your hand or discard pile", 1, delegate(GameCard gc) {
								return gc != ctx.card && gc.owner == gc.game.currentPlayer && (gc.loc == CardLoc.Hand || gc.loc == CardLoc.Discard);
						}) {action = "Scrap"};
				} else {
						return new SelectCardPreInput (this, desc, 1, del) {action = "Scrap"};

				}
		}
		
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				GameState game = ctx.card.game;
				foreach (CardAbilityInput input in inputs) {
						game.ShowMessage ("Scrapping " + input.SelectedCard.def.name, ctx);
						game.ScrapCard (input.SelectedCard);
				}
		}

		/// <summary>
		/// Input is needed when the campaign reports cards to scrap, when the discard pile is not
		/// empty, or when the hand holds a card other than this one. A hand holding only this card
		/// plus an empty discard gives false unless the campaign count is positive.
		/// </summary>
		public override bool NeedsInput (GameContext ctx)
		{
				int count = ctx.card.game.Campaign.GetCardCountToScrap (ctx);
				if (count > 0) {
						return true;
				}
				if (ctx.card.owner.discard.Count > 0) {
						return true;
				}
				foreach (GameCard gc in ctx.card.owner.hand) {
						if (gc != ctx.card) {
								return true;
						}
				}
				return false;
		}
}

/// <summary>
/// Has an AI path only: the AI may pick a hand card to scrap, and nothing happens when it returns
/// null.
/// </summary>
public class ScrapHandAbility : CardAbility
{
		public ScrapHandAbility ()
		{
		}
		
		public override string GetDescription ()
		{
				return "Scrap a card from your hand";
		}

		public override void AI_Process (GameContext ctx)
		{
				GameCard card = ctx.card;
				GameCard discard = ctx.ai.ChooseScrapFromHand (ctx);
				if (discard != null) {
						Debug.Log ("AI ScrapHandAbility: Scrapping " + discard);
						card.game.ScrapCard (discard);
				}
		}
}

/// <summary>
/// Scraps up to mCount trade row cards; the parameterless constructor uses 1.
/// </summary>
public class ScrapCenterRowAbility : CardAbility
{
		private int mCount = 1;

		public ScrapCenterRowAbility ()
		{
				mCount = 1;
		}

		public ScrapCenterRowAbility (int c)
		{
				mCount = c;
		}

		public override string GetDescription ()
		{
				return "Scrap a card in the center row";
		}

		public override void AI_Process (GameContext ctx)
		{

				// The AI handles counts 1 and 5 only. With 1 it scraps at most the one card it
				// picks. With 5 it scraps every trade row card lacking the faction that
				// GetHighestFactionCountNoTies returns. Any other count does nothing here.
				if (mCount == 1) {
						GameCard gc = ctx.ai.TryScrapTradeRow (ctx);
						if (gc != null) {
								ctx.card.game.ShowMessage ("Scrap Trade Row:" + gc.def.name, ctx);
								ctx.card.game.ScrapCard (gc);
						}
				} else if (mCount == 5) {
						// Iterates over a copy so ScrapCard can change the center row without
						// disturbing the loop.
						List<GameCard> l = new List<GameCard> (ctx.card.game.CenterRowCardList);
						string mostFaction = ctx.ai.ai.GetHighestFactionCountNoTies ();
						foreach (GameCard gc in l) {
								if (!gc.HasFaction (mostFaction)) {
										ctx.card.game.ShowMessage ("Scrap Trade Row:" + gc.def.name, ctx);
										ctx.card.game.ScrapCard (gc);
								}
						}
				}
		}
		
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				string desc = mCount == 1 ? "Scrap a card in the Trade Row" : "Scrap up to " + mCount + " cards in the Trade Row";
				// Trade row cards have no owner, which the filter checks together with the
				// CenterRow location.
				return new SelectCardPreInput (this, desc, mCount, delegate(GameCard gc) {
						return gc != ctx.card && gc.owner == null && gc.loc == CardLoc.CenterRow;
				});
		}
		
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				GameState game = ctx.card.game;
				foreach (CardAbilityInput input in inputs) {
						game.ShowMessage ("Scrap Trade Row: " + input.SelectedCard.def.name, ctx);
						game.ScrapCard (input.SelectedCard);
				}
		}
}

/// <summary>
/// Acquires one unowned card from the trade or explorer row that costs at most mMaxCost.
/// </summary>
public class AcquireCardForFreeAbility : CardAbility
{
		public int mMaxCost;
		public AcquireCardForFreeAbility (int max)
		{
				mMaxCost = max;
		}
		
		public override string GetDescription ()
		{
				return "Acquire a card of cost " + mMaxCost + " or less.";
		}
		
		public override void AI_Process (GameContext ctx)
		{
				GameCard gc = ctx.ai.AcquireCardForFree (ctx, mMaxCost);
				if (gc != null) {
						gc.game.ShowMessage ("Acquiring " + gc.def.name, ctx);
						// Raises the current player's trade by the card's cost just before
						// AcquireCard, e.g. trade 1 and cost 3 give 4.
						gc.game.SetTrade (gc.game.currentPlayer, gc.game.currentPlayer.trade + gc.def.tradeCost, null);
						gc.game.AcquireCard (gc);
				}
		}
		
		
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				return new SelectCardPreInput (this, GetDescription (), 1, delegate(GameCard gc) {
						// Cost equal to mMaxCost qualifies, e.g. a maximum of 4 allows costs up to
						// and including 4.
						return gc != ctx.card && gc.owner == null && (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow) && gc.def.tradeCost <= mMaxCost;
				});
		}
		
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				// Only the first input is used; with no inputs nothing is acquired.
				if (inputs.Length > 0) {
						GameState game = ctx.card.game;
						GameCard gc = inputs [0].SelectedCard;
						game.ShowMessage ("Acquiring " + gc.def.name, ctx);
						game.SetTrade (gc.game.currentPlayer, gc.game.currentPlayer.trade + gc.def.tradeCost, null);
						game.AcquireCard (gc);
				}
		}
}

/// <summary>
/// Acquires an unowned ship from the trade or explorer row and puts it on top of the deck.
/// </summary>
public class AcquireShipToTopAbility : CardAbility
{
		
		public AcquireShipToTopAbility ()
		{
		}
		
		public override string GetDescription ()
		{
				return "Acquire ship and put it on top of your deck";
		}
		
		public override void AI_Process (GameContext ctx)
		{
				GameCard gc = ctx.ai.AcquireShipToTop (ctx);
				if (gc != null) {
						gc.game.SetTrade (gc.game.currentPlayer, gc.game.currentPlayer.trade + gc.def.tradeCost, null);
						// The top-deck flag is set before AcquireCard, so it is already in place
						// for this acquisition.
						gc.game.SetNextAcquireTopDeck ();
						gc.game.AcquireCard (gc);
				}
		}
		
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				return new SelectCardPreInput (this, "Acquire ship to your deck top.", 1, delegate(GameCard gc) {
						return gc != ctx.card && gc.owner == null && (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow) && gc.def.cardType == CardType.Ship;
				});
		}
		
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				if (inputs.Length > 0) {
						GameState game = ctx.card.game;
						GameCard gc = inputs [0].SelectedCard;
						game.SetTrade (gc.game.currentPlayer, gc.game.currentPlayer.trade + gc.def.tradeCost, null);
						game.SetNextAcquireTopDeck ();
						game.AcquireCard (gc);
				}
		}
}

/// <summary>
/// Sets a game flag for the next base acquired.
/// </summary>
public class AcquireBaseToGame : CardAbility
{
		
		public AcquireBaseToGame ()
		{
		}
		
		public override void Process (GameContext ctx)
		{
				ctx.card.game.ShowMessage ("Next Base Into Play", ctx);
				ctx.card.game.SetNextAcqBaseToGame ();
		}
		
		public override string GetDescription ()
		{
				return "Acquire base and it will be played directly";
		}
		
		public override void AI_Process (GameContext ctx)
		{
				Process (ctx);
		}
		
		public override bool IsSimple ()
		{
				return true;
		}
}

/// <summary>
/// Lets the player discard up to mCount cards from hand and draw one card for each discarded card.
/// </summary>
public class DiscardHandAndRedrawAbility : CardAbility
{
		private int mCount;
		
		public DiscardHandAndRedrawAbility (string atitle, int count)
		{
				mCount = count;
		}
		
		public override string GetDescription ()
		{
				return "Discard and Redraw 0-" + mCount + " cards";
		}

		/// <summary>
		/// Asks the AI for a card to recycle, passing count. When it picks one, that card is
		/// discarded and true is returned.
		/// </summary>
		private bool AI_TryDiscard (GameContext ctx, int count)
		{
				GameCard gc = ctx.ai.TryRecycleCard (ctx, count);
				if (gc != null) {
						ctx.card.game.ShowMessage ("Recycling " + gc.def.name, ctx);
						ctx.card.game.DiscardCard (gc);
						return true;
				}
				return false;
		}
		
		/// <summary>
		/// Makes two attempts, with counts 2 then 1, and draws one card per success for the current
		/// player, e.g. success then failure draws 1.
		/// </summary>
		public override void AI_Process (GameContext ctx)
		{
				int discardCount = 0;
				if (AI_TryDiscard (ctx, 2)) {
						discardCount++;
				}
				if (AI_TryDiscard (ctx, 1)) {
						discardCount++;
				}

				
				for (int i = 0; i < discardCount; i++) {
						ctx.card.game.DrawCard (ctx.card.game.currentPlayer);
				}
		}
		
		
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				
				return new SelectCardPreInput (this, "Discard and Redraw up to two cards.", mCount, delegate(GameCard gc) {
						return gc != ctx.card && gc.owner == gc.game.currentPlayer && gc.loc == CardLoc.Hand;
				});
		}
		
		/// <summary>
		/// All selected cards are discarded before any draw, then inputs.Length cards are drawn,
		/// e.g. two selections discard two cards and draw two.
		/// </summary>
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				GameState game = ctx.card.game;
				foreach (CardAbilityInput input in inputs) {
						game.ShowMessage ("Recycling " + input.SelectedCard.def.name, ctx);
						game.DiscardCard (input.SelectedCard);
				}
				
				for (int i = 0; i < inputs.Length; i++) {
						game.DrawCard (ctx.card.owner);
				}
		}
}

/// <summary>
/// Scraps up to mCount cards from hand or discard pile and draws one card per card scrapped; the
/// description is the title given.
/// </summary>
public class ScrapAndRedrawAbility : CardAbility
{
		private string mTitle;
		private int mCount;
		
		public ScrapAndRedrawAbility (string atitle, int count)
		{
				mTitle = atitle;
				mCount = count;
		}
		
		
		public override void Process (GameContext ctx)
		{
		}
		
		public override string GetDescription ()
		{
				return mTitle;
		}
		
		
		
		/// <summary>
		/// Pools the owner's hand and discard pile; an empty pool returns false without asking the
		/// AI.
		/// </summary>
		private bool AI_TryScrap (GameContext ctx, int count)
		{
				List<GameCard> l = new List<GameCard> ();
				l.AddRange (ctx.card.owner.hand);
				l.AddRange (ctx.card.owner.discard);
				if (l.Count == 0) {
						return false;
				}
				GameCard gc = ctx.ai.TryScrapRedraw (ctx, l, count);
				if (gc != null) {
						ctx.card.game.ShowMessage ("Scrapping " + gc.def.name, ctx);
						ctx.card.game.ScrapCard (gc);
						return true;
				}
				return false;
		}
		
		/// <summary>
		/// Two attempts, with counts 2 then 1, drawing once per successful scrap.
		/// </summary>
		public override void AI_Process (GameContext ctx)
		{
				int discardCount = 0;
				if (AI_TryScrap (ctx, 2)) {
						discardCount++;
				}
				if (AI_TryScrap (ctx, 1)) {
						discardCount++;
				}

				
				for (int i = 0; i < discardCount; i++) {
						ctx.card.game.DrawCard (ctx.card.game.currentPlayer);
				}
		}
		
		
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				
				return new SelectCardPreInput (this, "Scrap and Redraw up to two cards.", mCount, delegate(GameCard gc) {
						return gc != ctx.card && gc.owner == gc.game.currentPlayer && (gc.loc == CardLoc.Hand || gc.loc == CardLoc.Discard);
				});
		}
		
		/// <summary>
		/// Scraps every selected card first, then draws as many cards as were selected.
		/// </summary>
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				GameState game = ctx.card.game;
				foreach (CardAbilityInput input in inputs) {
						game.ShowMessage ("Scrapping " + input.SelectedCard.def.name, ctx);
						game.ScrapCard (input.SelectedCard);
				}
				
				for (int i = 0; i < inputs.Length; i++) {
						game.DrawCard (ctx.card.owner);
				}
		}
}

public class DrawForEachBlobPlayedAbility : CardAbility
{
		public DrawForEachBlobPlayedAbility ()
		{
		}
		
		/// <summary>
		/// Draws one card per Blob card played this turn; with none, the message reads "Draw 0" and
		/// nothing is drawn.
		/// </summary>
		public override void Process (GameContext ctx)
		{
				GameCard card = ctx.card;
				int count = card.game.blobsPlayedThisTurn;
				card.game.ShowMessage ("Draw " + count, ctx);
				for (int i = 0; i < count; i++) {
						card.game.DrawCard (card.owner);
				}
		}
		
		public override string GetDescription ()
		{
				return "Draw a card for every Blob card played this turn";
		}
}

public class EnergyShieldTriggerAbility : TriggerAbility
{
		private int mCombatMod;

		public EnergyShieldTriggerAbility (int mod)
		{
				mCombatMod = mod;
		}
		
		/// <summary>
		/// Returns mCombatMod whatever combat is passed in. The first time it runs while
		/// turnThatPlayedGambit holds -1, it records the current turn there.
		/// </summary>
		public override int ModifyPlayerCombat (GameState game, int combat)
		{
				if (game.turnThatPlayedGambit == -1) {
						game.turnThatPlayedGambit = game.Turn;
				}
				return mCombatMod;
		}
}

public class AddCombatPerShipTriggerAbility : TriggerAbility
{
		public AddCombatPerShipTriggerAbility ()
		{
		}

		/// <summary>
		/// Adds 1 to the owner's combat for each ship played; the context names this trigger and
		/// the card as the source for SetCombat.
		/// </summary>
		public override void CardPlayed (GameCard gc)
		{
				if (gc.def.cardType == CardType.Ship) {
						GameContext ctx = new GameContext ();
						ctx.ability = this;
						ctx.card = gc;
						gc.game.SetCombat (gc.owner, gc.owner.combat + 1, ctx);
				}
		}
}


/// <summary>
/// Copies a ship the current player has in play this turn and gives this card the Machine Cult
/// faction for the moment.
/// </summary>
public class StealthNeedleAbility : CardAbility
{
		private static GameCardRatingDelegate copyRating;

		public StealthNeedleAbility ()
		{
		}		
		
		/// <summary>
		/// The AI rates the played cards with rateCopyTarget and does nothing when no card comes
		/// back.
		/// </summary>
		public override void AI_Process (GameContext ctx)
		{
				List<GameCard> l = ctx.card.game.currentPlayer.played;
				if (copyRating == null) {
						copyRating = new GameCardRatingDelegate (rateCopyTarget);
				}
				GameCard gc = GameCardConsiderRec.Consider (l, copyRating);
				if (gc == null) {
						return;
				}
				ctx.card.AddTempFaction ("Machine Cult");
				ctx.card.game.CopyCard_StealthNeedle (ctx.card, gc, ctx);
		}
		
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				
				// Only ships in the current player's Played area, other than this card, can be
				// picked.
				return new SelectCardPreInput (this, "Select Card to Copy", 1, delegate(GameCard gc) {
						return gc != ctx.card && gc.loc == CardLoc.Played && gc.owner == gc.game.currentPlayer && gc.def.cardType == CardType.Ship;
				}) {SelectFromHand = true};
		}
		
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				GameCard prev = ctx.card;
				if (inputs.Length > 0) {
						GameCard foundPlayed = inputs [0].SelectedCard;
						prev.game.CopyCard_StealthNeedle (prev, foundPlayed, ctx);
						prev.AddTempFaction ("Machine Cult");
				} else {
						// With no selection the card is copied onto itself.
						ctx.card.game.CopyCard_StealthNeedle (ctx.card, ctx.card, ctx);
				}
		}

		/// <summary>
		/// Rates by trade cost; another Stealth Needle scores -1, below any card with a
		/// non-negative cost.
		/// </summary>
		private static float rateCopyTarget (GameCard gc)
		{
				if (gc.def.name == "Stealth Needle") {
						return -1; // no need to consider
				}
				return gc.def.tradeCost;
		}

}


/// <summary>
/// Returns a base in play to its owner's hand.
/// </summary>
public class ReturnTargetBaseAbility : CardAbility
{
		public ReturnTargetBaseAbility ()
		{
		}

		public override bool GoHoverPosition {
				get {
						return false;
				}
		}
		
		public override string GetDescription ()
		{
				return "Return target base from play to owner's hand";
		}		

		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				return new SelectCardPreInput (this, "Return target base", 1, delegate(GameCard gc) {
						// The human filter accepts a base in play belonging to either player,
						// other than this card.
						return gc != ctx.card && gc.def.cardType == CardType.Base && gc.loc == CardLoc.Base;
				});
		}
		
		public override void Process (GameContext ctx, CardAbilityInput[] inputs)
		{
				GameState game = ctx.card.game;
				if (inputs.Length > 0) {
						game.ShowMessage ("Returning " + inputs [0].SelectedCard.def.name, ctx);
						game.ReturnToHand (inputs [0].SelectedCard);
				}
		}

		public override void AI_Process (GameContext ctx)
		{
				// The AI considers only the owner's own Permanents, rated by rateReturnBase.
				var bases = ctx.card.owner.Permanents;
				if (returnRating == null) {
						returnRating = new GameCardRatingDelegate (rateReturnBase);
				}
				GameCard gc = GameCardConsiderRec.Consider (bases, returnRating);
				Debug.Log ("ReturnTargetBaseAbility ret=" + gc);
				if (gc != null) {
						ctx.card.game.ShowMessage ("Returning " + gc.def.name, ctx);
						ctx.card.game.ReturnToHand (gc);
				}
		}

		private static GameCardRatingDelegate returnRating;

		/// <summary>
		/// Non-bases and Battle Station score -1, and other bases score their trade cost.
		/// </summary>
		private static float rateReturnBase (GameCard gc)
		{
				if (!gc.def.IsBase) {
						return -1;
				}
				if (gc.def.name == "Battle Station") {
						return -1;  // don't return battle station
				}
				return gc.def.tradeCost;
		}

}


/// <summary>
/// Wraps an action that runs only when IsTriggered holds for the card; subclasses supply the
/// condition.
/// </summary>
public class ConditionalAbility : CardAbility
{
		private CardAbility mAction;
		public ConditionalAbility (CardAbility act)
		{
				mAction = act;
		}
		
		public CardAbility Action {get{return mAction;}}

		public override bool IsSimple ()
		{
				return mAction.IsSimple ();
		}

		/// <summary>
		/// Input needs and pre-inputs come from the action without checking the condition. Only
		/// ProcessWithInputs and AI_Process are gated by IsTriggered.
		/// </summary>
		public override bool NeedsInput (GameContext ctx)
		{
				return mAction.NeedsInput (ctx);
		}
		
		public override CardAbilityPreInput GetPreInputs (GameContext ctx)
		{
				return mAction.GetPreInputs (ctx);
		}
		
		public override void ProcessWithInputs (GameContext ctx, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
		{
				if (IsTriggered (ctx.card)) {
						mAction.ProcessWithInputs (ctx, inputs);
				}
		}
		
		public override string GetDescription ()
		{
				
				return mAction.GetDescription ();
		}		

		public override void AI_Process (GameContext ctx)
		{
				if (IsTriggered (ctx.card)) {
						mAction.AI_Process (ctx);
				}
		}
		
}
public class IfPlayedBaseAbility : ConditionalAbility
{
		private int mBaseCount;
		public IfPlayedBaseAbility (int v, CardAbility action) : base (action)
		{
				mBaseCount = v;
		}
		
		/// <summary>
		/// Met once at least mBaseCount bases were played this turn, e.g. a count of 1 is met after
		/// one base.
		/// </summary>
		public override bool IsTriggered (GameCard card)
		{
				return card.game.basesPlayedThisTurn >= mBaseCount;
		}
		
}
public class MinBasesAbility : ConditionalAbility
{
		private int mValue;
		
		public MinBasesAbility (int v, CardAbility action) : base (action)
		{
				mValue = v;
		}
		
		public override bool IsTriggered (GameCard card)
		{
				// Compared with >=, so a value of 2 is met by exactly 2 bases.
				return card.owner.RealBaseCount >= mValue;
		}
		
		public override string GetDescription ()
		{
				return Action.GetDescription () + " if you have more than " + mValue + " bases";
		}

}

public class OppMinBasesAbility : ConditionalAbility
{
		private int mValue;
		
		public OppMinBasesAbility (int v, CardAbility action) : base (action)
		{
				mValue = v;
		}
		
		public override bool IsTriggered (GameCard card)
		{
				// Same test as MinBasesAbility, applied to the opponent's base count.
				return card.game.otherPlayer.RealBaseCount >= mValue;
		}
		
		public override string GetDescription ()
		{
				return Action.GetDescription () + " if you have more than " + mValue + " bases";
		}		
}
