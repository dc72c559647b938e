using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

// Campaign missions, the tutorial, gambits and achievements, driven through the chapter screens and the board.
public class CampaignTests
{
	Shell shell;
	GameState game;
	GamePlayer me, opp;

	string Go(params string[] commands) {
		var screen = shell.Run(commands);
		game = AppUi.Find()?.game;
		me = game?.localPlayer;
		opp = game?.remotePlayer;
		return screen;
	}

	string Mission(string chapter, string mission) {
		return Go("click Campaign", "click Chapter " + chapter, "click " + mission, "click Accept Mission");
	}

	// A level started on the board as the chapter screen starts it.
	void Level(string name) {
		shell = Harness.Start();
		AppUi.StartNewSinglePlayerLevel("levels/" + name);
		GuiNavManager.Instance.Go("l:gameboard");
		Go("wait 0.5");
	}

	string Win() {
		game.SetCombat(me, opp.authority);
		return Go("dbl OppPlayer");
	}

	void EndTurn() {
		game.EndTurn();
		Go("wait 0.5");
	}

	[Fact]
	public void MissionWon_RecordsStarsAndUnlocksTheNext() {
		shell = Harness.Start();
		Mission("One", "mission1");
		Assert.Equal("levels/level1", game.LevelStr);
		Assert.Contains("Win, win by turn 16 and keep 30+ authority", Win()); // the achievement panel
		var screen = Go("click OK");
		Assert.Equal(3, DataManager.Instance.GetData<int>("levels/level1_achievement"));
		Assert.True(LevelManager.IsLevelComplete("levels/level1"));
		Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("<gui/star>")));
		Assert.Contains("<gui/mission2>", screen);
		Assert.Contains("Mission 2: Salvage Rights", screen);
	}

	[Fact]
	public void MissionLost_UnlocksNothing() {
		shell = Harness.Start();
		Mission("One", "mission1");
		Assert.Contains("You have been defeated.", Go("key Escape", "click Concede", "click OK"));
		var screen = Go("click OK");
		Assert.False(LevelManager.IsLevelComplete("levels/level1"));
		Assert.False(DataManager.Instance.HasData("levels/level1_achievement"));
		Assert.Contains("<gui/mission2-locked>", screen);
		Assert.DoesNotContain("<gui/star>", screen);
	}

	[Fact]
	public void RewardMissionWon_GrantsItsGambit() {
		shell = Harness.Start();
		DataManager.Instance.SetData("levelcomplete.levels/level1", 1);
		Mission("One", "mission2");
		Assert.Equal("levels/level2", game.LevelStr);
		Win();
		Assert.Contains("Earned Frontier Fleet", Go("click OK"));
		Assert.Equal(1, LevelManager.Instance.GetOwnedGambitCount("Frontier Fleet"));
		Assert.True(LevelManager.IsLevelComplete("levels/level2"));
	}

	[Fact]
	public void AchievementPanel_ShowsTheStarsThisGameEarns() {
		Level("level2");
		var panel = Object.FindObjectOfType<AchievementPanel>();
		Assert.Contains("Win and lead by 20+ authority", Go("click Achievements"));
		Assert.Equal(new[] { true, false, false }, panel.stars.Select(s => s.activeSelf));
		Go("click OK");
		game.SetAuthority(opp, 25, null);
		Go("wait 0.5", "click Achievements");
		Assert.Equal(new[] { true, true, false }, panel.stars.Select(s => s.activeSelf));
	}

	[Fact]
	public void TutorialOne_RunsThroughItsPrompts() {
		shell = Harness.Start();
		Go("click Tutorial", "click Tutorial Part 1", "click OK", "click OK", "click OK", "click OK", "click OK");
		Go("rclick #5", "click OK", "obj ZoomCard", "drag #5 AcquireDropZone", "click OK"); // zoom and play the Viper
		Go("dbl OppPlayer");
		Assert.Equal(49, opp.authority);
		Go("click OK", "rclick #9", "click OK", "click OK", "click OK", "obj ZoomCard", "click Play All", "click OK", "click OK");
		Go("rclick CenterRow 0", "click OK", "obj ZoomCard", "drag \"CardFab : CenterRow 0\" DiscardDropZone", "click OK",
			"drag ExplorerRow DiscardDropZone");
		Assert.Equal(new[] { "Explorer", "Trade Bot" }, me.discard.Select(c => c.def.name).OrderBy(n => n));
		Assert.Contains("End Part One", Go("click End Turn", "click OK"));
		Assert.Contains("Tutorial Part 2", Go("click OK"));
		Assert.Null(AppUi.Find());
	}

	[Theory]
	[InlineData("2", "Zoom in on your opponent's Barter World")]
	[InlineData("3", "Discard the Scout in your hand")]
	[InlineData("4", "Play The Hive")]
	public void TutorialParts_OpenWithTheirFirstPrompt(string part, string prompt) {
		shell = Harness.Start();
		Assert.Contains(prompt, Go("click Tutorial", "click Tutorial Part " + part));
	}

	[Fact]
	public void MissionAccess_NeedsThePreviousMission_HardModeTheNormalBoss() {
		shell = Harness.Start();
		var screen = Go("click Campaign", "click Chapter One", "click mission2");
		Assert.Contains("Complete the previous mission to unlock.", screen);
		Assert.DoesNotContain("Accept Mission", screen);
		Assert.Contains("\"Normal Mode\"", Go("click Normal Mode")); // hard mode needs the main package
		Registration.Instance.HasMainPackageVar.Value = true;
		Assert.Contains("\"Hard Mode\"", Go("click Normal Mode"));
		Assert.Contains("Complete normal mode to unlock.", Go("click mission1"));
		DataManager.Instance.SetData("levelcomplete.levels/pirates", 1);
		screen = Go("click Back", "click Chapter One");
		Assert.Contains("<gui/mission1>", screen);
		Assert.Contains("<gui/mission2-locked>", screen);
		Assert.Contains("Accept Mission", screen);
	}

	[Fact]
	public void GambitBroughtIntoChapterThree_PlaysAsABaseAndScrapsForItsEffect() {
		shell = Harness.Start();
		Registration.Instance.HasGabmbitsExpansion.Value = true;
		LevelManager.Instance.EarnGambit("Political Maneuver", 1);
		Go("click Campaign", "click Chapter Three", "click mission1", "click Accept Mission", "click Political Maneuver", "click Select");
		var gambit = me.mPermanents.Single();
		Assert.Equal(("Political Maneuver", CardLoc.Base), (gambit.def.name, gambit.loc));
		int trade = me.trade;
		shell.Play(gambit, PlayCardMode.Scrap);
		Assert.Equal(trade + 2, me.trade);
		Assert.Equal(CardLoc.Null, gambit.loc);
		Assert.Equal(game.Turn, game.turnThatPlayedGambit);
	}

	// Each level's campaign setter changes one rule of the game.
	[Theory]
	[InlineData("level12")] [InlineData("level25")] [InlineData("level20")] [InlineData("level26")] [InlineData("level31")]
	[InlineData("level32")] [InlineData("level33")] [InlineData("level34")] [InlineData("level34-hard")] [InlineData("level3")]
	[InlineData("level3-hard")] [InlineData("kingsbounty")] [InlineData("kingsbounty-hard")] [InlineData("colossus")]
	[InlineData("colossus-hard")] [InlineData("sardius")] [InlineData("sardius-hard")] [InlineData("level23")] [InlineData("level23-hard")]
	public void CampaignSetter_ChangesItsRule(string level) {
		Level(level);
		bool hard = level.EndsWith("-hard");
		switch (level.Split('-')[0]) {
		case "level12": // Boomtown: a Scout gives 2 trade
			shell.Play(me.hand.First(c => c.def.name == "Scout"));
			Assert.Equal(2, me.trade);
			break;
		case "level25": { // challenge mode: destroying a base becomes 3 combat, a discard for the opponent a draw and discard
			shell.Play(shell.Give(me, "Missile Mech"));
			Assert.Equal(9, me.combat);
			shell.Give(opp, "Imperial Fighter");
			game.CreateCardIntoGame("Scout", opp, opp.deck, CardLoc.Deck);
			var scout = opp.deck.Last();
			EndTurn(); // the fortress plays the Fighter, draws the Scout and discards it
			Assert.Contains(scout, opp.discard);
			break;
		}
		case "level20": { // the cheapest ship in the trade row is smuggled at the end of a turn
			var cheapest = game.CenterRowCardList.MinBy(c => c.def.tradeCost);
			EndTurn();
			Assert.Contains(cheapest, me.discard);
			break;
		}
		case "level26": { // acquired cards go to the hand
			game.SetTrade(me, 20);
			var card = game.centerRow[0];
			shell.Dbl(card);
			Assert.Contains(card, me.hand);
			break;
		}
		case "level31": { // scrapped cards go to the opponent's discard pile
			var explorer = shell.Give(me, "Explorer");
			shell.Play(explorer);
			shell.Play(explorer, PlayCardMode.Scrap);
			Assert.Contains(explorer, opp.discard);
			break;
		}
		case "level32": // an attack counts only if it defeats the heretics
			game.SetCombat(me, opp.authority - 1);
			Go("dbl OppPlayer");
			Assert.Equal(20, opp.authority);
			break;
		case "level33": { // Machine Cult ships in the trade row cost the player nothing
			game.CreateCardIntoGame("Trade Bot", null, game.mainDeck, CardLoc.MainDeck); // the next card into the row
			var bot = game.mainDeck.Last();
			game.SetTrade(me, 10);
			shell.Dbl(game.CenterRowCardList.First(c => c.def.faction != "Machine Cult"));
			Assert.Equal((CardLoc.CenterRow, 0), (bot.loc, bot.def.tradeCost));
			break;
		}
		case "level34": // the player starts each turn with 6 trade; the hard setter makes the guard's bases outposts
			if (hard) Assert.All(opp.TotalDeck.Where(c => c.def.IsBase), c => Assert.True(c.def.isOutpost));
			else Assert.Equal(6, me.trade);
			break;
		case "level3": // surviving to turn 20 (40 in hard mode) wins
			game.Turn = 20;
			EndTurn();
			if (hard) Assert.NotSame(me, game.Winner); // the swarm, drawing a card a turn, may win its next turn
			else Assert.Same(me, game.Winner);
			break;
		case "kingsbounty": // at its turn's end the hunters draw 4 and a card costing 1 (2 in hard mode) joins them
			EndTurn();
			Assert.Equal(hard ? 2 : 1, opp.hand.Single(c => c.def.tradeCost > 0).def.tradeCost);
			Assert.Equal(5, opp.hand.Count);
			break;
		case "colossus": { // the Colossus gains trade (and in hard mode combat) with each turn
			int gain = game.Turn / 2 + 1;
			game.EndTurn();
			Assert.Equal((gain, hard ? gain : 0), (opp.trade, opp.combat));
			break;
		}
		case "sardius": { // a gambit every fourth turn: Frontier Fleet at 4, two random ones from turn 16 in hard mode, none between
			game.Turn = hard ? 15 : 3;
			EndTurn();
			var gambits = opp.mPermanents.Where(c => c.def.IsGambit).Select(c => c.def.name).ToList();
			if (hard) Assert.Equal(2, gambits.Count);
			else Assert.Equal(new[] { "Frontier Fleet" }, gambits);
			game.EndTurn();
			Assert.DoesNotContain("flash \"Adding", Go("wait 0.5"));
			break;
		}
		case "level23": // solar winds: six cards drawn, one discarded (the computer keeps all six in hard mode)
			EndTurn();
			Assert.Equal((6, hard ? 0 : 1), (opp.hand.Count, opp.discardAtStart));
			break;
		}
	}

	[Fact]
	public void RemoveGambits_TakesOneOfEach() {
		Harness.Start();
		LevelManager.Instance.EarnGambit("Bold Raid", 2);
		LevelManager.Instance.EarnGambit("Energy Shield", 1);
		LevelManager.Instance.RemoveGambits(new System.Collections.Generic.List<string> { "Bold Raid", "Energy Shield" });
		Assert.Equal((1, 0), (LevelManager.Instance.GetOwnedGambitCount("Bold Raid"), LevelManager.Instance.GetOwnedGambitCount("Energy Shield")));
	}

	// Each tracker as Achievements parses it, against one game state: the first bound passes, the second fails.
	[Theory]
	[InlineData("turn", "morethan='10'", "morethan='11'")]
	[InlineData("auth", "morethan='40'", "morethan='41'")]
	[InlineData("authDif", "lessthan='15'", "lessthan='14'")]
	[InlineData("authFromBase", "morethan='6'", "morethan='7'")]
	[InlineData("tradeFromBase", "lessthan='5'", "lessthan='4'")]
	[InlineData("purchasedShip", "card='Cutter' morethan='1'", "card='Cutter' morethan='2'")]
	[InlineData("purchasedType", "type='base' morethan='1'", "type='base' morethan='2'")]
	[InlineData("cardInDeck", "card='Scout' card2='Viper' lessthan='10'", "card='Scout' card2='Viper' lessthan='9'")]
	[InlineData("cardDiffInDeck", "faction='Federation' morethan='1'", "faction='Federation' morethan='2'")]
	[InlineData("diffFactionInDeck", "morethan='2'", "morethan='3'")]
	[InlineData("basesInGame", "outpost='yes' lessthan='1'", "outpost='yes' lessthan='0'")]
	[InlineData("gambitUsed", "lessthan='4'", "lessthan='3'")]
	[InlineData("maxCombat", "morethan='12'", "morethan='13'")]
	[InlineData("totalScrap", "morethan='3'", "morethan='4'")]
	[InlineData("scrap", "faction='Machine Cult' morethan='1'", "faction='Machine Cult' morethan='2'")]
	[InlineData("scrapDifFactions", "morethan='2'", "morethan='3'")]
	[InlineData("drawnCard", "morethan='4'", "morethan='5'")]
	public void AchievementTracker_PassesAndFails(string tracker, string pass, string fail) {
		Harness.Start();
		var g = new GameState();
		g.StartSinglePlayerLevel("levels/level1", new SinglePlayerNewGameInfo());
		GamePlayer me = g.localPlayer, opp = g.remotePlayer;
		g.Turn = 10;
		me.authority = 40;
		opp.authority = 25;
		(g.authCameFromBases, g.tradeCameFromBases, g.turnThatPlayedGambit, g.totalScrapHandDiscard) = (6, 5, 4, 3);
		(g.combatDealtInThisTurn, g.maxCombatDealtInOneTurn, g.addDrawnCardsThisTurn, g.additionalDrawnCards) = (12, 7, 4, 1);
		g.purchasedCards.Add(g.CreateCard(me, -1, me.discard, "Cutter", CardLoc.Discard));
		g.purchasedCards.Add(g.CreateCard(opp, -1, opp.discard, "Cutter", CardLoc.Discard));
		g.purchasedCards.Add(g.CreateCard(opp, -1, opp.discard, "Blob Wheel", CardLoc.Discard));
		g.CreateCard(me, -1, me.mPermanents, "Trading Post", CardLoc.Base);
		g.CreateCard(me, -1, me.mPermanents, "Blob Wheel", CardLoc.Base);
		g.scrapedCards.Add(g.CreateCard(me, -1, null, "Explorer", CardLoc.Null));
		g.scrapedCards.Add(g.CreateCard(me, -1, null, "Trade Bot", CardLoc.Null));
		var doc = new XmlDocument();
		doc.LoadXml($"<achievements><a star='1'><{tracker} {pass}/></a><a star='2'><{tracker} {fail}/></a></achievements>");
		Achievements.Instance.ParseAchievements(doc.DocumentElement);
		var data = Achievements.Instance.achievementDatas;
		Assert.True(data[0].trackers.Single().IsAchieved(g));
		Assert.False(data[1].trackers.Single().IsAchieved(g));
	}
}
