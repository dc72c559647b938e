/*
 * Draws one lobby entry for an online game, and its visuals depend on a mode. Each
 * LobbyButtonSettings entry holds a mode's background, head image, frame style and badge colours.
 * ApplyMode copies the first matching entry onto the child components. Setting gameItem picks the
 * label text, badge values and mode from the game's state, and OnClick acts on that stored game.
 * Update reapplies the settings whenever the mode field no longer matches the settings last
 * applied.
 */
using UnityEngine;

[System.Serializable]
public class LobbyButtonSettings
{
    public LobbyButtonMode mode;
    public Texture2D bkgTexture;
    public string headTextureName;
    public string frameStyleName;
    public Texture2D leftBadgeTexture;
    public Color leftBadgeFontColor;
    public Texture2D rightBadgeTexture;
    public Color rightBadgeFontColor;
}

public class LobbyButton : GuiElement
{
    /// <summary>
    /// Tracks the settings last applied. It stays null until a matching mode is found, so Update
    /// keeps retrying until then.
    /// </summary>
    LobbyButtonSettings mCurSetting = null;

    public LobbyButtonSettings[] settings;

    // Component references, set them all in inspector
    public GuiImage bkgImage;
    public GuiAtlasImage headImage;
    public GuiButton frame;
    public GuiImage leftBadge;
    public GuiImage rightBadge;
    public GuiLabel leftBadgeLabel;
    public GuiLabel rightBadgeLabel;
    public GuiLabel textLabel;
    GameItem mGameItem;


// Mode takes priority over every other setting.
    public LobbyButtonMode mode = LobbyButtonMode.Challenge;

    public OnlineMainScript screen;

    public void ApplyMode( LobbyButtonMode amode )
    {
        // Only the first entry with the given mode is applied. If no entry matches, nothing
        // changes.
        foreach( var s in settings )
        {
            if( s.mode==amode)
            {
                ApplySetting(s);
                break;
            }
        }
    }

    public void Update()
    {
        // A mode changed directly, for example in the inspector, takes effect on the next frame.
        if( mCurSetting==null || mCurSetting.mode != mode )
        {
            ApplyMode( mode );
        }
    }

    public void ApplySetting( LobbyButtonSettings set )
    {
        bkgImage.texture = set.bkgTexture;
        headImage.atlasImage = set.headTextureName;
        frame.guiStyleName = set.frameStyleName;
        leftBadge.texture = set.leftBadgeTexture;
        leftBadgeLabel.OverrideFontColor = true;
        leftBadgeLabel.OverrideColor = set.leftBadgeFontColor;
        rightBadge.texture = set.rightBadgeTexture;
        rightBadgeLabel.OverrideFontColor = true;
        rightBadgeLabel.OverrideColor = set.rightBadgeFontColor;
        // Recording the setting and syncing the mode together stops Update from applying it again.
        mCurSetting = set;
        mode = set.mode;
    }

    public GameItem gameItem
    {
        set {
            GameItem game = value;
            mGameItem = value;            

            // A null game hides the whole button.
            if( game == null )
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);

                // In progress game
                if( game.IsInProgress || game.IsWaitStart ) // wait start comes from old games that were never started...
                {
                    textLabel.text = "vs " + game.otherPlayer;
                    ApplyMode( game.IsMyTurn ? LobbyButtonMode.YourTurn : LobbyButtonMode.TheirTurn );
                    // The badges show absolute values, so an auth of -3 shows as "3". Only the
                    // in-progress and ended branches update the badges, and the other branches
                    // leave the old text.
                    leftBadgeLabel.text = System.Math.Abs(game.MyAuth).ToString();
                    rightBadgeLabel.text = System.Math.Abs(game.OppAuth).ToString();
                }
                else if( game.IsChallenge )
                {
                    // The player who sent a challenge sees an inactive "To" entry. The player who
                    // received it sees an actionable "From" entry.
                    if( game.IsChallenger )
                    {
                        textLabel.text = "To " + game.otherPlayer;
                        ApplyMode( LobbyButtonMode.ChallengeInactive );
                    }
                    else
                    {
                        textLabel.text = "From " + game.otherPlayer;
                        ApplyMode( LobbyButtonMode.Challenge );
                    }
                }
                else if( game.IsChallengeRejected )
                {
                    textLabel.text = "vs " + game.otherPlayer + " : Declined";
                    ApplyMode( LobbyButtonMode.ChallengeInactive );
                }
                else if( game.IsEnded )
                {
                    textLabel.text = "vs " + game.otherPlayer;
                    leftBadgeLabel.text = System.Math.Abs(game.MyAuth).ToString();
                    rightBadgeLabel.text = System.Math.Abs(game.OppAuth).ToString();
                    ApplyMode( game.IsWinner ? LobbyButtonMode.YouWon : LobbyButtonMode.YouLost );
                }
                else if( game.IsWaitJoin )
                {
                    textLabel.text = "Please Wait...";
                    ApplyMode( LobbyButtonMode.WaitJoin );
                }
                else 
                {
                    Debug.Log( "UNKNOWN MODE gid=" + game.GameId );
                    textLabel.text = "Unknown mode";
                    ApplyMode( LobbyButtonMode.YouLost );
                }
            }
        }
    }

    public void OnClick()
    {
        // An ended game opens the ended-game prompt on the screen. Any other state is passed to
        // GameRowScript to act on.
        if( mGameItem.IsEnded )
        {
            screen.PromptEndedGame( mGameItem );
        }
        else
        {
            GameRowScript.ExecGameItem( screen, mGameItem );
        }

    }

}
