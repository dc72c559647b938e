/*
 * Runs the AI player's turn as a Unity coroutine and provides shared helpers for AiBehavior
 * subclasses. PlayTurnCoroutine drives the turn: forced discards, then behavior hooks for playing
 * cards, acquiring and spending combat, with a wait for UI animation after each action. The GameAI
 * action helpers (PlayCards, ActivateAlly, ActivateBases, ScrapCards) each act on the first
 * matching card and return, so callers loop until they get false. mCounts holds per-category card
 * tallies for both players; SetupCounts rebuilds them, and ScrapCards calls it after every scrap.
 * Static helpers filter card lists, and Consider searches for the best-scoring set of cards within
 * a trade budget.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

// AI class
public class GameAI : MonoBehaviour
{
	
	/// <summary>
	/// Used by IsEndGame: the opponent counts as nearly dead once its authority minus our combat is
	/// 19 or less.
	/// </summary>
	public int ScrapCardAuthorityThreshold = 19;
	
	public GameState game;
	public GamePlayer player;
	/// <summary>
	/// Resolves to whichever of the local or remote player is not this AI's player.
	/// </summary>
	public GamePlayer opponent {
		get { return this.player == this.game.localPlayer ? this.game.remotePlayer : this.game.localPlayer; }
	}
	public AiBehavior behavior {
		get;set;
	}
	
	/// <summary>
	/// Keys are a prefix plus a faction, card name, "Basic", "TradeCard", "Base", "Ship",
	/// "AllyAbility" or "AllCards". The prefix is empty for the current player and "opp:" for the
	/// other player. A missing key reads as 0 through GetCount.
	/// </summary>
	Dictionary<string, int> mCounts = new Dictionary<string, int>();
	
	public int GetCount(string key) {
		int retval;
		
		if (this.mCounts.TryGetValue(key, out retval)) {
			return retval;
		}
		
		return 0;
	}
	
	/// <summary>
	/// One card can raise several keys: its faction, its name, AllCards, and any category it
	/// matches.
	/// </summary>
	void CountCard(GameCard gc, string prefix) {
		this.mCounts[ prefix + gc.def.faction ] = this.GetCount(prefix + gc.def.faction) + 1;
		
		if (gc.def.name == "Scout" || gc.def.name == "Viper") {
			this.mCounts[ prefix + "Basic" ] = this.GetCount(prefix + "Basic") + 1;
		}
		
		if (gc.def.IsTradeCard()) {
			this.mCounts[ prefix + "TradeCard" ] = this.GetCount(prefix + "TradeCard") + 1;
		}
		
		if (gc.def.cardType == CardType.Base) {
			this.mCounts[ prefix + "Base" ] = this.GetCount(prefix + "Base") + 1;
		}
		
		if (gc.def.cardType == CardType.Ship) {
			this.mCounts[ prefix + "Ship" ] = this.GetCount(prefix + "Ship") + 1;
		}
		
		if (!gc.def.allyAbility.IsNull()) {
			this.mCounts[ prefix + "AllyAbility" ] = this.GetCount(prefix + "AllyAbility") + 1;
		}
		
		this.mCounts[ prefix + gc.def.name ] = this.GetCount(prefix + gc.def.name) + 1;
		this.mCounts[ prefix + "AllCards" ] = this.GetCount(prefix + "AllCards") + 1;
	}
	
	public void CountCards(GamePlayer mPlayer, string prefix) {
		// The visitor returns false for every card and only tallies it.
		mPlayer.EveryCard(delegate(GameCard gc) {
			this.CountCard(gc, prefix);
			return false;
		});
	}
	
	/// <summary>
	/// Replaces the whole dictionary, so counts never carry over from an earlier setup.
	/// </summary>
	public void SetupCounts() {
		this.mCounts = new Dictionary<string, int>();
		
		this.CountCards(this.game.currentPlayer, string.Empty);
		this.CountCards(this.game.otherPlayer, "opp:");
	}
	
	public string GetHighestFactionCount() {
		List<ObjectConsiderRec> vals = new List<ObjectConsiderRec>();
		
		vals.Add(new ObjectConsiderRec("Federation", this.GetCount("Federation")));
		vals.Add(new ObjectConsiderRec("Star Empire", this.GetCount("Star Empire")));
		vals.Add(new ObjectConsiderRec("Machine Cult", this.GetCount("Machine Cult")));
		vals.Add(new ObjectConsiderRec("Blob", this.GetCount("Blob")));
		
		vals.Sort();
		
		// Only the first two sorted entries are compared; if their counts are equal, null signals
		// a tie.
		if (vals[0].rating != vals[1].rating) {
			Debug.Log("Highest faction is " + vals[0].obj.ToString() + " count=" + vals[0].rating);
			return vals[0].obj.ToString();
		} else {
			Debug.Log("Highest faction is tied");
			return null;
		}
	}
	
	public string GetHighestFactionCountNoTies() {
		List<ObjectConsiderRec> vals = new List<ObjectConsiderRec>();
		
		vals.Add(new ObjectConsiderRec("Federation", this.GetCount("Federation")));
		vals.Add(new ObjectConsiderRec("Star Empire", this.GetCount("Star Empire")));
		vals.Add(new ObjectConsiderRec("Machine Cult", this.GetCount("Machine Cult")));
		vals.Add(new ObjectConsiderRec("Blob", this.GetCount("Blob")));
		
		vals.Sort();
		
		// Same as GetHighestFactionCount, but a tie still yields the first entry after sorting.
		return vals[0].obj.ToString();
	}
	
	public int MinTradeRow() {
		// Starts at 100000 so that empty slots are skipped; an all-empty row returns 100000.
		int retval = 100000;
		
		for (int i = 0; i < game.centerRow.Length; ++i) {
			if (game.centerRow[i] != null) {
				retval = Math.Min(game.centerRow[i].def.tradeCost, retval);
			}
		}
		
		return retval;
	}
	
	public int MaxTradeRow() {
		int retval = 0;
		
		for (int i = 0; i < game.centerRow.Length; ++i) {
			if (game.centerRow[i] != null) {
				retval = Math.Max(game.centerRow[i].def.tradeCost, retval);
			}
		}
		
		return retval;
	}
	
	/// <summary>
	/// Keeps only cards whose cost is at or below the given trade; cards costing exactly the budget
	/// are kept.
	/// </summary>
	static List<GameCard> FilterConsiders(int trade, List<GameCard> cards) {
		List<GameCard> rc = new List<GameCard>();
		
		foreach (var c in cards) {
			if (c.def.tradeCost <= trade) {
				rc.Add(c);
			}
		}
		
		return rc;
	}
	
	/// <summary>
	/// Returns -1 if any rating, including the added card's, is negative. Otherwise it returns the
	/// sum of ratings minus total cost / 100, so the cost acts as a small tie-breaker. Example:
	/// costs 3 and 2 rated 37 and 28 give 65 - 0.05 = 64.95.
	/// </summary>
	static float CalcScore(GameCard add, List<GameCard> cards, GameCardRatingDelegate dlg) {
		int tcost = add.def.tradeCost;
		
		float retval = dlg(add);
		
		if (retval < 0) {
			return -1;
		}
		
		foreach (var c in cards) {
			float cscore = dlg(c);
			
			if (cscore < 0) {
				return -1;
			}
			
			retval += cscore;
			tcost += c.def.tradeCost;
		}
		
		return retval - ((float)tcost / 100.0f);
	}
	
	
	/// <summary>
	/// Recursive subset search. Each card in turn is taken as a pick; what trade is left decides
	/// which remaining cards may join it. The best-scoring combination is returned, with the picked
	/// card added last. The result is empty if the input is empty or every combination scores
	/// negative. A single card is kept only if its rating is above 0.
	/// </summary>
	public static List<GameCard> Consider(int tradeLeft, List<GameCard> considers, GameCardRatingDelegate dlg) {
		if (considers.Count == 0) {
			return new List<GameCard>();
		}
		
		if (considers.Count == 1) {
			List<GameCard> r = new List<GameCard>();
			
			if (dlg(considers[0]) > 0) {
				r.Add(considers[0]);
			}
			
			return r;
		}
		
		List<GameCard> cs = new List<GameCard>(considers);
		
		List<GameCard> ret = null;
		float bestv = -1;
		
		
		// Removed cards are never put back, so each later iteration only combines earlier-indexed
		// cards, and the same set is not searched twice in a different order.
		for (int i = cs.Count - 1; i >= 0; --i) {
			GameCard was = cs[i];
			cs.RemoveAt(i);
			
			int leftover = tradeLeft - was.def.tradeCost;
			
			// The sub-search gets only cards affordable with the leftover trade, e.g. 7 trade
			// minus a 4-cost pick leaves 3.
			List<GameCard> r = Consider(leftover, FilterConsiders(leftover, cs), dlg);
			
			float vs = CalcScore(was, r, dlg);
			
			if (vs < 0) {
				continue;
			}
			
			// A strictly higher score replaces the current best, so on equal scores the first one
			// found, starting from the end of the list, is kept.
			if (ret == null || vs > bestv) {
				ret = r;
				ret.Add(was);
				bestv = vs;
			}
		}
		
		if (ret == null) {
			return new List<GameCard>();
		}
		
		return ret;
	}
	
	public float cardRating(GameCard c) {
		if (c.def.name == "Explorer") {
			return 5;
		}
		
		if (c.def.tradeCost == 0) {
			return 1;
		}
		
		// Higher cost rates higher: cost 3 gives 30 + 7 = 37 and cost 6 gives 60 + 4 = 64.
		// Zero-cost cards rate 1, and Explorer is fixed at 5.
		return (c.def.tradeCost * 10) + (10 - c.def.tradeCost);
	}
	
	public static void LogGameCardsList(string msg, List<GameCard> cards) {
		string b = msg;
		
		foreach (var i in cards) {
			b += " " + i.def.name + "(" + i.def.tradeCost + ")";
		}
		
		Debug.Log(b);
	}
	
	public bool IsEndGame() {
		if (this.game.otherPlayer.HasOutposts) {
			return false;
		}
		
		// Example: opponent at 30 authority facing 12 combat leaves 18, which is within 19, so
		// this is end game; any outpost rules it out.
		return game.otherPlayer.authority - game.currentPlayer.combat <= ScrapCardAuthorityThreshold;
	}
	
	/// <summary>
	/// Returns false with no trade or when the behavior picks nothing, which ends the acquire loop
	/// in PlayTurnCoroutine.
	/// </summary>
	bool TryAcquire() {
		if (this.game.currentPlayer.trade == 0) {
			return false;
		}
		
		Debug.Log("TryAcquire() trade=" + this.game.currentPlayer.trade);
		
		GameCard gc = behavior.TryAcquire(game.currentPlayer.trade);
		
		if (gc == null) {
			return false;
		}
		
		game.AcquireCard(gc);
		
		return true;
	}
	
	public static bool AnyCards(IEnumerable<GameCard> list, GameCardFilterDelegate dlg) {
		foreach (var gc in list) {
			if (dlg(gc)) {
				return true;
			}
		}
		
		return false;
	}
	
	public static List<GameCard> FilterCards(IEnumerable<GameCard> list, GameCardFilterDelegate dlg) {
		List<GameCard> retval = new List<GameCard>();
		
		foreach (var gc in list) {
			if (dlg(gc)) {
				retval.Add(gc);
			}
		}
		
		return retval;
	}
	
	/// <summary>
	/// Finds the cheapest center-row card costing at least acqcost, then tests whether it is just
	/// out of reach now but reachable with extra trade. Example: costs 4, 6 and 8 with acqcost 5
	/// give 6; trade 4 plus extra 3 reaches it, so the result is true.
	/// </summary>
	public bool IsTradeUseful(int acqcost, GamePlayer pl, int extra) {
		var tradeMin = int.MaxValue;
		
		foreach (GameCard gc in pl.game.CenterRowCardList) {
			if (gc.def.tradeCost >= acqcost && gc.def.tradeCost < tradeMin) {
				tradeMin = gc.def.tradeCost;
			}
		}
		
		if (tradeMin == int.MaxValue) {
			return false;
		}
		
		return pl.trade < tradeMin && pl.trade + extra >= tradeMin;
	}
	
	/// <summary>
	/// True only if delta more combat lets the greedy pass in CalcOptimalCombatBases destroy more
	/// bases.
	/// </summary>
	public bool IsCombatUsefulToKillBases(GamePlayer pl, int combat, int delta) {
		if (pl.RealBaseCount == 0) {
			return false;
		}
		
		var optimal = this.CalcOptimalCombatBases(pl, combat);
		var optimal2 = this.CalcOptimalCombatBases(pl, combat + delta);
		
		return optimal2.Count > optimal.Count;
	}
	
	public List<GameCard> CalcOptimalCombatBases(GamePlayer pl, int combat) {
		var realbases = new List<GameCard>(pl.RealBases);
			
		// Outposts get 100000 added to their sort key, so after sorting and reversing, outposts
		// come first, each group from highest to lowest health.
		realbases.Sort(delegate(GameCard x, GameCard y) {
			int xh = x.def.isOutpost ? 100000 + x.def.health : x.def.health;
			int yh = y.def.isOutpost ? 100000 + y.def.health : y.def.health;
			return xh.CompareTo(yh);
		});
		realbases.Reverse();
		
		int leftover = combat;
		
		int i = 0;
		
		// Greedy prefix: stops at the first base that leftover combat cannot cover and does not
		// skip ahead. An outpost of 5 and a base of 6 with 8 combat yields only the outpost.
		for (; i < realbases.Count; ++i) {
			if (leftover < realbases[i].def.health) {
				break;
			}
			
			leftover -= realbases[i].def.health;
		}
		
		return realbases.GetRange(0, i);
	}
	
	/// <summary>
	/// Counts current combat, all combat obtainable by scrapping played and permanent cards, and
	/// delta, against the other player's authority plus outpost health.
	/// </summary>
	public bool CanScrapToKill(int delta) {
		return game.currentPlayer.combat + GetScrapCombat(game.currentPlayer) + delta >= GetKillAuthority(game.otherPlayer);
	}
	
	/// <summary>
	/// Adds the potential combat of every play, action and scrap ability in hand, permanents and
	/// played, plus the last peekcards entries of the deck list, clamped to the deck size.
	/// </summary>
	public bool CanKillPeek(GamePlayer pl, int peekcards, int delta, GamePlayer oth) {
		int combat = pl.combat;
		
		foreach (var gc in pl.hand) {
			combat += gc.def.playAbility.GetPotentialCombatGain() + gc.def.actionAbility.GetPotentialCombatGain() + gc.def.scrapAbility.GetPotentialCombatGain();
		}
		
		foreach (var gc in pl.Permanents) {
			combat += gc.def.playAbility.GetPotentialCombatGain() + gc.def.actionAbility.GetPotentialCombatGain() + gc.def.scrapAbility.GetPotentialCombatGain();
		}
		
		foreach (var gc in pl.played) {
			combat += gc.def.playAbility.GetPotentialCombatGain() + gc.def.actionAbility.GetPotentialCombatGain() + gc.def.scrapAbility.GetPotentialCombatGain();
		}
		
		int x = System.Math.Min(peekcards, pl.deck.Count);
		
		for (int i = pl.deck.Count - 1; i >= pl.deck.Count - x; --i) {
			var gc = pl.deck[i];
			
			combat += gc.def.playAbility.GetPotentialCombatGain() + gc.def.actionAbility.GetPotentialCombatGain() + gc.def.scrapAbility.GetPotentialCombatGain();
		}
		
		int killauth = GetKillAuthority(oth);
		
		Debug.Log("CanScrapToKillPeek peek=" + x + " combat=" + combat + " killauth=" + killauth);
		
		return combat + delta >= killauth;
	}
	
	/// <summary>
	/// Outpost health is added because outposts must be destroyed before authority can be attacked.
	/// </summary>
	public int GetKillAuthority(GamePlayer pl) {
		var retval = pl.authority;
		
		foreach (GameCard gc in pl.RealBases) {
			if (gc.def.isOutpost) {
				retval += gc.def.health;
			}
		}
		
		return retval;
	}
	
	public int GetBaseAuthority(GamePlayer pl) {
		var retval = 0;
		
		foreach (GameCard gc in pl.RealBases) {
			retval += gc.def.health;
		}
		
		return retval;
	}
	
	/// <summary>
	/// Sums GetScrapCombat over permanents and played cards; hand cards are not counted.
	/// </summary>
	public int GetScrapCombat(GamePlayer pl) {
		var retval = 0;
		
		foreach (GameCard gc in pl.Permanents) {
			retval += gc.def.GetScrapCombat();
		}
		
		foreach (GameCard gc in pl.played) {
			retval += gc.def.GetScrapCombat();
		}
		
		return retval;
	}
	
	/// <summary>
	/// Plays only the first matching hand card; callers repeat until false.
	/// </summary>
	public bool PlayCards(GameCardFilterDelegate dlg) {
		foreach (GameCard gc in this.game.currentPlayer.hand) {
			if (dlg(gc)) {
				game.PlayCard(gc, PlayCardMode.Play, null);
				return true;
			}
		}
		
		return false;
	}
	
	public bool ActivateBases(GameCardFilterDelegate dlg) {
		foreach (GameCard gc in this.game.currentPlayer.Permanents) {
			if (gc.IsActionAvailable() && dlg(gc)) {
				game.ActivateAction(gc, null);
				return true;
			}
		}
		
		return false;
	}
	
	public bool ActivateAlly(GameCardFilterDelegate dlg) {
		foreach (GameCard gc in this.game.currentPlayer.played) {
			if (this.game.IsAllyAvailable(gc) && dlg(gc)) {
				game.ActivateAlly(gc, null);
				return true;
			}
		}
		
		foreach (GameCard gc in this.game.currentPlayer.Permanents) {
			if (this.game.IsAllyAvailable(gc) && dlg(gc)) {
				game.ActivateAlly(gc, null);
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Played cards are checked before permanents; only a card with a scrap ability can match.
	/// </summary>
	public bool ScrapCards(GameCardFilterDelegate dlg) {
		foreach (GameCard gc in this.game.currentPlayer.played) {
			if (gc.def.HasScrapAbility() && dlg(gc)) {
				game.ScrapCardAction(gc, null);
				// Counts are rebuilt because the scrapped card no longer belongs to the player.
				this.SetupCounts();
				return true;
			}
		}
		
		foreach (GameCard gc in this.game.currentPlayer.Permanents) {
			if (gc.def.HasScrapAbility() && dlg(gc)) {
				game.ScrapCardAction(gc, null);
				this.SetupCounts();
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Wraps the general overload with a name match that is checked before the caller's filter
	/// runs.
	/// </summary>
	public bool ScrapCards(string cardname, GameCardFilterDelegate dlg) {
		return ScrapCards(delegate(GameCard gc) {
			return gc.def.name == cardname && dlg(gc);
		});
	}
	
	public void DiscardCardFromHand() {
		GameCard gc = behavior.ChooseDiscardFromHand();
		
		if (gc != null) {
			this.game.Ui.ShowMessage("Discarding " + gc.def.name);
			game.DiscardCard(gc);
		}
	}

	/// <summary>
	/// Forced discards come first, then the behavior's start-of-turn hook. The main loop follows,
	/// then combat spending, and the turn ends unless the game is already over.
	/// </summary>
	System.Collections.IEnumerator PlayTurnCoroutine() {
		Debug.Log("AI Started");
		
		yield return StartCoroutine(game.Ui.WaitAnim());
		
		if (game.currentPlayer.discardAtStart > 0) {
			// Clamped to hand size: 3 pending discards with 2 cards in hand discard 2, and the
			// counter is then reset to 0.
			game.currentPlayer.discardAtStart = Math.Min(game.currentPlayer.hand.Count, game.currentPlayer.discardAtStart);
			
			for (int i = 0; i < game.currentPlayer.discardAtStart; ++i) {
				this.DiscardCardFromHand();
			}
			
			game.currentPlayer.discardAtStart = 0;
		}
		
		yield return StartCoroutine(behavior.StartTurnCoroutine());

		do {
			while (behavior.TryPlayCard()) {
				yield return StartCoroutine(game.Ui.WaitAnim());
				yield return new WaitForSeconds(0.1f);
			}
			
			bool aiAcquired = false;
			
			// Two passes: the campaign's own acquire happens at most once per loop iteration, and
			// after each pass the behavior buys until it can't.
			for (int i = 0; i < 2; ++i) {
				if (!aiAcquired) {
					aiAcquired = game.Campaign.TryAiAcquire(game);
					
					if (aiAcquired) {
						yield return StartCoroutine(game.Ui.WaitAnim());
						yield return new WaitForSeconds(1.0f);
					}
				}
				
				while (this.TryAcquire()) {
					yield return StartCoroutine(game.Ui.WaitAnim());
					yield return new WaitForSeconds(1.0f);
				}
			}
			
			while (behavior.TryPlayCardAfterAcquire()) {
				yield return StartCoroutine(game.Ui.WaitAnim());
				yield return new WaitForSeconds(0.1f);
			}
		} while (game.Campaign.AiLoopMain() && player.hand.Count > 0);
		
		while (this.behavior.TrySpendCombat()) {
			yield return StartCoroutine(game.Ui.WaitAnim());
			yield return new WaitForSeconds(0.5f);
		}
		
		if (!game.IsEnded) {
			game.EndTurn();
		}
	}
	
	/// <summary>
	/// Makes one attack per call. It first hits the strongest killable outpost, then the player if
	/// the combat is lethal, then the largest killable base. Otherwise it calls AttackCard(null) to
	/// use up leftover combat. It returns false only with zero combat or when outposts that cannot
	/// be killed remain.
	/// </summary>
	bool TrySpendChallengeCombat() {
		if (game.currentPlayer.combat == 0) {
			return false;
		}
		
		// attack outposts first
		
		List<GameCard> castack = GameAI.FilterCards(game.otherPlayer.RealBases, delegate(GameCard gc) {
			return gc.def.isOutpost && game.currentPlayer.combat >= gc.def.health;
		});
		
		if (castack.Count > 0) {
			castack.Sort(delegate(GameCard x, GameCard y) { return y.def.health.CompareTo(x.def.health); });
			game.AttackCard(castack[0]);
			return true;
		}
		
		if (game.otherPlayer.HasOutposts) {
			return false;
		}
		
		// Reached only with no outposts left, so authority can be hit directly; null targets the
		// player.
		if (game.otherPlayer.authority - game.currentPlayer.combat <= 0) {
			game.AttackCard(null);
			return true;
		}
		
		// attack bases

		castack = GameAI.FilterCards(game.otherPlayer.RealBases, delegate(GameCard gc) {
			return game.currentPlayer.combat >= gc.def.health;
		});
		
		// attack biggest bases first
		
		if (castack.Count > 0) {
			castack.Sort(delegate(GameCard x, GameCard y) { return y.def.health.CompareTo(x.def.health); });
			game.AttackCard(castack[0]);
			return true;
		}
		
		// must be combat leftover, so "attack" with a null to end turn
		
		game.AttackCard(null);
		return true;
	}
	
	public void StartAi() {
		StartCoroutine(PlayTurnCoroutine());
	}

}
