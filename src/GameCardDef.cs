/*
 * Models one card: its name, type, faction, trade cost, health, expansion flag, and the ability it
 * fires in each play mode. Each ability field starts as the shared NullAbility instance, so
 * callers can query abilities without null checks. The query methods ask those ability objects
 * whether they hold a given ability type, or what trade and combat they could yield. Clone returns
 * a copy with its own factions list while still sharing the ability objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class GameCardDef
{
    public string name;
    public CardType cardType;

    public string faction;

    public int tradeCost;
    public int health;

    /// <summary>
    /// Starts at 0, so a new card counts as a base-expansion card until a setter runs. Both setters
    /// ignore the assigned value: setting IsGambitExpansionCard to false still marks the card as
    /// Gambit.
    /// </summary>
    int mExpansionField;
    public bool IsGambitExpansionCard { get { return mExpansionField == 1; } set { mExpansionField = 1; } }
    public bool IsBaseExpansionCard { get { return mExpansionField == 0; } }
	public bool IsCrisisExpansionCard { get { return mExpansionField == 2; } set { mExpansionField = 2; } }

    public bool isOutpost = false;

    public CardAbility beforePlayAbility = NullAbility.Instance;
    public CardAbility playAbility = NullAbility.Instance;  
    public CardAbility scrapAbility = NullAbility.Instance;
    public CardAbility allyAbility = NullAbility.Instance;
    public CardAbility actionAbility = NullAbility.Instance;
    public TriggerAbility triggerAbility = new TriggerAbility();

    /// <summary>
    /// The constructor puts the primary faction in this list, so it is never empty after
    /// construction.
    /// </summary>
    public List<string> factions = new List<string>();

    public GameCardDef(string name, CardType type, string faction, int cost, int health)
    {
        this.name = name;
        this.cardType = type;
        this.faction = faction;
        this.tradeCost = cost;
        this.health = health;

        factions.Add(faction);
    }

    /// <summary>
    /// Bases always count as simple. Any other card with a before-play ability does not, and
    /// otherwise the play ability's own IsSimple decides.
    /// </summary>
    public bool IsSimplePlayCard()
    {
        if (cardType == CardType.Base)
            return true;

        if (!beforePlayAbility.IsNull())
            return false;

        return playAbility.IsSimple();
    }


    #region cached card data

    public bool IsTradeCard()
    {
        // Scout is excluded by name even though it adds trade. The check covers the play and
        // action abilities, not the ally or scrap abilities.
        return (this.name != "Scout" && (this.HasPlayAbility(typeof(AddTradeAbility)) || this.HasActionAbility(typeof(AddTradeAbility))));
    }

    #endregion


    #region ability functions

    public CardAbility GetAbility(PlayCardMode mode)
    {
        switch (mode)
        {
            case PlayCardMode.Ally: return allyAbility;
            case PlayCardMode.Play: return playAbility;
            case PlayCardMode.Activate: return actionAbility;
            case PlayCardMode.Scrap: return scrapAbility;
        }
        // Any mode not listed above falls back to the play ability.
        return playAbility;
    }

    public bool HasAbility(Type t)
    {
        return HasPlayAbility(t) || HasAllyAbility(t) || HasActionAbility(t) || scrapAbility.HasAbility(t);
    }

    public bool HasPlayAbility(Type t)
    {
        return playAbility.HasAbility(t);
    }

    public bool HasAllyAbility(Type t)
    {
        return allyAbility.HasAbility(t);
    }

    public bool HasActionAbility(Type t)
    {
        return actionAbility.HasAbility(t);
    }

    public bool HasScrapAbility(Type t)
    {
        return scrapAbility.HasAbility(t);
    }

    /// <summary>
    /// With no abilities this returns an empty string. Two abilities with descriptions "A" and "B"
    /// give "A and B".
    /// </summary>
    private string AbilityDescription(List<CardAbility> abs)
    {
        if (abs.Count == 0)
            return string.Empty;

        if (abs.Count == 1)
            return abs[0].GetDescription();

        List<string> msgs = new List<string>();
        foreach (CardAbility a in abs)
            msgs.Add(a.GetDescription());

        return string.Join(" and ", msgs.ToArray());
    }

    public bool HasScrapAbility()
    {
        return !scrapAbility.IsNull();
    }

    public int GetScrapCombat()
    {
        // This is an exact type match, so a subclass of AddCombatAbility or a composite ability
        // containing one yields 0.
        if (scrapAbility.GetType() == typeof(AddCombatAbility))
        {
            AddCombatAbility abCombat = (AddCombatAbility)scrapAbility;
            return abCombat.Value;
        }
        return 0;
    }

    public string ScrapAbilityMsg
    {
        get
        {
            return scrapAbility.GetDescription();
        }
    }

    public string AllyAbilityMsg
    {
        get
        {
            return allyAbility.GetDescription();
        }
    }

    public string ActionAbilityMsg
    {
        get
        {
            return actionAbility.GetDescription();
        }
    }

    #endregion

    public int GetPotentialTradeGain()
    {
        // Ally and scrap abilities are not counted, because they depend on other cards or on
        // giving this card up.
        return playAbility.GetPotentialTradeGain() + actionAbility.GetPotentialTradeGain();
    }

    public int GetPotentialCombatGainFromPlay()
    {
        return playAbility.GetPotentialCombatGain() + actionAbility.GetPotentialCombatGain();
    }


    public GameCardDef Clone()
    {
        // MemberwiseClone copies references, so the clone shares its ability objects with the
        // original. Only factions gets a fresh list, so adding a faction to the clone leaves the
        // original unchanged.
        GameCardDef clone = (GameCardDef)MemberwiseClone();
        clone.factions = new List<string>(clone.factions);
        return clone;
    }

    public bool IsShip { get { return cardType == CardType.Ship; } }
    public bool IsBase { get { return cardType == CardType.Base; } }
    public bool IsGambit { get { return cardType == CardType.Gambit; } }

    /// <summary>
    /// Every non-ship counts as a landscape, which includes both bases and gambits.
    /// </summary>
    public bool IsLandscape { get { return !IsShip; } }
}
