/*
 * Lets the player pick cards that pass a filter. SelectCardInputHandler2 takes its rules from a
 * SelectCardPreInput, and DiscardCardInputHandler specialises it to discard or scrap cards from
 * the current player's hand. Clicking a matching card toggles it in mSelectedCards; when the list
 * already holds Count cards, the oldest is dropped. The OnGui box offers Cancel and a confirm
 * button whose label depends on how many cards are chosen against MinCount, and confirming runs
 * CompleteSelect. The discard variant also takes cards dragged to the discard zone one at a time,
 * counting down until none remain.
 */
using UnityEngine;
using System.Collections.Generic;

#region SelectCardInputHandler2
public class SelectCardInputHandler2 : CardInputHandler
{
    public SelectCardInputHandler2(AppUi aui, SelectCardPreInput inp) : base(aui)
    {
        mInp = inp;
    }

    /// <summary>
    /// mInp stays null until PreInput is set, and every override reads it, so PreInput must be
    /// assigned before the handler gets input or draws.
    /// </summary>
    public SelectCardInputHandler2(AppUi aui) : base(aui)
    {
    }

    protected List<GameCard> mSelectedCards = new List<GameCard>();
    SelectCardPreInput mInp;

    public SelectCardPreInput PreInput
    {
        get { return mInp; }
        set { mInp = value; }
    }

    public override bool ZoomTint(CardScript cs)
    {
        if (mInp.ZoomTint)
        {
            // Zoom-tints cards that pass the filter as well as cards already picked.
            return mInp.Filter(cs.card) || mSelectedCards.Contains(cs.card);
        }
        return false;
    }

    public override CardTintStyle CardTint(CardScript cs)
    {
        if (mSelectedCards.Contains(cs.card))
            return CardTintStyle.Selected;

        if (mInp.Filter(cs.card))
            return CardTintStyle.Selectable;

        return CardTintStyle.None;
    }

    public override bool CardClicked(CardScript cs)
    {
        // Outside a zoomed view, clicks on a discard or deck card open that pile, so pile cards
        // are tested against the filter only while zoomed.
        if (!ui.IsZoomed && cs.card.loc == CardLoc.Discard)
        {
            ui.ZoomDiscard(cs.card.owner);
            return true;
        }
        if (!ui.IsZoomed && cs.card.loc == CardLoc.Deck)
        {
            ui.ZoomDeck(cs.card.owner);
            return true;
        }

        if (mInp.Filter(cs.card))
        {
            if (mSelectedCards.Contains(cs.card))
                mSelectedCards.Remove(cs.card);
            else
            {
                // With Count 2 and picks [A, B], clicking C leaves [B, C].
                if (mSelectedCards.Count == mInp.Count)
                    mSelectedCards.RemoveAt(0);

                mSelectedCards.Add(cs.card);
            }
            return true;
        }
        return base.CardClicked(cs);
    }

    public override bool CardDoubleClicked(GameCard gc)
    {
        // A double-click acts like a click on the card's script, and returns false when the card
        // has none.
        var cs = CardScript.Get(gc);
        if (cs != null)
            return (CardClicked(cs));
        else
            return false;
    }

    protected virtual void CompleteSelect()
    {
        Debug.Log("SelectCardInputHandler2.CompleteSelect() count=" + mSelectedCards.Count);
        ui.Unzoom();
        ui.SelectCards(mSelectedCards);
    }

    public override void OnGui()
    {
        var r = GuiSetup.CenterRect(600, 300);
        var y = mInp.SelectFromHand ? 300 : 400;
        r.y = y;
        GUILayout.BeginArea(r);
        GUILayout.BeginVertical("box");
        GUIStyle style = new GUIStyle(GUI.skin.label);
        style.alignment = TextAnchor.MiddleCenter;
        GUILayout.Label(mInp.Message, style);

        GUILayout.BeginHorizontal();

        if (mInp.MinCount == 0)
            if (GUILayout.Button("Cancel"))
                ui.StartCoroutine(AppUtils.OnNextFrame(() =>
                {
                    ui.CancelPlayCard(true);
                    ui.PopInputHandler();
                }));

        // MinCount 0 with nothing picked offers Do Not Use; one pick names the card; several show
        // the count once MinCount is met, so MinCount 2 with one pick shows no confirm button.
        if (mInp.MinCount == 0 && mSelectedCards.Count == 0)
        {
            if (GUILayout.Button("Do Not Use"))
                CompleteSelect();
        }
        else if (mSelectedCards.Count == 1 && mInp.MinCount <= 1)
        {
            if (GUILayout.Button(mInp.action + " <color=lime>" + mSelectedCards[0].def.name + "</color>"))
                CompleteSelect();
        }
        else if (mSelectedCards.Count > 1 && mInp.MinCount <= mSelectedCards.Count)
        {
            if (GUILayout.Button(mInp.action + " <color=lime>" + mSelectedCards.Count + "</color>"))
                CompleteSelect();
        }

        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.EndArea();

    }
}
#endregion

