/*
 * Each test starts a fresh single-player game, keeps the state and both players in fields, then
 * creates cards with Give, plays them, double-clicks through the shell, and checks piles and
 * counters. The shell waits after each action so the board finishes before the next check. Snap
 * turns a game state into one string, so a save round trip can be compared in a single assertion.
 */
using System.Linq;
using Xunit;

// The rules a game against the computer rests on, driven through GameState and the real board.
public class RulesTests
{
	/// <summary>
	/// Set by Begin, which every test calls first; xUnit makes a new instance for each test.
	/// </summary>
	Shell shell;
	AppUi ui;
	GameState game;
	GamePlayer me, opp;

	/// <summary>
	/// Takes a device so that a test can later restart on the same data folder and find its save.
	/// </summary>
	void Begin(string device = null) {
		shell = Harness.Start(device);
		shell.Run("click Play vs. AI", "click Start Game");
		ui = AppUi.Find();
		game = ui.game;
		me = game.localPlayer;
		opp = game.remotePlayer;
	}

	/// <summary>
	/// Lists each card as id:name, followed by the allyAvailable, allyActivated and actionActivated
	/// flags unless flags is false, as it is for the scrap pile.
	/// </summary>
	static string Ids(System.Collections.Generic.IEnumerable<GameCard> cards, bool flags = true) =>
		string.Join(",", cards.Select(c => $"{c.CardId}:{c.def.name}" + (flags ? $":{c.allyAvailable}{c.allyActivated}{c.actionActivated}" : "")));

	/// <summary>
	/// Every part of the state a save must keep, in one string; any difference after a reload shows
	/// up as a string mismatch.
	/// </summary>
	static string Snap(GameState g) =>
		$"turn {g.Turn} cur {System.Array.IndexOf(g.players, g.currentPlayer)} seed {g.rand.Seed} level {g.LevelStr} exp {g.StartExpansions.BitField} " +
		$"bases {g.basesPlayedThisTurn} blobs {g.blobsPlayedThisTurn} top {g.NextAcquireTopDeck} scrapped {g.totalScrapHandDiscard} " +
		$"fromBases {g.authCameFromBases}/{g.tradeCameFromBases} dealt {g.combatDealtInThisTurn}/{g.maxCombatDealtInOneTurn} drawn {g.additionalDrawnCards}\n" +
		$"main {Ids(g.mainDeck)}\nrow {Ids(g.CenterRowCardList)}\nexplorers {Ids(g.explorerRow)}\nbought {Ids(g.purchasedCards)}\nscrap {Ids(g.scrapedCards, false)}\n" +
		string.Join("\n", g.players.Select(p => $"{p.name} ai {p.ai?.TypeName} auth {p.authority} trade {p.trade} combat {p.combat} discardAtStart {p.discardAtStart}\n" +
			$" deck {Ids(p.deck)}\n hand {Ids(p.hand)}\n bases {Ids(p.mPermanents)}\n discard {Ids(p.discard)}\n played {Ids(p.played)}"));

	[Fact]
	public void CardAbilities_AddTradeCombatAuthorityDrawAllyScrapAndChoice() {
		Begin();
		int auth = me.authority, trade = me.trade, combat = me.combat;
		var cutter = shell.Give(me, "Cutter");
		shell.Play(cutter);
		shell.Play(shell.Give(me, "Viper"));
		// Together the two cards add 4 authority, 2 trade and 1 combat.
		Assert.Equal((auth + 4, trade + 2, combat + 1), (me.authority, me.trade, me.combat));
		Assert.False(cutter.allyActivated); // an unaligned ship is no ally

		shell.Play(shell.Give(me, "Federation Shuttle")); // both Federation allies fire: Cutter +4 combat, Shuttle +4 authority
		Assert.Equal((auth + 8, trade + 4, combat + 5), (me.authority, me.trade, me.combat));
		Assert.True(cutter.allyActivated);

		var corvette = shell.Give(me, "Corvette");
		int hand = me.hand.Count;
		var top = me.deck.Last();
		shell.Play(corvette); // +1 combat, draw one; its Star Empire ally has no partner
		// The Corvette leaves the hand and the top card of the deck comes in, so the hand size
		// does not change.
		Assert.Equal(hand, me.hand.Count);
		Assert.Contains(top, me.hand);
		Assert.Equal(combat + 6, me.combat);

		var explorer = shell.Give(me, "Explorer");
		shell.Play(explorer);
		shell.Play(explorer, PlayCardMode.Scrap);
		// The play added 2 trade (4 to 6) and the scrap 2 combat (6 to 8).
		Assert.Equal((trade + 6, combat + 8), (me.trade, me.combat));
		// A scrapped card is in none of the player's piles; its location is Null.
		Assert.Equal(CardLoc.Null, explorer.loc);
		Assert.DoesNotContain(explorer, me.played);
		Assert.Contains(explorer, game.scrapedCards);

		var barter = shell.Give(me, "Barter World");
		shell.Play(barter);
		Assert.Contains(barter, me.mPermanents);
		shell.Play(barter, PlayCardMode.Activate); // the board offers the two options as cards
		var screen = shell.Run("screen").Split('\n');
		var option = screen.Single(l => l.Contains("Barter World-choice1"));
		// Clicks the option by its object id, the word starting with '#' on its screen line.
		shell.Run("obj " + option.Substring(option.IndexOf('#')).Split(' ')[0]);
		// The chosen option added 4 trade and left authority as it was.
		Assert.Equal((auth + 8, trade + 8), (me.authority, me.trade));
		Assert.True(barter.actionActivated);
		Assert.Equal(me.trade.ToString(), ui.tradeCounter.text);
		Assert.Equal(me.combat.ToString(), ui.combatCounter.text);
	}

