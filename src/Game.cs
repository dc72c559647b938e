/*
 * Holds the game-state data types. GamePlayer keeps one player's resources and card zones (hand,
 * deck, played, discard and permanents) and answers queries about bases, outposts and whether a
 * target can be attacked. SelectedExpansions converts expansion flags to and from a bit field and
 * a semicolon-separated string. The remaining classes carry player setup info, per-card context
 * and player effects. StartGame needs game to be set first, because it builds and shuffles the
 * deck through the shared GameState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityExtensions;

/// <summary>
/// Empty base type; the subclasses carry the data for the entries in a player's effects list.
/// </summary>
public class GamePlayerEffect {}

public class DiscardCardGameEffect : GamePlayerEffect {
	public int Value;
	public bool ScrapCard;
}

public class StartTurnGameEffect : GamePlayerEffect {}

public class GamePlayer {
	public int PlayerId;
	public string name;
	public string avatar;
	
	public GameState game;

	public int trade;
	public int combat;
	public int authority;
	public int discardAtStart = 0;
	
	public AiBehavior ai;

	public List<GamePlayerEffect> effects = new List<GamePlayerEffect>();
	
	public List<GameCard> hand = new List<GameCard>();
	public List<GameCard> deck = new List<GameCard>();
	public List<GameCard> played = new List<GameCard>();
	public List<GameCard> discard = new List<GameCard>();
	
	public List<GameCard> mPermanents = new List<GameCard>();
	
	public bool IsAi { get { return ai != null; } }
	
	/// <summary>
	/// Builds a new list on each call, in the order hand, deck, played, discard, permanents, so
	/// editing the result does not touch the zones.
	/// </summary>
	public List<GameCard> TotalDeck {
		get {
			List<GameCard> ret = new List<GameCard>();
			ret.AddRange(hand);
            ret.AddRange(deck);
            ret.AddRange(played);
            ret.AddRange(discard);
            ret.AddRange(mPermanents);
			return ret;
		}
	}
	
	public void StartGame(int draw) {
		// The starting deck is eight Scouts and two Vipers, shuffled, and the player begins with
		// 50 authority.
		game.CreateCards(this, deck, 8, "Scout", CardLoc.Deck);
		game.CreateCards(this, deck, 2, "Viper", CardLoc.Deck);
		
		CardUtils.Shuffle (deck, game.rand);
		
		trade = 0;
		combat = 0;
		authority = 50;
		
        StartGameDraw (draw);
	}
	
	public void StartGameDraw (int draw)
	{
		// Draws from the end of the deck list, which serves as the top. draw must not exceed
		// deck.Count, or indexing throws ArgumentOutOfRangeException.
		for (int i = 0; i < draw; ++i) {
			var c = deck[deck.Count-1];
			deck.RemoveAt(deck.Count-1);
			c.loc = CardLoc.Hand;
			hand.Add(c);
		}
	}
	
	public override string ToString ()
	{
		return name + "(" + PlayerId + ")";
	}
	
	public bool HasOutposts {
		get {
			foreach(GameCard gc in Permanents) {
				if(gc.def.isOutpost) {
					return true;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Counts bases among the permanents only; BaseCountInPlay also adds bases in the played zone.
	/// </summary>
	public int RealBaseCount {
		get {
			int count = 0;
			foreach(GameCard gc in Permanents) {
				if(gc.def.IsBase) {
					++count;
				}
			}
			return count;
		}
	}
	
	public int BaseCountInPlay {
		get {
			int count = RealBaseCount;
			foreach(GameCard gc in played) {
				if(gc.def.IsBase) {
					++count;
				}
			}
			return count;
		}
	}
	
	static IEnumerable<GameCard> FilterBases(List<GameCard> lst) {
		foreach(GameCard gc in lst) {
			if(gc.def.IsBase) {
				yield return gc;
			}
		}
	}
	
	public IEnumerable<GameCard> RealBases {
		get {
			return FilterBases(mPermanents);
		}
	}
	
	public IEnumerable<GameCard> Permanents {
		get {
			return mPermanents;
		}
	}
	
	/// <summary>
	/// An outpost can always be attacked. Any other base can be attacked only when its owner has no
	/// outpost, and a card that is not a base never can.
	/// </summary>
	public bool IsBaseAttackable(GameCard gc) {
		if(!gc.def.IsBase) {
			return false;
		}
		if(gc.def.isOutpost) {
			return true;
		}
		return !HasOutposts;
	}
	
	public bool IsPlayerAttackable {
		get {
			return !HasOutposts;
		}
	}
	
	/// <summary>
	/// Counts the cards in all five zones for which the filter returns true.
	/// </summary>
	public int	EveryCard(GameCardFilterDelegate dlg) {
		int ret = 0;
		foreach(GameCard permanentCard in mPermanents) {
			ret += dlg(permanentCard) ? 1 : 0;
		}
		foreach(GameCard discardCard in discard) {
			ret += dlg(discardCard) ? 1 : 0;
		}
		foreach(GameCard handCard in hand) {
			ret += dlg(handCard) ? 1 : 0;
		}
		foreach(GameCard deckCard in deck) {
			ret += dlg(deckCard) ? 1 : 0;
		}
		foreach(GameCard playedCard in played) {
			ret += dlg(playedCard) ? 1 : 0;
		}
		return ret;
	}
	
	/// <summary>
	/// Same count, limited to permanents, hand and played; deck and discard are left out.
	/// </summary>
	public int EveryCardInPlay(GameCardFilterDelegate dlg) {
		int ret = 0;
		foreach(GameCard permanentCard in mPermanents) {
			ret += dlg(permanentCard) ? 1 : 0;
		}
		foreach(GameCard handCard in hand) {
			ret += dlg(handCard) ? 1 : 0;
		}
		foreach(GameCard playedCard in played) {
			ret += dlg(playedCard) ? 1 : 0;
		}
		return ret;
	}

	/// <summary>
	/// i counts down from the top. With 10 cards, PeekDeck(0) returns deck[9], and an i of 10 or
	/// more returns null.
	/// </summary>
	public GameCard PeekDeck(int i) {
		int j = deck.Count - i - 1;
		if(j < 0) {
			return null;
		}
		return deck[j];
	}
	
	public int TotalDeckCount {
		get {
			return mPermanents.Count + hand.Count + deck.Count + played.Count + discard.Count;
		}
	}
	
	public void AddPermanent(GameCard gc) {
		mPermanents.Add (gc);
	}
	
	public void RemovePermanent(GameCard gc) {
		mPermanents.Remove (gc);
	}
}

public class SinglePlayerNewGameInfo {
    public List<String> importedGambits = new List<string>();
};

public class SelectedExpansions {
    public const int ANY = 128;
    
    public bool Gambits;
    public bool GambitsCardsOnly;
    public bool GambitsShipsOnly;
    public bool CrisisBasesAndShips;
    
    public SelectedExpansions() {}
    /// <summary>
    /// Bit 1 sets Gambits, 2 GambitsCardsOnly, 4 GambitsShipsOnly and 8 CrisisBasesAndShips, so 10
    /// sets CardsOnly and Crisis. Higher bits such as ANY are ignored, and BitField rebuilds the
    /// value from the four flags.
    /// </summary>
    public SelectedExpansions(int bits) {
        if ((bits & 1) == 1) {
            Gambits = true;
        }
        if ((bits & 2) == 2) {
            GambitsCardsOnly = true;
        }
        if ((bits & 4) == 4) {
            GambitsShipsOnly = true;
        }
        if ((bits & 8) == 8) {
            CrisisBasesAndShips = true;
        }
    }
    
    public int BitField {
        get {
            int ret = 0;
                        
            if (Gambits) ret += 1;
            if (GambitsCardsOnly) ret += 2;
            if (GambitsShipsOnly) ret += 4;
            if (CrisisBasesAndShips) ret += 8;
            
            return ret;
        }
    }
    
    /// <summary>
    /// Only the three listed expansions are accepted, and any other value throws. Gambits has no
    /// case here, so it can be set only through the field or the bit-field constructor.
    /// </summary>
    public void SetExpansion(StarRalmsExpansion exp, bool set) {
        switch (exp) {
            case StarRalmsExpansion.CrisisBasesAndShips:
                CrisisBasesAndShips = set;
                break;
            case StarRalmsExpansion.GambitCardsOnly:
                GambitsCardsOnly = set;
                break;
            case StarRalmsExpansion.GambitShipsOnly:
                GambitsShipsOnly = set;
                break;
            default: throw new Exception("SetExpansion(): " + exp);
        }
    }
    
    public bool HasExpansion(StarRalmsExpansion exp) {
        switch (exp) {
            case StarRalmsExpansion.CrisisBasesAndShips:
                return CrisisBasesAndShips;
            case StarRalmsExpansion.GambitCardsOnly:
                return GambitsCardsOnly;
            case StarRalmsExpansion.GambitShipsOnly:
                return GambitsShipsOnly;
            default: throw new Exception("SetExpansion(): " + exp);
        }
    }
    
    /// <summary>
    /// The order is fixed as crisis_bnb, gambits_ships, gambits_cards. With ships and crisis set,
    /// the result is "crisis_bnb;gambits_ships"; with none set, it is an empty string.
    /// </summary>
    public override string ToString() {
        List<String> list = new List<String>();
        
        if (HasExpansion(StarRalmsExpansion.CrisisBasesAndShips)) {
            list.Add("crisis_bnb");
        }
        if (HasExpansion(StarRalmsExpansion.GambitShipsOnly)) {
            list.Add("gambits_ships");
        }
        if (HasExpansion(StarRalmsExpansion.GambitCardsOnly)) {
            list.Add("gambits_cards");
        }
        
        return String.Join(";", list.ToArray());
    }
}

[System.Serializable]
public class InitGamePlayerInfo {
	public string Name;
	public string Avatar;
	public string aiType;
	
	public InitGamePlayerInfo (string aname, string avatar) {
		Name = aname;
		Avatar = avatar;
		aiType = null;
	}
	
	public InitGamePlayerInfo (string aname, string avatar, string aityp) {
		Name = aname;
		Avatar = avatar;
		aiType = aityp;
	}
}

public class GameContext {
	public GameCard card;
	public object ability;
	public string source;
	public AiBehavior ai;
	
	public GameContext() {}
	public GameContext(GameCard c, string src, object obj = null) {
		card = c;
		source = src;
		ability = obj;
	}
}
