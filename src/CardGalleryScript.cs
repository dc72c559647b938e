/*
 * Card gallery screen. On start it splits every card definition into core, gambit and crisis lists
 * and registers each faction with the faction selector. A toggle button picks the card set and the
 * faction selector narrows it. The result is sorted and handed to the zoom viewer, which reports
 * selection changes back to update the position label.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CardGalleryScript : MonoBehaviour
{
    public GalleryFactionSelectionButton factionToggle;

    public GuiLabel idLabel;
    public GuiButton cardToggle;
    /// <summary>
    /// Labels cycled by ToggleCards; the index into this array also picks the card list.
    /// </summary>
    public string[] CARD_TOGGLE_VALUES = new string[]
        {
            "Core Set", "Gambits",
        };
    private int mCardToggleIdx = 0;

    private List<GameCardDef> baseGameCards = new List<GameCardDef>();
    private List<GameCardDef> gambitExpansionCards = new List<GameCardDef>();
    private List<GameCardDef> selectedCards;

    private List<GameCardDef> basesAndBattleships = new List<GameCardDef>();

    private ZoomCardScript2 zoomScript;
    private int representedCardCount;

    /// <summary>
    /// Rewrites two names before comparing: "Unaligned" becomes "0Unaligned", which sorts ahead of
    /// names beginning with a letter, and "Gambit" becomes "ZGambit", pushing it toward the end.
    /// </summary>
    private int CompareFactions(string a, string b)
    {
        // the core set cards must come first
        if (a == "Unaligned")
        {
            a = "0Unaligned";
        }
        else if (a == "Gambit")
        {
            a = "ZGambit";
        }

        if (b == "Unaligned")
        {
            b = "0Unaligned";
        }
        else if (b == "Gambit")
        {
            b = "ZGambit";
        }

        return a.CompareTo(b);
    }

    /// <summary>
    /// id is one-based; with no cards the label reads "None Available", otherwise for example "3 /
    /// 12".
    /// </summary>
    private void refreshLabel(int id) {
        if (representedCardCount <= 0) {
            idLabel.text = "None Available";
        } else {
            idLabel.text = (id) + " / " + representedCardCount;
        }
    }

    // Use this for initialization
    void Start() {
        
        foreach (KeyValuePair<string, GameCardDef> kvp in CardDefs.Instance.cardDefs)
        {
            // Gambit takes precedence over crisis; anything in neither goes to the core list.
            if (kvp.Value.IsGambitExpansionCard)
            {
                gambitExpansionCards.Add(kvp.Value);
            } else if (kvp.Value.IsCrisisExpansionCard)
            {                
                basesAndBattleships.Add(kvp.Value);
            }
            else
            {
                baseGameCards.Add(kvp.Value);
            }

            // Adds each faction only once, in the order first met.
            if (!factionToggle.LabelList.Contains(kvp.Value.faction))
            {
                factionToggle.AddLabel(kvp.Value.faction);
            }
        }

        zoomScript = FindObjectOfType<ZoomCardScript2>();
        // The viewer reports a zero-based index, so 1 is added for the label.
        zoomScript.OnSelectionChanged += (id) => { refreshLabel(id + 1); };
        selectedCards = baseGameCards;
        representedCardCount = baseGameCards.Count;
        refreshLabel(1);
        // ToArray passes a copy, so the in-place sort in LoadCards leaves the list order
        // unchanged.
        LoadCards(baseGameCards.ToArray());
    }

    void ToggleCards()
    {
        mCardToggleIdx++;
        // Wraps after the last label; with the two labels present the index alternates between 0
        // and 1.
        if (mCardToggleIdx >= CARD_TOGGLE_VALUES.Length)
        {
            mCardToggleIdx = 0;
        }

        cardToggle.text = CARD_TOGGLE_VALUES[mCardToggleIdx];

        if (mCardToggleIdx == 0)
        {
            selectedCards = baseGameCards;
        }
        else if (mCardToggleIdx == 1)
        {
            selectedCards = gambitExpansionCards;
        } else if (mCardToggleIdx == 2)
        {
            selectedCards = basesAndBattleships;
        }
        FilterFactions();
    }

    void FilterFactions()
    {
        GameCardDef[] defs;
        
        // "All" shows the whole selected set; any other selection keeps only cards whose faction
        // matches exactly.
        if (factionToggle.selection == "All") {
            defs = selectedCards.ToArray();
        }else
        {
            defs = selectedCards.FindAll(c => c.faction == factionToggle.selection).ToArray();
        }

        representedCardCount = defs.Length;
        // The viewer restarts at the first card, so the label resets to 1.
        refreshLabel(1);

        LoadCards(defs);
    }

    private void LoadCards(GameCardDef[] defs)
    {
        // Sorts in place by faction order, then trade cost, then name.
        Array.Sort(defs, (a, b) =>
        {
            int c = CompareFactions(a.faction, b.faction);
            if (c != 0) {
                return c;
            }
            c = a.tradeCost.CompareTo(b.tradeCost);
            if (c != 0) {
                return c;
            }
            return a.name.CompareTo(b.name);
        });

        zoomScript.ChangeZoomedCards(defs, 0);
    }

    public void ExitLevel() {
        GuiNavManager.Instance.GoBack();
    }
}
