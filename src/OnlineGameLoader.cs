/*
 * Resumes an online game when the app was opened from an OS notification. CheckForOnlineGame reads
 * the game id from the notification data and starts a coroutine that fetches the game list through
 * PerformNetworkScript, whose callback finds the matching game and picks the next screen. The
 * coroutine waits each frame until that callback has set the game, then either starts it, if it is
 * still waiting to start, or loads its saved state.
 */
using System.Collections;
using UnityEngine;

public class OnlineGameLoader : MonoBehaviour {
    private static OnlineGameLoader instance;
    /// <summary>
    /// Looked up in the scene once and cached; null when no OnlineGameLoader exists.
    /// </summary>
    public static OnlineGameLoader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<OnlineGameLoader>();
            }
            return instance;
        }
    }
    public bool CheckForOnlineGame() {
        Debug.Log("Checking if app opened via os notification");      
        int gameId = 0;
        // Returns false without starting anything when the notification data holds no game id.
        if (!OnlineInfoManager.Instance.CheckNotificationData(out gameId)) {
            return false;
        }
        StartCoroutine(StartLoadingOnlineGame(gameId));
        return true;
    }

    IEnumerator StartLoadingOnlineGame(int gameId) {
       
        GameItem mGame=null;
        // The callback fills the captured mGame, which the loop below polls; the string it returns
        // names where to go next, the network screen only when it is the player's turn.
        PerformNetworkScript.Init("Entering Game", "Loading...", OnlineInfoManager.Instance.GetListGamesWww(), delegate(PerformNetworkScript script, string txt) {           
            GameList gl = new GameList(txt);
            // If the list holds the id more than once, the last match wins.
            for (int i = 0; i < gl.Count; i++) {
                if (gl[i].GameId == gameId) {
                    mGame = gl[i];
                }
            }
            if (mGame != null && mGame.IsMyTurn) {
                return "s:PerformNetworkScreen";
            }
            else if (OnlineInfoManager.Instance.IsLoggedIn) {
                return "s:OnlineMainMenu";
            } else {
                return "s:MainMenu";
            }
        },false);
        GuiNavManager.Instance.Go("s:PerformNetworkScreen");
        
        while (mGame==null) {
            yield return 0;
        }
        if (mGame.IsWaitStart) {
            StartGame(gameId, mGame);
        } else {
            LoadGame(gameId, mGame);
        }
    }

    private void LoadGame(int gameId,GameItem mGame) {
        PerformNetworkScript.Init("Loading Game", "Loading...", OnlineInfoManager.Instance.GetFetchGameInfoWww(gameId), delegate(PerformNetworkScript script, string wtext)
        {            
            GameDat loaded = null;           
            GameDat remote = GameDat.Deserialize(wtext);
            AppUi.ReturnLevel = "OnlineMainMenu";
            OnlineGameInfo info = mGame.OnlineInfo;
            // Ended games always load the server copy.
            bool loadLocal = !mGame.IsEnded;
            if (loadLocal) {
                // check if we have a local save
                GameDat local = SaveGameManager.LoadOnlineGame(gameId, OnlineInfoManager.Instance.PlayerName);
                if (local != null) {
                    // check if local save is one turn behind the server
                    if (remote.start.CurrentTurn == local.start.CurrentTurn - 1) {
                        Debug.Log("Loading local dat");
                        loaded = local;
                        AppUi.LoadOnlineGameLocal(info, loaded);
                    }
                }
            }

            if (loaded == null) {
                Debug.Log("Loading remote dat");
                loaded = remote;
                AppUi.LoadOnlineGame(info, loaded);
            }

            GuiNavManager.Instance.mBackStack.Add("s:OnlineMainMenu");
            return "l:gameboard";
        }, false);
    }
    private void StartGame(int gameId, GameItem mGame)
    {
        // Fetches the opponent's (p2) profile so both players start with their avatars, p1 using
        // the local player's avatar.
        WWW www = OnlineInfoManager.Instance.GetUserInfoWww(mGame.p2);

        PerformNetworkScript.Init("Starting Game", "Starting...",www,delegate(PerformNetworkScript script, string wtext) {
            
            UserProfile opp = new UserProfile(wtext);
            AppUi.StartNewOnline(mGame.OnlineInfo, new InitGamePlayerInfo[] { 
                new InitGamePlayerInfo(mGame.p1,OnlineInfoManager.Instance.PlayerAvatar.Value),
                new InitGamePlayerInfo(mGame.p2,opp.avatar)},
                mGame.Expansions);
            
            AppUi.ReturnLevel = "OnlineMainMenu";                
            return  "l:gameboard";                
        },false);
    }
}
