/*
 * Defines the input handler hierarchy that the UI hands card and player events to. The base class
 * answers every query with false, None or a no-op, so subclasses override only what their mode
 * needs. Handlers are pushed onto and popped from AppUi, which the OnPush, OnPop, OnSuspend and
 * OnResume hooks relate to. The two online handlers poll for the next online game every frame, and
 * CardCallbackData pairs a card with string data for callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

#region InputHandlers

public class InputHandler
{
    public virtual bool IsDraggable(GameCard gc)
    {
        return false;
    }

    public virtual bool HasPlayAll()
    {
        return false;
    }

    public virtual bool HasNextGame()
    {
        return false;
    }

    public virtual bool AllowOnlineUpdate()
    {
        return false;
    }

    public virtual bool IsZoomable(CardScript cs)
    {
        GameCard gc = cs.card;
        if (gc == null)
            return false;
        // A card already zoomed stays zoomable wherever it lies.
        if (cs.ui.IsZoomed)
            return true;
        // Deck cards, discard cards and the remote player's hand are never zoomable; any other
        // card is zoomable unless hidden.
        if (gc.loc == CardLoc.Deck)
            return false;
        if (gc.loc == CardLoc.Discard)
            return false;
        if (gc.loc == CardLoc.Hand && gc.owner == gc.game.remotePlayer)
            return false;
        return !cs.Hidden;
    }

    public virtual bool CardClicked(CardScript cs)
    {
        return false;
    }

    public virtual bool CardRightClicked(GameCard gc)
    {
        return false;
    }

    public virtual bool CardDragging(CardScript cs, out SaveTransform cardpos)
    {
        cardpos = null;
        return false;
    }

    public virtual bool CardDragged(CardScript cs, Vector2 mouseDiff)
    {
        return false;
    }

    public virtual bool CardDoubleClicked(GameCard gc)
    {
        return false;
    }

    public virtual void PlayerClicked(GamePlayer pl)
    {
    }

    public virtual void PlayerDoubleClicked(GamePlayer pl)
    {
    }

    public virtual void OnGui()
    {
    }

    public virtual void OnMainGui()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnPush()
    {
    }

    public virtual void OnPop()
    {
    }

    public virtual void OnResume()
    {
    }

    public virtual void OnSuspend()
    {
    }

    public virtual CardTintStyle CardTint(CardScript cs)
    {
        return CardTintStyle.None;
    }

    public virtual bool ZoomTint(CardScript cs)
    {
        return false;
    }
}

/// <summary>
/// Accepts nothing, inheriting every default refusal.
/// </summary>
public class NullInputHandler: InputHandler
{
}

public class NextGameInputHandler : InputHandler
{
    AppUi ui;

    public NextGameInputHandler(AppUi aui)
    {
        ui = aui;
    }

	public override void Update()
	{
		ui.OnlineNextGameUpdate();
	}

	public override bool HasNextGame()
	{
        // The next-game option exists only in an online long game outside replay mode.
        return ui.IsOnlineLongGame && !NetworkManager.Instance.ReplayMode;
	}

	public override void OnPush()
	{
        ui.ScheduleCheckNextGame();
	}
}

/// <summary>
/// Waiting state: clicks only open zoomed views of piles, and returning true marks the click as
/// handled.
/// </summary>
public class WaitForOnlineInputHandler : InputHandler
{
    AppUi ui;

    public WaitForOnlineInputHandler(AppUi aui)
    {
        ui = aui;
    }

	/// <summary>
	/// The only handler in this file that permits online updates.
	/// </summary>
	public override bool AllowOnlineUpdate()
	{
		return true;
	}

	public override bool HasNextGame()
	{
        return ui.IsOnlineLongGame && !NetworkManager.Instance.ReplayMode;
    }


	public override bool CardClicked(CardScript cs)
	{
        GameCard gc = cs.card;
        if (gc == null)
            return false;
		Debug.Log(GetType().Name + ": Card clicked " + cs.card);

        if (gc.loc == CardLoc.Discard)
        {
            ui.ZoomDiscard(gc.owner);
            return true;
        }
        if (gc.loc == CardLoc.Deck)
        {
            ui.ZoomDeck(gc.owner);
            return true;
        }

        // A click on the remote player's hand opens that player's deck view.
        if (gc.loc == CardLoc.Hand && gc.owner == gc.game.remotePlayer)
        {
            ui.ZoomDeck(gc.owner);
            return true;
        }

        return false;
    }

	public override void Update()
	{
		ui.OnlineNextGameUpdate();
	}

	public override void OnPush()
	{
        ui.ScheduleCheckNextGame();
	}
}

public class CardInputHandler : InputHandler
{
    protected AppUi ui;

    public CardInputHandler(AppUi aui)
    {
        ui = aui;
    }

    /// <summary>
    /// Every right-click is reported as handled.
    /// </summary>
    public override bool CardRightClicked(GameCard gc)
    {
        return true;
    }

}

public class CardCallbackData
{
    public GameCard card;
    public List<string> data;

    public CardCallbackData(GameCard acard, List<string> adata)
    {
        card = acard;
        data = adata;
    }
}
#endregion
