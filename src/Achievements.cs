/*
 * Works out how many stars a finished level earns. ComputeAchievements loads the level's XML
 * resource, and ParseAchievements turns each child of level/achievements into an AchievementData
 * whose child elements name tracker classes. Each tracker reads one value from the GameState and
 * tests it against bounds. The last listed entry whose trackers all pass gives the star count, and
 * TrackAchievements stores it per level if it beats the saved best. A single shared instance holds
 * the parsed list, which is rebuilt on every computation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class AchievementData
{
    /// <summary>
    /// Stars granted when all trackers pass; -1 when the XML gives no star attribute.
    /// </summary>
    public int star;
    /// <summary>
    /// Read from the "exp" attribute with "--" as the default; star computation does not use it.
    /// </summary>
    public string exp;
    public System.Collections.Generic.List<AchievementTracker> trackers = new System.Collections.Generic.List<AchievementTracker> ();
}

/// <summary>
/// Default tracker that never passes; subclasses override IsAchieved and Parse.
/// </summary>
public class AchievementTracker
{
    public virtual bool IsAchieved (GameState game)
    {
        return false;
    }

    public virtual void Parse (System.Xml.XmlNode n)
    {
    }
}

public abstract class ValueTracker : AchievementTracker
{
    public int lessthanValue;
    public bool hasLessThan;
    public int morethanValue;
    public bool hasMoreThan;

    /// <summary>
    /// At least one of lessthan and morethan is required, and the method throws if both are
    /// missing; int.Parse throws on a non-numeric value.
    /// </summary>
    public override void Parse (System.Xml.XmlNode n)
    {
        if (n.Attributes ["lessthan"] != null)
        {
            hasLessThan = true;
            lessthanValue = int.Parse (n.Attributes ["lessthan"].Value);
        }

        if (n.Attributes ["morethan"] != null)
        {
            hasMoreThan = true;
            morethanValue = int.Parse (n.Attributes ["morethan"].Value);
        }

        if (!hasLessThan && !hasMoreThan)
        {
            throw new UnityException ("MoreThan and/or LessThan required");
        }
    }

    protected abstract int GetTrackedValue (GameState game);

    /// <summary>
    /// Bounds are inclusive and joined by OR. With lessthan 10, a value of 10 passes. With lessthan
    /// 5 and morethan 20, values of 5 or less and 20 or more pass, and 6 through 19 fail.
    /// </summary>
    public override bool IsAchieved (GameState game)
    {
        bool r = false;
        if (hasLessThan)
        {
            r |= GetTrackedValue (game) <= lessthanValue;
        }
        if (hasMoreThan)
        {
            r |= GetTrackedValue (game) >= morethanValue;
        }
        return r;
    }
}

public class TurnTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        return game.Turn;
    }
}

public class AuthTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        return game.localPlayer.authority;
    }
}

public class AuthDifTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        // Local minus remote authority, which is negative when the local player is behind.
        return game.localPlayer.authority - game.remotePlayer.authority;
    }
}

public class AuthFromBaseTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        return game.authCameFromBases;
    }
}

public class TradeFromBaseTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        return game.tradeCameFromBases;
    }
}

public class PurchasedShipTracker : ValueTracker
{
    private string cardName;

    public override void Parse (System.Xml.XmlNode n)
    {
        base.Parse (n);
        // The card attribute is required here; Parse cannot finish without it.
        cardName = n.Attributes ["card"].Value;
    }

    protected override int GetTrackedValue (GameState game)
    {
        // Counts, through GetCardCount, cards with this name that the local player owns.
        return game.GetCardCount (gc => gc.def.name == cardName && gc.owner == game.localPlayer);
    }
}

public class PurchasedTypeTracker : ValueTracker
{
    private string shipType;

    public override void Parse (System.Xml.XmlNode n)
    {
        base.Parse (n);
        shipType = n.Attributes ["type"].Value;
    }

    protected override int GetTrackedValue (GameState game)
    {
        // An unknown type counts 0, and these counts do not filter by owner.
        switch (shipType)
        {
            case "base":
                return game.GetCardCount (gc => gc.def.IsBase); 
            case "gambit":
                return game.GetCardCount (gc => gc.def.IsGambit);
            case "ship":
                return game.GetCardCount (gc => gc.def.IsShip);
            case "outpost":
                return game.GetCardCount (gc => gc.def.isOutpost);
            default:
                return 0;
        }
    }
}

public class CardInDeckTracker : ValueTracker
{
    protected string cardName;
    protected string card2Name;
    protected string faction;
    protected string cost;
    protected string costEquals;

    public override void Parse (System.Xml.XmlNode n)
    {
        // Only the first attribute present among card, faction, cost and costequals is kept, in
        // that order; card2 is read only alongside card.
        base.Parse (n);

        if (n.Attributes ["card"] != null)
        {
            cardName = n.Attributes ["card"].Value;
            if (n.Attributes ["card2"] != null)
            {
                card2Name = n.Attributes ["card2"].Value;
            }
        }
        else if (n.Attributes ["faction"] != null)
        {
            faction = n.Attributes ["faction"].Value;
        }
        else if (n.Attributes ["cost"] != null)
        {
            cost = n.Attributes ["cost"].Value;
        }
        else if (n.Attributes ["costequals"] != null)
        {
            costEquals = n.Attributes ["costequals"].Value;
        }
    }

    /// <summary>
    /// Counts cards in the local player's TotalDeck by name (plus card2), by faction, by trade cost
    /// strictly above cost, or by trade cost equal to costequals. With no filter it returns the
    /// whole deck size. For example, cost="5" counts cards costing 6 or more.
    /// </summary>
    protected override int GetTrackedValue (GameState game)
    {
        if (!string.IsNullOrEmpty (cardName))
        {
            int cnt = game.localPlayer.TotalDeck.FindAll (c => c.def.name == cardName).Count;
            if (!string.IsNullOrEmpty (card2Name))
            {
                cnt += game.localPlayer.TotalDeck.FindAll ((c => c.def.name == card2Name)).Count;
            }
            return cnt;
        }
        else if (!string.IsNullOrEmpty (faction))
        {
            return game.localPlayer.TotalDeck.FindAll (c => c.def.faction == faction).Count;
        }
        else if (!string.IsNullOrEmpty (cost))
        {
            return game.localPlayer.TotalDeck.FindAll (c => c.def.tradeCost > int.Parse (cost)).Count;
        }
        else if (!string.IsNullOrEmpty (costEquals))
        {
            return game.localPlayer.TotalDeck.FindAll (c => c.def.tradeCost == int.Parse (costEquals)).Count;
        }

        return game.localPlayer.TotalDeck.Count;
    }
}

public class CardDiffInDeckTracker : CardInDeckTracker
{
    /// <summary>
    /// Applies the same filters as a local-minus-remote difference. Here card2 and costequals are
    /// not consulted, and cost matches the exact trade cost rather than costs above it.
    /// </summary>
    protected override int GetTrackedValue (GameState game)
    {
        if (!string.IsNullOrEmpty (cardName))
        {
            int cnt = game.localPlayer.TotalDeck.FindAll (c => c.def.name == cardName).Count;
            int cnt2 = game.remotePlayer.TotalDeck.FindAll (c => c.def.name == cardName).Count;
            return cnt - cnt2;
        }
        else if (!string.IsNullOrEmpty (faction))
        {
            int cnt = game.localPlayer.TotalDeck.FindAll (c => c.def.faction == faction).Count;
            int cnt2 = game.remotePlayer.TotalDeck.FindAll (c => c.def.faction == faction).Count;
            return cnt - cnt2;
        }
        else if (!string.IsNullOrEmpty (cost))
        {
            int cnt = game.localPlayer.TotalDeck.FindAll (c => c.def.tradeCost == int.Parse (cost)).Count;
            int cnt2 = game.remotePlayer.TotalDeck.FindAll (c => c.def.tradeCost == int.Parse (cost)).Count;
            return cnt - cnt2;
        }
        return game.localPlayer.TotalDeck.Count - game.remotePlayer.TotalDeck.Count;
    }

}

public class DiffFactionInDeckTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        // Counts distinct factions in the local deck, leaving out "Unaligned" and "Gambit".
        var differentFactions = new System.Collections.Generic.List<string> ();

        game.localPlayer.TotalDeck.ForEach (obj => {
            if (!differentFactions.Contains (obj.def.faction) && obj.def.faction != "Unaligned" && obj.def.faction != "Gambit")
            {
                differentFactions.Add (obj.def.faction);
            }
        });

        return differentFactions.Count;
    }
}

public class BasesInGameTracker : ValueTracker
{
    private bool lookForOutposts;

    public override void Parse (System.Xml.XmlNode n)
    {
        // The presence of the outpost attribute alone switches to counting outposts, whatever its
        // value.
        if (n.Attributes ["outpost"] != null)
        {
            lookForOutposts = true;
        }
        base.Parse (n);
    }

    protected override int GetTrackedValue (GameState game)
    {
        if (lookForOutposts)
        {
            // Counts only the local player's permanents in play.
            return game.localPlayer.mPermanents.FindAll (c => c.def.isOutpost).Count;
        }
        return game.localPlayer.mPermanents.FindAll (c => c.def.IsBase).Count;
    }
}

public class GambitUsedTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        return game.turnThatPlayedGambit;
    }
}

public class MaxCombatTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        // Folds this turn's combat into the stored maximum on the GameState before reading it, so
        // this call changes game state.
        if (game.combatDealtInThisTurn > game.maxCombatDealtInOneTurn)
        {
            game.maxCombatDealtInOneTurn = game.combatDealtInThisTurn;
        }
        return game.maxCombatDealtInOneTurn;
    }
}

public class TotalScrapTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        return game.totalScrapHandDiscard;
    }
}

public class ScrapTracker : ValueTracker
{
    private string faction;

    public override void Parse (XmlNode n)
    {
        if (n.Attributes ["faction"] != null)
        {
            faction = n.Attributes ["faction"].Value;
        }
        base.Parse (n);
    }

    protected override int GetTrackedValue (GameState game)
    {
        if (!String.IsNullOrEmpty (faction))
        {
            // Counts scrapped cards of one faction, or all scrapped cards when no faction is
            // given.
            return game.scrapedCards.FindAll (c => c.def.faction == faction).Count;
        }
        return game.scrapedCards.Count;
    }
}

public class ScrapDifFactionsTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        var factions = new List<string> ();
        // Unlike DiffFactionInDeckTracker, this counts every faction, including "Unaligned" and
        // "Gambit".
        game.scrapedCards.ForEach (obj => {
            if (!factions.Contains (obj.def.faction))
            {
                factions.Add (obj.def.faction);
            }
        });

        return factions.Count;
    }
}

public class DrawnCardTracker : ValueTracker
{
    protected override int GetTrackedValue (GameState game)
    {
        // Like MaxCombatTracker, raises the stored best to this turn's extra draws before
        // returning it.
        if (game.additionalDrawnCards < game.addDrawnCardsThisTurn)
        {
            game.additionalDrawnCards = game.addDrawnCardsThisTurn;
        }
        return game.additionalDrawnCards;
    }
}

public class Achievements
{
    private static Achievements instance;

    public List<AchievementData> achievementDatas;

    /// <summary>
    /// Created lazily on first access.
    /// </summary>
    public static Achievements Instance {
        get {
            if (instance == null)
            {
                instance = new Achievements ();
            }

            return instance;
        }
    }

    public void ParseAchievements (XmlNode achievementsNode)
    {
        if (achievementsNode == null)
        {
            return;
        }

        // Replaces any previously parsed list, so the result reflects only the given node.
        achievementDatas = new List<AchievementData> (3);
        Debug.Log ("Parsing achievements");
        foreach (XmlNode node in achievementsNode.ChildNodes)
        {
            AchievementData d = new AchievementData ();
            d.star = int.Parse (node.GetAttr ("star", "-1"));
            d.exp = node.GetAttr ("exp", "--");

            foreach (XmlNode n in node.ChildNodes)
            {
                // The element name with its first letter upper-cased, plus "Tracker", picks the
                // class: <authDif> maps to AuthDifTracker and <turn> to TurnTracker. An unknown
                // name throws.
                string classname = char.ToUpper (n.Name [0]) + n.Name.Substring (1) + "Tracker";
                // A bare type name resolves only against the calling assembly and mscorlib.
                System.Type t = Type.GetType (classname);
                if (t == null)
                {
                    throw new UnityException ("Unable to find " + classname);
                }

                AchievementTracker at = Activator.CreateInstance (t) as AchievementTracker;
                at.Parse (n);
                d.trackers.Add (at);
            }

            achievementDatas.Add (d);
        }

        Debug.Log ("Achievements parsed");
    }

    public int ComputeAchievements (GameState game)
    {
        // The level's XML is loaded from Resources by game.LevelStr and reparsed on every call.
        TextAsset ta = (TextAsset)Resources.Load (game.LevelStr);

        XmlDocument d = new XmlDocument ();
        d.LoadXml (ta.text);
        d.Normalize ();

        XmlNode achievementsNode = d.SelectSingleNode ("level/achievements");
        if (achievementsNode == null)
        {
            // A level with no achievements node earns 0 stars.
            return 0;
        }

        ParseAchievements (achievementsNode);

        AchievementData achievement = null;

        // Scans from the last entry backwards and stops at the first whose trackers all pass; with
        // entries for 1, 2 and 3 stars in that order, 3 is tried first. An entry with no trackers
        // always passes.
        for (int i = achievementDatas.Count - 1; i >= 0; --i)
        {
            bool isAchieved = true;
            // ForEach runs every tracker even after one fails, so the state updates in
            // MaxCombatTracker and DrawnCardTracker always happen.
            achievementDatas [i].trackers.ForEach (t => {
                isAchieved &= t.IsAchieved (game);
            });

            if (isAchieved)
            {
                achievement = achievementDatas [i];
                break;
            }
        }

        return achievement != null ? achievement.star : 0;
    }



    public int TrackAchievements (GameState game)
    {
        
        int earnedStars = ComputeAchievements (game);

        if (earnedStars > 0)
        {
            // Stored under LevelStr + "_achievement" and only ever raised; 0 stars writes nothing.
            if (!DataManager.Instance.HasData (game.LevelStr + "_achievement"))
            {
                DataManager.Instance.SetData (game.LevelStr + "_achievement", earnedStars);
            }
            else
            {
                int globalStars = DataManager.Instance.GetData<int> (game.LevelStr + "_achievement");
                if (earnedStars > globalStars)
                {
                    DataManager.Instance.SetData (game.LevelStr + "_achievement", earnedStars);
                }
            }
        }

        // Returns this game's stars even when they are below the saved best.
        return earnedStars;
    }

    /// <summary>
    /// Returns the entry with the given star count, or null if there is none; the warnings only log
    /// and do not stop the lookup.
    /// </summary>
    private AchievementData GetAchievement (int starCount)
    {
        if (achievementDatas == null || achievementDatas.Count == 0)
        {
            Debug.Log ("No achievements defined");
        }

        if (starCount > 3)
        {
            Debug.LogWarning ("Star count is invalid");
        }

        return achievementDatas.Find ((AchievementData a) => {
            return a.star == starCount;
        });
    }
}
