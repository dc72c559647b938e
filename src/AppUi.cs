/*
 * Runs the on-screen table for one card game. The static Start* and Load* helpers build a
 * GameState, choose a UI mode and stash any online data in static fields, and Start later copies
 * these into the instance, links the game and the network manager to it, then clears the statics.
 * The game reports changes through methods such as CardMoved, CardsMoved, PlayerVarChanged and
 * EndGame, and the UI answers mostly by queuing ICardAnim objects that Update retires in order;
 * nested BeginAnim/CommitAnim calls group queued animations into one SeqAnim. Input goes to the
 * top of a stack of InputHandler objects, and GUI and click input are held back while anything is
 * animating. Playing a card that needs choices gathers its pre-inputs one at a time through menus
 * or card selection before the game applies the play, and online games poll for updates and replay
 * received messages through the same animation queue.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityExtensions;

/// <summary>
/// Scene component implementing IAppUi; Find locates it through the "AppUi" tag, so the object
/// carrying it must have that tag.
/// </summary>
public class AppUi : MonoBehaviour, IAppUi {

    public static AppUiMode StartAppUiMode;
    public static OnlineGameInfo StartOnlineInfo;
    public static GameState StartGameState;
    /// <summary>
    /// Set only by LoadOnlineGame; Start replays these messages with animation after building the
    /// board from the turn-start state.
    /// </summary>
    public static List<NetworkMessage> ReplayMessages;
    /// <summary>
    /// Set only by LoadOnlineGameLocal; Start installs this list as the network manager's message
    /// queue without replaying it, because the game was already built from the end state.
    /// </summary>
    public static List<NetworkMessage> ResetMessages;

    public DcIndicatorScript dcIndicator;

    public AppUiMode UiMode;
    public OnlineGameInfo onlineInfo;

    public GameObject cardFab;

    /// <summary>
    /// Stack anchors per player: index 0 is the local player and index 1 the remote player, as
    /// chosen in GetDeckTransform and GetDiscardTransform.
    /// </summary>
    private SaveTransform[] mDeckLocs = new SaveTransform[2];
    private SaveTransform mZoomLoc;
    private SaveTransform mExplorerLoc;

    private SaveTransform mMainDeckLoc;
    private SaveTransform[] mDiscardLocs = new SaveTransform[2];
    /// <summary>
    /// One anchor per center-row slot, indexed by a card's LocIdx when it enters or rotates within
    /// the row.
    /// </summary>
    private SaveTransform[] mCenterLocs = new SaveTransform[5];
    private SaveTransform mHoverLoc;
    private SaveTransform[] mDrawLoc = new SaveTransform[2];
    private SaveTransform[] mPlayerLocs = new SaveTransform[2];

    public ScrollerManager handScroller;
    public ScrollerManager oppHandScroller;
    public ScrollerManager playedScroller;
    public ScrollerManager baseScroller;
    public ScrollerManager oppBaseScroller;
    public DiscardPlane discardPlane;
    public PlayerClick OppPlayerScript;
    public PlayerClick LocalPlayerScript;
    public ScoreFlash defFlash;
    public ScoreFlash msgFlash;
    public GUISkin guiSkin;
    public GUIStyle cardMsgStyle;
    public GUIStyle msgStyle;
    public CardMenuSystem cardMenuSystem;
    public GameMenu gameMenu;
    public GameObject endGameWinPrefab;
    public string defaultLevel = "levels/level1";
    public TextMesh deck0Count;
    public TextMesh deck1Count;
    public TextMesh tradeCounter;
    public TextMesh combatCounter;
    public GuiButton PlayAllBtn;
    /// <summary>
    /// Card whose play is in progress while its pre-inputs are gathered; null when no play is
    /// pending, which CancelPlayCard restores.
    /// </summary>
    public GameCard mInputCard;
    public SaveTransform mInputCardPos;
    public PlayCardMode mInputCardMode;
    /// <summary>
    /// Stack of input handlers with the top at index 0; Start pushes a NullInputHandler first, and
    /// TopInputHandler reads index 0, so the list is expected never to be empty.
    /// </summary>
    private List<InputHandler> mInputHandlers = new List<InputHandler>();
    public AnimationSpeeds cardTweenSpeeds;

    /// <summary>
    /// Animation queue in FIFO order; the head is the animation in progress and is removed once it
    /// reports IsEnded. Any entry here makes IsAnimating true, which blocks GUI drawing by the
    /// input handler and card clicks.
    /// </summary>
    public List<ICardAnim> mAnimList = new List<ICardAnim>();
    public EndGameScreen cardWonPanel;
    /// <summary>
    /// Time at which OnlineNextGameUpdate next polls the game list; any value of zero or less means
    /// no poll is scheduled, and -1 is the reset value.
    /// </summary>
    public float mNextCheckGameTime = -1f;

    private GuiSetup mGuiSetup = new GuiSetup();
    /// <summary>
    /// Pre-inputs still to ask the player for, in order; the head is the one being asked now and
    /// SelectCards removes it once answered.
    /// </summary>
    private List<CardAbilityPreInput> mInputCardPreinputsRequired = new List<CardAbilityPreInput>();
    /// <summary>
    /// Answers collected so far, keyed by the ability they belong to; Dictionary.Add throws on a
    /// duplicate key, so each ability can be answered only once per play.
    /// </summary>
    private Dictionary<CardAbility, List<CardAbilityInput>> mInputCardInputs = new Dictionary<CardAbility, List<CardAbilityInput>>();

    private int mMouseZoneMask;
    private SeqAnim mSeqAnim;
    /// <summary>
    /// Nesting depth of BeginAnim calls; the grouped sequence is queued only when CommitAnim brings
    /// this back to zero.
    /// </summary>
    private int mSeqAnimDepth = 0;
    /// <summary>
    /// Effect at the head of the player's effect list that has already been acted on, so repeated
    /// PlayerEffectChanged calls for the same effect do not push a second handler.
    /// </summary>
    private GamePlayerEffect mHandlingEffect;
    private NarayanaGames.ScoreFlashComponent.ScoreMessage mPrevMsg;

    /// <summary>
    /// Pending requests; a non-null value means a request is in flight, and OnlineUpdates or
    /// OnlineNextGameUpdate set them back to null when they finish.
    /// </summary>
    private FetchGameInfo mFetchGameInfo;
    private WWW mCheckNextGameWww;

    /// <summary>
    /// Opens an animation group with a 0.05 interval so the game can bundle several changes into
    /// one SeqAnim.
    /// </summary>
    void IAppUi.BeginSeq() {
        BeginAnim(0.05f);
    }

    void IAppUi.CommitSeq() {
        CommitAnim();
    }

    /// <summary>
    /// Turns a player-value change into queued sounds, counter updates and flashes. Worked case:
    /// trade goes from 2 to 5 during an ally ability, so the add-trade sound is queued, the counter
    /// is set to 5, delta is 3 and the source card flashes "Ally: +3 Trade" in yellow.
    /// </summary>
    void IAppUi.PlayerVarChanged(GamePlayer pl, PlayerVar pv, int old, GameContext ctx) {
        int delta = 0;
        string varName = string.Empty;
        Color flashColor = Color.white;

        switch (pv) {
            case PlayerVar.Trade:
                // The sound plays only on an increase; a drop still updates the counter and the
                // flash below.
                if (old < pl.trade) {
                    AddAnim(new DelegateAnim(() => {
                        SoundManager.Play("add-trade");
                    }));
                }
                delta = pl.trade - old;
                varName = "Trade";
                flashColor = Color.yellow;
                // The counter text changes inside a queued animation, so it updates in step with
                // other pending animations rather than at once.
                SetTradeCounter(pl.trade);
                break;

            case PlayerVar.Combat:
                if (old < pl.combat) {
                    AddAnim(new DelegateAnim(() => {
                        SoundManager.Play("add-combat");
                    }));
                }
                delta = pl.combat - old;
                varName = "Combat";
                flashColor = Color.red;
                SetCombatCounter(pl.combat);
                break;

            case PlayerVar.Authority: {
                    // Picks the local or the opponent portrait so the effects land on the player
                    // whose authority changed.
                    PlayerClick cl = pl == game.localPlayer ? LocalPlayerScript : OppPlayerScript;
                    if (old < pl.authority) {
                        AddAnim(new DelegateAnim(() => {
                            cl.SetAuthority(pl.authority);
                            SoundManager.Play("add-authority");
                        }));
                        AddAnim(new ScoreFlashAnim(defFlash, cl.gameObject, "+" + (pl.authority - old) + " Authority", cardMsgGuiStyle(Color.green)));
                    } else {
                        // lost is negative here; for authority falling from 50 to 38 it is -12,
                        // the log shows "for 12", and since -12 <= -10 the big detonation with
                        // camera shake is used.
                        int lost = pl.authority - old;
                        GameLogScript.LogEntry(string.Format("Attacked {0} for {1} (New Authority:{2})", pl.name, -lost, pl.authority));

                        // Wraps the detonation and its flash in a zero-interval group so they are
                        // queued as one sequence; CommitAnim below closes it.
                        BeginAnim(0f);
                        if (lost <= -10) {
                            AddAnim(new DelegateAnim(() => {
                                SoundManager.Play("detonate");
                                cl.BigDetonate();
                                ShakeCamera();
                                cl.SetAuthority(pl.authority);
                            }));
                            AddAnim(new ScoreFlashAnim(defFlash, cl.gameObject, lost + " Authority", cardMsgGuiStyle(Color.red, 1.5f)));
                        } else {
                            AddAnim(new DelegateAnim(() => {
                                SoundManager.Play("detonate");
                                cl.Detonate();
                                cl.SetAuthority(pl.authority);
                            }));
                            AddAnim(new ScoreFlashAnim(defFlash, cl.gameObject, lost + " Authority", cardMsgGuiStyle(Color.red)));
                        }
                        CommitAnim();
                    }
                    // Authority changes also fall through to the generic context flash below, so a
                    // card-caused change shows both the portrait flash and one on the card.
                    delta = pl.authority - old;
                    varName = "Authority";
                    flashColor = Color.green;
                    break;
                }

            case PlayerVar.DiscardAtStart:
                if (pl.discardAtStart > 0) {
                    ShowMessage(pl.name + " is discarding " + pl.discardAtStart);
                }
                // Returns early, so a discard notice never produces the context flash below.
                return;
        }

        // Flashes on the source card only when a context is supplied and the value really changed.
        // The "+" sign is added only for positive deltas, since negatives already print a minus: a
        // delta of -2 from a scrap ability reads "Scrap: -2 Combat".
        if (ctx != null && delta != 0) {
            string prefix = string.Empty;
            if (ctx.source == "ally") {
                prefix = "Ally: ";
            } else if (ctx.source == "scrap") {
                prefix = "Scrap: ";
            }
            string text = prefix + (delta > 0 ? "+" : string.Empty) + delta + " " + varName;
            AddAnim(new ScoreFlashAnim(defFlash, ctx.card.gameObject, text, cardMsgGuiStyle(flashColor)));
        }
    }

    /// <summary>
    /// Clears every static hand-off value; called at the start of each helper and at the end of
    /// Start.
    /// </summary>
    public static void Reset() {
        Debug.Log("Resetting AppUI Start Params");
        StartAppUiMode = AppUiMode.None;
        StartGameState = null;
        ReplayMessages = null;
        ResetMessages = null;
        StartOnlineInfo = null;
    }

    public static string ReturnLevel = null;

    public static void StartNewSinglePlayerLevel(string level) {
        StartNewSinglePlayerLevel(level, new SinglePlayerNewGameInfo());
    }

    /// <summary>
    /// Builds a campaign game for the named level; the one-argument overload passes a fresh
    /// SinglePlayerNewGameInfo.
    /// </summary>
    public static void StartNewSinglePlayerLevel(string level, SinglePlayerNewGameInfo info) {
        Reset();
        Debug.Log("Starting new SinglePlayer " + level);
        StartAppUiMode = AppUiMode.SinglePlayer_Campaign;
        StartGameState = new GameState();
        StartGameState.StartSinglePlayerLevel(level, info);
    }

    /// <summary>
    /// Random.Range(0, 2) on integers returns 0 or 1, so the human and the AI each take the first
    /// seat about half the time.
    /// </summary>
    public static void StartNewVsAi(InitGamePlayerInfo aiInfo, SelectedExpansions exp) {
        Reset();
        var playerInfo = new InitGamePlayerInfo("Player", "Fleet HQ");
        InitGamePlayerInfo[] initplayers;
        if (UnityEngine.Random.Range(0, 2) == 0) {
            initplayers = new InitGamePlayerInfo[] { playerInfo, aiInfo };
        } else {
            initplayers = new InitGamePlayerInfo[] { aiInfo, playerInfo };
        }
        StartAppUiMode = AppUiMode.SinglePlayer_vsAI;
        StartGameState = new GameState();
        StartGameState.StartGame(GameMode.SinglePlayer, initplayers, exp);
    }

    public static void StartNewPassAndPlay(string p1, string p2, SelectedExpansions exp) {
        Reset();
        StartAppUiMode = AppUiMode.PassAndPlay;
        StartGameState = new GameState();
        StartGameState.StartGame(GameMode.PassAndPlay, new InitGamePlayerInfo[] {
                                    new InitGamePlayerInfo(p1, "Fleet HQ"),
                                    new InitGamePlayerInfo(p2, "Fleet HQ") }, exp);
    }

    public static void LoadPassAndPlay(StartGameInfo info) {
        Reset();
        StartAppUiMode = AppUiMode.PassAndPlay;
        StartGameState = new GameState();
        StartGameState.StartGame(GameMode.PassAndPlay, info);
    }

    /// <summary>
    /// A new online game is started as MultiHost, with the game id stored on the state so saves and
    /// update checks can refer to it.
    /// </summary>
    public static void StartNewOnline(OnlineGameInfo info, InitGamePlayerInfo[] players, SelectedExpansions exp) {
        Reset();
        StartAppUiMode = AppUiMode.Online;
        StartGameState = new GameState();
        StartOnlineInfo = info;
        StartGameState.OnlineGameId = info.gameId;
        StartGameState.StartGame(GameMode.MultiHost, players, exp);
    }

    /// <summary>
    /// Resumes an online game from its turn-start state and keeps the turn's messages in
    /// ReplayMessages, so Start replays them with animation.
    /// </summary>
    public static void LoadOnlineGame(OnlineGameInfo info, GameDat dat) {
        Reset();
        StartAppUiMode = AppUiMode.Online;
        StartOnlineInfo = info;
        StartGameState = new GameState();
        StartGameState.OnlineGameId = info.gameId;
        ReplayMessages = dat.messages;
        // The saved start state also gets the game id, since StartOnlineGame builds the game from
        // it.
        dat.start.OnlineGameId = info.gameId;
        StartGameState.StartOnlineGame(dat.start, info.localPlayer);
    }

    /// <summary>
    /// Builds the online game straight from its saved end state and keeps the messages as the live
    /// queue, while StartTurnState is set back to the start state so a later save can rebuild the
    /// whole turn.
    /// </summary>
    public static void LoadOnlineGameLocal(OnlineGameInfo info, GameDat dat) {
        Reset();
        StartAppUiMode = AppUiMode.Online;
        StartOnlineInfo = info;
        StartGameState = new GameState();
        StartGameState.OnlineGameId = info.gameId;
        ResetMessages = dat.messages;
        dat.end.OnlineGameId = info.gameId;
        StartGameState.StartOnlineGame(dat.end, info.localPlayer);
        StartGameState.StartTurnState = dat.start;
    }

    public static void LoadSinglePlayerGame(StartGameInfo info) {
        Reset();
        // A save with no level, or a level name beginning "VsAi-", loads as a game against the AI;
        // any other level loads as campaign.
        StartAppUiMode = info.Level==null || info.Level.StartsWith("VsAi-") ? AppUiMode.SinglePlayer_vsAI : AppUiMode.SinglePlayer_Campaign;
        StartGameState = new GameState();
        StartGameState.StartGame(GameMode.SinglePlayer, info);
        Debug.Log("Loading SinglePlayer Save uimode=" + StartAppUiMode);
    }

    /// <summary>
    /// Returns null when no object carries the "AppUi" tag.
    /// </summary>
    public static AppUi Find()
    {
        var asi = GameObject.FindGameObjectWithTag("AppUi");
        if (asi != null) {
            return asi.GetComponent<AppUi>();
        }
        return null;
    }

    public bool IsOnline { get { return UiMode == AppUiMode.Online; } }
    /// <summary>
    /// Reads onlineInfo, which Start copies from StartOnlineInfo, so it is expected to be set
    /// whenever the mode is Online.
    /// </summary>
    public bool IsOnlineShortGame { get { return IsOnline && onlineInfo.turnTime==OnlineGameTurnTime.Short; } }
    public bool IsOnlineLongGame { get { return IsOnline && onlineInfo.turnTime==OnlineGameTurnTime.Long; } }
    public bool IsSinglePlayer { get { return UiMode == AppUiMode.SinglePlayer_Campaign || UiMode == AppUiMode.SinglePlayer_vsAI; } }
    public bool IsCampaign { get { return UiMode == AppUiMode.SinglePlayer_Campaign && !IsTutorial; } }
    public bool IsTutorial { get { return UiMode == AppUiMode.SinglePlayer_Campaign && game.Campaign is TutorialCampaignSetter; } }
    public GameState game { get; set; }
    public bool EnableGrayScale {
        get {
            return false;
        }
        set {
        }
    }

    /// <summary>
    /// The handler currently on top is suspended before the new one is inserted at index 0 and told
    /// it was pushed.
    /// </summary>
    public void PushInputHandler(InputHandler inp) {
        if (mInputHandlers.Count > 0) {
            mInputHandlers[0].OnSuspend();
        }
        Debug.Log("Pushing input handler " + inp);
        mInputHandlers.Insert(0, inp);
        inp.OnPush();
    }

    /// <summary>
    /// Needs at least one handler; the top gets OnPop before removal, then the newly exposed
    /// handler, if any, gets OnResume.
    /// </summary>
    public void PopInputHandler() {
        mInputHandlers[0].OnPop();
        mInputHandlers.RemoveAt(0);
        if (mInputHandlers.Count > 0) {
            Debug.Log("Pop input handler to " + mInputHandlers[0]);
            mInputHandlers[0].OnResume();
        }
    }

    /// <summary>
    /// Pops one at a time so each handler gets its OnPop and each briefly exposed one its OnResume,
    /// then pushes the replacement.
    /// </summary>
    public void ResetInputHandlers(InputHandler inp) {
        while (mInputHandlers.Count > 0) {
            PopInputHandler();
        }
        PushInputHandler(inp);
    }

    /// <summary>
    /// Only the outermost call creates the SeqAnim and sets its interval; nested calls just deepen
    /// the count, so their interval argument is ignored.
    /// </summary>
    public void BeginAnim(float ainterval) {
        if (mSeqAnim == null) {
            mSeqAnim = new SeqAnim();
            mSeqAnim.interval = ainterval;
            mSeqAnimDepth = 1;
        } else {
            mSeqAnimDepth++;
        }
        Debug.Log("ANIM=== BeginAnim() called === depth=" + mSeqAnimDepth);
    }

    /// <summary>
    /// Each call must match a BeginAnim. Worked case: Begin, Begin, Commit, Commit takes the depth
    /// 1, 2, 1, 0, and only the last call queues the group, so everything added in between plays as
    /// one sequence; an empty group is dropped.
    /// </summary>
    public void CommitAnim() {
        mSeqAnimDepth--;
        if (mSeqAnimDepth == 0) {
            if (!mSeqAnim.IsEmpty) {
                mAnimList.Add(mSeqAnim);
                Debug.Log("ANIM=== Commiting anim=" + mSeqAnim);
            }
            mSeqAnim = null;
        }
        Debug.Log("ANIM=== CommitAnim() called === depth=" + mSeqAnimDepth);
    }

    /// <summary>
    /// Inside an open group the animation joins that group; otherwise it goes straight onto the
    /// queue.
    /// </summary>
    public void AddAnim(ICardAnim anim) {
        if (mSeqAnim != null) {
            Debug.Log("ANIM=== Queueing anim=" + anim);
            mSeqAnim.AddAnim(anim);
        } else {
            Debug.Log("ANIM=== Adding anim=" + anim);
            mAnimList.Add(anim);
        }
    }

    public bool IsAnimating() {
        return mAnimList.Count > 0;
    }

    /// <summary>
    /// Checks only the head and removes at most one ended animation per call; Update calls this
    /// once per frame, so the queue advances by at most one entry each frame.
    /// </summary>
    private void ProcessAnimation() {
        if (mAnimList.Count > 0) {
            if (mAnimList[0].IsEnded) {
                mAnimList.RemoveAt(0);
                if (mAnimList.Count > 0) {
                    Debug.Log("ANIM=== Playing anim=" + mAnimList[0]);
                }
            }
        }
    }

    /// <summary>
    /// Yields one frame at a time until the queue is empty; callers wait on it with StartCoroutine
    /// so their next step starts after pending animations finish.
    /// </summary>
    public IEnumerator WaitAnim() {
        while (IsAnimating()) {
            yield return 0;
        }
    }

    /// <summary>
    /// The counters sit under an icon object, so the parent is returned rather than the text
    /// itself.
    /// </summary>
    public GameObject TradeIcon { get { return tradeCounter.transform.parent.gameObject; } }
    public GameObject CombatIcon { get { return combatCounter.transform.parent.gameObject; } }

    private SaveTransform saveLoc(string locname) {
        return SaveTransform.SaveLoc(this, locname);
    }

    /// <summary>
    /// Captures the named anchor transforms once through SaveTransform.SaveLoc. The scrollers get
    /// slots in the order added: five for the hand, five for played cards, three for the local
    /// player's bases, four for the opponent's bases and five for the opponent's hand.
    /// </summary>
    private void InitLocations() {
        for (int i = 0; i < 2; ++i) {
            mDeckLocs[i] = saveLoc("deck" + i);
        }

        // *********
        mHoverLoc = saveLoc("hover");
        mExplorerLoc = saveLoc("explorer0");
        mMainDeckLoc = saveLoc("mainDeck0");
        mDrawLoc[0] = saveLoc("drawLoc0");
        mDrawLoc[1] = saveLoc("drawLoc1");

        for (int i = 0; i < 2; ++i) {
            mDiscardLocs[i] = saveLoc("discard" + i);
        }

        for (int i = 0; i < 5; ++i) {
            mCenterLocs[i] = saveLoc("center" + i);
        }

        // hand row left to right
        for (int i = 0; i < 5; ++i) {
            handScroller.AddLoc(saveLoc("hand" + i));
        }

        for (int i = 0; i < 5; ++i) {
            playedScroller.AddLoc(saveLoc("played" + i));
        }

        for (int i = 0; i < 3; ++i) {
            baseScroller.AddLoc(saveLoc("base" + i));
        }

        for (int i = 0; i < 4; ++i) {
            oppBaseScroller.AddLoc(saveLoc("oppbase" + i));
        }

        for (int i = 0; i < 5; ++i) {
            oppHandScroller.AddLoc(saveLoc("opphand" + i));
        }

        // Player portraits use their own transforms rather than named anchors.
        mPlayerLocs[0] = new SaveTransform(this, LocalPlayerScript.gameObject.transform, "player0");
        mPlayerLocs[1] = new SaveTransform(this, OppPlayerScript.gameObject.transform, "player1");
    }

    /// <summary>
    /// Splits at the first space only, so "createbase Trade Pod" yields command "createbase" and
    /// argument "Trade Pod". Commands with numeric arguments use int.Parse or Convert.ToInt32,
    /// which throw on text that is not a number.
    /// </summary>
    private void HandleConsoleCommand(string input) {
        int splitIdx = input.IndexOf(' ');
        string cmd, args;
        if (splitIdx < 0) {
            cmd = input;
            args = string.Empty;
        } else {
            cmd = input.Substring(0, splitIdx);
            args = input.Substring(splitIdx + 1);
        }
        Debug.Log("cmd=" + cmd + " args=" + args + ".");

        if (cmd == "auth") {
            game.SetAuthority(game.currentPlayer, int.Parse(args), null);
        } else if (cmd == "c") {
            // Creates the card in the current player's deck, makes its object at the top of the
            // deck stack, then draws it so it moves to the hand through the normal path.
            var gc = game.CreateCard(game.currentPlayer, -1, game.currentPlayer.deck, args, CardLoc.Deck);
            CreateCard(gc, GetDeckTransform(game.currentPlayer, game.currentPlayer.deck.Count - 1));
            game.DrawCard(game.currentPlayer);
        } else if (cmd == "createbase") {
            game.ShowMessage("Adding " + args, null);
            game.CreateCardIntoGame(args, game.currentPlayer, game.currentPlayer.mPermanents, CardLoc.Base);
        } else if (cmd == "createplayed") {
            game.ShowMessage("Adding " + args, null);
            game.CreateCardIntoGame(args, game.currentPlayer, game.currentPlayer.played, CardLoc.Played);
        } else if (cmd == "status") {
            Debug.Log("blobsPlayedThisTurn=" + game.blobsPlayedThisTurn);
            Debug.Log("basesPlayedThisTurn=" + game.basesPlayedThisTurn);
        } else if (cmd == "draw") {
            game.DrawCard(game.currentPlayer);
        } else if (cmd == "o") {
            // Same as "c" but for the other player.
            var gc = game.CreateCard(game.otherPlayer, -1, game.otherPlayer.deck, args, CardLoc.Deck);
            CreateCard(gc, GetDeckTransform(game.otherPlayer, game.otherPlayer.deck.Count - 1));
            game.DrawCard(game.otherPlayer);
        } else if (cmd == "discard") {
            game.DiscardAtStart(game.otherPlayer, 1, null);
        } else if (cmd == "od") {
            game.DiscardPlayerCards(game.otherPlayer, 0);
        } else if (cmd == "rot") {
            game.RotateCenterRow(game.otherPlayer);
        } else if (cmd == "win") {
            EndGame(game.currentPlayer, "You have won!");
        } else if (cmd == "shake") {
            ShakeCamera();
        } else if (cmd == "pexplode") {
            LocalPlayerScript.Explode();
        } else if (cmd == "oexplode") {
            OppPlayerScript.Explode();
        } else if (cmd == "save") {
            SaveGame();
        } else if (cmd == "cancelsave") {
            SaveGameManager.CancelSaveGame();
        } else if (cmd == "nsave") {
            // Writes the turn-start state, the message queue and the current state, serialized, to
            // the file path given as the argument.
            var dat = new GameDat(game.StartTurnState, NetworkManager.Instance.MessageQueue, new StartGameInfo(game));
            var fdata = MySerializer.SerializeObject(dat.Serialize());
            System.IO.File.WriteAllText(args, fdata);
        } else if (cmd == "discardme") {
            // With no argument the current player is made to discard one card.
            int amt = args == string.Empty ? 1 : int.Parse(args);
            game.PushEffect(game.currentPlayer, new DiscardCardGameEffect() { Value = amt });
        } else if (cmd == "cleartraderow") {
            // Empties the main deck first so scrapping the trade row cannot refill it.
            game.mainDeck.Clear();
            for (int i = 0; i < game.centerRow.Length; ++i) {
                game.ScrapCard(game.centerRow[i]);
            }
            // Scraps from the end until empty, which ends only because ScrapCard takes each card
            // out of the explorer row.
            while (game.explorerRow.Count > 0) {
                game.ScrapCard(game.explorerRow[game.explorerRow.Count - 1]);
            }
        } else if (cmd == "scrapdeck") {
            // Likewise relies on ScrapCard removing deck[0] from the deck each time.
            while (game.currentPlayer.deck.Count > 0) {
                game.ScrapCard(game.currentPlayer.deck[0]);
            }
        } else if (cmd == "trade") {
            game.SetTrade(game.localPlayer, System.Convert.ToInt32(args), null);
        } else if (cmd == "combat") {
            game.SetCombat(game.localPlayer, System.Convert.ToInt32(args), null);
        } else if (cmd == "info") {
            Debug.Log("persist_path=" + Application.persistentDataPath + " id=" + SystemInfo.deviceUniqueIdentifier);
            Debug.Log("rand_seed=" + game.rand.Seed);
        } else if (cmd == "rank") {
            // Needs a GameAI in the scene whose behavior is a RankingAiBehavior; the card is made
            // with no owner or list just to be rated.
            var aiInstance = (GameAI)GameObject.FindObjectOfType(typeof(GameAI));
            var gc = game.CreateCard(null, -1, null, args, CardLoc.CenterRow);
            var rating = ((RankingAiBehavior)aiInstance.behavior).BuyCardRating(gc);
            Debug.Log("Rating for " + gc.def.name + " = " + rating);
        } else if (cmd == "test_draw") {
            TestCounts();
            TestDraw();
        } else if (cmd == "?achieve") {
            Debug.Log("gambitTurn=" + game.turnThatPlayedGambit);
        } else if (cmd == "achieve2") {
            Achievements.Instance.TrackAchievements(game);
            AppUi.FindObjectOfType<AchievementPanel>().Show(2, true, () => { });
        }
    }

    /// <summary>
    /// Builds a throwaway pass-and-play game and logs how many cards of each faction are in its
    /// center row plus main deck.
    /// </summary>
    private void TestCounts()
    {
        var counts = new Dictionary<string, int>();
        var s = new GameState();
        s.StartGame(GameMode.PassAndPlay, new InitGamePlayerInfo[] {
                    new InitGamePlayerInfo("p1", "Fleet HQ"),
                    new InitGamePlayerInfo("p2", "Fleet HQ")}, new SelectedExpansions());
        foreach (var gc in s.centerRow) {
            var fac = gc.def.faction;
            if (!counts.ContainsKey(fac)) {
                counts.Add(fac, 0);
            }
            counts[fac]++;
        }
        foreach (var gc in s.mainDeck) {
            var fac = gc.def.faction;
            if (!counts.ContainsKey(fac)) {
                counts.Add(fac, 0);
            }
            counts[fac]++;
        }
        foreach (var f in counts.Keys) {
            Debug.Log(string.Format("Counts #{0} = #{1}", f, counts[f]));
        }
    }

    /// <summary>
    /// Starts 10,000 throwaway games, each seeded from one master generator, and tallies the
    /// factions of the opening center row across them.
    /// </summary>
    private void TestDraw() {
        var mastergen = new RandGen();
        var cnts = new Dictionary<string, int>();
        for (int i = 0; i < 10000; ++i) {
            var gs = new GameState();
            gs.rand = new RandGen(mastergen.Next());
            gs.StartGame(GameMode.PassAndPlay, new InitGamePlayerInfo[] {
                        new InitGamePlayerInfo("p1", "Fleet HQ"),
                        new InitGamePlayerInfo("p2", "Fleet HQ")}, new SelectedExpansions());
            foreach (var gc in gs.centerRow) {
                var fac = gc.def.faction;
                if (!cnts.ContainsKey(fac)) {
                    cnts.Add(fac, 0);
                }
                cnts[fac]++;
            }
        }
        foreach (var fac in cnts.Keys) {
            Debug.Log(string.Format("#{0} = #{1}", fac, cnts[fac]));
        }
    }

    /// <summary>
    /// Commands are separated by ';', and each runs only after animations from the previous one
    /// have finished, so "draw;draw" animates the first draw before the second starts.
    /// </summary>
    private IEnumerator ProcessConsoleCommands(string input) {
        var spl = input.Split(';');

        foreach (var s in spl) {
            HandleConsoleCommand(s);
            yield return StartCoroutine(WaitAnim());
        }
    }

    public void ConsoleInput(string input) {
        StartCoroutine(ProcessConsoleCommands(input));
    }

    /// <summary>
    /// Saving on pause covers mobile apps being sent to the background; on resume an online game
    /// asks the server for updates.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (paused) {
            SaveGame();
        } else {
            if (IsOnline) {
                FetchGameInfo();
            }
        }
    }

    void OnApplicationQuit() {
        SaveGame();
    }

    /// <summary>
    /// Acts only on the head of the player's effect list and only once per effect. A discard effect
    /// for the local player pushes a discard handler; a start-turn effect for the local player
    /// triggers automatic abilities and is popped at once. Other effects, and any effect for the
    /// other player, are only recorded.
    /// </summary>
    public void PlayerEffectChanged(GamePlayer pl) {
        if (pl.effects.Count == 0) {
            mHandlingEffect = null;
            return;
        }

        var effect = pl.effects[0];
        if (effect == mHandlingEffect) {
            return;
        }

        mHandlingEffect = effect;
        if (effect is DiscardCardGameEffect && pl == game.localPlayer) {
            var disc_gfx = (effect as DiscardCardGameEffect);
            PushInputHandler(new DiscardCardInputHandler(this, pl, disc_gfx.Value, disc_gfx.ScrapCard));
        } else if (effect is StartTurnGameEffect && pl == game.localPlayer) {
            game.AutoTriggerAbilities();
            game.PopEffect(pl);
        }
    }

    /// <summary>
    /// Clears every scroller with an empty list before binding the game's live lists. The played
    /// row always shows the current player's played cards, whichever side is local.
    /// </summary>
    private void ResetScrollers() {
        handScroller.SetCards(new List<GameCard>());
        oppHandScroller.SetCards(new List<GameCard>());
        playedScroller.SetCards(new List<GameCard>());
        baseScroller.SetCards(new List<GameCard>());
        oppBaseScroller.SetCards(new List<GameCard>());

        Debug.Log("ResetScrollers() playedScroller=" + game.currentPlayer.name);
        handScroller.SetCards(game.localPlayer.hand);
        oppHandScroller.SetCards(game.remotePlayer.hand);
        playedScroller.SetCards(game.currentPlayer.played);
        baseScroller.SetCards(game.localPlayer.mPermanents);
        oppBaseScroller.SetCards(game.remotePlayer.mPermanents);

    }

    /// <summary>
    /// The local player in an online game shows the account avatar; everyone else shows the avatar
    /// stored on the game player.
    /// </summary>
    private void ResetPlayer(PlayerClick cl, GamePlayer pl) {
        cl.SetAuthority(pl.authority);
        cl.SetName(pl.name);
        if (!cl.IsOppPlayer && UiMode == AppUiMode.Online) {
            cl.SetAvatar(OnlineInfoManager.Instance.PlayerAvatar.Value);
        } else {
            cl.SetAvatar(pl.avatar);
        }
    }

    private void ResetUiCommon() {
        SetTradeCounter(game.currentPlayer.trade);
        SetCombatCounter(game.currentPlayer.combat);
        UpdateDeckCounts();

        ResetPlayer(LocalPlayerScript, game.localPlayer);
        ResetPlayer(OppPlayerScript, game.remotePlayer);

    }

    /// <summary>
    /// Only the local player's turn gets the message and sound, and they wait in the queue behind
    /// earlier animations.
    /// </summary>
    private void NotifyTurn() {
        if (game.currentPlayer == game.localPlayer) {
            AddAnim(new DelegateAnim(() => {
                ShowMessage(game.currentPlayer.name + "'s Turn");
                SoundManager.Play("your-turn");
            }));
        }
    }

    /// <summary>
    /// Starts the campaign's start-of-game coroutine on turns 1 and 2, puts the standard handler on
    /// top, autoplays discards and then pushes a StartTurnGameEffect, which PlayerEffectChanged
    /// resolves.
    /// </summary>
    public void LocalPlayerStartTurn() {
        if (game.Turn <= 2) {
            StartCoroutine(game.Campaign.StartGameCoroutine());
        }
        PushInputHandler(new StandardInputHandler(this));
        game.AutoplayDiscard();
        game.PushEffect(game.localPlayer, new StartTurnGameEffect());
    }

    /// <summary>
    /// Rebuilds the table from game state after pending animations finish: all tagged card objects
    /// are destroyed, scrollers rebound, and discard, explorer, center-row and deck objects
    /// recreated at their stack positions. After the next queue drain, when startturn is true, it
    /// hands the turn to the AI, to the local player, or, online, to a wait-for-opponent handler.
    /// </summary>
    private IEnumerator ResetEntireUiCoroutine(bool startturn) {

        yield return StartCoroutine(WaitAnim());

        // Destroy existing
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("CardGameObject")) {
            Destroy(go);
        }

        ResetScrollers();
        // Discard cards are made in list order so index 0 sits lowest in the pile.
        for (int i = 0; i < game.localPlayer.discard.Count; ++i) {
            CreateCard(game.localPlayer.discard[i], GetDiscardTransform(game.localPlayer, i));
        }

        for (int i = 0; i < game.remotePlayer.discard.Count; ++i) {
            CreateCard(game.remotePlayer.discard[i], GetDiscardTransform(game.remotePlayer, i));
        }

        for (int i = 0; i < game.explorerRow.Count; ++i) {
            CreateCard(game.explorerRow[i], GetExplorerTransform(i));
        }

        // Empty center-row slots are null and get no object.
        for (int i = 0; i < game.centerRow.Length; ++i) {
            if (game.centerRow[i] != null) {
                CreateCard(game.centerRow[i], mCenterLocs[i]);
            }
        }

        for (int i = 0; i < game.localPlayer.deck.Count; ++i) {
            CreateCard(game.localPlayer.deck[i], GetDeckTransform(game.localPlayer, i));
        }

        for (int i = 0; i < game.remotePlayer.deck.Count; ++i) {
            CreateCard(game.remotePlayer.deck[i], GetDeckTransform(game.remotePlayer, i));
        }

        ResetUiCommon();
        NotifyTurn();

        //============ Start turn

        yield return StartCoroutine(WaitAnim());

        if (startturn) {
            if (game.currentPlayer.IsAi) {
                // Wires the scene's single GameAI to this game and the current AI player in both
                // directions before starting it.
                var aiInstance = (GameAI)GameObject.FindObjectOfType(typeof(GameAI));
                aiInstance.game = game;
                aiInstance.behavior = game.currentPlayer.ai;
                aiInstance.player = game.currentPlayer;
                game.currentPlayer.ai.ai = aiInstance;
                aiInstance.StartAi();
            } else if (game.currentPlayer == game.localPlayer) {
                LocalPlayerStartTurn();
            } else if (UiMode == AppUiMode.Online) {
                // TopInputHandler reads index 0, so the stack must be non-empty here; a NextGame
                // handler left on top by ResetUi is swapped for the wait handler.
                if (TopInputHandler.GetType() == typeof(NextGameInputHandler)) {
                    PopInputHandler();
                }
                PushInputHandler(new WaitForOnlineInputHandler(this));
            }
        }
    }

    /// <summary>
    /// Replays a turn's messages against the game with their animations. The NullInputHandler
    /// blocks input, and ReplayMode makes ResetUi and RcvOnlineUpdate ignore calls while it runs.
    /// Runs of messages that CanCoalesce with the next one share one animation group: for A, B, C
    /// where A joins B, B joins C and C does not join D, the group opens before A and commits after
    /// C, and only then does it wait for the queue to drain.
    /// </summary>
    private IEnumerator ReplayNetworkMessagesCoroutine(List<NetworkMessage> messages) {
        PushInputHandler(new NullInputHandler());
        NetworkManager.Instance.ReplayMode = true;

        bool is_coalescing = false;
        for (int i = 0; i < messages.Count; ++i) {
            var msg = messages[i];
            var nextmsg = i < messages.Count - 1 ? messages[i + 1] : null;
            var coalesce_with_next = nextmsg != null && msg.CanCoalesce(nextmsg);

            if (coalesce_with_next && !is_coalescing) {
                is_coalescing = true;
                Debug.Log("=== Coalescing ===");
                // With faster animations the grouped messages play with no gap between steps.
                BeginAnim(IsFasterAnim ? 0f : 0.025f);
            }
            Debug.Log("Replaying msg=" + msg.ToString());

            msg.HandleMessage(game);
            if (!coalesce_with_next) {
                if (is_coalescing) {
                    is_coalescing = false;
                    Debug.Log("=== Commiting Coalescing ===");
                    CommitAnim();
                }
                Debug.Log("WaitAnim");
                yield return StartCoroutine(WaitAnim());
            }

        }

        NetworkManager.Instance.ReplayMode = false;

        // An ended game keeps its end screen, so the UI is not rebuilt and the null handler stays.
        if (game.IsEnded) {
        } else {
            yield return StartCoroutine(WaitAnim());
            PopInputHandler();
            yield return StartCoroutine(ResetEntireUiCoroutine(true));
        }
    }

    /// <summary>
    /// Ignored during replay. Otherwise clears the handler stack to a null handler, adds a
    /// next-game handler when it is the opponent's online turn, and rebuilds in a coroutine; the
    /// online save runs at once, before the rebuild finishes.
    /// </summary>
    public void ResetUi(bool startturn) {
        if (NetworkManager.Instance.ReplayMode) {
            return;
        }

        ResetInputHandlers(new NullInputHandler());
        if (UiMode == AppUiMode.Online && game.localPlayer != game.currentPlayer) {
            PushInputHandler(new NextGameInputHandler(this));
        }

        StartCoroutine(ResetEntireUiCoroutine(startturn));

        SaveGamePeriodic();
    }

    /// <summary>
    /// Builds the board without starting a turn, then replays the messages, whose coroutine starts
    /// the turn itself when done.
    /// </summary>
    public IEnumerator StartOnlineResetAndReplay(List<NetworkMessage> messages) {
        yield return StartCoroutine(ResetEntireUiCoroutine(false));
        yield return StartCoroutine(ReplayNetworkMessagesCoroutine(messages));
    }

    /// <summary>
    /// PlayerPrefs key; the value 1 turns on faster animations, and an unset key reads as 0.
    /// </summary>
    public const string FasterAnimPref = "starrealms.fasterAnim";

    public bool IsFasterAnim {
        get { return PlayerPrefs.GetInt(FasterAnimPref) == 1; }
    }

    // Use this for initialization
    void Start() {
        Debug.Log("Starting AppUI");
        // Bit mask of the "MouseZone" layer, used by MouseZone's raycast.
        mMouseZoneMask = 1 << LayerMask.NameToLayer("MouseZone");

        GameLogScript.Clear();
        // -1 is Unity's never-sleep value, so the screen stays on during play.
        Screen.sleepTimeout = -1;


        // With faster animations the card tween speeds are scaled by 2, and each scroller halves
        // its animation time and drops its delay.
        cardTweenSpeeds.ScaleSpeedsBy(IsFasterAnim ? 2 : 1);

        var scroller_mgrs = new ScrollerManager[] { handScroller, playedScroller, oppHandScroller, baseScroller, oppBaseScroller };
        if (IsFasterAnim) {
            foreach (var sm in scroller_mgrs) {
                sm.AnimTime /= 2f;
                sm.DelayTime = 0f;
            }
        }

        //Init H.O.Code
        Holoville.HOTween.HOTween.Init();
        // Anchors are captured and a NullInputHandler pushed before any game setup, so
        // TopInputHandler has an entry from the first Update onward.
        InitLocations();
        PushInputHandler(new NullInputHandler());

        LocalPlayerScript.Visible = false;
        OppPlayerScript.Visible = false;

        deck0Count.renderer.enabled = false;
        deck1Count.renderer.enabled = false;

        foreach (var btn in GameObject.FindGameObjectsWithTag("Scroller")) {
            btn.GetComponent<ButtonScript>().Visible = false;
        }

        // When no helper has prepared a game, the single-player save is loaded if present,
        // otherwise a fresh game against an easy AI is started.
        if (StartAppUiMode == AppUiMode.None) {
            if (SaveGameManager.HasSaveGame) {
                LoadSinglePlayerGame(SaveGameManager.LoadGame());
            } else {
                var aiInfo = new InitGamePlayerInfo("Easy AI", "Viper", "Easy");
                StartNewVsAi(aiInfo, new SelectedExpansions());
            }
        }

        // The static setup is copied into the instance here because the Reset at the end of Start
        // clears it.
        UiMode = StartAppUiMode;
        onlineInfo = StartOnlineInfo;
        game = StartGameState;
        game.Ui = this;
        NetworkManager.Instance.Game = game;
        NetworkManager.Instance.MessageQueue.Clear();
        NetworkManager.Instance.ReplayMode = false;

        if (UiMode == AppUiMode.Online) {
            NetworkManager.Instance.Mode = NetworkManagerMode.Online;
        } else {
            NetworkManager.Instance.Mode = NetworkManagerMode.None;
        }

        // Replaces the queue cleared above, so a game loaded from its end state keeps the messages
        // already sent this turn.
        if (ResetMessages != null) {
            NetworkManager.Instance.MessageQueue = ResetMessages;
        }

        dcIndicator.enabled = AppUtils.IsDesktop && IsOnline;

        GameObject.FindObjectOfType<AchievementButton>().gameObject.SetActive(IsCampaign);

        // Online games with messages to replay start through the replay path; every other mode
        // calls PostStartGame directly.
        switch (UiMode) {
            case AppUiMode.SinglePlayer_Campaign:
            case AppUiMode.SinglePlayer_vsAI:
            case AppUiMode.PassAndPlay:
                game.PostStartGame();
                break;
            case AppUiMode.Online:
                if (ReplayMessages != null) {
                    StartCoroutine(StartOnlineResetAndReplay(ReplayMessages));
                } else {
                    game.PostStartGame();
                }
                break;
        }

        Reset();
    }

    /// <summary>
    /// Makes a new style per flash so the color and scaled font size do not alter the shared
    /// cardMsgStyle.
    /// </summary>
    private GUIStyle cardMsgGuiStyle(Color acolor) {
        var sty = new GUIStyle(cardMsgStyle);
        sty.normal.textColor = acolor;
        sty.fontSize = (int)(sty.fontSize * GuiSetup.Scale());
        return sty;
    }

    private GUIStyle cardMsgGuiStyle(Color acolor, float sizemul) {
        var sty = new GUIStyle(cardMsgStyle);
        sty.normal.textColor = acolor;
        sty.fontSize = (int)(sty.fontSize * sizemul * GuiSetup.Scale());
        return sty;
    }

    /// <summary>
    /// The lambda captures the value at queue time, so the counter shows the value in force when
    /// this change happened, not a later one.
    /// </summary>
    private void SetTradeCounter(int trade) {
        AddAnim(new DelegateAnim(() => {
            tradeCounter.text = trade.ToString();
        }));
    }

    private void SetCombatCounter(int v) {
        AddAnim(new DelegateAnim(() => {
            combatCounter.text = v.ToString();
        }));
    }

    /// <summary>
    /// data is a two-element string array: local deck count first, remote second; the counts become
    /// visible on first update.
    /// </summary>
    private void UpdateDeckCountCallback(object data) {
        var datsr = (string[])data;
        deck0Count.text = datsr[0];
        deck1Count.text = datsr[1];
        deck0Count.renderer.enabled = true;
        deck1Count.renderer.enabled = true;
    }

    private void UpdateDeckCounts() {
        // Deck counts are read now but shown when the animation runs, keeping them in step with
        // the card movements queued before.
        AddAnim(new DelegateAnim(UpdateDeckCountCallback, new string[] { string.Empty + game.localPlayer.deck.Count, string.Empty + game.remotePlayer.deck.Count }));
    }

    public void ShakeCamera() {
        foreach (var cam in Camera.allCameras) {
            var cscr = cam.GetComponent<CameraScript>();
            if (cscr != null) {
                cscr.StartCameraShake();
            }
        }
    }

    /// <summary>
    /// A discard batch becomes one zero-interval sequence, each card tweening to the top of its
    /// owner's discard pile as counted when this runs. A draw only refreshes the hand scroller of
    /// the first card's owner.
    /// </summary>
    public void CardsMoved(List<GameCard> cards, CardMovedReason reason) {
        if (cards.Count == 0) {
            return;
        }

        if (reason == CardMovedReason.Discard) {
            var anim = new SeqAnim(0f);
            foreach (var gc in cards) {
                anim.AddAnim(new CardAnim(GetDiscardTransform(gc.owner, gc.owner.discard.Count), gc, cardTweenSpeeds.FromPlayedToDiscardAnimSpeed));
            }
            AddAnim(anim);
        } else if (reason == CardMovedReason.Draw) {
            if (cards.Count > 0 && cards[0].owner == game.localPlayer) {
                handScroller.Refresh();
            } else {
                oppHandScroller.Refresh();
            }
        }
    }

    /// <summary>
    /// The first group snaps every deck card, with zero duration, onto the discard pile rotated 180
    /// degrees about z; the second then moves them one by one, 0.05 apart unless faster animations
    /// are on, into their deck stack positions.
    /// </summary>
    public void ShuffleDiscard(GamePlayer pl) {
        BeginAnim(0f);
        foreach (var gc in pl.deck) {
            AddAnim(new CardAnim(GetDiscardTransform(pl, 0).Rotate(0f, 0f, 180f), gc, 0f));
        }
        CommitAnim();
        BeginAnim(IsFasterAnim ? 0f : 0.05f);

        for (int i = 0; i < pl.deck.Count; ++i) {
            GameCard gc = pl.deck[i];
            GetDeckTransform(pl, i).TweenTo(gc, 0.05f);
        }
        CommitAnim();
    }

    /// <summary>
    /// Animates one card's move in two steps: first by its new location, where it is tweened,
    /// flashed or logged, then by its previous location, so the container it left refreshes its
    /// layout.
    /// </summary>
    public void CardMoved(GameCard gc, CardMovedReason reason, CardLoc prevLoc, int prevIdx) {
        Debug.Log("IAppUi.CardMoved " + gc + " prevloc=" + prevLoc);
        var c = CardScript.Get(gc);
        if (c != null) {
            c.CardEnabled = true;
        }

        // A card created for this move has no object yet, so one is made at the main deck first.
        if (reason == CardMovedReason.Create) {
            CreateCard(gc, mMainDeckLoc);
        }

        switch (gc.loc) {
            case CardLoc.CenterRow:
                // A rotation slides the existing object to its new slot; any other arrival gets a
                // new object at the main deck that tweens into its slot.
                if (reason == CardMovedReason.RotateCenterRow) {
                    mCenterLocs[gc.LocIdx].TweenTo(gc, 0.2f);
                } else {
                    CreateCard(gc, mMainDeckLoc);
                    mCenterLocs[gc.LocIdx].TweenTo(gc, 0.5f);
                }
                break;

            case CardLoc.Discard: {
                    // (from base), (from deck), (from play), (acquire?)

                    if (reason == CardMovedReason.Acquire) {
                        SoundManager.Play("acquire");
                        GameLogScript.LogEntry(string.Format("Acquired {0}.", game.LogCardString(gc.def)));
                    }

                    // A card reaching the discard pile from a base means the base was destroyed,
                    // so it is logged as attacked and detonated.
                    if (prevLoc == CardLoc.Base) {
                        var str = string.Format("Attacked {0}", game.LogCardString(gc.def));
                        GameLogScript.LogEntry(str);

                        SoundManager.Play("detonate");
                        if (c != null) {
                            c.Detonate();
                        }
                    }

                    // Targets index discard.Count, the position just above the pile's current top.
                    GetDiscardTransform(gc.owner, gc.owner.discard.Count).TweenTo(gc, cardTweenSpeeds.FromPlayedToDiscardAnimSpeed);
                    break;
                }

            case CardLoc.Deck: {
                    if (reason == CardMovedReason.AcquireTopDeck) {
                        SoundManager.Play("acquire");
                        GameLogScript.LogEntry(string.Format("Acquired {0} to top of deck.", game.LogCardString(gc.def)));
                    }

                    // Only shuffles use the configured discard-to-deck speed; other arrivals on
                    // the deck use speed 1.
                    var speed = (reason == CardMovedReason.Shuffle ? cardTweenSpeeds.FromDiscardToDeckAnimSpeed : 1f);
                    GetDeckTransform(gc.owner, gc.owner.deck.Count).TweenTo(gc, speed);
                    UpdateDeckCounts();
                    break;
                }

            case CardLoc.Base: {
                    GameLogScript.LogEntry(string.Format("Played {0}.", game.LogCardString(gc.def)));
                    if (gc.owner == game.localPlayer) {
                        baseScroller.ScrollVisible(gc);
                    } else {
                        oppBaseScroller.ScrollVisible(gc);
                    }
                    break;
                }

            case CardLoc.Played: {
                    playedScroller.ScrollVisible(gc);
                    break;
                }

            case CardLoc.Hand: {
                    SaveTransform drawloc;
                    ScrollerManager scroller;
                    if (gc.owner == game.localPlayer) {
                        drawloc = mDrawLoc[0];
                        scroller = handScroller;
                    } else {
                        drawloc = mDrawLoc[1];
                        scroller = oppHandScroller;
                    }

                    // Drawn cards first move linearly to the owner's draw spot in the queue; the
                    // scroller then brings them into view in the hand.
                    if (reason == CardMovedReason.Draw) {
                        var anim = new CardAnim(drawloc, gc, cardTweenSpeeds.FromDeckToHandSpeed);
                        anim.animCurve = CardAnim.LINEAR_ANIMATION_CURVE;
                        AddAnim(anim);
                    }

                    scroller.ScrollVisible(gc);
                    break;
                }

            case CardLoc.Null: {
                    // A card leaving play goes back to the main deck spot, turned 180 degrees
                    // about y.
                    mMainDeckLoc.RotateY(180f).TweenTo(gc, 1f);
                    break;
                }
        }

        switch (prevLoc) {
            case CardLoc.Played:
                playedScroller.Refresh();
                break;

            case CardLoc.Hand:
                if (gc.owner == game.localPlayer) {
                    handScroller.Refresh();
                } else {
                    oppHandScroller.Refresh();
                }
                break;

            // A card taken from the other player's hand refreshes the scroller opposite its owner:
            // remote-owned cards refresh the local hand row, others the opponent's.
            case CardLoc.OtherPlayerHand:
                if (gc.owner == game.remotePlayer) {
                    handScroller.Refresh();
                } else {
                    oppHandScroller.Refresh();
                }
                break;

            case CardLoc.Base:
                if (gc.owner == game.localPlayer) {
                    baseScroller.ScrollVisible(gc);
                } else {
                    oppBaseScroller.ScrollVisible(gc);
                }
                break;

            case CardLoc.Deck:
                UpdateDeckCounts();
                break;
        }
    }


    /// <summary>
    /// New explorer cards get their object at the bottom of the explorer stack.
    /// </summary>
    public void CardCreated(GameCard gc) {
        if (gc.loc == CardLoc.ExplorerRow) {
            CreateCard(gc, GetExplorerTransform(0));
        }
    }

    /// <summary>
    /// Applies a fetched turn only when the game is running, it is the opponent's turn, no replay
    /// is in progress, the turn number matches and the top handler accepts updates; any other case
    /// is ignored.
    /// </summary>
    private void RcvOnlineUpdate(GameDat dat) {
        if (game.IsEnded) {
            return;
        }

        if (game.currentPlayer == game.localPlayer) {
            return;
        }

        if (NetworkManager.Instance.ReplayMode) {
            return;
        }

        if (dat.start.CurrentTurn != game.Turn) {
            Debug.Log("RCV CurrentTurn=" + dat.start.CurrentTurn + " but currentturn=" + game.Turn);
            return;
        }

        if (!TopInputHandler.AllowOnlineUpdate()) {
            Debug.Log("RCV but wrong input handler");
            return;
        }

        // The waiting handler is popped and the replay pushes its own null handler, then rebuilds
        // the UI and starts the next turn when done.
        PopInputHandler();
        StartCoroutine(ReplayNetworkMessagesCoroutine(dat.messages));
    }

    /// <summary>
    /// Deals each card from the main deck to the owner's deck stack, with hand cards stacked above
    /// the deck: with 8 deck cards and 5 in hand, hand cards take positions 8 to 12.
    /// </summary>
    private void SetupDecks(GamePlayer pl) {
        for (int i = 0; i < pl.deck.Count; ++i) {
            GameCard gc = pl.deck[i];
            CreateCard(gc, mMainDeckLoc);
            GetDeckTransform(pl, i).TweenTo(gc, 0.5f);
        }

        for (int i = 0; i < pl.hand.Count; ++i) {
            GameCard gc = pl.hand[i];
            CreateCard(gc, mMainDeckLoc);
            GetDeckTransform(pl, i + pl.deck.Count).TweenTo(gc, 0.5f);
        }
    }

    /// <summary>
    /// A missing texture is logged and adds nothing, so dest ends up shorter than the list of
    /// names.
    /// </summary>
    private void LoadTexture(List<Texture2D> dest, string texname) {
        var tex2d = (Texture2D)Resources.Load(texname);
        if (tex2d == null) {
            Debug.Log(texname + " Not Loaded");
        }
        if (tex2d != null) {
            dest.Add(tex2d.ToGuiTexture());
        }
    }

    /// <summary>
    /// Shows the icon menu only when a texture is given for every choice and each one loads;
    /// otherwise a text prompt handler is pushed. With two choices and one missing image, one
    /// texture loads, 1 does not equal 2, and the text prompt is used.
    /// </summary>
    public void PromptChoice(GameCard srcCard, string title, string[] choices, object data, PromptCallback callback, string[] textures, bool cancellable) {
        if (textures != null && textures.Length == choices.Length) {
            var cmdtextures = new List<Texture2D>();
            for (int i = 0; i < textures.Length; ++i) {
                LoadTexture(cmdtextures, textures[i]);
            }
            if (cmdtextures.Count == choices.Length) {
                cardMenuSystem.ShowMenu(srcCard, data, cmdtextures.ToArray(), callback, cancellable);
                return;
            }
        }
        var inp = new PromptChoiceInputHandler(this, title, choices, data, callback);
        PushInputHandler(inp);
    }

    /// <summary>
    /// Ended games are not saved. Single-player saves only when the campaign allows it, online
    /// saves only on the local player's turn with the turn-start state and queued messages, and
    /// pass-and-play always saves.
    /// </summary>
    public void SaveGame() {
        if (game.IsEnded) {
            // Completed already
            return;
        }

        if (IsSinglePlayer)
        {
            if (game.Campaign.IsSaveable()) {
                SaveGameManager.SaveGame(new StartGameInfo(game));
            }
        }

        if (IsOnline && game.currentPlayer == game.localPlayer) {
            var dat = new GameDat(game.StartTurnState, NetworkManager.Instance.MessageQueue, new StartGameInfo(game));
            SaveGameManager.SaveOnlineGame(dat, OnlineInfoManager.Instance.PlayerName);
        }

        if (UiMode == AppUiMode.PassAndPlay) {
            SaveGameManager.SavePassAndPlayGame(new StartGameInfo(game));
        }
    }

    /// <summary>
    /// Only online games save on these frequent calls.
    /// </summary>
    public void SaveGamePeriodic() {
        if (IsOnline) {
            SaveGame();
        }
    }

    public void RepresentEarnedCard(LevelReward reward)
    {
        cardWonPanel.SetWonCard(reward.RewardedCardName, reward.count);
        cardWonPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Records achievements and the level's completion, blocks input, then shows the achievement
    /// panel, whose close callback shows any card reward or otherwise returns to the main menu.
    /// </summary>
    private void CompleteSinglePlayer(string msg, string level) {
        var numacheive = Achievements.Instance.TrackAchievements(game);

        var reward = LevelManager.Instance.MarkComplete(level);

        PushInputHandler(new NullInputHandler());
        AchievementPanel panel = AppUi.FindObjectOfType<AchievementPanel>();
        panel.Show(numacheive, true, () => {
            if (reward != null)
            {
                RepresentEarnedCard(reward);
            }
            else
            {
                BackToMainMenu();
            }
        });
    }

    /// <summary>
    /// Detaches the game from the network manager, shows the win effect or the loss state, queues
    /// the loser's portrait explosion, drops single-player saves and records mission or vs-AI
    /// results, then shows a message box that returns to the menu.
    /// </summary>
    public void EndGame(GamePlayer winner, string msg) {
        Debug.Log("Game ended winner=" + winner.name + " msg=" + msg);
        NetworkManager.Instance.Game = null;

        if (UiMode == AppUiMode.PassAndPlay) {
            SaveGameManager.CancelPassAndPlaySaveGame();
        }

        if (winner == game.localPlayer) {
            Instantiate(endGameWinPrefab);
            SoundManager.Play("victory");
        } else {
            EnableGrayScale = true;
        }
        AddAnim(new DelegateAnim(() => {
            if (winner == game.localPlayer) {
                OppPlayerScript.Explode();
            } else {
                LocalPlayerScript.Explode();
            }
        }));

        if (IsSinglePlayer) {
            SaveGameManager.CancelSaveGame();
            if (UiMode == AppUiMode.SinglePlayer_Campaign) {
                if (game.Campaign is TutorialCampaignSetter) {
                    // do nothing
                } else {
                    Telemetry.Instance.TrackMission(game.LevelStrShort, winner == game.localPlayer);
                    if (winner == game.localPlayer) {
                        CompleteSinglePlayer(msg, game.LevelStr);
                        // A won campaign mission returns here, so the achievement panel replaces
                        // the message box below.
                        return;
                    }
                }
            } else if (UiMode == AppUiMode.SinglePlayer_vsAI) {
                Telemetry.Instance.TrackVsAi(game.LevelStrShort, game.StartExpansions, winner == game.localPlayer);
            }
        }

        PushInputHandler(new MessageBoxInputHandler(this, msg, "OK", null, () => {
            BackToMainMenu();
        }));
    }

    /// <summary>
    /// Sends play time and saves before disconnecting and leaving, so the save is written while the
    /// game is still attached.
    /// </summary>
    public void BackToMainMenu() {
        FindObjectOfType<GameboardTimeTracker>().SendTime();
        SaveGame();
        NetworkManager.Instance.Disconnect();
        GuiNavManager.Instance.GoBack();
    }

    /// <summary>
    /// Pushed to the message flash at once, not through the animation queue.
    /// </summary>
    public void ShowMessage(string title) {
        var sty = new GUIStyle(msgStyle);
        sty.fontSize = (int)(sty.fontSize * GuiSetup.Scale());
        msgFlash.PushLocal(title, sty);
    }

    /// <summary>
    /// With a source card the message is queued as a flash over that card; otherwise it is shown
    /// immediately in the general message area.
    /// </summary>
    public void ShowMessage(string title, GameContext ctx) {
        if (ctx == null || ctx.card == null) {
            ShowMessage(title);
        } else {
            AddAnim(new ScoreFlashAnim(defFlash, ctx.card.gameObject, title, cardMsgGuiStyle(Color.white)));
        }
    }

    /// <summary>
    /// Cards in a discard pile are spaced 0.025 apart vertically, so index 4 sits 0.1 above the
    /// pile anchor.
    /// </summary>
    private SaveTransform GetDiscardTransform(GamePlayer player, int idx) {
        int pidx = player == game.localPlayer ? 0 : 1;
        return mDiscardLocs[pidx].OffsetY(0.025f * idx);
    }

    /// <summary>
    /// Uses discard.Count + 1, one slot above where GetDiscardTransform places the next card.
    /// </summary>
    public SaveTransform GetDiscardTopTransform(GamePlayer player) {
        int endpos = player.discard.Count + 1;

        int pidx = player == game.localPlayer ? 0 : 1;
        return mDiscardLocs[pidx].OffsetY(0.025f * endpos);
    }

    /// <summary>
    /// Deck cards are spaced 0.005 apart, so a 20-card deck's top card, index 19, sits 0.095 above
    /// the anchor.
    /// </summary>
    private SaveTransform GetDeckTransform(GamePlayer player, int idx) {
        int pidx = player == game.localPlayer ? 0 : 1;
        return mDeckLocs[pidx].OffsetY(0.005f * idx);
    }

    private SaveTransform GetExplorerTransform(int idx) {
        return mExplorerLoc.OffsetY(0.01f * idx);
    }

    private SaveTransform GetOppDiscardTransform(int idx) {
        return mMainDeckLoc;
    }

    /// <summary>
    /// Clears each card's link after destroying its object, so later code sees null rather than a
    /// destroyed object.
    /// </summary>
    private void DestroyGameObjects(List<GameCard> cards) {
        foreach (var c in cards) {
            if (c.gameObject != null) {
                Destroy(c.gameObject);
                c.gameObject = null;
            }
        }
    }

    private void SetLayerDeep(GameObject go, int layer) {
        go.layer = 0; // 0=default
        foreach (Transform trans in go.transform) {
            SetLayerDeep(trans.gameObject, layer);
        }
    }

    /// <summary>
    /// Unlike CreateCardGameObject, links the game card to its new object so CardScript.Get and
    /// later moves can find it.
    /// </summary>
    public GameObject CreateCard(GameCard c, SaveTransform tr) {
        var go = CreateCardGameObject(c, tr);
        c.gameObject = go;
        return go;
    }

    // Create card but don't store it in game manager
    public GameObject CreateCardGameObject(GameCard c, SaveTransform tr) {
        // Each card object is parented under this component and tagged "CardGameObject", the tag
        // ResetEntireUiCoroutine uses to destroy all cards at once; DestLoc records the spot the
        // card returns to on ResetLoc.
        var go = (GameObject)Instantiate(cardFab);
        go.transform.parent = this.transform;
        SetLayerDeep(go, 0);
        go.tag = "CardGameObject";
        tr.MoveTo(go.transform);

        var cardscr = go.GetComponent<CardScript>();
        cardscr.card = c;
        cardscr.ui = this;
        cardscr.DestLoc = tr;
        cardscr.LoadCardTexture();

        return go;
    }

    /// <summary>
    /// The top handler draws its GUI only while nothing is animating, so menus and buttons cannot
    /// be used mid-animation.
    /// </summary>
    void OnGUI() {
        GUI.skin = guiSkin;
        mGuiSetup.Setup();
        if (!IsAnimating()) {
            TopInputHandler.OnGui();
        }
        mGuiSetup.EndSetup();
    }

    /// <summary>
    /// Advances a card play by one step. With nothing left to ask, a before-play ability is run
    /// with its inputs and the card is then played again in Play mode; any other mode hands all
    /// inputs to game.PlayCard and clears the state. Otherwise the head pre-input is asked through
    /// a menu or a card selection.
    /// </summary>
    private void HandleNextInputCard() {
        if (mInputCardPreinputsRequired.Count == 0) {
            // Perform card
            if (mInputCardMode == PlayCardMode.BeforePlay) {
                var gc = mInputCard;
                mInputCard.def.beforePlayAbility.Process(new GameContext(mInputCard, "beforeplay", mInputCard.def.beforePlayAbility), mInputCardInputs[mInputCard.def.beforePlayAbility].ToArray());
                mInputCard = null;
                mInputCardInputs.Clear();
                mInputCardPreinputsRequired.Clear();
                PlayCard(gc, PlayCardMode.Play);
            } else {
                game.PlayCard(mInputCard, mInputCardMode, mInputCardInputs);
                CancelPlayCard(false);
            }
        } else {
            var gc = mInputCard;

            // If it's a simple play, move the card to the hover position
            if (gc.def.cardType == CardType.Ship && (mInputCardMode == PlayCardMode.Play || mInputCardMode == PlayCardMode.BeforePlay)) {
                Debug.Log("PlayCard() Tweening card to hover position");
                if (mInputCardPreinputsRequired[0].Ability.GoHoverPosition) {
                    mHoverLoc.CreateTweener(CardScript.Get(gc).gameObject, 0.25f);
                }
                else {
                    CardScript.Get(gc).ResetLoc();
                }
            } else {
                CardScript.Get(gc).ResetLoc();
            }

            // Activate the desired actions
            if (mInputCardPreinputsRequired[0] is MenuPreInput) {
                var menuipt = mInputCardPreinputsRequired[0] as MenuPreInput;
                var items = menuipt.Items;
                var titles = new string[items.Length];
                var textures = new string[titles.Length];
                for (var i = 0; i < titles.Length; ++i) {
                    titles[i] = items[i].Title;
                    textures[i] = "menu/" + gc.def.name + "-choice" + i;
                }
                PromptChoice(gc, gc.def.name, titles, gc, (object data, int result) => {
                    if (result < 0) {
                        CancelPlayCard(true);
                    } else {
                        PlayCard(gc, mInputCardMode, result);
                    }
                }, textures, true);
            } else if (mInputCardPreinputsRequired[0] is SelectCardPreInput) {
                var sipt = mInputCardPreinputsRequired[0] as SelectCardPreInput;
                // The selection handler reports back through SelectCards, which resumes the play.
                PushInputHandler(new SelectCardInputHandler2(this, sipt));
            } else {
                throw new UnityException("Invalid preinput type!");
            }
        }
        SaveGamePeriodic();
    }

    /// <summary>
    /// With cancel true the card's object returns to its saved location; in every case the pending
    /// card, inputs and pre-inputs are cleared.
    /// </summary>
    public void CancelPlayCard(bool cancel) {
        Debug.Log("AppUi.CancelPlayCard() cancel=" + cancel);
        if (cancel && mInputCard != null) {
            var cardscr = CardScript.Get(mInputCard);
            if (cardscr != null) {
                cardscr.ResetLoc();
            }
        }
        mInputCard = null;
        mInputCardInputs.Clear();
        mInputCardPreinputsRequired.Clear();
    }

    /// <summary>
    /// Walks an ability tree to collect the pre-inputs it needs. A triggered conditional is
    /// replaced by its action; a choice with a chosen index records that index as its input and
    /// descends into the chosen branch; a sequence visits each part in order; anything else,
    /// including a choice with no index yet, adds its pre-input if it has one.
    /// </summary>
    private void PlayCard_InputCardAbility(GameContext ctx, CardAbility ab, int abidx) {
        // may have ConditionalAbilities
        if (ab is ConditionalAbility && (ab as ConditionalAbility).IsTriggered(ctx.card)) {
            PlayCard_InputCardAbility(ctx, ((ab as ConditionalAbility).Action), abidx);
            return;
        }
        else if (abidx >= 0 && ab is ChoiceAbility) {
            var l = new List<CardAbilityInput>();
            l.Add(new CardAbilityInput(abidx));
            mInputCardInputs.Add(ab, l);
            Debug.Log("Adding " + ab.GetDescription() + " to inputs");
            PlayCard_InputCardAbility(ctx, (ab as ChoiceAbility).Choices[abidx].Ability, abidx);
            return;
        }

        if (ab is SeqAbility) {
            var seq = ab as SeqAbility;
            foreach (var subab in seq.mAbilties) {
                PlayCard_InputCardAbility(ctx, subab, abidx);
            }
        } else {
            var preinp = ab.GetPreInputs(ctx);
            if (preinp != null) {
                this.mInputCardPreinputsRequired.Add(preinp);
            }
        }
    }

    public void PlayCard(GameCard gc, PlayCardMode mode) {
        PlayCard(gc, mode, -1);
    }

    public void PlayCard(GameCard gc, PlayCardMode mode, int abidx) {
        Debug.Log("AppUi.PlayCard() gc=" + gc.def.name + " mode=" + mode + " abidx=" + abidx);

        // The first play of a card with a before-play ability, while origDef is still null, is
        // switched to BeforePlay mode.
        var ab = gc.def.GetAbility(mode);
        if (gc.origDef == null && !gc.def.beforePlayAbility.IsNull()) {
            mode = PlayCardMode.BeforePlay;
            ab = gc.def.beforePlayAbility;
        }

        // Cards needing no input are played at once with the current inputs and the play state is
        // cleared; otherwise the state is set up and the first pre-input is asked.
        if (!ab.NeedsInput(new GameContext(gc, "play", null))) {
            game.PlayCard(gc, mode, mInputCardInputs);
            CancelPlayCard(false);
            SaveGamePeriodic();
        } else {
            Debug.Log("PlayCard() setting up inputs");
            mInputCard = gc;
            mInputCardPos = CardScript.Get(gc).DestLoc;
            mInputCardMode = mode;
            mInputCardInputs.Clear();
            mInputCardPreinputsRequired.Clear();

            var ctx = new GameContext(gc, mode.ToString(), null);
            PlayCard_InputCardAbility(ctx, ab, abidx);
            HandleNextInputCard();
        }
    }

    /// <summary>
    /// Needs a pending pre-input: the selection is stored under the head pre-input's ability, that
    /// pre-input is removed, the selection handler is popped and the play moves on.
    /// </summary>
    public void SelectCards(List<GameCard> selection) {
        var seq = new List<CardAbilityInput>();
        foreach (var gc in selection) {
            seq.Add(new CardAbilityInput(gc));
        }
        mInputCardInputs.Add(mInputCardPreinputsRequired[0].Ability, seq);
        mInputCardPreinputsRequired.RemoveAt(0);

        PopInputHandler();
        HandleNextInputCard();
    }

    /// <summary>
    /// Plays simple cards one at a time, each in its own group, waiting for its animation. The
    /// break restarts the hand scan after each play, since the hand list changed and a List
    /// enumerator throws once its list is modified. It ends when a full scan finds nothing left to
    /// play, then restores input.
    /// </summary>
    private IEnumerator PlayAllCoroutine() {
        PushInputHandler(new NullInputHandler());
        while (true) {
            bool cardPlayed = false;
            foreach (var gc in game.localPlayer.hand) {
                if (gc.def.IsSimplePlayCard()) {
                    BeginAnim(0.05f);
                    game.PlayCard(gc, PlayCardMode.Play, null);
                    CommitAnim();
                    yield return StartCoroutine(WaitAnim());

                    cardPlayed = true;
                    break;
                }
            }
            if (!cardPlayed) {
                break;
            }
        }
        PopInputHandler();
        yield return null;
    }

    /// <summary>
    /// Refuses to start while the hand holds a card with a hand-scrapping play ability or a usable
    /// Recycling Station is in play, since those must be resolved by hand first.
    /// </summary>
    public void PlayAll() {
        foreach (var gc in game.currentPlayer.hand) {
            if (gc.def.HasPlayAbility(typeof(ScrapHandDiscardAbility))) {
                ShowMessage("Please play " + gc.def.name + " first.");
                return;
            }
        }
        foreach (var gc in game.currentPlayer.RealBases) {
            if (gc.def.name == "Recycling Station" && gc.IsActionAvailable()) {
                ShowMessage("Please activate " + gc.def.name + " first.");
                return;
            }
        }
        StartCoroutine(PlayAllCoroutine());
    }

    private void ReallyConcede() {
        game.Concede(game.localPlayer);
    }

    /// <summary>
    /// Closes the game menu, then asks for confirmation only when the standard handler is on top.
    /// </summary>
    public void Concede() {
        GameMenu.Find().CloseMenu();
        if (CanConcede) {
            InputHandler inp = new MessageBoxInputHandler(this, "Concede the game?", "OK", "Cancel", new MessageBoxInputHandler.MessageBoxHandler(ReallyConcede));
            PushInputHandler(inp);
        }
    }

    public bool CanConcede {
        get {
            return IsStandardInputMode;
        }
    }

    public void Unzoom() {
        discardPlane.Unzoom();
    }

    public bool IsZoomed {
        get {
            return discardPlane.Visible;
        }
    }

    /// <summary>
    /// During the local player's own turn the real discard cards are zoomed; otherwise copies with
    /// new objects at the discard positions are shown in a modal zoom, leaving the real cards where
    /// they are.
    /// </summary>
    public void ZoomDiscard(GamePlayer pl) {
        if (pl == game.localPlayer && pl == game.currentPlayer) {
            // Move down
            discardPlane.ZoomCards(pl.name + "'s Discard", pl.discard);
        } else {
            var cards = new List<GameCard>();
            foreach (var c in pl.discard) {
                cards.Add(new GameCard(c));
            }

            // Create GameObjects
            for (int i = 0; i < cards.Count; ++i) {
                var c = cards[i];
                var cardgo = this.CreateCardGameObject(c, GetDiscardTransform(pl, i));
                c.gameObject = cardgo;
                cardgo.name = "ZoomDiscardCard " + i;
            }

            discardPlane.ZoomCardsModal(pl.name + "'s Discard", cards);
        }
    }

    /// <summary>
    /// Shows copies sorted by faction, then name, with objects created from the deck anchor but not
    /// linked into the game. For the remote player the hand is included too.
    /// </summary>
    public void ZoomDeck(GamePlayer pl) {
        var title = pl.name + "'s ";
        var cards = new List<GameCard>();

        foreach (var c in pl.deck) {
            cards.Add(new GameCard(c));
        }

        if (pl == game.remotePlayer) {
            // show opponent's hand too
            foreach (var c in pl.hand) {
                cards.Add(new GameCard(c));
            }
            title += "Deck and Hand";
        } else {
            title += "Deck";
        }

        cards.Sort((GameCard c1, GameCard c2) => {
            int factcmp = c1.def.faction.CompareTo(c2.def.faction);
            if (factcmp != 0) {
                return factcmp;
            }
            return c1.def.name.CompareTo(c2.def.name);
        });

        // Create GameObjects
        for (int i = 0; i < cards.Count; ++i) {
            var c = cards[i];
            var cardgo = this.CreateCardGameObject(c, GetDeckTransform(pl, i));
            c.gameObject = cardgo;
            cardgo.name = "ZoomDeckCard " + i;
        }

        discardPlane.ZoomCardsModal(title, cards);
    }

    /// <summary>
    /// Reads index 0, so it fails on an empty stack; assigning replaces the whole stack with the
    /// given handler.
    /// </summary>
    public InputHandler TopInputHandler {
        get {
            return mInputHandlers[0];
        }

        set {
            ResetInputHandlers(value);
        }
    }

    /// <summary>
    /// Clicks are dropped while animating, the same as GUI input.
    /// </summary>
    public void CardDoubleClicked(GameCard gc) {
        if (gc == null) return; // possible?
        Debug.Log("CardDoubleClicked " + gc.def.name);
        if (!IsAnimating()) {
            TopInputHandler.CardDoubleClicked(gc);
        }
    }

    public void CardRightClicked(GameCard gc) {
        Debug.Log("CardRightClicked " + gc.def.name);
        if (!IsAnimating()) {
            TopInputHandler.CardRightClicked(gc);
        }
    }

    /// <summary>
    /// Starts at most one fetch; OnlineUpdates clears the object once it completes, allowing the
    /// next.
    /// </summary>
    public void FetchGameInfo() {
        if (mFetchGameInfo == null) {
            mFetchGameInfo = new FetchGameInfo(game.OnlineGameId, false);
        }
    }

    public bool IsFetchingGameInfo {
        get {
            return mFetchGameInfo!=null;
        }
    }

    public bool IsNetworkBusy {
        get {
            return mFetchGameInfo != null || mCheckNextGameWww != null;
        }
    }

    /// <summary>
    /// Polls the server's game list in short online games, every ten seconds once scheduled and
    /// never while a fetch is running. A finished poll returning exactly one game that is the local
    /// player's turn or has ended triggers a fetch; other results or errors are only logged.
    /// </summary>
    public void OnlineNextGameUpdate() {
        if (!IsOnlineShortGame) {
            return;
        }

        if (IsFetchingGameInfo) {
            return;
        }

        if (mCheckNextGameWww != null && mCheckNextGameWww.isDone) {
            if (mCheckNextGameWww.error == null) {
                var glist = new GameList(this.mCheckNextGameWww.text);
                if (glist.Count == 1 && (glist[0].IsMyTurn || glist[0].IsEnded)) {
                    FetchGameInfo();
                } else {
                    // Not my turn yet
                    Debug.Log("No next game found");
                }
            } else {
                Debug.LogError("Error checking next game: " + mCheckNextGameWww.error);
            }
            mCheckNextGameWww = null;
        }

        if (mNextCheckGameTime > 0f && Time.time > mNextCheckGameTime) {
            Debug.Log("Checking next game");
            mCheckNextGameWww = OnlineInfoManager.Instance.GetListGamesWww(onlineInfo.gameId);
            ScheduleCheckNextGame();
        }
    }

    public void ScheduleCheckNextGame() {
        if (!IsOnlineShortGame) {
            return;
        }
        // Schedules the next poll ten seconds from now; long games never poll.
        mNextCheckGameTime = Time.time + 10f;
    }

    /// <summary>
    /// On a finished fetch, shows the error or applies the update, then clears the fetch and
    /// cancels any pending game-list poll until one is scheduled again.
    /// </summary>
    private void OnlineUpdates() {
        if (!IsOnline) {
            return;
        }

        if (mFetchGameInfo != null && mFetchGameInfo.Complete) {
            if (mFetchGameInfo.Error != null) {
                ShowMessage("Error fetching updates:" + mFetchGameInfo.Error);
            } else {
                RcvOnlineUpdate(mFetchGameInfo.Response);
            }
            mFetchGameInfo = null;

            mCheckNextGameWww = null;
            mNextCheckGameTime = -1f;
        }
    }

    /// <summary>
    /// A push message triggers a fetch only when it names this game and its current turn.
    /// </summary>
    public void HandlePubservMessage(PubservMessage msg) {
        if (msg.GameId == game.OnlineGameId && msg.GameTurn == game.Turn) {
            Debug.Log("Received with match");
            FetchGameInfo();
        } else {
            Debug.Log("Received with no match turn=" + msg.GameTurn);
        }
    }

    public void GameDatSubmitted() {
    }

    public void GoNextGame() {
        OnlineMainScript.InitNextGame();
        GuiNavManager.Instance.GoBack();
    }

    /// <summary>
    /// Saves first, then in pass-and-play hides every card of the local player's hand, played row,
    /// deck and discard before the turn passes, so the next player at the device cannot see them.
    /// </summary>
    public void PerformEndTurn() {
        SaveGame();

        if (UiMode == AppUiMode.PassAndPlay) {
            foreach (var c in game.localPlayer.hand) {
                CardScript.Get(c).Hidden = true;
            }
            foreach (var c in game.localPlayer.played) {
                CardScript.Get(c).Hidden = true;
            }
            foreach (var c in game.localPlayer.deck) {
                CardScript.Get(c).Hidden = true;
            }
            foreach (var c in game.localPlayer.discard) {
                CardScript.Get(c).Hidden = true;
            }
        }
        game.EndTurn();
    }

    /// <summary>
    /// A non-null warning from CanEndTurn asks for confirmation before ending the turn.
    /// </summary>
    public void HandleEndTurn() {
        var warning = game.CanEndTurn();
        if (warning != null) {
            PushInputHandler(new MessageBoxInputHandler(this, warning + ". Continue?", "OK", "Cancel", new MessageBoxInputHandler.MessageBoxHandler(PerformEndTurn)));
        } else {
            PerformEndTurn();
        }
    }

    public bool IsStandardInputMode {
        get {
            return TopInputHandler.GetType() == typeof(StandardInputHandler);
        }
    }

    /// <summary>
    /// Casts from the mouse up to 100 units against the MouseZone layer only, returning the hit
    /// object's name or null when nothing is hit.
    /// </summary>
    public string MouseZone() {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100f, mMouseZoneMask)) {
            return hit.collider.gameObject.name;
        }
        return null;
    }

    // Update is called once per frame
    void Update() {
        OnlineUpdates();
        ProcessAnimation();

        TopInputHandler.Update();

        // The main button plays all when cards remain in hand, ends the turn when the hand is
        // empty, offers the next online game when that handler is on top, and is otherwise
        // disabled.
        if (TopInputHandler.HasPlayAll() && !IsZoomed && !IsAnimating()) {
            if (game.currentPlayer.hand.Count == 0) {
                PlayAllBtn.text = "End Turn";
                PlayAllBtn.targetMessage = "HandleEndTurn";
            } else {
                PlayAllBtn.text = "Play All";
                PlayAllBtn.targetMessage = "PlayAll";
            }
            PlayAllBtn.enabled = true;
        } else if (TopInputHandler.HasNextGame()) {
            PlayAllBtn.text = "Next Game";
            PlayAllBtn.targetMessage = "GoNextGame";
            PlayAllBtn.enabled = true;
        } else {
            PlayAllBtn.enabled = false;
        }

        // Escape opens the in-game menu whatever handler is active.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            GameObject.FindObjectOfType<GameMenu>().ShowMenu();
        }
    }
}