#region DiscardCardInputHandler
public class DiscardCardInputHandler : SelectCardInputHandler2
{
    bool mScrap;
    GamePlayer mPlayer;
    /// <summary>
    /// Tutorial overrides are taken by the next handler that is built and then cleared, so each
    /// applies once.
    /// </summary>
    public static string TutorialMessage = null;
    public static GameCard TutorialValidCard = null;
    string mOverrideMsg;
    GameCard mOverrideCard;

    public DiscardCardInputHandler(AppUi aui, GamePlayer pl, int count, bool scrap) : base(aui)
    {
        mPlayer = pl;
        mScrap = scrap;
        // They are read before PreInput is built because calc_title and valid_card depend on them.
        if (TutorialMessage != null)
        {
            mOverrideMsg = TutorialMessage;
            TutorialMessage = null;
        }
        if (TutorialValidCard != null)
        {
            mOverrideCard = TutorialValidCard;
            TutorialValidCard = null;
        }

        PreInput = new SelectCardPreInput(null, calc_title(scrap, count), count, gc => valid_card(gc));
        // MinCount is capped at hand size, e.g. count 2 with one card in hand needs only 1.
        PreInput.MinCount = Mathf.Min(count, ui.game.currentPlayer.hand.Count);
        PreInput.action = scrap ? "Scrap" : "Discard";
    }

    bool valid_card(GameCard gc)
    {
        // When set, the tutorial card is the only valid choice.
        if (mOverrideCard != null)
            return gc == mOverrideCard;
        return ((gc.owner == ui.game.currentPlayer) && (gc.loc == CardLoc.Hand));
    }

    public override bool ZoomTint(CardScript cs)
    {
        if (mOverrideCard != null)
            return valid_card(cs.card);
        else
            return false;
    }

    string calc_title(bool scrap, int count)
    {
        if (mOverrideMsg != null)
            return mOverrideMsg;

        return (scrap ? "Scrap " : "Discard ") + (count == 1 ? "a card" : count.ToString() + " cards");
    }

    /// <summary>
    /// Applies every pick, pops this handler, then lets the game continue the player's effect.
    /// </summary>
    protected override void CompleteSelect()
    {
        ui.Unzoom();
        foreach (var gc in mSelectedCards)
        {
            if (mScrap)
                ui.game.ScrapCard(gc);
            else
                ui.game.DiscardCard(gc);
        }
        ui.PopInputHandler();
        ui.game.PopEffect(mPlayer);
    }

    public override bool IsDraggable(GameCard gc)
    {
        // Only discard mode allows dragging.
        return (!mScrap && valid_card(gc));
    }

    public override bool CardDragging(CardScript cs, out SaveTransform cardpos)
    {
        if (ui.MouseZone() == "DiscardDropZone")
        {
            cardpos = ui.GetDiscardTopTransform(mPlayer);
            return true;
        }
        return base.CardDragging(cs, out cardpos);
    }

    /// <summary>
    /// Each drop discards at once, clears picks and lowers both counts, e.g. Count 2 becomes 1 with
    /// the title "Discard a card"; at 0 the handler pops and the effect resumes.
    /// </summary>
    public override bool CardDragged(CardScript cs, Vector2 mouseDiff)
    {
        if (ui.MouseZone() == "DiscardDropZone")
        {
            ui.game.DiscardCard(cs.card);
            mSelectedCards.Clear();
            --PreInput.MinCount;
            --PreInput.Count;
            PreInput.Message = calc_title(mScrap, PreInput.Count);
            if (PreInput.Count == 0)
            {
                ui.PopInputHandler();
                ui.game.PopEffect(mPlayer);
            }
            return true;

        }
        return false;
    }
}
#endregion ;
