/*
 * Scores center-row cards for the AI's acquisitions using per-card rankings read from an XML
 * resource. The constructor turns each card element into a CardRanking with a base value, a
 * minimum and a list of adjustments, and builds each adjustment by reflection from its element
 * name. CardRanking.CalcValue adds the adjustments to the base and returns -1 below the minimum.
 * BuyCardRating adds a bonus for bases when the next acquired base goes into play.
 * BuildAcquireList refreshes the AI's counts and passes these ratings to GameAI.Consider, and
 * TryAcquire orders the chosen cards by cost according to pending acquire effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;

public class RankingAiBehavior : DarwinAiBehavior
{
  /// <summary>
  /// Keyed by card name; BuyCardRating indexes it directly, so rating a card that has no entry
  /// throws KeyNotFoundException.
  /// </summary>
  protected Dictionary<string, CardRanking> mRankings;
    
  public RankingAiBehavior()
  {
    mRankings = new Dictionary<string, CardRanking>();

    string filename = GetRankingXmlFilename();
    Debug.Log("Loading ranking xml " + filename);
    string text = AppUtils.LoadTextResource(filename, "xml");
    XmlDocument doc = new XmlDocument();
    doc.LoadXml(text);
    // Each card needs name and base attributes and an adjustments child; minvalue defaults to 0. A
    // parse failure is logged with the card name and rethrown, so construction fails.
    foreach(XmlNode node in doc.SelectNodes("//rankings/card")) 
    {
      try 
      {
        CardRanking ranking = new CardRanking()
        {
          Card = node.Attributes["name"].Value,
          BaseValue = float.Parse(node.Attributes["base"].Value),
	  MinValue = int.Parse(node.GetAttr("minvalue", "0"))
        };
        foreach(XmlNode adj in node.SelectSingleNode("adjustments").ChildNodes)
        {
          // Only elements become adjustments; comments and text nodes are skipped.
          if (adj.GetType() == typeof(XmlElement))
          {
            ranking.Adjustments.Add(ParseAdjustment(adj as XmlElement));
          }
        }
        
        // A repeated card name replaces the earlier ranking.
        mRankings[ranking.Card] = ranking;
      }
      catch(Exception ex)
      {
        Debug.Log("Error parsing " + node.Attributes["name"].Value + " ex:" + ex);
	throw ex;
      }
    }

    // Warns about every defined card that has no ranking.
    foreach(string s in CardDefs.Instance.cardDefs.Keys)
    {
      if (!mRankings.ContainsKey(s))
      {
        Debug.LogWarning(s + " not found in " + filename);
      }
    }
  }
  
  /// <summary>
  /// Virtual so a subclass can read a different ranking resource with the same format.
  /// </summary>
  public virtual string GetRankingXmlFilename()
  {
    return "hard_ai_ranking";
  }

  public bool IsKillMode 
  {
    get;
    set;
  }

  public override IEnumerator StartTurnCoroutine()
  {
    // Recomputed each time StartTurnCoroutine runs; the coroutine ends at once without waiting.
    IsKillMode = ai.CanKillPeek(ai.player, 10, 0, ai.opponent);
    Debug.Log("IsKillMode=" + IsKillMode);
    yield break;
  }

  CardRankingAdjustment ParseAdjustment(XmlElement n)
  {
    // Upper-cases only the first letter, e.g. "perturn" becomes "PerturnAdjustment", so element
    // names must match the rest of the class name exactly.
    string typename = char.ToUpper(n.Name[0]) + n.Name.Substring(1) + "Adjustment";

    // A null assembly name looks the type up in the executing assembly; a name with no matching
    // class throws, and a class not derived from CardRankingAdjustment leaves r null.
    CardRankingAdjustment r = Activator.CreateInstance(null, typename).Unwrap() as CardRankingAdjustment;
    r.ParseNode(n);
    return r;
  }

  /// <summary>
  /// Sorts Explorer as cost 0 or 100 so it lands at the chosen end of an ordering.
  /// </summary>
  private int SortTradeCost(GameCard x, bool explorercheapest)
  {
    if (x.def.name == "Explorer")
    {
      return explorercheapest ? 0 : 100;
    }

    return x.def.tradeCost;
  }

  /// <summary>
  /// Example: base 10 with adjustments +3 and -2 gives 11; with minvalue 12 CalcValue returns -1,
  /// and a base card while NextAcqBaseToGame is positive still gets +20, scoring 19.
  /// </summary>
  public float BuyCardRating(GameCard gc)
  {
    CardRanking r = mRankings[gc.def.name];
    float score = r.CalcValue(gc, ai);
    if (ai.game.NextAcqBaseToGame > 0 && gc.def.IsBase )
    {
      score += 20;
    }

    Debug.Log("Ranking AI score for " + gc.def.name + " = " + score);
    return score;
  }

  public List<GameCard> BuildAcquireList(int trade)
  {
    List<GameCard> consider = AiLib.BuildConsiders(ai.game, 0, trade, true);
    if (consider.Count == 0)
    {
      return consider;
    }

    // Counts must be refreshed before Consider, because the adjustments read them through
    // ai.GetCount; an empty consider list returns before this.
    ai.SetupCounts();
    List<GameCard> buy = GameAI.Consider(trade, consider, BuyCardRating);
    return buy;
  }

  public override GameCard TryAcquire(int trade)
  {
    List<GameCard> buy = BuildAcquireList(trade);

    if (buy.Count > 0)
    {
      // Pending top-deck: most expensive first, with Explorer last. Pending base-to-game:
      // descending with bases given +20, so a cost-4 base (24) beats a cost-6 ship. Otherwise
      // cheapest first, with Explorer last.
      if (ai.game.NextAcquireTopDeck > 0)
      {
        buy.Sort((GameCard x, GameCard y) => SortTradeCost(y, true).CompareTo(SortTradeCost(x, true)));
      }
      else if (ai.game.NextAcqBaseToGame > 0)
      {
        buy.Sort((GameCard x, GameCard y) => (SortTradeCost(y, true) + (y.def.IsBase ? 20 : 0)).CompareTo(SortTradeCost(x, true) + (x.def.IsBase ? 20 : 0)));
      }
      else
      {
        buy.Sort((GameCard x, GameCard y) => SortTradeCost(x, false).CompareTo(SortTradeCost(y, false)));
      }
      return buy[0];
    }

    return null;
  }

  /// <summary>
  /// False if the current trade already reaches a card costing at least min; true only when the
  /// extra trade is what makes one reachable. Example: min 6, trade 4, extra 2 — nothing at 4, a
  /// cost-6 card at 6, so true.
  /// </summary>
  public bool IsTradeUsefulMinAcquire(int min, GamePlayer pl, int extra)
  {
    List<GameCard> buy = BuildAcquireList(pl.trade);
    if (GameAI.AnyCards(buy, gc => gc.def.tradeCost >= min))
    {
      return false;
    }

    buy = BuildAcquireList(pl.trade + extra);
    if (GameAI.AnyCards(buy, gc => gc.def.tradeCost >= min))
    {
      return true;
    }

    return false;
  }

  public override GameCard AcquireShipToTop(GameContext ctx)
  {
    ai.SetupCounts();
    // Bases score -1, so any ship that is rated at or above its minimum wins over them.
    return GameCardConsiderRec.Consider(ctx.card.game.CenterRowCardList, (c) =>
    {
      if (c.def.cardType == CardType.Base)
      {
        return -1;
      }

      return BuyCardRating(c);
    });
  }
}

public class CardRanking
{

	public IList<CardRankingAdjustment> Adjustments = new List<CardRankingAdjustment>();

	public CardRanking ()
	{
	}

  public string Card
  {
    get;
    set;
  }

  public float BaseValue
  {
    get;
    set;
  }

  /// <summary>
  /// Parsed as an int in the constructor but held as a float.
  /// </summary>
  public float MinValue {
    get;
    set;
  }

  public float CalcValue(GameCard gc, GameAI ai)
  {
    float value = BaseValue;
    foreach(CardRankingAdjustment adj in Adjustments)
    {
      value += adj.CalcAdjustment(gc, ai);
    }

    // A value equal to MinValue passes; -1 marks a card that falls below its minimum.
    return ( value >= MinValue ) ? ( value ) : ( -1 );
  }
}

public class CardRankingAdjustment {

  public float Adjustment
  {
    get;
    set;
  }

  public virtual void ParseNode(XmlNode node)
  {
    // Every adjustment element needs an adjust attribute; the base class itself contributes 0.
    Adjustment = float.Parse(node.Attributes["adjust"].Value);
  }

  public virtual float CalcAdjustment(GameCard gc, GameAI ai)
  {
    return 0;
  }
}

class AllyAdjustment : CardRankingAdjustment
{
  public override float CalcAdjustment(GameCard gc, GameAI ai)
  {
    // Example: 3 counted for the faction with adjust 2 gives 6; a deck of 20 takes off (20-16)*0.5
    // = 2, leaving 4. With a deck of 16 or fewer nothing is taken off, and the result is never
    // negative.
    float allyval = ai.GetCount(gc.def.faction) * Adjustment;

    float deckbonus = Mathf.Max(0, (ai.player.TotalDeckCount-16) * 0.5f);

    return Mathf.Max(0, allyval - deckbonus);
  }
}

class CardAdjustment : CardRankingAdjustment
{
  string mName;

  public override void ParseNode(XmlNode node)
  {
    base.ParseNode(node);
    mName = node.Attributes["name"].Value;
  }

  public override float CalcAdjustment(GameCard gc, GameAI ai)
  {
    // Scales with how many of the named card ai.GetCount reports.
    int count = ai.GetCount(mName);
    return count * Adjustment;
  }
}

class TotopAdjustment : CardRankingAdjustment
{
  public override float CalcAdjustment(GameCard gc, GameAI ai)
  {
    // Applies only while a top-deck acquire is pending.
    if (gc.game.NextAcquireTopDeck > 0)
    {
      return Adjustment;
    }
    else
    {
      return 0;
    }
  }
}

class TurnAdjustment : CardRankingAdjustment
{
  int mLessThan;

  public override void ParseNode(XmlNode node)
  {
    base.ParseNode(node);
    mLessThan = int.Parse(node.Attributes["lessthan"].Value);
  }

  public override float CalcAdjustment(GameCard gc, GameAI ai)
  {
    // Inclusive despite the attribute name: applies on turns up to and including lessthan.
    if (gc.game.Turn <= mLessThan)
    {
      return Adjustment;
    }
    return 0;
  }
}

class AuthAdjustment : CardRankingAdjustment
{
  int mLessThan;
  bool opp;

  public override void ParseNode(XmlNode node)
  {
    base.ParseNode(node);
    mLessThan = int.Parse(node.Attributes["lessthan"].Value);
    // src "opponent" checks the opponent's authority, and any other value checks the AI's own; the
    // test is inclusive.
    opp = node.Attributes["src"].Value == "opponent";
  }

  public override float CalcAdjustment(GameCard gc, GameAI ai)
  {
    GamePlayer pl = opp ? ai.opponent : ai.player;
    if (pl.authority <= mLessThan)
    {
      return Adjustment;
    }
    return 0;
  }
}

class PerturnAdjustment : CardRankingAdjustment
{
  int mAfter;
  float mFlatAdjustment;

  public override void ParseNode(XmlNode node)
  {
    base.ParseNode(node);
    mAfter = int.Parse(node.Attributes["after"].Value);
    mFlatAdjustment = float.Parse(node.GetAttr("flatadjust", "0"));
  }

  public override float CalcAdjustment(GameCard gc, GameAI ai)
  {
    if (gc.game.Turn > mAfter)
    {
      // Example: after 3, turn 7, adjust 0.5, flatadjust 1 gives 4*0.5+1 = 3; nothing applies up
      // to turn after.
      return ( gc.game.Turn - mAfter ) * Adjustment + mFlatAdjustment;
    }

    return 0;
  }
}

class PertraderowAdjustment : CardRankingAdjustment
{
  int mMinCost;
  int mMaxCost;
  int mBeforeTurn;

  public override void ParseNode(XmlNode node)
  {
    base.ParseNode(node);
    // The defaults switch each cost test off unless it is given; a row card that meets both tests
    // adds Adjustment twice.
    mMinCost = int.Parse(node.GetAttr("mincost", "9999"));
    mMaxCost = int.Parse(node.GetAttr("maxcost", "-1"));
    mBeforeTurn = int.Parse(node.GetAttr("beforeturn", "-1"));
  }

  public override float CalcAdjustment(GameCard gc, GameAI ai)
  {
    // beforeturn counts only when positive, and stops the adjustment from that turn on.
    if (mBeforeTurn > 0 && gc.game.Turn >= mBeforeTurn)
    {
      return 0;
    }

    float ret = 0;
    foreach(GameCard tr in gc.game.CenterRowCardList)
    {
      if (tr.def.tradeCost >= mMinCost)
      {
        ret += Adjustment;
      }

      if (tr.def.tradeCost <= mMaxCost)
      {
        ret += Adjustment;
      }
    }

    return ret;
  }
}

class CountcardsAdjustment : CardRankingAdjustment
{
  int mMinCost;
  int mMaxCost;
  CardType mCardType;

  public override void ParseNode(XmlNode node)
  {
    base.ParseNode(node);
    // Defaults count ships costing 1 to 9999; any type other than ship or base throws, failing the
    // whole ranking load.
    mMinCost = int.Parse(node.GetAttr("mincost", "1"));
    mMaxCost = int.Parse(node.GetAttr("maxcost", "9999"));
    string type = node.GetAttr("type", "ship");
    switch(type)
    {
    case "ship":
      mCardType = CardType.Ship;
      break;

    case "base":
      mCardType = CardType.Base;
      break;

    default:
      throw new Exception("Error parsing " + type);
    }
  }

  int CountCards(IEnumerable<GameCard> cards)
  {
    int count = 0;

    foreach(GameCard gc in cards)
    {
      count += ( ( gc.def.tradeCost >= mMinCost ) && ( gc.def.tradeCost <= mMaxCost ) && gc.def.cardType == mCardType ) 
	       ? ( 1 ) 
               : ( 0 );

    }

    return count;
  }

  public override float CalcAdjustment(GameCard gc, GameAI ai)
  {
    // Counts matching cards in permanents, hand, deck and played, but not the discard pile.
    return Adjustment * ( CountCards(ai.player.Permanents) + 
			 CountCards(ai.player.hand) + 
			 CountCards(ai.player.deck) + 
                         CountCards(ai.player.played));

		   }

}

class DiscardAdjustment : CardRankingAdjustment
{
  public override float CalcAdjustment(GameCard gc, GameAI ai)
  {
    // Scales with the size of the AI's discard pile.
    return ai.player.discard.Count * Adjustment;
  }
}
