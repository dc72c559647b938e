/*
 * Represents one card instance in a game: its owner, location, definition and per-turn flags.
 * Faction checks combine the definition's factions with factions added for the current turn.
 * NullLoc detaches the card from the owner or game collection that its loc names and sets loc to
 * Null. EndTurn clears the turn flags and the added factions, and restores a definition saved in
 * origDef.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCard
{
  public int CardId;
  public GameState game;
  public GamePlayer owner;
  public CardLoc loc;
  public GameObject gameObject;

  public GameCardDef def;
  /// <summary>
  /// When set, holds the definition that EndTurn copies back into def; EndTurn then clears it.
  /// </summary>
  public GameCardDef origDef;

  public int damage = 0;
  public bool allyAvailable = false;
  public bool allyActivated = false;
  public bool actionActivated = false;
  public List<string> addFactions = new List<string>();

  public GameCard(GameState agame, int aid, GamePlayer aowner, GameCardDef def)
  {
    CardId = aid;
    game = agame;
    owner = aowner;
    this.def = def;
  }
  /// <summary>
  /// Copies only identity, game, owner, location and definition; damage, the turn flags, origDef
  /// and added factions start at their defaults.
  /// </summary>
  public GameCard(GameCard copy)
  {
    CardId = copy.CardId;
    game = copy.game;
    owner = copy.owner;
    loc = copy.loc;
    def = copy.def;
  }
  public void AddTempFaction(string fac)
  {
    if (!HasFaction(fac))
      addFactions.Add(fac);
  }

  public bool HasFaction(string fact) 
  {
    // Fast path for a card with one faction and none added: it compares def.faction directly
    // instead of scanning the lists.
    if (addFactions.Count == 0 && def.factions.Count == 1) {
      return def.faction == fact;
    }
    foreach (var f in addFactions) {
      if (f == fact)
        return true;
    }
    foreach (var f in def.factions) {
      if (f == fact)
        return true;
    }
    return false;
  }

  public bool IsSameFaction(GameCard opp)
  {
    // Two cards match when any faction in either of this card's lists appears in either of opp's
    // lists.
    if (addFactions.Count == 0 && opp.addFactions.Count == 0 && def.factions.Count == 1 && opp.def.factions.Count == 1) {
      return def.faction == opp.def.faction;
    }
    foreach (var f in addFactions) {
      if (opp.addFactions.Contains(f) || opp.def.factions.Contains(f))
        return true;
    }
    foreach (var f in def.factions) {
      if (opp.addFactions.Contains(f) || opp.def.factions.Contains(f))
        return true;
    }
    Debug.Log("No match found");
    return false;
  }

  public bool IsActionAvailable() {
    return !def.actionAbility.IsNull() && !actionActivated && def.actionAbility.IsTriggered(this);
  }

  /// <summary>
  /// Only center-row cards have an index; any other location, or a center-row card not found in the
  /// array, gives -1.
  /// </summary>
  public int LocIdx {
    get {
      switch (loc) {
      case CardLoc.CenterRow:
        {
          int i;
          for (i = 0; i < game.centerRow.Length; i++) {
            if (game.centerRow[i] == this) {
              return i;
            }
          }
          return -1;
          }
      default:
        return -1;
      }
    }
  }

  public void NullLoc()
  {
    switch (loc) {
    case CardLoc.Base:
      owner.RemovePermanent(this);
      break;
    case CardLoc.Hand:
      owner.hand.Remove(this);
      break;
    case CardLoc.Played:
      owner.played.Remove(this);
      break;
    case CardLoc.Discard:
      owner.discard.Remove(this);
      break;
    case CardLoc.ExplorerRow:
      game.explorerRow.Remove(this);
      break;
    case CardLoc.Deck:
      owner.deck.Remove(this);
      break;
    case CardLoc.CenterRow:
      for (int i = 0; i < game.centerRow.Length; i++) {
        if (game.centerRow[i] == this) {
          // The slot is set to null rather than removed, so the other center-row cards keep their
          // positions.
          game.centerRow[i] = null;
          break;
        }
      }
      break;
    }
    loc = CardLoc.Null;
  }

  public void EndTurn()
  {
    allyAvailable = false;
    allyActivated = false;
    actionActivated = false;
    if (origDef != null) {
      def = origDef;
      origDef = null;
    }
    addFactions.Clear();
  }
  public void ResetForPlay()
  {
    EndTurn();
  }
  public override string ToString()
  {
    return def.name + "(" + CardId + ") loc:" + loc;
  }
  public static GameCard[] Find(IEnumerable<GameCard> list, string name)
  {
    List<GameCard> matches = new List<GameCard> ();
    foreach (var c in list) {
      if (c.def.name == name)
        matches.Add(c);
    }
    return matches.ToArray();
  }
}
