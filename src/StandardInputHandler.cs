/*
 * Handles the local player's normal turn: which cards can be dragged, what clicks and
 * double-clicks do, and how cards are tinted. Hand cards are played by dragging them out of
 * HandDropZone or, on non-mobile builds, by a click, and market cards are bought by double-click
 * or by dragging out of AcquireDropZone. Double-clicking the opponent or an attackable enemy base
 * spends combat, with a confirmation first when an available ally could destroy that base instead.
 * Update lights the opponent's glow whenever combat could be spent on them.
 */
using UnityEngine;
using Holoville.HOTween;

#region StandardInputHandler
public class StandardInputHandler : CardInputHandler
{

    public StandardInputHandler(AppUi aui) : base(aui)
    {
    }

    public override bool HasPlayAll()
    {
        return true;
    }

    public override void PlayerClicked(GamePlayer pl)
    {
        if (pl == ui.game.localPlayer)
            ui.ZoomDeck(pl);
    }

    public override void PlayerDoubleClicked(GamePlayer pl)
    {
        if (pl == ui.game.remotePlayer)
            ui.game.AttackCard(null);
    }

    public override bool IsDraggable(GameCard card)
    {
        // Nothing is draggable outside the local player's turn.
        if (ui.game.currentPlayer != ui.game.localPlayer)
            return false;
        if (card.owner == ui.game.localPlayer && card.loc == CardLoc.Hand)
            return true;
        if (card.loc == CardLoc.CenterRow || card.loc == CardLoc.ExplorerRow)
        {
            // Market cards drag only when affordable, e.g. trade 3 against tradeCost 4 gives
            // false.
            if (card.def.tradeCost <= ui.game.localPlayer.trade)
                return true;
        }
        return false;
    }

    public override bool CardDoubleClicked(GameCard gc)
    {
        if (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow)
        {
            gc.game.AcquireCard(gc);
            return true;
        }
        else if (gc.loc == CardLoc.Base && gc.owner == gc.game.otherPlayer)
        {
            // An enemy base that cannot be attacked yet ignores the double-click.
            if (!gc.game.otherPlayer.IsBaseAttackable(gc))
                return false;

            // If a played card's available ally ability can destroy a base, the attack waits for
            // OK in a dialog; false is returned because nothing has happened yet.
            foreach (GameCard played in gc.game.currentPlayer.played)
            {
                if (played.def.allyAbility.HasAbility(typeof(DestroyTargetBaseAbility)) && played.game.IsAllyAvailable(played))
                {
                    string msg = played.def.name + " can destroy target base. Do you want to continue using your combat?";
                    ui.PushInputHandler(new MessageBoxInputHandler(ui, msg, "OK", "Cancel", () => gc.game.AttackCard(gc)));
                    return false;
                }
            }

            gc.game.AttackCard(gc);
            return true;
        }
        return false;
    }

    /// <summary>
    /// While the pointer stays in the zone the card came from, the card's own DestLoc is given as
    /// its position.
    /// </summary>
    public override bool CardDragging(CardScript cs, out SaveTransform cardpos)
    {
        var gc = cs.card;
        if (gc.loc == CardLoc.Hand)
        {
            if (ui.MouseZone() == "HandDropZone")
            {
                cardpos = cs.DestLoc;
                return true;
            }
        }
        else if (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow)
        {
            if (ui.MouseZone() == "AcquireDropZone")
            {
                cardpos = cs.DestLoc;
                return true;
            }
        }
        return base.CardDragging(cs, out cardpos);
    }


    /// <summary>
    /// Releasing outside the source zone commits the move: a hand card is played, and a market card
    /// counts as handled only if AcquireCard succeeds.
    /// </summary>
    public override bool CardDragged(CardScript cs, Vector2 mouseDiff)
    {
        var gc = cs.card;
        if (gc.loc == CardLoc.Hand)
        {
            if (ui.MouseZone() != "HandDropZone")
            {
                ui.PlayCard(gc, PlayCardMode.Play);
                return true;
            }
        }
        else if (gc.loc == CardLoc.CenterRow || gc.loc == CardLoc.ExplorerRow)
        {
            if (ui.MouseZone() != "AcquireDropZone")
                if (ui.game.AcquireCard(gc))
                    return true;
        }
        return false;
    }

    public override bool CardClicked(CardScript cs)
    {
        GameCard gc = cs.card;
        if (gc == null)
            return false;

		Debug.Log(GetType().Name + ": Card clicked " + cs.card);

        if (gc.loc == CardLoc.Hand)
        {
            if (gc.owner == gc.game.localPlayer)
            {
                // On mobile a tap on a hand card is consumed without playing it.
                if (!AppUtils.IsMobile)
                    ui.PlayCard(gc, PlayCardMode.Play);
                return true;
            }
        }
        else if (gc.owner == gc.game.localPlayer && (gc.loc == CardLoc.Base || gc.loc == CardLoc.Played))
        {
            // The local player's bases and played cards open their action menu.
            cs.ShowCardMenu();
        }
        else if (gc.loc == CardLoc.Discard)
        {
            ui.ZoomDiscard(gc.owner);
            return true;
        }
        else if (gc.loc == CardLoc.Deck)
        {
            ui.ZoomDeck(gc.owner);
        }
        return false;
    }

    void ReallyEndTurn()
    {
    }

    public override void OnMainGui()
    {
    }

    /// <summary>
    /// Affordable market cards tint Special when a pending effect applies to their type
    /// (NextAcquireTopDeck for ships, NextAcqBaseToGame for bases), otherwise Selectable.
    /// </summary>
    public override CardTintStyle CardTint(CardScript cs)
    {
        GameCard gc = cs.card;
        if (gc.loc == CardLoc.ExplorerRow || gc.loc == CardLoc.CenterRow)
        {
            if (gc.game.currentPlayer.trade >= gc.def.tradeCost)
            {
                if (gc.game.NextAcquireTopDeck > 0 && gc.def.cardType == CardType.Ship)
                    return CardTintStyle.Special;

                else if (gc.game.NextAcqBaseToGame > 0 && gc.def.cardType == CardType.Base)
                    return CardTintStyle.Special;

                else
                    return CardTintStyle.Selectable;

            }
        }

		if (gc.loc == CardLoc.Hand && gc.owner == gc.game.localPlayer)
        {
            return CardTintStyle.Gray;
        }

        // Own bases and played cards are Selectable when an ally or action is available, else Red
        // if they can be scrapped.
        if (gc.loc == CardLoc.Base || gc.loc == CardLoc.Played)
        {
            if (gc.owner == gc.game.localPlayer)
            {
                if (gc.game.IsAllyAvailable(gc) || gc.IsActionAvailable())
                    return CardTintStyle.Selectable;
                if (gc.def.HasScrapAbility())
                    return CardTintStyle.Red;
            }
        }
        // An attackable enemy base turns Red once local combat covers its health, e.g. combat 5
        // against health 5.
        if (gc.loc == CardLoc.Base && gc.def.IsBase && gc.owner == gc.game.remotePlayer && gc.game.remotePlayer.IsBaseAttackable(gc))
            if (gc.game.localPlayer.combat >= gc.def.health)
                return CardTintStyle.Red;

        return CardTintStyle.None;
    }

    public override void Update()
    {
        // Glows only when the opponent can be attacked and the current player has combat left.
        if (ui.game.remotePlayer.IsPlayerAttackable && ui.game.currentPlayer.combat > 0)
            ui.OppPlayerScript.GlowOn();
        else
            ui.OppPlayerScript.GlowOff();
    }

    public override void OnResume()
    {
    }
}
#endregion
