/*
 * Lays out a row of cards over a fixed set of slot transforms, either as a scrolling window or
 * squeezed into a stack. SetCards replaces the cards and resets the scroll, AddLoc supplies the
 * slots, and every scroll call adjusts mScrollIdx and then calls Refresh, which creates or tweens
 * each card inside one BeginAnim/CommitAnim batch. Cards outside the window are parked at offset
 * positions past the first or last slot and disabled. Slots must be added before any Refresh.
 */
using UnityEngine;
using System.Collections.Generic;
public class ScrollerManager : MonoBehaviour
{
    public float AnimTime = 0.5f;
    public Vector3 RightOffset = new Vector3(0.1f, -0.1f, 0f);
    public Vector3 LeftOffset = new Vector3(-0.1f, -0.1f, 0f);
    /// <summary>
    /// Slot transforms; the window shows as many cards as there are slots, starting at card
    /// mScrollIdx.
    /// </summary>
    List<SaveTransform> mLocs = new List<SaveTransform>();
    List<GameCard> mCards = new List<GameCard>();
    int mScrollIdx = 0;
    public ButtonScript upScroller;
    public ButtonScript downScroller;
    public float DelayTime;

    public AppUi Ui;
    public bool StackedMode;
    // Use this for initialization
    public void Start()
    {
        if (upScroller != null)
        {
            upScroller.target = gameObject;
            upScroller.targetMessage = "ScrollUp";
        }
        if (downScroller != null)
        {
            downScroller.target = gameObject;
            downScroller.targetMessage = "ScrollDown";
        }
    }
    public void SetCards(List<GameCard> cards)
    {
        if (mCards != null)
        {
            foreach (GameCard old in mCards)
            {
                // Old card objects are destroyed and their references cleared so Refresh builds
                // new ones if a card is shown again.
                if (old.gameObject != null)
                {
                    Destroy(old.gameObject);
                    old.gameObject = null;
                }
            }
        }
        mCards = cards;
        mScrollIdx = 0;
        Refresh();
    }
    public void AddLoc(SaveTransform tr)
    {
        mLocs.Add(tr);
    }
    SaveTransform GetLoc(int i)
    {


        // Indexes past either end get a made-up transform stepped out from the end slot; with 5
        // slots, -2 gives the first slot's position plus 2 × LeftOffset and 7 gives the last
        // slot's position plus 3 × RightOffset.
        if (i >= 0 && i < mLocs.Count)
        {
            return mLocs[i];
        }
        else if (i < 0)
        {
            Vector3 newpos = mLocs[0].position + LeftOffset * -i;
            return new SaveTransform(mLocs[0].ui, newpos, mLocs[0].rotation, mLocs[0].localScale, name + "-" + i);
        }
        else
        {
            int lastIdx = mLocs.Count - 1;
            Vector3 newpos = mLocs[lastIdx].position + RightOffset * (i - lastIdx);
            return new SaveTransform(mLocs[0].ui, newpos, mLocs[lastIdx].rotation, mLocs[lastIdx].localScale, name + "-" + i);
        }

    }
    public void Refresh()
    {
        if (!StackedMode)
        {
            // With 10 cards and 5 slots maxscroll is 6, so a larger index is pulled back to 6; no
            // clamp applies when maxscroll is negative, that is, with fewer cards than slots minus
            // one.
            int maxscroll = mCards.Count - mLocs.Count + 1;
            if (mScrollIdx > maxscroll && maxscroll >= 0)
            {
                mScrollIdx = maxscroll;
            }
            Ui.BeginAnim(DelayTime);
            for (int i = 0; i < mCards.Count; i++)
            {
                var card = mCards[i];
                if ((i < mScrollIdx || i >= mScrollIdx + mLocs.Count))
                {
                    if (card.gameObject == null)
                    {
                        Ui.CreateCard(card, GetLoc(i - mScrollIdx));
                    }
                    else
                    {
                        GetLoc(i - mScrollIdx).TweenTo(card, AnimTime);
                    }
                    CardScript.Get(card).CardEnabled = false;
                }
                else
                {
                    if (card.gameObject == null)
                    {
                        Ui.CreateCard(card, GetLoc(i - mScrollIdx));
                    }
                    else
                    {
                        CardScript.Get(card).CardEnabled = true;
                        GetLoc(i - mScrollIdx).TweenTo(card, AnimTime);
                    }
                }
            }
            Ui.CommitAnim();
            // Non-stacked mode requires both scroll buttons; each is shown and takes clicks only
            // when there is something to scroll to in its direction.
            upScroller.renderer.enabled = mScrollIdx > 0;
            upScroller.collider.enabled = upScroller.renderer.enabled;
            downScroller.renderer.enabled = mCards.Count > mScrollIdx + mLocs.Count;
            downScroller.collider.enabled = downScroller.renderer.enabled;
        }
        else
        {
            Ui.BeginAnim(DelayTime);
            SaveTransform firstLoc = mLocs[0];
            SaveTransform lastLoc = mLocs[mLocs.Count - 1];

            for (int i = 0; i < mCards.Count; i++)
            {
                var card = mCards[i];
                SaveTransform loc;
                // If the cards fit, they take one slot each; otherwise they are spread evenly
                // between the first and last slot, e.g. 5 cards over 3 slots sit at fractions 0,
                // 0.25, 0.5, 0.75 and 1.
                if (mCards.Count <= mLocs.Count)
                {
                    loc = mLocs[i];
                }
                else
                {
                    loc = new SaveTransform(firstLoc.ui, Vector3.Lerp(firstLoc.position, lastLoc.position, (float)i / (mCards.Count - 1)), firstLoc.rotation, firstLoc.localScale, name + "-" + i);
                }
                if (card.gameObject == null)
                {
                    Ui.CreateCard(card, loc);
                }
                else
                {
                    loc.TweenTo(card, AnimTime);
                }
            }
            Ui.CommitAnim();
        }
    }
    public void ScrollVisible(int pos)
    {
        // With 5 slots, positions 0 to 4 scroll to 0 and position 7 scrolls to 3.
        int newidx = pos < mLocs.Count ? 0 : pos - mLocs.Count + 1;
        if (mScrollIdx != newidx)
        {
            mScrollIdx = newidx;
        }
        Refresh();
    }
    public void ScrollVisible(GameCard gc)
    {
        int idx = mCards.IndexOf(gc);
        if (idx < 0)
        {
            Debug.LogWarning("ScrollerManager unable to find " + gc);
        }
        else if (idx < mScrollIdx)
        {
            mScrollIdx = idx;
        }
        else if (idx >= mScrollIdx + mLocs.Count)
        {
            mScrollIdx = idx - mLocs.Count + 1;
        }
        Refresh();
    }
    public void ScrollBy(int dx)
    {
        Debug.Log(name + " ScrollManager scrollBy " + dx);
        mScrollIdx += dx;
        Refresh();
    }
    public void ScrollUp()
    {
        ScrollBy(-1);
    }
    public void ScrollDown()
    {
        ScrollBy(1);
    }
}