	[Fact]
	public void Buying_SpendsTradeAndRefillsTheTradeRowFromTheMainDeck() {
		Begin();
		game.SetTrade(me, 20);
		// The wait lets the board take up the new trade before the double-click.
		shell.Run("wait 0.5");
		var card = game.centerRow[2];
		// The top of the main deck is its last element; it should take the bought card's slot.
		var next = game.mainDeck.Last();
		int left = game.mainDeck.Count;
		shell.Dbl(card);
		Assert.Contains(card, me.discard);
		Assert.Equal(me, card.owner);
		Assert.Equal(20 - card.def.tradeCost, me.trade);
		Assert.Same(next, game.centerRow[2]);
		Assert.Equal(CardLoc.CenterRow, next.loc);
		Assert.Equal(left - 1, game.mainDeck.Count);

		var explorer = game.explorerRow.Single();
		// Exactly the Explorer's cost, so buying it leaves 0 trade and a new Explorer takes its
		// place.
		game.SetTrade(me, 2);
		shell.Run("wait 0.5");
		shell.Dbl(explorer);
		Assert.Equal(0, me.trade);
		Assert.Contains(explorer, me.discard);
		Assert.NotSame(explorer, game.explorerRow.Single());

		var dear = game.centerRow[0];
		shell.Dbl(dear); // no trade left
		Assert.Same(dear, game.centerRow[0]);
		Assert.DoesNotContain(dear, me.discard);
	}

	[Fact]
	public void Attacks_OutpostsFirst_BasesAbsorbCombat() {
		Begin();
		var outpost = shell.Give(opp, "Trading Post", CardLoc.Base);
		var wheel = shell.Give(opp, "Blob Wheel", CardLoc.Base);
		int auth = opp.authority;
		game.SetCombat(me, 7);
		// While the outpost stands, neither the player nor the other base can be hit, so authority
		// and combat stay unchanged.
		shell.Run("dbl OppPlayer");
		shell.Dbl(wheel);
		Assert.Equal((auth, 7), (opp.authority, me.combat));
		Assert.Contains(wheel, opp.mPermanents);

		shell.Dbl(outpost); // defence 4
		Assert.Contains(outpost, opp.discard);
		Assert.Equal(3, me.combat);
		shell.Dbl(wheel); // defence 5 is more than 3 combat
		Assert.Contains(wheel, opp.mPermanents);
		Assert.Equal(3, me.combat);

		shell.Run("dbl OppPlayer");
		// With the outpost gone, the Blob Wheel left standing does not block, and the remaining 3
		// combat hits authority.
		Assert.Equal((auth - 3, 0), (opp.authority, me.combat));
	}

