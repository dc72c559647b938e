/*
 * Holds the full state of a two-player deck-building card match and applies rule-level changes to
 * it. A match is set up in one of three ways: from a level XML resource, from fresh options, or
 * from a saved StartGameInfo snapshot. Play then moves cards between the trade deck, the five-slot
 * center row, the explorer row and each player's deck, hand, played area, bases and discard. Local
 * changes are reported through NotifyCardMoved and SetPlayerVar, which update the UI and, when a
 * NetworkManager exists, send the change to the peer. The Rcv* methods and ReceiveCardMoved apply
 * changes reported by the peer, finding cards by the ids that CreateCard records. The campaign
 * setter chosen at setup can veto stat changes, redirect acquisitions and scraps, and react at
 * turn end.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class GameState
{	
	/// <summary>
	/// Snapshot rebuilt at the end of every setup path and on each turn change in
	/// EndTurnBookkeeping.
	/// </summary>
	public StartGameInfo StartTurnState { get; set; }
	public string LevelStr { get; set;}
	
	/// <summary>
	/// Drops a leading "levels/" (7 characters), e.g. "levels/intro" gives "intro"; any other value
	/// is returned unchanged. Requires LevelStr to be set.
	/// </summary>
	public string LevelStrShort {
		get {
			if(LevelStr.StartsWith("levels/")) {
				return LevelStr.Substring(7);
			}
			return LevelStr;
		}
	}

	public int OnlineGameId;
    public int Turn;
	private GameMode mGameMode;
	/// <summary>
	/// Counts cards with the Blob faction played this turn, except Mech World; reset to 0 in
	/// EndTurnBookkeeping.
	/// </summary>
	public int blobsPlayedThisTurn;
	public int basesPlayedThisTurn;
	public IAppUi Ui;
	public GamePlayer currentPlayer;
	private bool mPlayingCard;
	/// <summary>
	/// Sums only authority that TrackAuthority reports from the local player's bases; it is never
	/// reset per turn.
	/// </summary>
	public int authCameFromBases;
	public int tradeCameFromBases;
	/// <summary>
	/// High-water mark of combatDealtInThisTurn. That counter is zeroed in EndTurn, not in
	/// EndTurnBookkeeping, so a turn passed through RcvEndTurn leaves it unchanged.
	/// </summary>
	public int maxCombatDealtInOneTurn;
	public int combatDealtInThisTurn;
	/// <summary>
	/// Folded into additionalDrawnCards as a running maximum at EndTurn, then zeroed.
	/// </summary>
	public int addDrawnCardsThisTurn;
	public int additionalDrawnCards;
	/// <summary>
	/// Counts the local player's scraps whose previous location was hand or discard; see ScrapCard.
	/// </summary>
	public int totalScrapHandDiscard;
	/// <summary>
	/// Index equals the player's PlayerId; index 0 always moves first after setup.
	/// </summary>
	public GamePlayer[] players = new GamePlayer[2];
	
	/// <summary>
	/// Setup fills the center row from index 0, while RefillCenterRow later takes from the end of
	/// the list.
	/// </summary>
	public List<GameCard> mainDeck = new List<GameCard>();
    /// <summary>
    /// Fixed five slots; null marks an empty slot, which CenterRowCardList skips.
    /// </summary>
    public GameCard[] centerRow = new GameCard[5];
    /// <summary>
    /// FillCenterRow creates a new Explorer whenever this list empties, so explorers never run out.
    /// </summary>
    public List<GameCard> explorerRow = new List<GameCard>();
	public SelectedExpansions StartExpansions = new SelectedExpansions();
	
	/// <summary>
	/// Accepts only the exact strings "true" and "false"; any other value, e.g. "True", throws. A
	/// missing attribute returns def.
	/// </summary>
	private bool GetBoolAttr(XmlNode node, string attr, bool def)
	{
		if(node.Attributes[attr] != null) {
			string v = node.Attributes[attr].Value;
			if(v=="true")
				return true;
			if(v=="false")
				return false;
			throw new Exception("Invalid bool " + v);
		} else {
			return def;
		}
	}
	
	/// <summary>
	/// Unlike GetBoolAttr, tolerates a null node and returns def for it, which lets callers pass
	/// the result of SelectSingleNode directly.
	/// </summary>
	private string GetXmlAttr(XmlNode node, string attr, string def)
	{
		if(node == null)
			return def;
		if(node.Attributes[attr] != null)
		{
			return node.Attributes[attr].Value;
		} else {
			return def;
		}
	}

	/// <summary>
	/// Counts entries in purchasedCards that match the selector; each copy bought counts
	/// separately.
	/// </summary>
	public int GetCardCount(cardSelector selector)
	{
		return purchasedCards.FindAll(c => selector.Invoke(c)).Count;
	}

	/// <summary>
	/// Ids handed out by CreateCards start at 100 and increase by one per card; CreateCard called
	/// with a negative id picks the highest mapped id plus one instead.
	/// </summary>
	private int mNextCardId = 100;
	/// <summary>
	/// Every card built by CreateCard is entered here by id; FindCard and all network replays
	/// resolve cards through this map.
	/// </summary>
	private Dictionary<int, GameCard> mCardMap = new Dictionary<int, GameCard>();
	
	/// <summary>
	/// Shuffles use this generator; restoring from a snapshot replaces it with one built from the
	/// saved seed.
	/// </summary>
	public RandGen rand = new RandGen();

	private CampaignSetter mCampaignSetting;
	public CampaignSetter Campaign { get { return mCampaignSetting; } }

	public GamePlayer otherPlayer {
		get { return currentPlayer == players[0] ? players[1] : players[0]; }
	}

	/// <summary>
	/// Picks the seat this device controls. PassAndPlay: whoever's turn it is. SinglePlayer with an
	/// AI in seat 1, or MultiHost: seat 0. Any other case, including MultiClient: seat 1.
	/// </summary>
	public GamePlayer localPlayer {
		get {
			if(mGameMode == GameMode.PassAndPlay)
				return currentPlayer;
			if(mGameMode == GameMode.SinglePlayer && players[1].IsAi)
				return players[0];
			if(mGameMode == GameMode.MultiHost)
				return players[0];
			return players[1];
		}
	}

	public GamePlayer remotePlayer {
		get {
			GamePlayer local = localPlayer;
			return local == players[0] ? players[1] : players[0];
		}
	}

	/// <summary>
	/// Seat 0 is checked first, so if both authorities are at or below 0, players[1] is returned as
	/// winner.
	/// </summary>
	public GamePlayer Winner {
		get {
			if(players[0].authority <= 0)
				return players[1];
			if(players[1].authority <= 0)
				return players[0];
			return null;
		}
	}

	public bool IsEnded { get { return Winner != null; } }

	/// <summary>
	/// Builds a new list on each call, keeping center-row order and leaving out empty slots.
	/// </summary>
	public List<GameCard> CenterRowCardList {
		get {
			List<GameCard> list = new List<GameCard>();
			for(int i = 0; i < centerRow.Length; i ++) {
				if(centerRow[i] != null)
					list.Add(centerRow[i]);
			}
			return list;
		}
	}

    /// <summary>
    /// Stays -1 until the first gambit is scrapped, then holds the Turn it happened on.
    /// </summary>
    public int turnThatPlayedGambit = -1;
	/// <summary>
	/// Filled by AcquireCard through TrackPurchasedCard and by snapshot restore; AcquireToHand does
	/// not add to it.
	/// </summary>
	public List<GameCard> purchasedCards = new List<GameCard>();
	public List<GameCard> scrapedCards = new List<GameCard>();

	/// <summary>
	/// Removes up to qty copies by name from the trade deck so cards pre-placed by a level are not
	/// also for sale. Starter cards are skipped, and the loop stops at the first copy it cannot
	/// find.
	/// </summary>
	private void RemoveFromTradeDeck(string card, int qty)
	{
		if(card == "Scout" || card == "Viper" || card == "Explorer")
			return;

		for(int i=0;i<qty;i++) {
			bool found = false;
			for(int j=0;j<mainDeck.Count;j++)
			{
				if(mainDeck[j].def.name == card) {
					mainDeck.RemoveAt(j);
					found = true;
					Debug.Log("!!! Removed from trade deck " + card);
					break;
				}
			}
			if(!found) {
				return;
			}
		}
	}

    /// <summary>
    /// Builds a single-player match from a level XML: campaign setter, trade deck, explorer, each
    /// player's deck, bases, discard, opening draw and AI, then the center row and any imported
    /// gambits. The order matters because card definitions must exist before cards are created and
    /// localPlayer needs both seats in place.
    /// </summary>
    public void StartSinglePlayerLevel(string level, SinglePlayerNewGameInfo start)
	{
		DateTime now = DateTime.Now;
		// This Unity seed only affects the random start-player choice below; deck shuffles use
		// rand.
		UnityEngine.Random.seed = (int) now.Ticks;

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(AppUtils.LoadTextResource(level, "xml"));
		Turn = 1;
		LevelStr = level;
		mGameMode = GameMode.SinglePlayer;
		
		mCampaignSetting = null;
		// The optional "setting" attribute names a type that is created by reflection and cast to
		// CampaignSetter.
		string campaign = GetXmlAttr(doc.SelectSingleNode("level"), "setting", null);
		if(campaign != null) {
			Debug.Log("=== Creating campaign setting " + campaign);
			mCampaignSetting = (CampaignSetter) Activator.CreateInstance(Type.GetType(campaign));
		} else {
			mCampaignSetting = new CampaignSetter();
		}
		// Card definitions are set up here before any card below is created by name.
		mCampaignSetting.SetupCardDefs();
		
		XmlNode tradeDeck = doc.SelectSingleNode("level/tradedeck");
		// With no tradedeck node, or maindeck="true", the campaign builds the standard trade deck,
		// and the promo flags select expansions. Otherwise the deck is the node's explicit card
		// list.
		if(tradeDeck == null || GetXmlAttr(tradeDeck, "maindeck", "false").Equals("true")) 
		{
			SelectedExpansions exp = new SelectedExpansions();
			if(tradeDeck != null) {
				if(GetXmlAttr(tradeDeck, "promos1", "false").Equals("true"))
					exp.GambitsShipsOnly = true;
				if(GetXmlAttr(tradeDeck, "promos2", "false").Equals("true"))
					exp.CrisisBasesAndShips = true;
			}
			mCampaignSetting.CreateTradeDeck(this, mainDeck, exp);
		}
		else
		{
			foreach(XmlNode card in tradeDeck.SelectNodes("card")) {
				int qty = int.Parse(card.Attributes["qty"].Value);
				string cardname = card.Attributes["name"].Value;
				CreateCards(null, mainDeck, qty, cardname, CardLoc.MainDeck);
			}
			// Compared as a string with a default of "true", so only the exact value "true" (or a
			// missing attribute) shuffles.
			if(GetXmlAttr(tradeDeck, "shuffle", "true") == "true")
				CardUtils.Shuffle(mainDeck, rand);
		}
		
		CreateCards(null, explorerRow, 1, "Explorer", CardLoc.ExplorerRow);
		XmlNode nlevel = doc.SelectSingleNode("level");
		// curplayeridx is the seat given to the first player node, and seat 0 moves first. So "ai"
		// puts the first node in seat 1, letting the second node's player start, while "random"
		// does this half the time. Any other value, or none, keeps 0.
		int curplayeridx = 0;
		string startPlayer = GetXmlAttr(nlevel, "startplayer", null);
		if("random".Equals(startPlayer))
		{
			if(UnityEngine.Random.Range(0,2) == 0)
				curplayeridx = 1;
		}
		else if("player".Equals(startPlayer))
			curplayeridx = 0;
		else if("ai".Equals(startPlayer))
			curplayeridx = 1;
		Debug.Log("Randomizing start player idx=" + curplayeridx);

		foreach(XmlNode playernode in doc.SelectNodes("level/player"))
		{
			GamePlayer pl = new GamePlayer();
			pl.PlayerId = curplayeridx;
			pl.game = this;
			pl.name = playernode.Attributes["name"].Value;
			pl.avatar = null;
			// Authority defaults to 50 when the attribute is absent.
			if(playernode.Attributes["authority"] != null) {
				pl.authority = int.Parse( playernode.Attributes["authority"].Value );
			} else {
				pl.authority = 50;
			}
			
			XmlNode deckNode = playernode.SelectSingleNode("deck");
			if(deckNode != null) {
				foreach(XmlNode card in deckNode.SelectNodes("card")) {
					int qty = int.Parse(card.Attributes["qty"].Value);
					string cardname = card.Attributes["name"].Value;
					CreateCards(pl, pl.deck, qty, cardname, CardLoc.Deck);
					RemoveFromTradeDeck(cardname, qty);
				}
				if(GetBoolAttr(deckNode, "shuffle", true)) {
					CardUtils.Shuffle(pl.deck, rand);
				} else {
					// Note: This is because they'll pull from the top of this list instead of the bottom
					pl.deck.Reverse();
				}
			} else  {
				// With no deck node, the player gets the standard starter deck of 8 Scouts and 2
				// Vipers, shuffled.
				CreateCards(pl, pl.deck, 8, "Scout", CardLoc.Deck);
				CreateCards(pl, pl.deck, 2, "Viper", CardLoc.Deck);
                CardUtils.Shuffle(pl.deck, rand);
			}
			
			// Cards listed under bases, and under discard below, are also removed from the trade
			// deck.
			XmlNode basesNode = playernode.SelectSingleNode("bases");
			if(basesNode != null)
			{
				foreach(XmlNode card in basesNode.SelectNodes("card")) {
					int qty = int.Parse(card.Attributes["qty"].Value);
					string cardname = card.Attributes["name"].Value;
					CreateCards(pl, pl.mPermanents, qty, cardname, CardLoc.Base);
					RemoveFromTradeDeck(cardname, qty);
				}
			}

			XmlNode discardNode = playernode.SelectSingleNode("discard");
			if(discardNode != null)
			{
				foreach(XmlNode card in discardNode.SelectNodes("card")) {
					int qty = int.Parse(card.Attributes["qty"].Value);
					string cardname = card.Attributes["name"].Value;
					CreateCards(pl, pl.discard, qty, cardname, CardLoc.Discard);
					RemoveFromTradeDeck(cardname, qty);
				}
			}
			
			// A "draw" attribute overrides the default hand size: 3 for seat 0 and 5 for seat 1.
			if(playernode.Attributes["draw"] != null) {
				pl.StartGameDraw(int.Parse(playernode.Attributes["draw"].Value));
			} else {
				// The starting player draws fewer cards
				pl.StartGameDraw(curplayeridx==0 ? 3 : 5);
			}
			
			if(playernode.Attributes["ai"] != null) {
				string ai = playernode.Attributes["ai"].Value;
				pl.ai = AiBehavior.Create(ai);
			}
			
			pl.avatar = GetXmlAttr(playernode, "avatar", null);
			players[curplayeridx] = pl;
			curplayeridx = curplayeridx==1 ? 0 : 1;  // Need to do the first player second for cards such as Test Drone.
		}
		
		// Deals the first five trade-deck cards into the center row; the trade deck must hold at
		// least five cards here.
		for(int i = 0; i < centerRow.Length; i ++) {
			centerRow[i] = mainDeck[0];
			mainDeck.RemoveAt(0);
			centerRow[i].loc = CardLoc.CenterRow;
		}
		
		// Imported gambits go to the local player's bases, so this has to run after both seats are
		// filled.
		if(start.importedGambits != null) {
			GamePlayer h = localPlayer;
			foreach(string card in start.importedGambits) {
				CreateCards(h, h.mPermanents, 1, card, CardLoc.Base);
			}
		}
		
		currentPlayer = players[0];
		mCampaignSetting.OnGameCreated(this);
		// Taken after the campaign's OnGameCreated hook, so the snapshot includes whatever that
		// hook changed.
		StartTurnState = new StartGameInfo(this);
	}
	
	/// <summary>
	/// Runs only when GambitsCardsOnly is set: shuffles a copy of all gambit definitions and deals
	/// two to each seat, which needs at least four gambits.
	/// </summary>
	private void StartGambits(SelectedExpansions exp)
	{
		if(exp.GambitsCardsOnly) {
			List<GameCardDef> g = new List<GameCardDef>(CardDefs.Instance.Gambits);
			Debug.Log("Dealing " + g.Count + " gambits");
			CardUtils.Shuffle(g, rand);
			DealGambitsToPlayer(g, players[0], 2);
			DealGambitsToPlayer(g, players[1], 2);
		}
	}
	
	/// <summary>
	/// Takes definitions from the front of the shared list and removes each one, so the second
	/// player never receives the same gambit.
	/// </summary>
	private void DealGambitsToPlayer(List<GameCardDef> g, GamePlayer pl, int qty)
	{
		for(int i = 0; i < qty; i ++) {
			GameCardDef def = g[0];
			CreateCards(pl, pl.mPermanents, 1, def.name, CardLoc.Base);
			g.RemoveAt(0);
		}
	}

    /// <summary>
    /// Starts a fresh match from options: standard trade deck, one Explorer, seat 0 draws 3 and
    /// moves first, seat 1 draws 5, then the center row and gambits. If both seats have AI types,
    /// LevelStr ends up naming seat 1's type.
    /// </summary>
    public void StartGame(GameMode mode, InitGamePlayerInfo[] initplayers, SelectedExpansions exp)
    {
        Turn = 1;
		mGameMode = mode;

		mCampaignSetting = new CampaignSetter();
		mCampaignSetting.SetupCardDefs();
		mCampaignSetting.CreateTradeDeck(this, mainDeck, exp);
		
        CreateCards(null, explorerRow, 1, "Explorer", CardLoc.ExplorerRow);

		// Built from the bitfield so StartExpansions is a separate object from the caller's exp.
		StartExpansions = new SelectedExpansions(exp.BitField);
		
        for(int pli = 0; pli < 2; pli ++ ) {
            players[pli] = new GamePlayer();
			players[pli].PlayerId = pli;
            players[pli].game = this;
            players[pli].name = initplayers[pli].Name;
			players[pli].avatar = initplayers[pli].Avatar;
			if(initplayers[pli].aiType != null)
			{
				players[pli].ai = AiBehavior.Create(initplayers[pli].aiType);
				LevelStr = "VsAi-" + initplayers[pli].aiType;
			}
        }
		players[0].StartGame(3);
		players[1].StartGame(5);

        for(int i = 0; i < centerRow.Length; i ++) {
            centerRow[i] = mainDeck[0];
			mainDeck.RemoveAt(0);
			centerRow[i].loc = CardLoc.CenterRow;
        }

        currentPlayer = players[0];
		
		StartGambits(exp);

		StartTurnState = new StartGameInfo(this);
	}

	/// <summary>
	/// Restores a match from a snapshot, keeping the saved card ids so later network messages and
	/// FindCard resolve to the same cards.
	/// </summary>
	public void StartGame(GameMode mode, StartGameInfo info)
	{
		mGameMode = mode;
		if(info.Campaign == null) {
			mCampaignSetting = new CampaignSetter();
		} else {
			mCampaignSetting = (CampaignSetter) Activator.CreateInstance(Type.GetType(info.Campaign));
		}
		mCampaignSetting.SetupCardDefs();

		Turn = info.CurrentTurn;
		blobsPlayedThisTurn = info.blobsPlayedThisTurn;
		basesPlayedThisTurn = info.basesPlayedThisTurn;

		StartGameCardInfo.FillGameCard(this, null, mainDeck, info.MainDeck, CardLoc.MainDeck);
		StartGameCardInfo.FillGameCard(this, null, explorerRow, info.Explorers, CardLoc.ExplorerRow);

		for(int pli = 0; pli < 2; pli ++) {
			players[pli] = new GamePlayer();
			players[pli].PlayerId = pli;
			players[pli].name = info.Players[pli].Name;
			players[pli].game = this;
			if(info.Players[pli].aiType != null) {
				players[pli].ai = AiBehavior.Create(info.Players[pli].aiType);
			}
			players[pli].authority = info.Players[pli].Authority;
			players[pli].trade = info.Players[pli].Trade;
			players[pli].combat = info.Players[pli].Combat;
			players[pli].discardAtStart = info.Players[pli].DiscardAtStart;
			players[pli].avatar = info.Players[pli].Avatar;
			StartGameCardInfo.FillGameCard(this, players[pli], players[pli].deck, info.Players[pli].Deck, CardLoc.Deck);
			StartGameCardInfo.FillGameCard(this, players[pli], players[pli].hand, info.Players[pli].Hand, CardLoc.Hand);
			StartGameCardInfo.FillGameCard(this, players[pli], players[pli].mPermanents, info.Players[pli].Bases, CardLoc.Base);
			StartGameCardInfo.FillGameCard(this, players[pli], players[pli].discard, info.Players[pli].Discard, CardLoc.Discard);
			StartGameCardInfo.FillGameCard(this, players[pli], players[pli].played, info.Players[pli].Played, CardLoc.Played);
			foreach(GamePlayerEffect effect in info.Players[pli].gameEffects) {
				players[pli].effects.Add(effect);
			}
		}

		// Only slots present in the snapshot are filled; the rest keep their current value.
		for(int i = 0; i < info.CenterRow.Count; i ++) {
			centerRow[i] = CreateCard(null, info.CenterRow[i].CardId, null, info.CenterRow[i].CardName, CardLoc.CenterRow);
		}

		mNextAcquireTopDeck = info.NextAcquireTopDeck;
		mNextAcqBaseToGame = info.NextAcqBaseToGame;
		currentPlayer = players[info.CurrentPlayerIndex];
		LevelStr = info.Level;
		StartExpansions = new SelectedExpansions(info.ExpansionBitfield);
		OnlineGameId = info.OnlineGameId;

		authCameFromBases = info.authCameFromBases;
		tradeCameFromBases = info.tradeCameFromBases;
		turnThatPlayedGambit = info.turnThatPlayedGambit;
		additionalDrawnCards = info.additionalDrawnCards;
		maxCombatDealtInOneTurn = info.maxCombatDealtInOneTurn;
		combatDealtInThisTurn = info.combatDealtThisTurn;
		totalScrapHandDiscard = info.totalScrapedCount;
		// Scrapped and purchased cards may sit in no zone, so any id missing from the map is
		// rebuilt with location Null. Scrapped ones get localPlayer as owner, purchased ones get
		// no owner.
		foreach(StartGameCardInfo si in info.scrapedCards)
			scrapedCards.Add(FindCard(si.CardId) ?? CreateCard(localPlayer, si.CardId, null, si.CardName, CardLoc.Null));
		foreach(StartGameCardInfo si in info.purchasedCards)
			purchasedCards.Add(FindCard(si.CardId) ?? CreateCard(null, si.CardId, null, si.CardName, CardLoc.Null));

		// Reseeded last, so every shuffle after the restore follows the saved seed.
		rand = new RandGen(info.RandSeed);
		StartTurnState = new StartGameInfo(this);
	}

	/// <summary>
	/// Matches the local name against the two seats: seat 0 becomes MultiHost and seat 1
	/// MultiClient, which agrees with how localPlayer maps those modes. If neither name matches,
	/// this throws.
	/// </summary>
	public void StartOnlineGame(StartGameInfo info, string localPlayer)
	{
		if(info.Players[0].Name == localPlayer) {
			Debug.Log("Starting Online Game as MultiHost");
			StartGame(GameMode.MultiHost, info);
		} else if(info.Players[1].Name == localPlayer) {
			Debug.Log("Starting Online Game as MultiClient");
			StartGame(GameMode.MultiClient, info);
		} else {
			throw new Exception("Unable to find localPlayer " + localPlayer);
		}
	}

    public void PostStartGame()
    {
        GameLogScript.LogEntry("=== It is now " + currentPlayer.name + "'s turn. ===");
		Ui.ResetUi(true);
    }

	/// <summary>
	/// Takes the card in slot 0 out of the row, into drawPlayer's hand if one is given, then shifts
	/// the row left and refills the last slot from the trade deck. E.g. [A,B,C,D,E] loses A,
	/// becomes [B,C,D,E,null], and then [B,C,D,E,F]. Each shifted card is reported with its old
	/// index, and the refill card separately. Returns the new card, or null if the trade deck was
	/// empty.
	/// </summary>
	public GameCard RotateCenterRow(GamePlayer drawPlayer)
	{
		// Take the card in index 0 out of the row
		if(drawPlayer != null) {
			GameCard first = centerRow[0];
			first.NullLoc();
			first.loc = CardLoc.Hand;
			drawPlayer.hand.Add(first);
			first.owner = drawPlayer;
			NotifyCardMoved(first, CardMovedReason.RotateCenterRow, CardLoc.CenterRow, 0, null);
		} else {
			GameCard first = centerRow[0];
			first.NullLoc();
			NotifyCardMoved(first, CardMovedReason.RotateCenterRow, CardLoc.CenterRow, 0, null);
		}

		// Rotate
		for(int i = 1; i < centerRow.Length; i ++) {
			centerRow[i-1] = centerRow[i];
		}
		centerRow[centerRow.Length - 1] = null;
		
		// Draw replacement
		GameCard drawn = RefillCenterRow();

		// Reassign nums
		Ui.BeginSeq();
		for(int i = 1; i < centerRow.Length; i ++) {
			NotifyCardMoved(centerRow[i-1], CardMovedReason.RotateCenterRow, CardLoc.CenterRow, i, null);
		}
		Ui.CommitSeq();

		if(drawn != null) {
			NotifyCardMoved(drawn, CardMovedReason.FillCenterRow, CardLoc.MainDeck, -1, null);
		}

		return drawn;
	}

    /// <summary>
    /// Keeps the old location before moving the card, because the move notice must name where the
    /// card came from. The card goes to its owner's discard.
    /// </summary>
    public void DiscardCard(GameCard gc)
    {
		CardLoc oldloc = gc.loc;
		gc.NullLoc();
        gc.loc = CardLoc.Discard;
		gc.owner.discard.Add(gc);
		gc.ResetForPlay();
		NotifyCardMoved(gc, CardMovedReason.Discard, oldloc, -1, null);
    }
	
	private bool IsValidPlayerId(int playerid)
	{
		return playerid >= 0 && playerid < players.Length && players[playerid] != null;
	}

	/// <summary>
	/// Applies a peer's reshuffle. All ids are checked first so a bad list changes nothing. Then
	/// the discard and deck are cleared and the deck is rebuilt in the given order, whose last
	/// entry is drawn first.
	/// </summary>
	public void RcvShuffleDiscard(int playerid, List<int> order)
	{
		if(!IsValidPlayerId(playerid) || order == null) {
			Debug.LogError("Invalid shuffle for player " + playerid);
			return;
		}
		foreach(int cardid in order) {
			if(FindCard(cardid) == null) {
				Debug.LogError("Unable to find card " + cardid);
				return;
			}
		}
		GamePlayer pl = players[playerid];
		pl.discard.Clear();
		pl.deck.Clear();
		foreach(int cardid in order) {
			GameCard gc = FindCard(cardid);
			gc.loc = CardLoc.Deck;
			pl.deck.Add(gc);
		}
		Ui.ShuffleDiscard(pl);
	}
	
	/// <summary>
	/// Applies the discard locally first, then sends the same request to the peer.
	/// </summary>
	public void DiscardPlayerCards(GamePlayer pl, int redraw)
	{
		RcvDiscardPlayerCards(pl.PlayerId, redraw);
		NetworkManager.Instance.SendDiscardPlayerCards(pl, redraw);
	}
	
	/// <summary>
	/// Moves hand and played cards to the discard, leaving bases in place, then draws redraw cards
	/// one at a time. Because DrawCard reshuffles on an empty deck, the cards just discarded can be
	/// drawn again.
	/// </summary>
	public void RcvDiscardPlayerCards(int playerid, int redraw)
	{
		if(!IsValidPlayerId(playerid)) {
			Debug.LogError("Unable to find player " + playerid);
			return;
		}
		GamePlayer pl = players[playerid];
		// Gathered into one list so the UI gets a single CardsMoved call for all of them.
		List<GameCard> all = new List<GameCard>();
		all.AddRange(pl.hand);
		all.AddRange(pl.played);
		foreach(GameCard gc in all) {
			gc.NullLoc();
			gc.loc = CardLoc.Discard;
			gc.owner.discard.Add(gc);
			gc.ResetForPlay();
		}
		Ui.CardsMoved(all, CardMovedReason.Discard);
		Ui.BeginSeq();
		for(int i=0;i<redraw;i++) {
			DrawCard(pl);
		}
		Ui.CommitSeq();
	}

	/// <summary>
	/// Moves the whole discard on top of any cards still in the deck, then shuffles the full deck
	/// and tells the peer. An empty discard returns early with no shuffle and no message.
	/// </summary>
	private void ShuffleDiscard(GamePlayer pl)
	{
		if(pl.discard.Count == 0)
			return;
		foreach(GameCard gc in pl.discard) {
			pl.deck.Add(gc);
			gc.loc = CardLoc.Deck;
		}
		pl.discard.Clear();
		CardUtils.Shuffle(pl.deck, rand);
		if(NetworkManager.Instance != null) {
			NetworkManager.Instance.SendShuffleDiscard(pl);
		}
		Ui.ShuffleDiscard(pl);
	}

	/// <summary>
	/// Draws from the end of the deck list, stopping early if the deck runs out. Each card is sent
	/// to the peer on its own, while the UI gets one batch call at the end.
	/// </summary>
	private void DrawCardsInternal(GamePlayer pl, int count)
	{
		List<GameCard> drawn = new List<GameCard>();
		for(int i=0;i<count;i++) {
			if(pl.deck.Count == 0)
				break;
			GameCard t = pl.deck[pl.deck.Count - 1];
			pl.deck.RemoveAt(pl.deck.Count - 1);
			t.loc = CardLoc.Hand;
			pl.hand.Add(t);
			if(NetworkManager.Instance != null)
				NetworkManager.Instance.SendCardMoved(t, CardMovedReason.Draw, CardLoc.Deck, -1, null);
			drawn.Add(t);
		}
		Ui.CardsMoved(drawn, CardMovedReason.Draw);
	}
	
	/// <summary>
	/// Draws what the deck holds, reshuffles, then draws the rest. E.g. deck 2, count 5: draw 2,
	/// move the discard into the deck, then draw 3, or fewer if the new deck is smaller. A count of
	/// 0 or less does nothing.
	/// </summary>
	public void DrawCards(GamePlayer pl, int count)
	{
		if(count <= 0)
			return;
		if(pl.deck.Count >= count) {
			DrawCardsInternal(pl, count);
		} else {
			int val = pl.deck.Count;
			DrawCardsInternal(pl, val);
			ShuffleDiscard(pl);
			if(pl.deck.Count > 0) {
				DrawCardsInternal(pl, count - val);
			}
		}
	}

	/// <summary>
	/// Reshuffles only when the deck is already empty; if the discard is empty too, nothing is
	/// drawn.
	/// </summary>
	public void DrawCard(GamePlayer pl)
	{
        if(pl.deck.Count <= 0) {
            ShuffleDiscard(pl);
        }
		if(pl.deck.Count <= 0)
			return;
			
		GameCard t = pl.deck[pl.deck.Count - 1];
		pl.deck.RemoveAt(pl.deck.Count - 1);
        t.loc = CardLoc.Hand;
		pl.hand.Add(t);
		NotifyCardMoved(t, CardMovedReason.Draw, CardLoc.Deck, 0, null);
	}
	
	/// <summary>
	/// Passes the turn. End-of-turn hooks run on the outgoing player's played cards and bases, and
	/// the per-turn counters reset. The outgoing player's trade and combat are zeroed directly, so
	/// nothing is logged or sent for them. Then the current player switches, pending acquire
	/// modifiers clear, the peer is told, and a new snapshot is taken.
	/// </summary>
	private void EndTurnBookkeeping()
	{
		foreach(GameCard c in currentPlayer.played) {
			c.EndTurn();
		}
		foreach(GameCard c in currentPlayer.Permanents) {
			c.EndTurn();
		}		
		blobsPlayedThisTurn = 0;
		basesPlayedThisTurn = 0;
		Turn ++;
		currentPlayer.trade = 0;
		currentPlayer.combat = 0;
		currentPlayer = otherPlayer;
		
		Debug.Log(string.Format("EndTurn: currentplayer={0} other={1} local={2} remote={3}", currentPlayer, otherPlayer, localPlayer, remotePlayer));

		mNextAcquireTopDeck = 0;
		mNextAcqBaseToGame = 0;

		NetworkManager.Instance.SendEndTurn();
		StartTurnState = new StartGameInfo(this);
		GameLogScript.LogEntry("=== It is now " + currentPlayer.name + "'s turn. ===");
		Ui.ResetUi(true);
	}
	
	/// <summary>
	/// Skips EndTurn's stat folding and the campaign's EndTurn hook, going straight to bookkeeping.
	/// </summary>
	public void RcvEndTurn()
	{
		EndTurnBookkeeping();
	}

    // Called when user explicitly ends the turn
    public void EndTurn()
    {
		// Keeps the largest number of extra draws seen in any single turn.
		if(addDrawnCardsThisTurn > additionalDrawnCards)
			additionalDrawnCards = addDrawnCardsThisTurn;
		addDrawnCardsThisTurn = 0;
		combatDealtInThisTurn = 0;

		// The campaign hook may end the game; if it does, the turn is not passed.
		mCampaignSetting.EndTurn(this);
		if(IsEnded)
			return;

		EndTurnBookkeeping();
    }

	/// <summary>
	/// Sets authority to 0 through SetPlayerVar, which triggers the end-of-game handling unless the
	/// campaign vetoes the change.
	/// </summary>
	public void Concede(GamePlayer pl)
	{
		ShowMessage(pl.name + " concedes!", null);
		SetPlayerVar(pl, PlayerVar.Authority, 0, null);
	}

    /// <summary>
    /// For a human player with a pending start-of-turn discard, queues a discard effect for the
    /// smaller of hand size and pending count, then clears the pending count. E.g. pending 2, hand
    /// 1: discard 1. Returns whether an effect was queued.
    /// </summary>
    public bool AutoplayDiscard()
    {
        if(currentPlayer.discardAtStart > 0 && !currentPlayer.IsAi)
        {
           PushEffect(currentPlayer, 
              new DiscardCardGameEffect() { Value = Math.Min(currentPlayer.hand.Count,
                                                   currentPlayer.discardAtStart) });
           SetPlayerVar(currentPlayer, PlayerVar.DiscardAtStart, 0, null);
           return true;
        }
        return false;
    }
	
	/// <summary>
	/// For each of the current player's bases: fires the action if it is simple and triggered,
	/// refreshes ally availability, and fires a simple ally ability if one is available.
	/// </summary>
	public void AutoTriggerAbilities()
	{
		foreach(GameCard gc in currentPlayer.Permanents) {
			if(gc.def.actionAbility.IsSimple()) {
				if(gc.def.actionAbility.IsTriggered(gc)) {
					ActivateAction(gc, null);
				}
			}
			TriggerAllyAvailable(gc);
			if(IsAllyAvailable(gc)) {
				if(gc.def.allyAbility.IsSimple()) {
					ActivateAlly(gc, null);
				}
			}
		}
	}

	/// <summary>
	/// Returns the first reason to warn before ending the turn, or null if none applies. Checks run
	/// in this order: usable combat, spare trade, cards in hand, unused base ally abilities, unused
	/// base actions, then unused ally abilities on played cards.
	/// </summary>
	public string CanEndTurn()
	{
		// Is there combat left to use against an outpost
		if(currentPlayer.combat > 0) {
			// If the opponent has outposts, combat warns only if it can destroy one of them. E.g.
			// combat 3 against outposts of health 5 and 4 gives no warning.
			bool oppHasOutpost = false;
			foreach(GameCard gc in otherPlayer.Permanents) {
				if(gc.def.isOutpost) {
					oppHasOutpost = true;
					if(currentPlayer.combat >= gc.def.health) {
						return "You have unspent combat";
					}
				}
			}
			// Otherwise have to check if you can do >= to opponent's auth
			if(!oppHasOutpost) {
				// Special card
				if(currentPlayer.combat==1) {
					int eshield = otherPlayer.EveryCardInPlay(delegate(GameCard gc) {
						return gc.def.name == "Energy Shield";
					});
					if(eshield == 0) {
						return "You have unspent combat";
					}
				} else {
					return "You have unspent combat";
				}
			}
		}

		// Special case if you have trade to get an explorer
		if(currentPlayer.trade >= 2 && explorerRow.Count > 0) {
			return "You have unspent trade";
		}

		// Is there a card in the center row that can be bought
		int lowestCost = 100;
		foreach(GameCard gc in CenterRowCardList) {
			lowestCost = gc.def.tradeCost < lowestCost ? gc.def.tradeCost : lowestCost;
		}
		if(currentPlayer.trade >= lowestCost) {
			return "You have unspent trade";
		}

		if(currentPlayer.hand.Count > 0) {
			return "You still have cards in hand";
		}

		// Any bases with ally abilities available
		foreach(GameCard gc in currentPlayer.Permanents) {
			if(IsAllyAvailable(gc) && gc.def.allyAbility.IsUseful(this)) {
				return gc.def.name + " still has unused Ally abilities";
			}
		}

        // Any bases with unused abilities
		foreach(GameCard gc in currentPlayer.Permanents) {
			if(gc.IsActionAvailable()) {
				return gc.def.name + " still has unused abilities";
			}
		}
		// Any cards with ally abilities available
		foreach(GameCard gc in currentPlayer.played) {
			if(IsAllyAvailable(gc) && gc.def.allyAbility.IsUseful(this)) {
				return gc.def.name + " still has unused Ally abilities";
			}
		}
		
		return null;
	}

	/// <summary>
	/// A null gc attacks the opponent directly; otherwise it targets one of the opponent's bases.
	/// While the opponent has outposts, only an outpost may be targeted. A base attack needs combat
	/// at least equal to the base's health; otherwise nothing happens and combat is kept.
	/// </summary>
	public void AttackCard(GameCard gc)
	{
		if(currentPlayer.combat <= 0)
			return;

		// Outposts must be destroyed before anything else can be attacked
		bool oppHasOutposts = otherPlayer.HasOutposts;
		if(oppHasOutposts) {
			if(gc == null || !gc.def.isOutpost) {
				Ui.ShowMessage("Must attack outpost first");
				return;
			}
		}

		if(gc == null) {
			// Each opponent base's trigger adds a delta to the running total, and the result is
			// floored at 0. E.g. 5 combat and one base returning -2 gives 3.
			int combatAmt = currentPlayer.combat;
			foreach(GameCard card in otherPlayer.Permanents) {
				combatAmt += card.def.triggerAbility.ModifyPlayerCombat(this, combatAmt);
			}
			combatAmt = Math.Max(combatAmt, 0);

			// All combat is spent even if the campaign then rules the damage not applicable.
			SetCombat(currentPlayer, 0, null);
			
			if(mCampaignSetting.IsCombatApplicable(this, combatAmt)) {
				combatDealtInThisTurn += combatAmt;
				if(combatDealtInThisTurn > maxCombatDealtInOneTurn)
					maxCombatDealtInOneTurn = combatDealtInThisTurn;
				SetAuthority(otherPlayer, otherPlayer.authority - combatAmt, null);
			}
		} else {
			if(gc.owner==otherPlayer && gc.def.cardType == CardType.Base) {
				if(gc.def.health <= currentPlayer.combat) {
					SetCombat(currentPlayer, currentPlayer.combat - gc.def.health, null);
					DiscardCard(gc);
				}
			}
		}
	}

	/// <summary>
	/// The flag is set before the ability runs, so a repeat or nested call for the same card does
	/// nothing.
	/// </summary>
	public void ActivateAction(GameCard gc, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
	{
		if(gc.actionActivated)
			return;
		gc.actionActivated = true;
		ProcessAbilityWithInputs(gc.def.actionAbility, gc, "action", inputs);
	}

	public void ActivateAlly(GameCard gc, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
	{
		if(!IsAllyAvailable(gc))
			return;
		gc.allyActivated = true;
		ProcessAbilityWithInputs(gc.def.allyAbility, gc, "ally", inputs);
	}

	/// <summary>
	/// Pending counts of upcoming acquisitions to redirect: ships to the top of the deck, and bases
	/// straight into play. Each redirected acquisition uses one, and EndTurnBookkeeping clears
	/// both.
	/// </summary>
	private int mNextAcquireTopDeck = 0;
	private int mNextAcqBaseToGame = 0;

	public void SetNextAcquireTopDeck()
	{
		mNextAcquireTopDeck ++;
	}

	public void SetNextAcqBaseToGame()
	{
		mNextAcqBaseToGame ++;
	}

	public int NextAcquireTopDeck { get { return mNextAcquireTopDeck; } }
	public int NextAcqBaseToGame { get { return mNextAcqBaseToGame; } }

	/// <summary>
	/// Fills only the first empty slot, taking the last trade-deck card. Returns null if there is
	/// no empty slot or the trade deck is empty. Callers do the notifying.
	/// </summary>
	private GameCard RefillCenterRow()
	{
        for(int i = 0; i < centerRow.Length; i ++) {
            if(centerRow[i] == null) {
                if(mainDeck.Count==0) {
                    centerRow[i] = null;
					return null;
                }
                else {
                    centerRow[i] = mainDeck[mainDeck.Count - 1];
                    mainDeck.RemoveAt(mainDeck.Count - 1);
					centerRow[i].loc = CardLoc.CenterRow;
					return centerRow[i];
                }
            }
        }
		return null;
	}

	/// <summary>
	/// Adding to the end of the deck list puts the card on top, because draws take from the end.
	/// </summary>
	public void ToTopDeck(GameCard gc)
	{
		CardLoc oldloc = gc.loc;
		gc.NullLoc();
		gc.loc = CardLoc.Deck;
		gc.owner.deck.Add(gc);
		NotifyCardMoved(gc, CardMovedReason.ReturnToTopDeck, oldloc, -1, null);
	}

	/// <summary>
	/// Buys a center-row or explorer card straight into the current player's hand. Campaign hooks,
	/// purchase tracking and the pending redirects are all bypassed. It is reported as
	/// AcquireBaseToPlay, which ReceiveCardMoved also maps to the hand. Returns false if trade is
	/// short or the card is not for sale.
	/// </summary>
	public bool AcquireToHand(GameCard gc)
	{
		Debug.Log("Acquiring " + gc.def.name + "(" + gc.CardId + ")");
		if(gc.def.tradeCost > currentPlayer.trade)
			return false;
		if(gc.loc != CardLoc.CenterRow && gc.loc != CardLoc.ExplorerRow)
			return false;
		
		Ui.BeginSeq();
		gc.owner = currentPlayer;
		CardLoc oldloc = gc.loc;
		gc.NullLoc();
		gc.loc = CardLoc.Hand;
		gc.owner.hand.Add(gc);
		NotifyCardMoved(gc, CardMovedReason.AcquireBaseToPlay, oldloc, -1, null);
		SetTrade(currentPlayer, currentPlayer.trade - gc.def.tradeCost, null);
		
		// Refill center row
		FillCenterRow(oldloc, gc);

		Ui.CommitSeq();
		return true;
	}

	/// <summary>
	/// Buys a center-row or explorer card. The destination is checked in order: the campaign's hand
	/// rule first, then a pending top-deck redirect for ships, then a pending direct-play redirect
	/// for bases, and otherwise the discard. Each redirect uses one pending count.
	/// </summary>
	public bool AcquireCard(GameCard gc)
	{
		Debug.Log("Acquiring " + gc.def.name + "(" + gc.CardId + ")");
		if(gc.def.tradeCost > currentPlayer.trade)
			return false;
		if(gc.loc != CardLoc.CenterRow && gc.loc != CardLoc.ExplorerRow)
			return false;

		Ui.BeginSeq();
		gc.owner = currentPlayer;
		CardLoc oldloc = gc.loc;
		gc.NullLoc();

		if(mCampaignSetting.AcquireToHand(this, gc)) {
			gc.loc = CardLoc.Hand;
			gc.owner.hand.Add(gc);
			NotifyCardMoved(gc, CardMovedReason.AcquireBaseToPlay, oldloc, -1, null);
		} else if(mNextAcquireTopDeck>0 && gc.def.cardType == CardType.Ship) {
			gc.loc = CardLoc.Deck;
			gc.owner.deck.Add(gc);
			Debug.Log(gc.def.name + "(" + gc.CardId + ") acquired to top of deck");
			mNextAcquireTopDeck --;
			NotifyCardMoved(gc, CardMovedReason.AcquireTopDeck, oldloc, -1, null);
			Ui.ShowMessage(gc.def.name + " to top of deck", new GameContext(gc, string.Empty, null));
		} else if(mNextAcqBaseToGame > 0 && gc.def.cardType == CardType.Base) {
			gc.loc = CardLoc.Hand;
			gc.owner.hand.Add(gc);
			Debug.Log(gc.def.name + "(" + gc.CardId + ") Directly Into Play");
			mNextAcqBaseToGame --;
			NotifyCardMoved(gc, CardMovedReason.AcquireBaseToPlay, CardLoc.CenterRow, -1, null);
			PlayCard(gc, PlayCardMode.Play, null);
			Ui.ShowMessage(gc.def.name + " Directly Into Play", new GameContext(gc, string.Empty, null));
		} else {
			gc.loc = CardLoc.Discard;
			gc.owner.discard.Add(gc);
			Debug.Log(gc.def.name + "(" + gc.CardId + ") acquired");
			NotifyCardMoved(gc, CardMovedReason.Acquire, oldloc, -1, null);
		}
		// Recorded as a purchase whatever the destination, before trade is deducted and the row
		// refilled.
		TrackPurchasedCard(gc);
		SetTrade(currentPlayer, currentPlayer.trade - gc.def.tradeCost, null);

		// Refill center row
		FillCenterRow(oldloc, gc);
		
		mCampaignSetting.OnPostCardAcquired(this, gc);

		Ui.CommitSeq();
		return true;
	}

	/// <summary>
	/// A card bought from the center row is replaced by one refill. One bought from the explorer
	/// row is removed from that list, and a new Explorer is created with the next free id once the
	/// list is empty; the UI and peer are told about it.
	/// </summary>
	public void FillCenterRow(CardLoc prevloc, GameCard gc)
	{
		if(prevloc == CardLoc.CenterRow) {
			GameCard filled = RefillCenterRow();
			if(filled != null)
				NotifyCardMoved(filled, CardMovedReason.FillCenterRow, CardLoc.MainDeck, -1, null);
		} else if(prevloc == CardLoc.ExplorerRow) {
			explorerRow.Remove(gc);
			if(explorerRow.Count == 0) {
				GameCard newexp = CreateCard(null, -1, explorerRow, "Explorer", CardLoc.ExplorerRow);
				Ui.CardCreated(newexp);
				if(NetworkManager.Instance != null) {
					NetworkManager.Instance.SendCardCreated(newexp);
				}
			}
		}
	}

	public GameCard FindCard(int cardid)
	{
		if(mCardMap.ContainsKey(cardid)) {
			return mCardMap[cardid];
		} else {
			return null;
		}
	}

    /// <summary>
    /// Makes tgt take on a clone of copy's definition, keeping its own in origDef. When a card
    /// copies itself, its before-play ability is cleared so the copy does not trigger again, and no
    /// message is shown.
    /// </summary>
    public void CopyCard_StealthNeedle(GameCard tgt, GameCard copy, GameContext ctx)
	{
		if(tgt != copy)
			ShowMessage("Copying " + copy.def.name, ctx);
		tgt.origDef = tgt.def;
		tgt.def = copy.def.Clone();

		// NOTE: Needle doesn't copy its own ability, only other cards.
		if(tgt==copy) {
			tgt.def.beforePlayAbility = NullAbility.Instance;
		}
	}

	/// <summary>
	/// A negative id becomes the highest id in the map plus one, e.g. 140 if ids 100 to 139 exist,
	/// or 0 for an empty map. An id already in the map throws.
	/// </summary>
	public GameCard CreateCard(GamePlayer owner, int cardid, List<GameCard> dest, string name, CardLoc loc)
	{
		if(cardid < 0) {
			int maxval = -1;
			foreach(int key in mCardMap.Keys) {
				if(key > maxval) {
					maxval = key;
				}
			}
			cardid = maxval + 1;
		}
		GameCard gc = new GameCard(this, cardid, owner, CardDefs.Instance.GetDef(name));
		gc.loc = loc;
		if(dest != null)
			dest.Add(gc);
		if(mCardMap.ContainsKey(cardid)) {
			throw new Exception("Game State is inconsistent: " + cardid + " is already defined");
		}
		mCardMap[cardid] = gc;
		return gc;
	}

	/// <summary>
	/// Gives the new cards consecutive ids starting at mNextCardId.
	/// </summary>
	public void CreateCards(GamePlayer owner, List<GameCard> dest, int qty, string name, CardLoc loc)
	{
		for(int i = 0; i < qty; i ++) {
			CreateCard(owner, mNextCardId, dest, name, loc);
			mNextCardId ++;
		}
	}

    /// <summary>
    /// Only the local UI is told, and the card is reported as coming from the center row.
    /// </summary>
    public void CreateCardIntoGame(string name, GamePlayer owner, List<GameCard> dest, CardLoc loc)
    {
        GameCard gc = CreateCard(owner, -1, dest, name, loc);
        Ui.CardMoved(gc, CardMovedReason.Create, CardLoc.CenterRow, -1);
    }

    public void OnDisconnected() {
		Ui.EndGame(remotePlayer, "You have been disconnected");
	}

	public void OnOppDisconnected() {
		Ui.EndGame(localPlayer, "Your opponent disconnected");
	}

	/// <summary>
	/// Shows a peer's message without sending it back or writing it to the game log.
	/// </summary>
	public void RcvShowMessage(string title, GameContext ctx) {
		Ui.ShowMessage(title, ctx);
	}

	public void ShowMessage(string title, GameContext ctx = null) {
		Ui.ShowMessage(title, ctx);
		if(NetworkManager.Instance != null) {
			NetworkManager.Instance.SendShowMessage(title, ctx);
		}
		LogGameEntry(ctx, title);
	}


	/// <summary>
	/// Effects are appended at the end and PopEffect removes from the front, so they are handled
	/// first in, first out.
	/// </summary>
	public void PushEffect(GamePlayer pl, GamePlayerEffect effect)
	{
		pl.effects.Add(effect);
		Ui.PlayerEffectChanged(pl);
	}
	public void PopEffect(GamePlayer pl)
	{
		if(pl.effects.Count > 0) {
			pl.effects.RemoveAt(0);
			Ui.PlayerEffectChanged(pl);
		}
	}

	/// <summary>
	/// Wraps the card name in a rich-text color tag by faction; any other faction value gets white.
	/// </summary>
	public string LogCardString(GameCardDef def)
	{
		string clr = "white";
		if(def.faction == "Machine Cult")
			clr = "red";
		else if(def.faction == "Star Empire")
			clr = "yellow";
		else if(def.faction == "Federation")
			clr = "blue";
		else if(def.faction == "Blob")
			clr = "green";
		return string.Format("<color={0}>{1}</color>", clr, def.name);
	}

	
	public void ReturnToHand(GameCard gc)
	{
		GamePlayer pl = gc.owner;
		CardLoc loc = gc.loc;
		gc.NullLoc();
		gc.ResetForPlay();
		gc.loc = CardLoc.Hand;
		pl.hand.Add(gc);
		NotifyCardMoved(gc, CardMovedReason.ReturnToHand, loc, -1, null);
	}
	
	/// <summary>
	/// Prefixes entries from ally or scrap sources, e.g. "Ally:
	/// &lt;color=blue&gt;Name&lt;/color&gt; +2 Trade (Trade:5)".
	/// </summary>
	private void LogGameEntry(GameContext ctx, string msg)
	{
		if(ctx == null) {
			GameLogScript.LogEntry(msg);
		} else {
			string src = string.Empty;
			if(ctx.source == "ally")
				src = "Ally: ";
			else if(ctx.source == "scrap")
				src = "Scrap: ";
			
			GameLogScript.LogEntry(string.Format("{2}{0} {1}", LogCardString(ctx.card.def), msg, src));
		}
	}

	/// <summary>
	/// Shows the change and the new value. E.g. 3 to 5 gives "+2 Trade (Trade:5)", and 5 to 3 gives
	/// "-2 Trade (Trade:3)". No change gives "0 Trade (Trade:3)".
	/// </summary>
	private string DeltaString(int old, int v, string msg)
	{
		if(v > old) {
			return string.Format("+{0} {1} ({1}:{2})", v-old, msg, v);
		} else {
			return string.Format("{0} {1} ({1}:{2})", v-old, msg, v);
		}
	}
	
	/// <summary>
	/// Central stat setter. The campaign may veto first. Trade and combat are always logged, while
	/// authority and pending discards are logged only when they rise. The UI always gets the old
	/// value. The peer is told only when informnet is set. After any accepted change, whatever the
	/// variable, authority at or below 0 ends the game for both sides.
	/// </summary>
	private void SetPlayerVar(GamePlayer pl, PlayerVar pv, int v, bool informnet, GameContext ctx)
	{
		// Invariants at the gamestate level
		if(!mCampaignSetting.IsChangeApplicable(pl, pv, v)) {
			return;
		}
	
		int old;
		switch(pv)
		{
			case PlayerVar.Trade:
				old = pl.trade;
				pl.trade = v;
				LogGameEntry(ctx, DeltaString(old, v, "Trade"));
				break;
			case PlayerVar.Authority:
				old = pl.authority;
				pl.authority = v;
				if(v > old)
				{
					LogGameEntry(ctx, DeltaString(old, v, "Authority"));
				}
				break;
			case PlayerVar.Combat:
				old = pl.combat;
				pl.combat = v;
				LogGameEntry(ctx, DeltaString(old, v, "Combat"));
				break;
			case PlayerVar.DiscardAtStart:
				old = pl.discardAtStart;
				pl.discardAtStart = v;
				if(v > old)
				{
					LogGameEntry(ctx, pl.name + " is discarding " + v);
				}
				break;
			
			default: throw new Exception("Invalid Var");
		}

		Ui.PlayerVarChanged(pl, pv, old, ctx);
		if(informnet && NetworkManager.Instance != null) {
			NetworkManager.Instance.SendSetPlayerVar(pl, pv, v, ctx);
		}
		if(pl.authority <= 0) {
			NetworkManager.Instance.SendEndGame();
			if(localPlayer == pl) {
				Ui.EndGame(remotePlayer, "You have been defeated.");
			} else {
				Ui.EndGame(localPlayer, "You have won!");
			}
		}
	}
	
	/// <summary>
	/// Passes informnet false, so the peer's change is not sent back to it.
	/// </summary>
	public void RcvSetPlayerVar(int playerid, PlayerVar pv, int v, GameContext ctx)
	{
		if(!IsValidPlayerId(playerid)) {
			Debug.LogError("Unable to find player " + playerid);
			return;
		}
		GamePlayer pl = players[playerid];
		SetPlayerVar(pl, pv, v, false, ctx);
	}
	
	private void SetPlayerVar(GamePlayer pl, PlayerVar pv, int v, GameContext ctx)
	{
		SetPlayerVar(pl, pv, v, true, ctx);
	}
	
	public void SetTrade(GamePlayer pl, int v, GameContext ctx = null)
	{
		SetPlayerVar(pl, PlayerVar.Trade, v, ctx);
	}
	
	public void SetCombat(GamePlayer pl, int v, GameContext ctx = null)
	{
		SetPlayerVar(pl, PlayerVar.Combat, v, ctx);
	}
	
	public void SetAuthority(GamePlayer pl, int v, GameContext ctx)
	{
		SetPlayerVar(pl, PlayerVar.Authority, v, ctx);
	}

	/// <summary>
	/// Adds delta to the pending start-of-turn discard count rather than replacing it.
	/// </summary>
	public void DiscardAtStart(GamePlayer pl, int delta, GameContext ctx)
	{
		SetPlayerVar(pl, PlayerVar.DiscardAtStart, pl.discardAtStart + delta, ctx);
	}

	/// <summary>
	/// Replays a move reported by the peer. Draw removes the last card of the owner's deck instead
	/// of searching for gc, so the two decks must be in the same order. A center-row fill takes the
	/// first empty slot, as RefillCenterRow does. Acquired cards become the current player's.
	/// Reasons without a case are only logged, but the UI is still told.
	/// </summary>
	public void ReceiveCardMoved(int cardid, CardMovedReason reason, CardLoc prevloc, int previdx)
	{
		GameCard gc = FindCard(cardid);
		if(gc == null) {
			Debug.LogError("Unable to find card " + cardid);
			return;
		}
		switch(reason)
		{
		case CardMovedReason.PlayBase:
			gc.owner.hand.Remove(gc);
			gc.owner.AddPermanent(gc);
			gc.loc = CardLoc.Base;
			break;
		case CardMovedReason.PlayShip:
			gc.owner.hand.Remove(gc);
			gc.owner.played.Add(gc);
			gc.loc = CardLoc.Played;
			break;
		case CardMovedReason.Discard:
			gc.NullLoc();
			gc.owner.discard.Add(gc);
			gc.loc = CardLoc.Discard;
			break;
		case CardMovedReason.Scrap:
			gc.NullLoc();
			break;
		case CardMovedReason.Draw:
			gc.owner.deck.RemoveAt(gc.owner.deck.Count-1);
			gc.owner.hand.Add(gc);
			gc.loc = CardLoc.Hand;
			break;
		case CardMovedReason.FillCenterRow:
			mainDeck.Remove(gc);
			gc.loc = CardLoc.CenterRow;
			for(int i=0;i<centerRow.Length;i++) {
				if(centerRow[i] == null) {
					centerRow[i] = gc;
					break;
				}
			}
			break;
		case CardMovedReason.ReturnToTopDeck:
			gc.NullLoc();
			gc.loc = CardLoc.Deck;
			gc.owner.deck.Add(gc);
			break;
		case CardMovedReason.ReturnToHand:			
			gc.NullLoc();
			gc.loc = CardLoc.Hand;
			gc.owner.hand.Add(gc);
			break;
		case CardMovedReason.Acquire:
		case CardMovedReason.AcquireTopDeck:
		case CardMovedReason.AcquireBaseToPlay:
			gc.NullLoc();
			gc.owner = currentPlayer;
			if(reason == CardMovedReason.Acquire) {
				gc.loc = CardLoc.Discard;
				gc.owner.discard.Add(gc);
			} else if(reason == CardMovedReason.AcquireBaseToPlay) {
				gc.loc = CardLoc.Hand;
				gc.owner.hand.Add(gc);
			} else {
				gc.loc = CardLoc.Deck;
				gc.owner.deck.Add(gc);
			}
			break;
		default:
			Debug.Log("Unknown reason " + reason);
			break;
		}
		
		Ui.CardMoved(gc, reason, prevloc, previdx);
	}
	
	/// <summary>
	/// Single path for local moves: the UI first, then the peer if a NetworkManager exists.
	/// </summary>
	private void NotifyCardMoved(GameCard c, CardMovedReason reason, CardLoc prevloc, int previdx,
		GameContext ctx)
	{
		Ui.CardMoved(c, reason, prevloc, previdx);
		if(NetworkManager.Instance != null) {
			NetworkManager.Instance.SendCardMoved(c, reason, prevloc, previdx, ctx);
		}
	}
	
	private void ProcessAbilities(List<CardAbility> abilities, GameCard gc, string src)
	{
		foreach(CardAbility ability in abilities)
		{
			ProcessAbility(ability, gc, src);
		}
	}
	
	/// <summary>
	/// Uses the AI routine when the current player has an AI attached, and the normal routine
	/// otherwise.
	/// </summary>
	private void ProcessAbility(CardAbility a, GameCard gc, string src)
	{
        GameContext ctx = new GameContext();
		ctx.card = gc;
		ctx.source = src;
		ctx.ability = a;
		if(currentPlayer.ai != null) {
            ctx.ai = currentPlayer.ai;
			a.AI_Process(ctx);
        } else {
            a.Process(ctx);
        }
	}
		
	/// <summary>
	/// Plays a card from the current player's hand. The before-play ability runs here only for an
	/// AI. Ships go to played, anything else to bases. Base triggers hear about the play, then the
	/// play ability runs and Blob plays are counted. After that come the card's simple triggered
	/// action, a refresh of ally availability across played cards and bases, simple allies, and
	/// simple available base actions.
	/// </summary>
	public void ForcePlayCard(GameCard c, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
	{
		if(c.def.IsBase)
			basesPlayedThisTurn ++;

        currentPlayer.hand.Remove(c);
		if(currentPlayer.IsAi)
        	ProcessAbilityWithInputs(c.def.beforePlayAbility, c, "play", inputs);

        if(c.def.cardType == CardType.Ship) {
            currentPlayer.played.Add(c);
            c.loc = CardLoc.Played;
            NotifyCardMoved(c, CardMovedReason.PlayShip, CardLoc.Hand, -1, null);
        } else {
            currentPlayer.AddPermanent(c);
            c.loc = CardLoc.Base;
            NotifyCardMoved(c, CardMovedReason.PlayBase, CardLoc.Hand, -1, null);
        }
		
		// A base is added before this loop, so its own trigger also sees it being played.
		foreach(GameCard gc in currentPlayer.Permanents) {
			gc.def.triggerAbility.CardPlayed(c);
		}

		ProcessAbilityWithInputs(c.def.playAbility, c, "play", inputs);
		if(c.HasFaction("Blob") && !c.def.name.Equals("Mech World")) {
			blobsPlayedThisTurn ++;
		}

		if(c.def.actionAbility.IsSimple()) {
			if(c.def.actionAbility.IsTriggered(c)) {
				ActivateAction(c, null);
			}
		}
		foreach(GameCard gc in currentPlayer.played) {
			TriggerAllyAvailable(gc);
		}
		foreach(GameCard gc in currentPlayer.Permanents) {
			TriggerAllyAvailable(gc);
		}
		foreach(GameCard gc in currentPlayer.played) {
			if(gc.def.allyAbility.IsSimple()) {
				ActivateAlly(gc, null);
			}
		}
		foreach(GameCard gc in currentPlayer.Permanents) {
			if(gc.def.allyAbility.IsSimple()) {
				ActivateAlly(gc, null);
			}
		}
		foreach(GameCard gc in currentPlayer.Permanents) {
			if(gc.IsActionAvailable()) {
				if(gc.def.actionAbility.IsSimple()) {
					ActivateAction(gc, null);
				}
			}
		}
	}
	
	/// <summary>
	/// An AI player ignores inputs and resolves the ability itself; a human's choices arrive in
	/// inputs.
	/// </summary>
	private void ProcessAbilityWithInputs(CardAbility ab, GameCard c, string ctxmode, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
	{
		GameContext ctx = new GameContext();
		ctx.card = c;
		ctx.source = ctxmode;
		ctx.ability = ab;
		if(currentPlayer.IsAi) {
            ctx.ai = currentPlayer.ai;
			ab.AI_Process(ctx);
		} else {
			ab.ProcessWithInputs(ctx, inputs);
		}
	}

	/// <summary>
	/// Any mode other than these four is ignored.
	/// </summary>
	public void PlayCard(GameCard c, PlayCardMode mode, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
	{
		switch(mode)
		{
		case PlayCardMode.Play:
			ForcePlayCard(c, inputs);
			break;
		case PlayCardMode.Ally:
			ActivateAlly(c, inputs);
			break;
		case PlayCardMode.Activate:
			ActivateAction(c, inputs);
			break;
		case PlayCardMode.Scrap:
			ScrapCardAction(c, inputs);
			break;
		}
	}

	/// <summary>
	/// An unused ally ability counts as available only when another card of the same faction is
	/// among the owner's played cards or bases.
	/// </summary>
	public bool CheckAllyAvailable(GameCard c)
	{
		if(c.allyActivated)
			return false;
		if(c.def.allyAbility.IsNull())
			return false;
		foreach(GameCard gc in c.owner.played) {
			if(gc != c && gc.IsSameFaction(c)) {
				return true;
			}
		}
		foreach(GameCard gc in c.owner.Permanents) {
			if(gc != c && gc.IsSameFaction(c)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Reads the cached flag set by TriggerAllyAvailable rather than rechecking factions.
	/// </summary>
	public bool IsAllyAvailable(GameCard c)
	{
		return c.allyAvailable && !c.allyActivated;
	}

	/// <summary>
	/// Only ever sets the flag from false; it never clears it.
	/// </summary>
	public void TriggerAllyAvailable(GameCard c)
	{
		if(c.allyActivated || c.allyAvailable)
			return;
		if(c.def.allyAbility.IsNull())
			return;
		c.allyAvailable = CheckAllyAvailable(c);
	}

	/// <summary>
	/// Runs the scrap ability first, if asked, while the card is still in place. The campaign may
	/// swap the card through ref and decides whether it stays in play. If the owner changed, the
	/// previous location is relabeled as the other player's hand or discard. Scrap tracking, the
	/// gambit turn and a center-row refill follow.
	/// </summary>
	public void ScrapCard(GameCard gc, bool processAbilities, Dictionary<CardAbility, List<CardAbilityInput>> inputs) 
	{
		if(processAbilities)
			ProcessAbilityWithInputs(gc.def.scrapAbility, gc, "scrap", inputs);
		
		CardLoc prevloc = gc.loc;
		GamePlayer prevowner = gc.owner;
		
		bool keepInGame = mCampaignSetting.ScrapCard(this, ref gc);
		if(!keepInGame) {
			gc.NullLoc();
		}
		if(gc.owner != prevowner) {
			if(prevloc == CardLoc.Hand)
				prevloc = CardLoc.OtherPlayerHand;
			else if(prevloc == CardLoc.Discard)
				prevloc = CardLoc.OtherPlayerDiscard;
		}
		NotifyCardMoved(gc, CardMovedReason.Scrap, prevloc, -1, null);
		
		// Uses the owner and location as they stand after the campaign hook, so a relabeled
		// location does not count toward totalScrapHandDiscard.
		if(gc.owner == localPlayer) {
			if(prevloc == CardLoc.Hand || prevloc == CardLoc.Discard)
				totalScrapHandDiscard ++;
			scrapedCards.Add(gc);
		}
		
        if(gc.def.IsGambit && turnThatPlayedGambit == -1)
            turnThatPlayedGambit = Turn;

		if(prevloc == CardLoc.CenterRow) {
			GameCard filled = RefillCenterRow();
			if(filled != null)
				NotifyCardMoved(filled, CardMovedReason.FillCenterRow, CardLoc.MainDeck, -1, null);
		}
	}
	
	public void ScrapCard(GameCard gc)
	{
		ScrapCard(gc, false, null);
	}
	
	public void ScrapCardAction(GameCard gc, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
	{
		ScrapCard(gc, true, inputs);
	}
	
	/// <summary>
	/// Counts authority only from bases the local player owns.
	/// </summary>
	public void TrackAuthority(GameCard sourceCard, int authValue)
	{
		if(sourceCard.def.IsBase && sourceCard.owner == localPlayer) {
			authCameFromBases += authValue;
		}
	}
	
	public void TrackTrade(GameCard sourceCard, int tradeValue)
	{
		if(sourceCard.def.IsBase && sourceCard.owner == localPlayer) {
			tradeCameFromBases += tradeValue;
		}
	}
    
	public void TrackPurchasedCard(GameCard gc)
	{
		purchasedCards.Add(gc);
	}
}
