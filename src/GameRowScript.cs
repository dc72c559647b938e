/*
 * Displays one online game entry as a row and launches the action that fits its state. The
 * gameItem setter builds two texts and a go-button label from the item and passes them to Setup,
 * which hides the row when all three are null. PerformGo calls the static ExecGameItem, which
 * chooses by state. A waiting game created by this player starts a new online game. An incoming
 * challenge opens the accept-challenge screen with the item passed through InitArgs. In-progress
 * or ended games are fetched and loaded. The network paths register a request with
 * PerformNetworkScript.Init, fade the screen, and switch to the network screen.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameRowScript : MonoBehaviour {
	public GuiImage bkgImage;
	public GuiLabel text1;
	public GuiLabel text2;
	public GuiButton goBtn;
	private GameItem mIt;
	public StartMenuScreen screen;

	/// <summary>
	/// Write-only; the item is kept in mIt so that PerformGo can act on it later.
	/// </summary>
	public GameItem gameItem {
		set {
			mIt=value;
			GameItem it=value;
			if (it==null) {
				Setup(null,null,null);
			}
			else if (it.IsWaitJoin) {
				// Rows waiting for a join show a fixed title and the subtitle, with no go button.
				Setup("Game Started",it.Subtitle,null);
			}
			else if (it.IsWaitStart || it.IsInProgress || it.IsEnded) {
				string s1=string.Format("{0}({1}) v {2}({3})",it.p1,it.p1auth,it.p2,it.p2auth);
				string s2=string.Format("Turn {0}: {1}",it.GameTurn,it.Subtitle);
				string gotxt;
				if (it.IsEnded) {
					gotxt=(it.WinReason=="timeout"? null : "Watch");	// don't show anything if dismissed for timeout
				}
				else {
					// Active games offer GO only on this player's turn.
					gotxt=it.IsMyTurn? "GO" : null;
				}
				Setup(s1,s2,gotxt);
			}
			else if (it.IsChallenge) {
				string s1=string.Format("{0} v {1}",it.p1,it.p2);
				// The player who issued the challenge gets no button; the other player gets a
				// Challenge button.
				Setup(s1,it.Subtitle, it.IsChallenger? null : "Challenge");
			}
			else if (it.IsChallengeRejected) {
				string s1=string.Format("{0} v {1}",it.p1,it.p2);
				Setup(s1,it.Subtitle,null);
			}
			else {
				Setup(null,null,null);
			}
		}
	}

	/// <summary>
	/// Fetches the game's data, then in the callback picks local or remote data to load. A local
	/// save is used only for games not yet ended and only when its CurrentTurn is exactly one ahead
	/// of the remote one. For example, remote turn 4 with local turn 5 loads the local save, while
	/// local turn 4 or 6 loads the remote data.
	/// </summary>
	static void LoadInProgress(StartMenuScreen screen,GameItem mIt) {
		WWW www=OnlineInfoManager.Instance.GetFetchGameInfoWww(mIt.GameId);
		PerformNetworkScript.Init("Loading Game","Loading...",www,
			(PerformNetworkScript script, string wtext) => {
				GameDat dat_local=null;
				GameDat dat_remote=GameDat.Deserialize(wtext);
				AppUi.ReturnLevel="OnlineMainMenu";
				// Ended games always load the remote data.
				bool local_load=!mIt.IsEnded;
				if (local_load) {
					GameDat d1=SaveGameManager.LoadOnlineGame(mIt.GameId, OnlineInfoManager.Instance.PlayerName);
					if (d1!=null && dat_remote.start.CurrentTurn==(d1.start.CurrentTurn-1)) {
						Debug.Log("Loading local dat");
						dat_local=d1;
						// online info is obtained from the current (remote) network data
						AppUi.LoadOnlineGameLocal(mIt.OnlineInfo, dat_local);
					}
				}
				if (dat_local==null) {
					Debug.Log("Loading remote dat");
					dat_local=dat_remote;
					AppUi.LoadOnlineGame(mIt.OnlineInfo, dat_remote);
				}
				
				GCM.ClearNotification(mIt.GameId);
				// Returns the same "l:gameboard" target that the local path in StartNewOnline
				// passes to GuiNavManager.Go.
				return "l:gameboard";
			},
			false);
		// The screen fades only after the request has been handed to Init.
		screen.FadeOut();
		GuiNavManager.Instance.Go("s:PerformNetworkScreen");
	}
	
	static void StartNewOnline(StartMenuScreen screen,GameItem mIt) {
		// sometimes we can get "duplicate" gameitems , in which case we would start a new game, but local data already exists for that
		// newly minted game ID, so we will load that instead !
		GameDat dat=SaveGameManager.LoadOnlineGame(mIt.GameId, OnlineInfoManager.Instance.PlayerName);
		OnlineGameInfo oi=mIt.OnlineInfo;
		// When a save already exists for this game ID, it is loaded directly and no network call
		// is made.
		if (dat!=null) {
			AppUi.LoadOnlineGameLocal(oi, dat);
			AppUi.ReturnLevel="OnlineMainMenu";
			screen.FadeOut();
			GuiNavManager.Instance.Go("l:gameboard");
		}
		else {


	// Only the opponent's profile is fetched, for its avatar. ExecGameItem only gets here when p1
	// is this player, so p1 uses the local avatar.
	WWW www=OnlineInfoManager.Instance.GetUserInfoWww(mIt.p2);
	PerformNetworkScript.Init("Starting Game","Starting...",www,
		(PerformNetworkScript script, string wtext) => {
			UserProfile up=new UserProfile(wtext);
			AppUi.StartNewOnline(oi, new InitGamePlayerInfo[]{new InitGamePlayerInfo(mIt.p1, OnlineInfoManager.Instance.PlayerAvatar.Value),
				new InitGamePlayerInfo(mIt.p2,up.avatar)}, mIt.Expansions); // two player games only for now
			
			AppUi.ReturnLevel="OnlineMainMenu";
			GCM.ClearNotification(mIt.GameId);
			return "l:gameboard";
		},
		false);
			screen.FadeOut();
			GuiNavManager.Instance.Go("s:PerformNetworkScreen");
		}
	}


	/// <summary>
	/// Branches are checked in order, and items that match none of them do nothing.
	/// </summary>
	public static void ExecGameItem(StartMenuScreen screen,GameItem mIt) {
		if (mIt.IsWaitStart && mIt.p1==OnlineInfoManager.Instance.PlayerName) {
			StartNewOnline(screen,mIt);
		}
		else if (mIt.IsChallenge && !mIt.IsChallenger) {
			Type t1=typeof(OnlineAcceptChallengeScript);
			// The item goes under the key "game" in arguments stored for
			// OnlineAcceptChallengeScript's type.
			Hashtable ht=new Hashtable();
			ht.Add("game",mIt);
			InitArgs.Set(t1, ht);
			screen.FadeOut();
		    GuiNavManager.Instance.Go("s:OnlineAcceptChallengeScreen");
		}
		else if (mIt.IsInProgress || mIt.IsEnded) {
			LoadInProgress(screen, mIt);
		}
	}
	
	public void PerformGo() {
		ExecGameItem(screen,mIt);
	}
	
	/// <summary>
	/// When all three values are null, the row is blanked: texts are emptied, and both the go
	/// button and the background are disabled. Otherwise the background is shown, a null s2 becomes
	/// empty text, and a null gotxt disables the button.
	/// </summary>
	void Setup(string s1, string s2, string gotxt) {
		if (s1==null && s2==null && gotxt==null) {
			text1.text=string.Empty;
			text2.text=string.Empty;
			goBtn.enabled=false;
			bkgImage.enabled=false;
		}
		else {
			bkgImage.enabled=true;
			text1.text=s1;
			if (s2==null) {
				text2.text=string.Empty;
			}
			else {
				text2.text=s2;
			}
			if (gotxt==null) {
				goBtn.enabled=false;
			}
			else {
				goBtn.enabled=true;
				goBtn.text=gotxt;
			}
		}
	}
}
