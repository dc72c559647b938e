/*
 * Snapshots a game into plain serializable data and rebuilds it from text. StartGameInfo copies
 * the GameState's counters, flags, random seed and card piles, turning each pile into
 * StartGameCardInfo entries through FillCardInfo. It then adds one StartGamePlayerInfo per player,
 * which does the same for that player's stats, piles and effects. The parameterless constructors
 * let the deserializer create empty objects, and field initializers give each list an empty
 * instance at construction. Deserialize parses the text and then insists on exactly two players.
 */
using System;
using System.Collections.Generic;

public class StartGamePlayerInfo
{
	public string Name;
	public string aiType;
	public string Avatar;
	public int Authority;
	public int Trade;
	public int Combat;
	public int DiscardAtStart;
	public List<StartGameCardInfo> Deck = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Hand = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Bases = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Discard = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Played = new List<StartGameCardInfo>();
	public List<GamePlayerEffect> gameEffects = new List<GamePlayerEffect>();

	public StartGamePlayerInfo()
	{
	}

	public StartGamePlayerInfo(GamePlayer pl)
	{
		Name = pl.name;
		// Stores the AI's TypeName only for AI players; human players get null.
		aiType = pl.IsAi ? pl.ai.TypeName : null;
		Avatar = pl.avatar;
		Authority = pl.authority;
		Trade = pl.trade;
		Combat = pl.combat;
		DiscardAtStart = pl.discardAtStart;
		StartGameCardInfo.FillCardInfo(Deck, pl.deck);
		StartGameCardInfo.FillCardInfo(Hand, pl.hand);
		// The Bases list is filled from mPermanents.
		StartGameCardInfo.FillCardInfo(Bases, pl.mPermanents);
		StartGameCardInfo.FillCardInfo(Discard, pl.discard);
		StartGameCardInfo.FillCardInfo(Played, pl.played);
		gameEffects.AddRange(pl.effects);
	}
}

public class StartGameInfo
{
	public string Campaign;
	public string Level;
	public int CurrentTurn;
	public int blobsPlayedThisTurn;
	public int basesPlayedThisTurn;
	public int NextAcquireTopDeck;
	public int NextAcqBaseToGame;
	public int CurrentPlayerIndex;
	public int ExpansionBitfield;
	public int OnlineGameId;
	public int authCameFromBases;
	public int tradeCameFromBases;
	public int turnThatPlayedGambit;
	public int additionalDrawnCards;
	public int maxCombatDealtInOneTurn;
	public int combatDealtThisTurn;
	public int totalScrapedCount;
	public uint RandSeed;
	public List<StartGameCardInfo> MainDeck = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> Explorers = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> CenterRow = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> purchasedCards = new List<StartGameCardInfo>();
	public List<StartGameCardInfo> scrapedCards = new List<StartGameCardInfo>();
	public List<StartGamePlayerInfo> Players = new List<StartGamePlayerInfo>();

	public StartGameInfo()
	{
	}

	public StartGameInfo(GameState game)
	{
		Campaign = game.Campaign.GetType().FullName;
		Level = game.LevelStr;
		CurrentTurn = game.Turn;
		blobsPlayedThisTurn = game.blobsPlayedThisTurn;
		basesPlayedThisTurn = game.basesPlayedThisTurn;
		NextAcquireTopDeck = game.NextAcquireTopDeck;
		NextAcqBaseToGame = game.NextAcqBaseToGame;
		// Saved as a position in game.players; IndexOf gives -1 when currentPlayer is not in the
		// array.
		CurrentPlayerIndex = Array.IndexOf(game.players, game.currentPlayer);
		ExpansionBitfield = game.StartExpansions.BitField;
		OnlineGameId = game.OnlineGameId;
		authCameFromBases = game.authCameFromBases;
		tradeCameFromBases = game.tradeCameFromBases;
		turnThatPlayedGambit = game.turnThatPlayedGambit;
		additionalDrawnCards = game.additionalDrawnCards;
		maxCombatDealtInOneTurn = game.maxCombatDealtInOneTurn;
		combatDealtThisTurn = game.combatDealtInThisTurn;
		totalScrapedCount = game.totalScrapHandDiscard;
		RandSeed = game.rand.Seed;
		StartGameCardInfo.FillCardInfo(MainDeck, game.mainDeck);
		StartGameCardInfo.FillCardInfo(Explorers, game.explorerRow);
		StartGameCardInfo.FillCardInfo(CenterRow, game.CenterRowCardList);
		StartGameCardInfo.FillCardInfo(purchasedCards, game.purchasedCards);
		StartGameCardInfo.FillCardInfo(scrapedCards, game.scrapedCards);
		foreach (GamePlayer pl in game.players) {
			Players.Add(new StartGamePlayerInfo(pl));
		}
	}

	/// <summary>
	/// Throws from SanityCheck when the parsed object lacks a valid player list, so callers never
	/// receive such an object.
	/// </summary>
	public static StartGameInfo Deserialize(string txt)
	{
		StartGameInfo info = MyDeserializer.DeserializeObject<StartGameInfo>(txt);
		info.SanityCheck();
		return info;
	}

	public void SanityCheck()
	{
		// A null list and any count other than 2, such as 1 or 3, both throw.
		if (Players == null || Players.Count != 2) {
			throw new Exception("StartGameInfo must hold 2 players");
		}
	}
}
