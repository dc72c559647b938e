/*
 * Shows card pages on a fixed row of card slots, lets the user page through them, and opens a
 * zoomed view of one card. SetPages takes whole pages from the caller and cuts each into sub-pages
 * of at most cardObjects.Length cards. It appends one Scene per sub-page to the caller's shared
 * scene list, then shows the first sub-page. SelectPage, NextPage and ViewCard all index mPages,
 * so SetPages must run before any of them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityExtensions;

public class MissionIntroPlayerScreen : MonoBehaviour {
	
	public GuiLabel authLabel;  
    public GuiLabel headerLabel;
    public GuiLabel playerNameLabel;
    public GuiImage avatarImage;

    public GameObject[] cardObjects;
    public GuiButton scrollerButton;
    public MissionIntroZoomCardScript zoomCard;

    private int mSelPageIdx;
    private CardPage[] mPages;

    /// <summary>
    /// The first child of slot idx holds both the quantity label and the card image. A null texture
    /// clears the image; otherwise the texture is loaded by name from the Resources folder under
    /// "hires/".
    /// </summary>
    private void SetCardObject(int idx, string label, string texture)
    {
        GameObject cardobj = cardObjects[idx].transform.GetChild(0).gameObject;
        GuiLabel lb = cardobj.GetComponent<GuiLabel>();
        lb.text = label;
        if (texture == null)
        {
            cardobj.GetComponent<GuiImage>().texture = null;
        }
        else
        {
            Texture2D cardImg = Resources.Load("hires/" + texture) as Texture2D;
            cardobj.GetComponent<GuiImage>().texture = cardImg;
        }        
    }

    public void SelectPage(int idx)
    {
        mSelPageIdx = idx;
        Debug.Log("Selecting page " + idx);
        CardPage page = mPages[mSelPageIdx];
        // Slots beyond the page's card count are blanked, so a short last page shows no leftover
        // cards from the page shown before it.
        for (int i=0; i<cardObjects.Length; i++)
        {
            if (i >= page.cards.Length)
            {
                SetCardObject(i, string.Empty, null);
            }
            else
            {
                SetCardObject(i, page.cards[i].qty.ToString(), page.cards[i].card);
            }
        }

        headerLabel.text = page.pageName;
    }

    public void NextPage()
    {
        SelectPage((mSelPageIdx + 1) % mPages.Length);
    }

    /// <summary>
    /// A page with zero total cards shows only its name. For example, name "Deck", 12 cards,
    /// pagenum 1 and 2 pages gives "Deck Page 2/2 (12 cards)"; with 1 page it gives "Deck (12
    /// cards)".
    /// </summary>
    private string formatPageName(string name, int totalqty, int pagenum, int totalpages)
    {
        if (totalqty == 0)
            return name;
        if (totalpages == 1)
            return string.Format("{0} ({1} cards)", name, totalqty);
        return string.Format("{0} Page {2}/{3} ({1} cards)", name, totalqty, pagenum+1, totalpages);
    }

    public void SetPages(CardPage[] inpages, List<Scene> scenes, int scene_page)
    {
        List<CardPage> pagelist = new List<CardPage>();
        List<CardQty> list = new List<CardQty>();
        foreach(CardPage page in inpages)
        {
            int totalqty = page.TotalCardQty;
            // Ceiling division. With 5 slots and 12 card entries, (11/5)+1 = 3 pages. With no
            // entries, (-1/5)+1 = 1, because integer division truncates toward zero.
            int totalpages = ((page.cards.Length-1) / cardObjects.Length) + 1;
            int pagenum = 0;
            foreach (CardQty qty in page.cards)
            {
                list.Add(qty);
                // A full chunk becomes its own sub-page. The Scene's subpage is an index into the
                // flat pagelist across all input pages, not a position within one input page.
                if (list.Count == cardObjects.Length)
                {
                    
                    string nextPageName = formatPageName(page.pageName, totalqty, pagenum, totalpages);
                    pagelist.Add(new CardPage() { pageName = nextPageName, cards = list.ToArray() });
                    scenes.Add(new Scene() { page=scene_page, subpage=pagelist.Count-1 });
                    list.Clear();
                    pagenum++;
                }
            }
            // Leftover cards form a last, partial page. The pagenum == 0 test gives an input page
            // with no cards one empty page, so it still gets a scene.
            if (list.Count > 0 || pagenum == 0)
            {
                string nextPageName = formatPageName(page.pageName, totalqty, pagenum, totalpages);
                pagelist.Add(new CardPage() { pageName = nextPageName, cards = list.ToArray() });
                scenes.Add(new Scene() { page=scene_page, subpage=pagelist.Count-1 });
            }
            // Clearing here keeps one input page's cards from spilling into the next page's
            // chunks.
            list.Clear();
        }
        mPages = pagelist.ToArray();
        SelectPage(0);

        scrollerButton.enabled = false;
    }

    /// <summary>
    /// The index arrives as text, such as a button parameter, and Convert.ToInt32 throws on
    /// non-numeric text. An index at or past the current page's card count (an empty slot) does
    /// nothing.
    /// </summary>
    public void ViewCard(string stridx)
    {
        int idx = System.Convert.ToInt32(stridx);
        CardPage page = mPages[mSelPageIdx];
        if (idx < page.cards.Length)
        {
            string cardname = page.cards[idx].card;
            zoomCard.ViewCard(CardDefs.Instance.GetDef(cardname));
        }
    }

    public void Start()
    {
        
    }
}



/// <summary>
/// One mission entry used by the chapter screen: the buttonInfo name, the level resource path, and
/// the prerequisite level that must be complete (null means always open).
/// </summary>
public class LevelInfo
{
    public string buttonName;
    public string prereq;
    public string level;
}
