/*
 * Lobby screen that fetches the player's game list, pages it into a fixed set of rows and can jump
 * straight into a game. InitNextGame or InitLoadGame stores arguments that Start reads once.
 * RefreshList starts at most one request. Update polls that request each frame and passes the
 * parsed list to SetupGameList, which either opens a game or fills the rows. The scroll offset,
 * the pending request and the ended-game item are shared across these handlers.
 */
using System;
using UnityEngine;
using System.Collections;

public class OnlineMainScript : StartMenuScreen {
	public GuiLabel headerLabel;
	public GuiLabel waitLabel;
	public GameObject nextBtn;
	public GameObject prevBtn;
	public GuiButton profileBtn;
	/// <summary>
	/// Index into the game list of the first visible row. It moves by whole pages and is kept
	/// across refreshes.
	/// </summary>
	int mScrollIdx = 0;
	/// <summary>
	/// Set once a fetch has started, so Update starts one on its own only if no fetch was ever
	/// attempted.
	/// </summary>
	bool mHasFetched = false;
	WWW mListWww;
	GameList mGameList = new GameList();
	public LobbyButton[] rows;
	public FlashingGuiElementScript flashNewGameBtn;
	
	bool mNextGameMode = false;
	int mLoadGameId = -1;


    public GameObject PromptEndedGameMsgBox;
    public GuiLabel PromptEndedGameLabel;
    GameItem mEndedGameItem;
	
	public static void InitNextGame() {
		Hashtable h = new Hashtable();
		h.Add("nextGameMode",true);
		h.Add("loadGameId",-1);
		InitArgs.Set(typeof(OnlineMainScript), h);
	}
	
	public static void InitLoadGame(int gid) {
		Hashtable h = new Hashtable();
		h.Add("nextGameMode",false);
		h.Add("loadGameId",gid);
		InitArgs.Set(typeof(OnlineMainScript), h);
	}
	
	public void Start() {
		base.Start();
		// Missing arguments fall back to these defaults: no next-game mode and no game to load
		// (-1).
		Hashtable args =  InitArgs.Get(typeof(OnlineMainScript),true,new Hashtable {
			{"nextGameMode",false},
			{"loadGameId",-1}});
		mNextGameMode = Convert.ToBoolean(args["nextGameMode"]);
		mLoadGameId = Convert.ToInt32(args["loadGameId"]);
		RefreshList();
	}
	
	public void OnApplicationPause(bool paused) {
		if (!paused) {
			// coming back from the pause
			OnlineInfoManager.Instance.CheckMsgReceived();
			RefreshList();
		}
	}

	/// <summary>
	/// The wait label is shown and the rows are cleared even when the call returns early, so a
	/// refresh during a pending fetch only resets the display.
	/// </summary>
	public void RefreshList() {
		SetWaitLabel("Refreshing...");
		Debug.Log("mListWww = " + mListWww + " busy=" + OnlineInfoManager.Instance.IsBusy);
		// if we have a www object in the works, wait for the current refresh
		if (mListWww != null) return;
		// if some other application is using the network, wait
		if (OnlineInfoManager.Instance.IsBusy) return;
		Debug.Log("Start fetching games list");
		mHasFetched = true;
		mListWww = OnlineInfoManager.Instance.GetListGamesWww();
	}

	void SetWaitLabel(string text) {
		Debug.Log("SetWaitLabel");
		waitLabel.text = text;
		waitLabel.enabled = true;
		for (int ii = 0 ; ii != rows.Length ; ii++) {
			rows[ii].gameItem = null;
		}
		nextBtn.SetActive(false);
		prevBtn.SetActive(false);
	}