	[Fact]
	public void EndTurn_DiscardsPlayedAndHand_DrawsFive_ResetsCounters() {
		Begin();
		int turn = game.Turn, total = me.TotalDeckCount;
		me.hand.Take(2).ToList().ForEach(c => shell.Play(c));
		// What the end of turn must discard: the two played cards and the rest of the hand.
		var gone = me.played.Concat(me.hand).ToList();
		// The next five draws come from the end of the deck, the top.
		var drawn = Enumerable.Reverse(me.deck).Take(5).ToList();
		// Nonzero counters are needed, so that the reset to zero is really checked.
		Assert.True(me.trade + me.combat > 0);
		ui.HandleEndTurn();
		var screen = shell.Run("wait 0.5");
		Assert.Contains("Continue?", screen); // cards left in hand
		shell.Run("click OK");

		Assert.Equal(me, game.currentPlayer);
		// The computer's turn comes in between, so the count goes up by two.
		Assert.Equal(turn + 2, game.Turn);
		Assert.All(gone, c => Assert.Contains(c, me.discard));
		Assert.Empty(me.played);
		Assert.Equal(drawn.OrderBy(c => c.CardId), me.hand.OrderBy(c => c.CardId));
		Assert.Equal(total, me.TotalDeckCount);
		Assert.Equal((0, 0), (me.trade, me.combat));
		Assert.Equal(5, opp.hand.Count); // the computer ended its turn the same way
		Assert.Empty(opp.played);
	}

	[Fact]
	public void Save_RestoresTheSamePilesCountersAndSeed() {
		var device = Harness.NewDevice();
		Begin(device);
		shell.Play(me.hand[0]);
		shell.Play(shell.Give(me, "Cutter"));
		shell.Play(shell.Give(me, "Trading Post"));
		var explorer = shell.Give(me, "Explorer");
		shell.Play(explorer);
		shell.Play(explorer, PlayCardMode.Scrap);
		// Buys the first card from the trade row or explorers that the current trade can pay for.
		shell.Dbl(game.CenterRowCardList.Concat(game.explorerRow).First(c => c.def.tradeCost <= me.trade));
		shell.Play(shell.Give(me, "Freighter")); // ally: the next ship bought goes on top of the deck
		// Sets a pending discard for the opponent, so discardAtStart is also part of the snapshot.
		game.DiscardAtStart(opp, 1, null);
		Assert.NotEmpty(game.purchasedCards);
		Assert.NotEmpty(game.scrapedCards);
		Assert.Equal(1, game.NextAcquireTopDeck);

		var copy = new GameState();
		// Round trip through serialization into a separate GameState; both snapshots must be
		// equal.
		copy.StartGame(GameMode.SinglePlayer, StartGameInfo.Deserialize(MySerializer.SerializeObject(new StartGameInfo(game))));
		var snap = Snap(game);
		Assert.Equal(snap, Snap(copy));

		shell.Run("key Escape", "click Main Menu"); // leaving the game saves it
		// Restart on the same device; the save written on leaving must load back to the same
		// snapshot.
		Harness.Start(device);
		Assert.True(SaveGameManager.HasSaveGame);
		var loaded = new GameState();
		loaded.StartGame(GameMode.SinglePlayer, SaveGameManager.LoadGame());
		Assert.Equal(snap, Snap(loaded));
	}

	[Fact]
	public void AiTieBreaks_LeaveTheSharedRandomAlone() {
		Begin();
		var rec = typeof(GameState).Assembly.GetType("GameCardConsiderRec");
		GameCardRatingDelegate same = c => 1;
		// Both rating methods, called by reflection on an internal type, with a constant rating so
		// that every card ties.
		foreach (var (name, args) in new[] { ("Consider", new object[] { me.hand, same }), ("ConsiderTies", new object[] { me.hand, new[] { same } }) }) {
			// The global Random is seeded with 1 and then 2, the method is called, and the next
			// value is read. Different values show the tie-break did not reseed the generator.
			var after = new[] { 1, 2 }.Select(seed => { UnityEngine.Random.seed = seed; rec.GetMethod(name).Invoke(null, args); return UnityEngine.Random.value; }).ToArray();
			Assert.NotEqual(after[0], after[1]);
		}
	}

	[Fact]
	public void StealthNeedle_CopyingAResumedNeedle_IsPlayed() {
		var device = Harness.NewDevice();
		Begin(device);
		shell.Play(shell.Give(me, "Stealth Needle"));
		shell.Run("click Do Not Use"); // no ship to copy: it copies itself
		// A second Needle stays in hand, so that after the save and reload it is the resumed card.
		shell.Give(me, "Stealth Needle");
		shell.Run("key Escape", "click Main Menu");
		shell = Harness.Start(device);
		shell.Run("click Play vs. AI", "click Resume Game");
		// The game is new after the restart, so the player is read again; the old reference
		// belongs to the discarded game.
		me = AppUi.Find().game.localPlayer;
		var second = me.hand.Last();
		shell.Play(second);
		// Picks the Needle already in play as the ship to copy, then confirms with the lime
		// option.
		shell.Run("obj Played", "click <color=lime>");
		Assert.Contains(second, me.played);
	}
}
