/*
 * Shows a received online challenge and lets the player accept or reject it. The game comes from
 * the init arguments stored for this screen type.
 */
using UnityEngine;
using System.Collections;

public class OnlineAcceptChallengeScript : StartMenuScreen
{
    public GuiLabel challengerLabel;
    GameItem mChallengeGame;
    public SelectedExpansionsScript2 expansions;

    void Start()
    {
        base.Start();

        // A "game" entry holding a GameItem must be present in the init arguments.
        Hashtable hash = InitArgs.Get(typeof(OnlineAcceptChallengeScript),false);
        mChallengeGame = hash["game"] as GameItem;
        challengerLabel.text = mChallengeGame.p1;
        expansions.ShowSelected(mChallengeGame.Expansions);
    }

    public void AcceptChallenge()
    {
        WWW www = OnlineInfoManager.Instance.GetAcceptChallengeWww(mChallengeGame.GameId);

        // Init must run before PerformNetworkScreen loads. The callback ignores the response text
        // and always returns the same result string.
        PerformNetworkScript.Init( "Accept Challenge", "Accepting...",
            www,
            (PerformNetworkScript script, string wtext) => 
            {
                return "b:2";
            }, true );

        LoadMenu("PerformNetworkScreen");
    }

    public void RejectChallenge()
    {
        WWW www = OnlineInfoManager.Instance.GetRejectChallengeWww(mChallengeGame.GameId);

        PerformNetworkScript.Init( "Reject Challenge", "Rejecting...",
            www,
            (PerformNetworkScript script, string wtext) => 
            {
                return "b:2";
            }, true );

        LoadMenu("PerformNetworkScreen");
    }
	
}