	void SetupGameList(GameList l) {
		Debug.Log("SetupGameList");
		mGameList = l;
        OnlineInfoManager.Instance.PlayerAvatar.Value = l.Avatar;

		// while you're trying to figure out who's next, skip the list
		if (mNextGameMode) {
			// In next-game mode the first game where it is the player's turn is opened and the
			// list is never shown. If no game qualifies, the mode is dropped for later refreshes.
			for (int ii = 0 ; ii != mGameList.Count ; ii++) {
				if (mGameList[ii].IsMyTurn) {
					GameRowScript.ExecGameItem(this,mGameList[ii]);
					return;
				}
			}
			// if there are no players with games, just stop going straight to the games
			mNextGameMode = false;
		}
		
		// Only ids above zero are looked up, and the game must also be the player's turn. The id
		// is cleared if nothing matches.
		if (mLoadGameId > 0) {
			for (int ii = 0 ; ii != mGameList.Count ; ii++) {
				if (mGameList[ii].IsMyTurn && mGameList[ii].GameId == mLoadGameId) {
					GameRowScript.ExecGameItem(this,mGameList[ii]);
					return;
				}
			}
			// if the requested game is not found, just stop going straight to it
			mLoadGameId = -1;
		}
		
		waitLabel.enabled = false;
		// Example: with 5 rows, offset 5 and 7 games, rows 0-1 show games 5 and 6, and rows 2-4
		// are emptied.
		for (int ii = 0 ; ii != rows.Length ; ii++) {
			int idx = ii + mScrollIdx;
			GameItem gi = idx >= mGameList.Count ? null : mGameList[idx];
			rows[ii].gameItem = gi;
		}
		
		profileBtn.text = string.Format("<color=yellow>{0}</color>\nLevel {1}     {2} / {3} wins",
		                                OnlineInfoManager.Instance.PlayerName,
		                                mGameList.Level,
		                                mGameList.Stars,
		                                mGameList.StarsNeeded);
		
		// In the same example, next is hidden because 5 + 5 is not below 7, and previous shows
		// because the offset is above 0.
		nextBtn.SetActive(mScrollIdx + rows.Length < mGameList.Count);
		prevBtn.SetActive(mScrollIdx > 0);

		flashNewGameBtn.enabled = mGameList.Count == 0;
	}
	
	public void Update() {
		base.Update();
		if (mListWww != null && mListWww.isDone) {
			if (mListWww.error == null) {
				// an "EX" reply carries an error message
				if (mListWww.text.StartsWith("EX")) {
					SetWaitLabel(mListWww.text.Substring(2).Trim());
				} else {
					SetupGameList(new GameList(mListWww.text));
				}
			} else{
				SetWaitLabel(mListWww.error);
			}
			mListWww = null;
		} else if (mListWww == null && !OnlineInfoManager.Instance.IsBusy && !mHasFetched) {
			RefreshList();
		} else if (OnlineInfoManager.Instance.CheckMsgReceived())  {
			RefreshList();
		}
	}
	
	public void ScrollNext() {
		mScrollIdx += rows.Length;
		SetupGameList(mGameList);
	}
	
	public void ScrollPrev() {
		mScrollIdx -= rows.Length;
		SetupGameList(mGameList);
	}

	public void StartGame() {
		LoadMenu("OnlineStartGameMenu");
	}

	public void ChangePassword() {
		LoadMenu("OnlineChangePasswordScreen");
	}

    public void PromptEndedGame(GameItem it)
    {
        mEndedGameItem = it;
        PromptEndedGameMsgBox.SetActive(true);
        PromptEndedGameLabel.text = "Your game with " + it.otherPlayer + " has ended.";
    }

    public void EndedGame_Replay()
    {
        GameRowScript.ExecGameItem(this, mEndedGameItem);
    }

    public void EndedGame_Rechallenge()
    {
        OnlineStartChallengeScript.SetChallenged(mEndedGameItem.otherPlayer);
        LoadMenu("OnlineStartChallengeScreen");
    }

    public void EndedGame_Close()
    {
        PromptEndedGameMsgBox.SetActive(false);
    }

	public void Open_Leaderboard() {
		LoadMenu("LeaderboardScreen");
	}
}
