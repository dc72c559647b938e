/*
 * Builds the gambit picker shown before a single-player mission. Start reads an optional "bases"
 * list from InitArgs, pairs every gambit definition with the player's owned count, orders those
 * pairs and hands them to the card components in that order, disabling any gambit found in the
 * bases list. Cards call AddGambit to toggle a selection of at most two owned gambits, and each
 * change rewrites the accept button text. Confirm starts the level named by the "level" argument
 * with the chosen gambits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class SelectGambitScript : StartMenuScreen
{
    public GameObject[] cards;

    public GameObject ScrollRightButton;
    public GameObject ScrollLeftButton;

    public GuiElement firstPage;
    public GuiElement secondPage;
    public GuiLabel pagesText;
    public GuiButton acceptBtn;

    public List<GambitAwardedLevel> awardedLevels;

    private Hashtable args;

    /// <summary>
    /// Names the player has chosen, in the order picked; it holds zero to two entries and is passed
    /// as importedGambits on Confirm.
    /// </summary>
    private List<string> selectedGambits = new List<string>();
    private List<string> mBases = new List<string>();

    public bool SortDecending = true;

    // Use this for initialization
    void Start()
    {
        base.Start();
        args = InitArgs.Get(typeof (SelectGambitScript));

        // Empty by default; the as-cast below leaves it null if "bases" is not a List<string>,
        // which is why the sort and the card loop check for null.
        mBases = new List<string>();
        if (args != null && args.ContainsKey("bases"))
        {
            mBases = args["bases"] as List<string>;
        }

        // Get each gambit key/value pair:
        var gambitCounts = new List<KeyValuePair<string, int>>(CardDefs.Instance.Gambits.Count);
        foreach (GameCardDef gambit in CardDefs.Instance.Gambits)
        {
            int count = LevelManager.Instance.GetOwnedGambitCount(gambit.name);
            gambitCounts.Add(new KeyValuePair<string, int>(gambit.name, count));
        }

        // Sort
        if (SortDecending)
        {
            // Ascending comparison in which any gambit in the bases list sorts before any gambit
            // outside it, and otherwise by owned count; Reverse then puts bases last and the
            // highest counts first. With A=3, B=0 (a base) and C=5, the sort gives B, A, C and the
            // reverse gives C, A, B.
            gambitCounts.Sort(
                (x, y) =>
                    {
                        if (mBases != null)
                        {
                            if (mBases.Contains(y.Key) && !mBases.Contains(x.Key))
                            {
                                return 1;
                            }
                            if (mBases.Contains(x.Key) && !mBases.Contains(y.Key))
                            {
                                return -1;
                            }
                        }
                        return x.Value.CompareTo(y.Value);
                    });
            gambitCounts.Reverse();
        }

        // Card i shows the i-th sorted gambit, so there must be no more cards than gambit
        // definitions.
        for (int i = 0; i < cards.Length; i++)
        {
            var gambitCard = cards[i].GetComponent<GambitCard>();
            int awardedLevel = awardedLevels.Find(g => g.name == gambitCounts[i].Key).level;

            bool enabled = true;

            if (mBases != null)
            {
                enabled = !mBases.Contains(gambitCounts[i].Key);
            }

            gambitCard.SetCard(gameObject, gambitCounts[i].Key, gambitCounts[i].Value, awardedLevel, enabled);
        }

        secondPage.gameObject.SetActive(false);
        ScrollLeftButton.SetActive(false);
        RefreshAcceptBtn();
    }

    private void RefreshAcceptBtn()
    {
        var n = selectedGambits.Count;
        if (n == 0)
        {
            acceptBtn.text = "Select No Gambits";
        }
        else if (n == 1)
        {
            acceptBtn.text = "Select <color=yellow>" + selectedGambits[0] + "</color>";
        }
        else
        {
            acceptBtn.text = "Select <color=yellow>" + selectedGambits.Count + " Gambits</color>";
        }
    }

    public void AddGambit(string name)
    {
        // Cannot have it if you don't own it
		if (LevelManager.Instance.GetOwnedGambitCount(name) <= 0 || mBases.Contains(name)) {
			return;
		}
		// Works as a toggle: a new name is added only while fewer than two are selected, and
		// otherwise the name is removed. With A and B selected, calling with C falls through to
		// Remove and changes nothing.
		if (!selectedGambits.Contains(name) && selectedGambits.Count < 2) {
			selectedGambits.Add(name);
			Debug.Log("Gambit added: " + name);
		}
		else {
			selectedGambits.Remove(name);
			Debug.Log("Gambit removed: " + name);
		}
		RefreshAcceptBtn();
    }

    public bool IsGambitSelected(string name)
    {
        return selectedGambits.Contains(name);
    }

    /// <summary>
    /// Pops the current navigation entry without moving, starts the level from the "level" argument
    /// with the selected gambits, then goes to the gameboard level.
    /// </summary>
    void Confirm()
    {
		GuiNavManager.Instance.PopNoGo ();
        AppUi.StartNewSinglePlayerLevel(args ["level"].ToString(),
                                        new SinglePlayerNewGameInfo {importedGambits = selectedGambits});
        GuiNavManager.Instance.Go("l:gameboard");
    }

    void ScrollPrev()
    {
        firstPage.gameObject.SetActive(true);
        secondPage.gameObject.SetActive(false);

        ScrollLeftButton.SetActive(false);
        ScrollRightButton.SetActive(true);
        pagesText.text = "Pages: 1 / 2";
    }

    void ScrollNext()
    {
        firstPage.gameObject.SetActive(false);
        secondPage.gameObject.SetActive(true);

        ScrollLeftButton.SetActive(true);
        ScrollRightButton.SetActive(false);
        pagesText.text = "Pages: 2 / 2";
    }
}
