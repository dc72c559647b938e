/*
 * Defines the base card ability, whose overridable hooks do nothing or return neutral values, and
 * the records that carry player input to it. A caller can ask GetPreInputs what input is needed (a
 * menu of items or a card selection) and collect CardAbilityInput objects. It then passes them,
 * keyed by ability, to ProcessWithInputs, which finds this ability's list and forwards it to
 * Process(ctx, inputs). By default that overload ignores the inputs and calls Process(ctx).
 * NullAbility provides a shared instance that reports itself as null and simple.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardAbilityInput {
  public GameCard SelectedCard;
  /// <summary>
  /// -1 means no index was chosen; the GameCard constructor leaves it at -1.
  /// </summary>
  public int SelectedIndex = -1;
  
  public CardAbilityInput(GameCard gc) {
    SelectedCard = gc;
  }
  public CardAbilityInput(int idx) {
    SelectedIndex = idx;
  }
}

public class CardAbilityPreInput {
  public CardAbility Ability;
  public CardAbilityPreInput(CardAbility ab) {
    Ability = ab;
  }
}

public class MenuPreInput : CardAbilityPreInput {
  public ChoiceItem[] Items;
  public MenuPreInput(CardAbility ab, ChoiceItem[] items) : base(ab) {
    Items = items;
  }
}

public class SelectCardPreInput : CardAbilityPreInput {
  public string Message;
  public int Count;
  public int MinCount;
  public GameCardFilterDelegate Filter;
  public bool SelectFromHand;
  public bool ZoomTint;
  public string action = "Select";
  public SelectCardPreInput(CardAbility ab, string amsg, int acount, GameCardFilterDelegate dlg) : base(ab) {
    Message = amsg;
    Count = acount;
    Filter = dlg;
  }
}

public class CardAbility {
  public CardAbility()
  {
  }

  public virtual CardAbility Clone()
  {
    // MemberwiseClone is a shallow copy, so reference fields are shared between the original and
    // the clone.
    return (CardAbility)MemberwiseClone();
  }

  public virtual void Process(GameContext ctx)
  {
  }
  public virtual void RemoteExecute()
  {
  }
  public virtual bool GoHoverPosition {
    get { return true; }
  }

  public virtual string GetDescription()
  {
    return string.Empty;
  }

  public virtual void AI_Process(GameContext ctx)
  {
    Process(ctx);
  }

  public virtual bool IsNull() {
    return false;
  }

  public virtual bool IsTriggered(GameCard card) {
    return true;
  }

  public virtual bool IsSimple() {
    return false;
  }

  public virtual bool IsUseful(GameState game) {
    return true;
  }
  
  public virtual bool NeedsInput(GameContext ctx)
  {
    // By default an ability needs input exactly when it is not simple, so NullAbility needs none.
    return !IsSimple();
  }

  public virtual bool HasAbility(Type t)
  {
    return GetType() == t;
  }
  
  public virtual int GetPotentialTradeGain()
  {
    return 0;
  }
  public virtual int GetPotentialCombatGain()
  {
    return 0;
  }


  public virtual CardAbilityPreInput GetPreInputs(GameContext ctx)
  {
    return null;
  }

  public virtual void Process(GameContext ctx, CardAbilityInput[] inputs)
  {
    Process(ctx);
  }

  public virtual void ProcessWithInputs(GameContext ctx, Dictionary<CardAbility, List<CardAbilityInput>> inputs)
  {
    // A null map and a map without an entry for this ability both run Process with an empty array,
    // so the inputs passed on are never null.
    if (inputs == null) {
      Process(ctx, new CardAbilityInput[0]);
    } else {
      List<CardAbilityInput> got = null;
      if (inputs.TryGetValue(this, out got)) {
        Process(ctx, got.ToArray());
      } else {
        Process(ctx, new CardAbilityInput[0]);
      }
    }
  }
}

public class NullAbility : CardAbility {
  public NullAbility()
  {
  }
  public static NullAbility Instance = new NullAbility();
  public override bool IsNull() {
    return true;
  }
  public override bool IsSimple() {
    return true;
  }
}
