/*
 * Shows one page of a ranked leaderboard fetched as XML. FetchLeaderboard starts a request for the
 * current board and start index, with the page size taken from rows.Length. Update polls the
 * request, fills and shows the rows, and shows the player's own line. The scroll methods and
 * SetMode change the index or board and then fetch again. The server's "start" attribute replaces
 * the local index after each response.
 */
using UnityEngine;
using System.Xml;

public class LeaderboardScreen : StartMenuScreen
{
    public GuiButton nextBtn;
    public GuiButton prevBtn;
    public GuiLabel loadingLabel;
    public GuiLabel headerLabel;
    public GuiLabel time;
    public GuiLabel youLabel;
    public LeaderboardRowScript[] rows;
    public GameObject rowsRoot;
    public GuiToggleButton[] toggles;

    /// <summary>
    /// Holds the board name sent to the server. SetMode changes it, and it picks which toggle is
    /// highlighted.
    /// </summary>
    string mBoard = "lifetime";

    public void Start()
    {
        base.Start();
        toggles[0].Toggled = true;
        time.enabled = false;
        youLabel.enabled = false;

        mScrollIdx = 1;
        
        // The first fetch includes the player's name, so the reply can carry the player's own rank
        // attributes.
        FetchLeaderboard(true);
    }

    void FetchLeaderboard( bool fetchName )
    {
        // The rows stay hidden until a reply is processed, so stale rows are not shown while
        // loading.
        rowsRoot.SetActive(false);
        loadingLabel.text = "Fetching...";
        youLabel.enabled = false;

        mLeaderboardWww = OnlineInfoManager.Instance.GetLeaderboardList(mBoard,fetchName ? OnlineInfoManager.Instance.PlayerName : null,mScrollIdx,rows.Length);
    }

    /// <summary>
    /// Holds the pending request. Update sets it to null after handling it, and a new fetch
    /// replaces any request still pending.
    /// </summary>
    WWW mLeaderboardWww;
    /// <summary>
    /// This is the 1-based rank where the page starts.
    /// </summary>
    int mScrollIdx;

    public void Update()
    {
        base.Update();

        if( mLeaderboardWww != null && mLeaderboardWww.isDone )
        {
            if( mLeaderboardWww.error != null )
            {
                loadingLabel.text = "Error: " + mLeaderboardWww.error;
            }
            else
            {
                XmlDocument xd = new XmlDocument();
                xd.LoadXml(mLeaderboardWww.text);
                time.enabled = true;
                XmlNode node = xd.SelectSingleNode( "leaderboard" );
                var secondsAgo = System.Convert.ToDouble(XmlUtils.GetXmlAttr(node,"ago","0"));
                // The server's start value overwrites the requested index, so ScrollToLast's
                // int.MaxValue becomes whatever start the reply reports.
                mScrollIdx = int.Parse(XmlUtils.GetXmlAttr(node,"start","1"));

                // "ago" is in seconds and is shown in whole minutes. For example, 150 seconds
                // shows as 2 mins.
                time.text = string.Format("Last Rank Calculation: {0} mins ago", (int)(secondsAgo/60));

                var listNodes = xd.SelectNodes( "leaderboard/user" );
                for (int i = 0; i < listNodes.Count; i++)
                {
                    XmlNode nd = listNodes.Item(i);

                    var name = XmlUtils.GetXmlAttr(nd,"name",string.Empty);
                    var av = XmlUtils.GetXmlAttr(nd,"avatar",string.Empty);
                    var rank = XmlUtils.GetXmlAttr(nd,"rank",string.Empty);
                    var level = XmlUtils.GetXmlAttr(nd,"rank_level",string.Empty);
                    var stars = XmlUtils.GetXmlAttr(nd,"rank_stars",string.Empty);
                    var total = XmlUtils.GetXmlAttr(nd,"rank_total_stars",string.Empty);

                    rows[i].SetRow(rank, av, name, level, stars, total );
                }
                // Rows without a matching user node are hidden, so a short last page shows only
                // its filled rows.
                for (int i = 0; i < rows.Length; i++)
                {
                    rows[i].gameObject.SetActive(i < listNodes.Count);
                }

                // Process our node (must have rank_level field in it)
                string ourRankLevel = XmlUtils.GetXmlAttr(node, "rank_level","-1");
                // The default of "-1" marks the player's own entry as absent.
                if( ourRankLevel != "-1" )
                {
                    var board = XmlUtils.GetXmlAttr(node, "board",string.Empty);
                    // The first letter of the board name is capitalised, so "lifetime" is shown as
                    // "Lifetime".
                    board = char.ToUpper(board[0]) + board.Substring(1);
                    var level = XmlUtils.GetXmlAttr(node, "rank_level",string.Empty);
                    var stars = XmlUtils.GetXmlAttr(node, "rank_stars",string.Empty);
                    var total = XmlUtils.GetXmlAttr(node, "rank_total_stars",string.Empty);
                    var t = string.Format( "{0} <color=grey>{1} Level:</color> <color=yellow>{2}</color>  <color=grey>Wins:</color> {3} <color=grey>/ {4}</color>", OnlineInfoManager.Instance.PlayerName, board, level, stars, total );
                    youLabel.text = t;
                    youLabel.enabled = true;
                }
                
                rowsRoot.SetActive(true);
                loadingLabel.text = string.Empty;
            }
            mLeaderboardWww = null;
        }
    }

    public void ScrollNext()
    {
        // For example, with 10 rows, an index of 1 moves to 11.
        mScrollIdx += rows.Length;
        FetchLeaderboard(false);
    }

    public void ScrollPrev()
    {
        // The index is clamped so it never goes below 1. For example, 5 minus 10 gives 1, not -5.
        mScrollIdx = System.Math.Max(1,mScrollIdx - rows.Length);
        FetchLeaderboard(false);
    }

    public void ScrollToFirst()
    {
        mScrollIdx = 1;
        FetchLeaderboard(false);
    }

    public void ScrollToLast()
    {
        // int.MaxValue asks for the furthest page, and the reply's start attribute then sets the
        // real index.
        mScrollIdx = int.MaxValue;
        FetchLeaderboard(false);
    }

    void SetMode( string m )
    {
        // Choosing the current board again does nothing. Otherwise all toggles are cleared, the
        // new board is fetched with the player's name, and the toggle whose object name contains
        // the lowercased board name is switched on.
        if( mBoard != m )
        {
            System.Array.ForEach<GuiToggleButton>( toggles, t => t.Toggled = false );
            mBoard = m;
            FetchLeaderboard(true);
            var t = System.Array.Find(toggles, x => x.name.Contains(m.ToLower() ) );
            t.Toggled = true;
        }
    }
}
