/*
 * Client side of the online game service. OnlineInfoManager is a singleton created from a prefab
 * on first access. It keeps the login token, name and email in player preferences, builds WWW
 * requests for the server endpoints, and handles Android GCM push registration and messages. Each
 * frame, Update shows the busy indicator while foreground requests are pending, sends the push
 * device token once both it and a login token exist, drains queued push messages into
 * HandleMessage, and polls the WwwPlus request lists. FetchGameInfo wraps a single game fetch and
 * picks the local or remote save by turn number. GameItem turns one listed game into
 * player-relative views and display text.
 */
using UnityEngine;
using System.Security;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Plain holder for the id, turn time, local player name and expansions of one online game;
/// GameItem.OnlineInfo builds one from a listed game.
/// </summary>
public class OnlineGameInfo
{
	public OnlineGameInfo(int gameid, OnlineGameTurnTime tt, string local, SelectedExpansions exp)
	{
		this.gameId = gameid;
		this.turnTime = tt;
		this.localPlayer = local;
		this.expansions = exp;
	}
	
	public int gameId;
	public OnlineGameTurnTime turnTime;
	public string localPlayer;
	public SelectedExpansions expansions;
}

public class OnlineInfoManager : MonoBehaviour {
	
	public static readonly string HOST = "app.cardgame.example";
	/// <summary>
	/// Base URL of every request built here except GetAdData; the CONNECT_STRING environment
	/// variable replaces the built-in default when it is set.
	/// </summary>
	public static readonly string	CONNECT_STRING = System.Environment.GetEnvironmentVariable("CONNECT_STRING") ?? "https://app.cardgame.example";
	public static readonly int		PUBSERV_PORT = 5712;
	
	
	private static OnlineInfoManager GlobalInstance;
	/// <summary>
	/// Lazily instantiates the OnlineIndicator prefab from Resources and takes its
	/// OnlineInfoManager component; Start then marks that object DontDestroyOnLoad, so the same
	/// instance survives scene changes.
	/// </summary>
	public static OnlineInfoManager Instance
	{
		get
		{
			if (GlobalInstance==null)
			{
				var go = (GameObject)Instantiate(Resources.Load("prefabs/OnlineIndicator"));
				GlobalInstance = go.GetComponent<OnlineInfoManager>();
			}
			return GlobalInstance;
		}
	}
	 
	public GameObject busyIndicator;
	public GuiAnimatedTextPusher TextPusher;
	/// <summary>
	/// Only foreground requests count toward IsBusy and the busy indicator; requests in mBkgWwws
	/// are polled the same way but never show it.
	/// </summary>
	List<WwwPlus> mWwws = new List<WwwPlus>();
	List<WwwPlus> mBkgWwws = new List<WwwPlus>();
	
	/// <summary>
	/// Set whenever a push message is dequeued or handled; CheckMsgReceived reads and clears it in
	/// one call, so a burst of messages is reported once.
	/// </summary>
	bool mMsgReceived = false;
	
	/// <summary>
	/// Empty until OnRegistered stores the GCM registration id, and emptied again by
	/// PlatformLogout; mPushTokenSent keeps PlatformUpdate from posting the same id twice until a
	/// login or logout resets it.
	/// </summary>
	string mGcmId = string.Empty;
	bool mPushTokenSent = false;
	
	PrefBackedVar mToken = new PrefBackedVar("player.token4");
	PrefBackedVar mPlayerName = new PrefBackedVar("player.name4");
	PrefBackedVar mPlayerEmail = new PrefBackedVar("player.email4");
	public PrefBackedVar PlayerAvatar = new PrefBackedVar("player.avatar", "Scout");

	List<PubservMessage> mMessages = new List<PubservMessage>();
	
	/// <summary>
	/// Token's setter also calls PlatformLogin; each call clears mPushTokenSent, so the next Update
	/// resends the device token under the new account.
	/// </summary>
	public void Login(string email, string name, string token)
	{
		this.PlayerName=name;
		this.Token = token;
		this.PlayerEmail = email;
		PlatformLogin();
	}
	
	/// <summary>
	/// Clearing Token runs PlatformLogin through its setter before PlatformLogout empties mGcmId;
	/// with the token empty, PlatformUpdate sends nothing until a new token and a GCM id both
	/// exist.
	/// </summary>
	public void Logout() 
	{
		this.PlayerName=null;
		this.PlayerEmail = null;
		this.Token = null;
		PlatformLogout();
	}
	
	/// <summary>
	/// Keeps the manager across scene loads, sets up GCM callbacks and registration, then grants
	/// any avatars whose levels are already complete.
	/// </summary>
	public void Start() {
		DontDestroyOnLoad(gameObject);
		PlatformStart();
		PlatformLogin();
		AwardAvatars();
	}
	
	public bool CheckMsgReceived()
	{
		if (mMsgReceived)
		{
			mMsgReceived=false;
			return true;
		}
		return false;
	}
	
	public void GoOnlineLobby(int gameid)
	{
		SoundManager.Find().StopNarratorAudio();
		OnlineMainScript.InitLoadGame(gameid);
		GuiNavManager.Instance.ResetNav("s:OnlineMainMenu");
	}
	
	/// <summary>
	/// A message for the game that AppUi is showing goes straight to that UI. Anything else becomes
	/// a pushed text message. If the message names a game (GameId of 0 or more), it carries this
	/// object, the GoOnlineLobby method name and that id as its target; a GameId of -1 never
	/// matches a game and gets no target.
	/// </summary>
	public void HandleMessage(PubservMessage msg)
	{
		mMsgReceived = true;
		var ui = AppUi.Find();
		if (ui!=null && ui.game.OnlineGameId==msg.GameId && msg.GameId>=0)
		{
			ui.HandlePubservMessage(msg);
		}
		else
		{
			var msgpush = new AnimatedTextMessage();
			msgpush.message=msg.Msg;
			if (msg.GameId>=0)
			{
				msgpush.target = this.gameObject;
				msgpush.targetMessage = "GoOnlineLobby";
				msgpush.targetParam = msg.GameId;
			}
			TextPusher.PushMessage(msgpush);
		}
	}
	
	
	public bool IsBusy 
	{
		get
		{
			return mWwws.Count>0;
		}
	}
	
	public void Update() {
		busyIndicator.SetActive(IsBusy);
		
		PlatformUpdate();

		// Drains the whole push queue in one frame; NextPubservMessage returns null once the queue
		// is empty, which ends the loop.
		while (true)
		{
			var msg = NextPubservMessage();
			if (msg==null) break;
			HandleMessage(msg);
		}		
		
		ProcessWwws(mWwws);
		ProcessWwws(mBkgWwws);
		
	}
	
	/// <summary>
	/// The foreach restarts after each removal because removing from a List while enumerating it
	/// throws. Every pending request gets PeriodicUpdate at least once per call, and some may be
	/// updated again on a restart. A request that ends in error is dropped without running its
	/// delegate.
	/// </summary>
	private void ProcessWwws(List<WwwPlus> l)
	{
		while (true)
		{
			bool removed = false;
			foreach (var www in l)
			{
				www.PeriodicUpdate();
				if (www.isDone)
				{
					if (!www.isError && www.OnCompleteDelegate!=null)
					{
						www.OnCompleteDelegate();
					}
					l.Remove(www);
					removed=true;
					break;
				}
			}
			if (!removed) break;
		}
	}
	
	/// <summary>
	/// Posts both players' authority from the end state, the turn number and the token, plus the
	/// turn's start state and message log serialized as UTF-8 GameDat. The end state must hold at
	/// least two players. The request is queued in mWwws, so the busy indicator shows until it
	/// finishes, and its retryCount is -1 where AcquireAvatar uses 3.
	/// </summary>
	public void EndTurn(int onlineid, StartGameInfo start, List<NetworkMessage> messages, GameState end)
	{
		var form = new WWWForm();
		form.AddField("p1auth", end.players[0].authority);
		form.AddField("p2auth", end.players[1].authority);
		form.AddField("gameturn", start.CurrentTurn);
		form.AddField("token", Instance.Token);
		form.AddField("id", onlineid);
		GameDat gamedat = new GameDat(start, messages, null);
		form.AddBinaryData("gamedat", System.Text.Encoding.UTF8.GetBytes(gamedat.Serialize()));
		Debug.Log("Submitting EndTurn GameDat");
		var www = new WwwPlus(CONNECT_STRING+"/games/update", form);
		www.retryCount=-1;
		mWwws.Add(www);
	}

	/// <summary>
	/// Acquired avatars are flagged locally as avatar-acquired.&lt;name&gt; set to 1; a missing key
	/// reads as 0, meaning not acquired.
	/// </summary>
	public bool IsAvatarAcquired(string avatar)
	{
		return PlayerPrefs.GetInt("avatar-acquired."+avatar, 0) > 0;
	}
	
	public void MarkAvatarAcquired(string avatar)
	{
		PlayerPrefs.SetInt("avatar-acquired."+avatar, 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Asks the server for the avatar only when its level is complete and no local flag exists yet,
	/// so startup calls after a success send nothing.
	/// </summary>
	private void AwardAvatar(string level, string avatar)
	{
		if (LevelManager.IsLevelComplete(level) && !IsAvatarAcquired(avatar))
		{
			AcquireAvatar(avatar);
		}
	}
	
	public void AwardAvatars()
	{
		AwardAvatar("levels/level3-hard", "Blob Fighter");
		AwardAvatar("levels/pirates-hard", "Pirates");
		AwardAvatar("levels/nemesis-hard", "Nemesis Beast");
		AwardAvatar("levels/kingsbounty-hard", "Battle Barge");
		AwardAvatar("levels/sardius-hard", "Battle Screecher");
	}
	
	/// <summary>
	/// Returns early while logged out, leaving the flag unset so the next AwardAvatars call tries
	/// again; the flag is written only after the request finishes without error.
	/// </summary>
	public void AcquireAvatar(string avatar)
	{
		Debug.Log("Acquiring avatar "+avatar);
		if (!IsLoggedIn) return;
		WWWForm form = new WWWForm();
		form.AddField("avatar_name", avatar);
		form.AddField("token", Token);
		var www=new WwwPlus(CONNECT_STRING+"/games/achieve_avatar", form);
		www.retryCount=3;
		www.OnCompleteDelegate = delegate() { MarkAvatarAcquired(avatar); };
		mWwws.Add(www);
	}
	
	public string PlayerEmail
	{
		get
		{
			return mPlayerEmail.Value;
		}
		set
		{
			mPlayerEmail.Value = value;
		}
	}
	
	public string PlayerName
	{
		get
		{
			return mPlayerName.Value;
		}
		set
		{
			mPlayerName.Value = value;
		}
	}
	
	public string Token
	{
		get
		{
			return mToken.Value;
		}
		set
		{
			mToken.Value = value;
			PlatformLogin();
		}
	}
	
	/// <summary>
	/// Logged in means both a non-empty token and a non-empty player name; the email plays no part.
	/// </summary>
	public bool IsLoggedIn
	{
		get 
		{
			return Token!=null && Token.Length>0 && PlayerName!=null && PlayerName.Length>0;
		}
	}
	
	public string PlatformStr 
	{
		get
		{
			return Application.platform.ToString();
		}
	}
	
	/// <summary>
	/// Appended as t= to GET URLs so each URL differs: local time as 14 digits (yyyyMMddHHmmss)
	/// followed by a random 0 to 9999, since integer Random.Range excludes its upper bound.
	/// </summary>
	public string Timestamp {
		get
		{
			return System.DateTime.Now.ToString("yyyyMMddHHmmss")+Random.Range(0,10000);
		}
	}
	
	/// <summary>
	/// The WWW builders from here on only create and start a request; their callers poll it and
	/// read the result, unlike EndTurn and AcquireAvatar, which queue WwwPlus objects for Update.
	/// </summary>
	public WWW GetChangeAvatarWww(string name) {
		WWWForm form = new WWWForm();
		form.AddField("token",Instance.Token);
		form.AddField("avatar_name",name);
		WWW www = new WWW(CONNECT_STRING+"/games/choose_avatar",form);
		
		return www;
	}

	public WWW GetFetchGameInfoWww(int gameid) {
		return new WWW(string.Format("{0}/games/{1}?token={2}&t={3}", CONNECT_STRING, gameid, Token, Timestamp));
	}
		
	public WWW GetRejectChallengeWww(int gameid) {
		WWWForm form = new WWWForm();
		form.AddField("token", Instance.Token);
		form.AddField("id", gameid);
		return new WWW(CONNECT_STRING+"/games/reject_challenge", form);
	}
	
	public WWW getLoginWww(string login, string pwd)
	{
		WWWForm form = new WWWForm();
		form.AddField("login", login);
		form.AddField("pwd", pwd);
		WWW www = new WWW(CONNECT_STRING+"/login",form);
		
		return www;
	}
	
	public WWW getResetPasswordWww(string login)
	{
		WWWForm form = new WWWForm();
		form.AddField("login", login);
		WWW www = new WWW(CONNECT_STRING+"/reset_password", form);
		return www;
	}
	
	public WWW getChangePasswordWww(string pwd)
	{
		WWWForm form = new WWWForm();
		form.AddField("token", Instance.Token);
		form.AddField("pwd", pwd);
		WWW www = new WWW(CONNECT_STRING+"/change_password", form);
		return www;
	}
	
	public WWW getCheckPurchaseWww(string method, string code) 
	{
		WWWForm form = new WWWForm();
		form.AddField("reg_method", method);
		form.AddField("reg_code", code);
		return new WWW(CONNECT_STRING+"/check_purchase", form);
	}
	
	/// <summary>
	/// login and receipt_dat are added only when given; every other field is always sent.
	/// </summary>
	public WWW getRegisterWww(string name, string pwd, string login, string method, string code, string device_identifier, string device_info, string receipt)
	{
		WWWForm form = new WWWForm();
		form.AddField("name", name);
		form.AddField("pwd", pwd);
		if (!string.IsNullOrEmpty(login)) {
			form.AddField("login", login);
		}
		form.AddField("reg_method", method);
		form.AddField("reg_code", code);
		form.AddField("device_identifier", device_identifier);
		form.AddField("device_info", device_info);
		if (receipt!=null) {
			form.AddField("receipt_dat", receipt);
		}
		WWW www = new WWW(CONNECT_STRING+"/games/register_user", form);
		return www;
	}
	
	public WWW getRegisterPurchaseWww(string purchase, string method, string code, string receipt = null)
	{
		WWWForm form = new WWWForm();
		form.AddField("token", Instance.Token);
		form.AddField("purchase", purchase);
		form.AddField("reg_method", method);
		form.AddField("reg_code", code);
		form.AddField("device_identifier", SystemInfo.deviceUniqueIdentifier);
		form.AddField("device_info", AppUtils.DeviceInfo);
		if (receipt!=null) {
			form.AddField("receipt_dat", receipt);
		}
		WWW www = new WWW(CONNECT_STRING+"/games/register_purchase", form);
		return www;
	}
	
	public WWW getCodeValidationWww(string reg_code) 
	{
		return new WWW(string.Format("{0}/games/validate_code?reg_code={1}&t={2}", CONNECT_STRING, reg_code, Timestamp));
	}
	
	public WWW getActivateDeviceWww(string device_identifier, string device_info)
	{
		WWWForm form = new WWWForm();
		form.AddField("token", Instance.Token);
		form.AddField("device_identifier", device_identifier);
		form.AddField("device_info", device_info);
		return new WWW(CONNECT_STRING+"/games/activate_purchases", form);
	}
	
	public WWW getStartGameWww(OnlineGameTurnTime time, int expbits) {
		WWWForm form = new WWWForm();
		form.AddField("token", Instance.Token);
		// Long turn time is sent as 1 and any other value as 2.
		form.AddField("turn_time", time==OnlineGameTurnTime.Long?1:2);
		form.AddField("exp", expbits);
		return new WWW(CONNECT_STRING+"/games/start_game", form);
	}
	
	public WWW GetStartChallengeWww(string opp, SelectedExpansions exp) {
		WWWForm form = new WWWForm();
		form.AddField("token", Instance.Token);
		form.AddField("opp", opp);
		form.AddField("exp", exp.BitField);
		return new WWW(CONNECT_STRING+"/games/start_challenge", form);
	}
	
	public WWW GetAcceptChallengeWww(int gameid) {

		WWWForm form = new WWWForm();
		form.AddField("token", Instance.Token);
		form.AddField("id",gameid);
		return new WWW(CONNECT_STRING+"/games/accept_challenge", form);
	}
	
	/// <summary>
	/// The full list query also sends the client version and platform name; the gameid overload
	/// below asks for one game and sends neither.
	/// </summary>
	public WWW GetListGamesWww()
	{
		string startStr = CONNECT_STRING + "/games/list";
		string endStr = string.Format("?token={0}&version={1}&platform={2}&t={3}",
			Instance.Token,
			new VersionNumber(),
			Instance.PlatformStr,
			Instance.Timestamp);
		string formString = startStr + endStr;
		
		WWW www = new WWW(formString);
		return www;
		
	}
	
	public WWW GetListGamesWww(int gameid)
	{
		string startStr = CONNECT_STRING + "/games/list";
		string endStr = string.Format("?token={0}&t={1}&gameid={2}",
			Instance.Token,
			Instance.Timestamp,
			gameid);
		string formString = startStr + endStr;
		
		WWW www = new WWW(formString);
		return www;
		
	}	

	public WWW GetUserInfoWww(string user) {
		string startStr = string.Format("{0}/games/user_profile",CONNECT_STRING);
		// The user name is escaped with Uri.EscapeDataString so spaces and symbols survive in the
		// query string.
		string endStr = string.Format("?user_name={0}&t={1}",System.Uri.EscapeDataString(user),Timestamp);
		string formString = startStr+endStr;
		WWW www = new WWW(formString);
		return www;
	}

	public WWW GetFullUserInfoWww(string user) {
		string startStr = string.Format("{0}/games/user_profile_full",CONNECT_STRING);
		string endStr = string.Format("?user_name={0}&t={1}",System.Uri.EscapeDataString(user),Timestamp);
		string formString = startStr+endStr;
		WWW www = new WWW(formString);
		return www;
	}

	public WWW ChooseAvatar(string avatar_name) {
		string startStr = string.Format("{0}/games/choose_avatar",CONNECT_STRING);
		string endStr = string.Format("?avatar_name={0}&token={1}&t={2}",System.Uri.EscapeDataString(avatar_name),Instance.Token,Timestamp);
		string formString = startStr+endStr;
		WWW www = new WWW(formString);
		return www;
	}
	
	public WWW GetLeaderboardList(string board, string userName, int start, int count)
	{
		string u=string.Empty;
		// The username filter is added only when a name is given; start and page_size pass through
		// unchanged.
		if (userName!=null) u="&username="+System.Uri.EscapeDataString(userName); 
		string formString = string.Format("{0}/leaderboard?board={1}{2}&page_size={3}&start={4}&t={5}", CONNECT_STRING, board, u, count, start, Timestamp);
		Debug.Log("Fetching "+formString);
		WWW www = new WWW(formString);
		return www;
	}
    	
		public WWW GetVersionForDevice() {
		// The platform name is lower-cased, so Android fetches latest-android2.txt under
		// CONNECT_STRING.
		string formString = string.Format("{0}/latest-{1}2.txt", CONNECT_STRING, Application.platform.ToString().ToLower());
		Debug.Log("Fetching "+formString);
		WWW www = new WWW(formString);
		return www;
	}
	
	public WWW GetAdData()
	{
		// The ad feed URL comes from AD_URL when it is set and from a fixed default otherwise,
		// with the timestamp added.
		WWW www = new WWW((System.Environment.GetEnvironmentVariable("AD_URL") ?? "https://www.cardgame.example/ad.xml")+"?t="+Timestamp);
		return www;
	}

		
	public WWW FetchSyncData(){
		Debug.Log("Fetching data");
		WWW www = new WWW(CONNECT_STRING+"/load_singledat?token="+Instance.Token);
		return www;
	}

	public WWW PushSyncedData(string data){
		Debug.Log("Pushing data to server");
		WWWForm form = new WWWForm();
		form.AddField("token", Instance.Token);
		form.AddField("dat",data);
		WWW www = new WWW(CONNECT_STRING+"/save_singledat",form);
		return www;
	}
	
	/// <summary>
	/// Sends the current GCM id, which PlatformLogout empties, so this has to run before logging
	/// out to name the device.
	/// </summary>
	public WWW DeregisterDevice() 
	{
		WWW www = null;
		string startStr;
		
		startStr = CONNECT_STRING + "/deregister_android_device";
		
		WWWForm form = new WWWForm();
		form.AddField("token", Token);
		form.AddField("device_token", mGcmId);
		www = new WWW(startStr, form);
		return www;
	}
	
    /// <summary>
    /// Reads the notifData extra of the launching Android intent as JSON and takes game_id from it,
    /// or -1 if the key is absent. Removing the extra afterwards makes the next call return false,
    /// so one notification is acted on once.
    /// </summary>
    public bool CheckNotificationData(out int gameId)
    {
        AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jclass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject intent = activity.Call<AndroidJavaObject>("getIntent");
        string msg = intent.Call<string>("getStringExtra", "notifData");
        if (!string.IsNullOrEmpty(msg))
        {
            Dictionary<string, object> deserializedData = (MiniJSON.Json.Deserialize(msg)) as
                Dictionary<string, object>;
            gameId = get_android_msg_int(deserializedData, "game_id", -1);

            intent.Call("removeExtra", "notifData");
            return true;
        }
        gameId = -1;
        return false;
    }

    /// <summary>
    /// JSON values arrive as plain objects, so they are turned to text and parsed; a present but
    /// non-numeric value makes int.Parse throw.
    /// </summary>
    int get_android_msg_int(Dictionary<string, object> msg, string key, int def)
    {
        if (msg.ContainsKey(key))
            return int.Parse(msg[key].ToString());
        else
            return def;
    }
	
	
	
    /// <summary>
    /// Runs every frame but posts only once both a GCM id and a token exist. It uses the background
    /// list, so no busy indicator shows.
    /// </summary>
    private void PlatformUpdate()
    {
        if (!mPushTokenSent && !string.IsNullOrEmpty(mGcmId) && !string.IsNullOrEmpty(Instance.Token))
        {
            Debug.Log("Pushing Device Token to server");
            var form = new WWWForm();
            form.AddField("token", Instance.Token);
            form.AddField("device_token", mGcmId);
            mBkgWwws.Add(new WwwPlus(CONNECT_STRING + "/register_android_device", form));
            mPushTokenSent = true;
        }
    }

	/// <summary>
	/// Takes the oldest queued message first.
	/// </summary>
	public PubservMessage NextPubservMessage()
	{
		if (mMessages.Count==0) return null;
		var msg = mMessages[0];
		mMessages.RemoveAt(0);
		mMsgReceived = true;
		return msg;
	}

	public void PlatformLogin()
	{
		mPushTokenSent = false;
        GCM.Register(new string[] { "YOUR_GCM_SENDER_ID" });
	}
	
	void PlatformLogout()
	{
		mPushTokenSent = false;
		mGcmId = string.Empty;
	
	}
	
	public void PlatformStart()
	{
		Debug.Log("PlatformStart: UNITY_ANDROID");
        GCM.Initialize();
        GCM.SetMessageCallback(OnMessage);
        GCM.SetRegisteredCallback(OnRegistered);
        GCM.SetErrorCallback(OnError);
        GCM.Register(new string[] { "YOUR_GCM_SENDER_ID" });
	}
	
    /// <summary>
    /// Drops messages while no GCM id is held; game_id and turn default to -1 when absent, and -1
    /// later means the message names no game.
    /// </summary>
    private void OnMessage(Dictionary<string, object> msg)
    {
		if (string.IsNullOrEmpty(mGcmId))
			return;
		mMessages.Add(new PubservMessage() {Msg=msg["message"].ToString(), GameId= get_android_msg_int(msg, "game_id", -1), GameTurn=get_android_msg_int(msg, "turn", -1)});
    }
    private void OnRegistered(string regid)
    {
        mGcmId = regid;
        Debug.Log("Received GCM Registration ID: " + mGcmId);
    }
    private void OnError(string msg)
    {
        Debug.Log("Registration Failed " + msg);
    }

	
}



/// <summary>
/// Polled by reading Complete, Error or Response, each of which finishes processing once the WWW is
/// done; after that mWww is null and the results stay fixed.
/// </summary>
public class FetchGameInfo
{
		WWW mWww;
		string mError;
		GameDat mDat;
		int mGameId;
		bool mUseLocal;
		
		public FetchGameInfo(int gameid, bool uselocal)
		{
			mGameId = gameid;
			mUseLocal = uselocal;
			Debug.Log("Fetching game info for g"+gameid);
			mWww = OnlineInfoManager.Instance.GetFetchGameInfoWww(gameid);
		}
		
		void CheckComplete() {
			if (mWww==null) return;
			if (mWww.isDone)
			{
				if (mWww.error!=null) {
					Debug.Log("Fetching error fetching game info "+mWww.error);
					mError = mWww.error;
				} else {
					try {
						var onlinedat = GameDat.Deserialize(mWww.text);
						var localdat = SaveGameManager.LoadOnlineGame(mGameId, OnlineInfoManager.Instance.PlayerName);		
						// The local save is used only when requested and when it is at the same
						// turn as the server copy; for example, server turn 12 with local turn 11
						// loads the server data.
						if (localdat!=null && mUseLocal && onlinedat.start.CurrentTurn==localdat.start.CurrentTurn) 
						{
							Debug.Log("Loading local dat");	
							mDat = localdat;
						}		
						else 
						{	
							Debug.Log("Loading remote dat");	
							mDat = onlinedat;
						}		
					} catch (System.Exception ex) {
						Debug.LogException(ex);
						mError = "Error reading online information";
					}
				}
				mWww=null;
			}
			
		}
		
		public bool Complete {
			get { CheckComplete(); return mWww==null; }
		}
		
		public string Error {
			get { CheckComplete(); return mError;  }
		}
		
		public GameDat Response {
			get { CheckComplete(); return mDat;  }
		}
		
}

/// <summary>
/// One row of the server game list. The player-relative properties compare p1 with the logged-in
/// PlayerName, so anyone who is not p1 is treated as p2.
/// </summary>
public class GameItem
{
	public int GameId; 
	public string Status;
	public string p1;
	public string p2;
	public int p1auth;
	public int p2auth;
	public int GameTurn;
	public int lastTimeAgo;
	public int CurrentPlayer;
	public int WinPlayerIdx;
	public string WinReason;
	public SelectedExpansions AvailableExpansions;
	public SelectedExpansions Expansions;
	public OnlineGameTurnTime TurnTime;
	
	public bool IsWaitJoin 
	{
		get { return Status=="waitjoin"; }
	}
	public bool IsWaitStart 
	{
		get { return Status=="waitstart"; }
	}
	public bool IsInProgress 
	{
		get { return Status=="inprogress"; }
	}
	public bool IsEnded 
	{
		get { return Status=="ended"; }
	}
	public bool IsChallenge
	{
		get { return Status=="challenge"; }
	}
	public bool IsChallengeRejected
	{
		get { return Status=="challenge_rejected"; }
	}
	
	public OnlineGameInfo OnlineInfo {
		get { return new OnlineGameInfo(GameId, TurnTime, OnlineInfoManager.Instance.PlayerName, Expansions); }
		
	}
	
	public string otherPlayer {
		get { return p1==OnlineInfoManager.Instance.PlayerName ? p2 : p1; }
	}
	
	public int MyAuth {
		get { return p1==OnlineInfoManager.Instance.PlayerName ? p1auth : p2auth; }
	}
	
	public int OppAuth {
		get { return p1==OnlineInfoManager.Instance.PlayerName ? p2auth : p1auth; }
	}
	
	/// <summary>
	/// CurrentPlayer 1 means p1 and any other value means p2; only games in progress or waiting to
	/// start can be my turn.
	/// </summary>
	public bool IsMyTurn {
		get { 
			if (!IsInProgress && !IsWaitStart) return false;
			string cp = CurrentPlayer==1 ? p1 : p2;
			return cp == OnlineInfoManager.Instance.PlayerName;
		}
	}
	
	public bool IsWinner {
		get { 
			if (!IsEnded)
				return false;
			
			string wp = WinPlayerIdx==1 ? p1 : p2;
			return wp == OnlineInfoManager.Instance.PlayerName;
		}
	}
	
	/// <summary>
	/// Truncates to the largest whole unit: 59 gives 59s, 3599 gives 59m, 7200 gives 2h and 90000
	/// gives 1d.
	/// </summary>
	public string LastTime {
		get 
		{
			if (lastTimeAgo < 60)
				return string.Format("{0}s", lastTimeAgo);
			else if (lastTimeAgo < 3600)
				return string.Format("{0}m", lastTimeAgo/60);
			else if (lastTimeAgo < 24*3600)
				return string.Format("{0}h", lastTimeAgo/60/60);
			else
				return string.Format("{0}d", lastTimeAgo/60/60/24);
		}
	}
	
	public bool IsChallenger {
		get { return IsChallenge && OnlineInfoManager.Instance.PlayerName == p1; }
	}
	
	/// <summary>
	/// Status picks the wording first. For ended games, the win reason and then IsWinner choose the
	/// line, and any status not listed falls back to whose turn it is.
	/// </summary>
	public string Subtitle
	{
		get { 
			if (IsWaitJoin)
				return "Waiting for Joiner";
			else if (IsChallenge)
				return IsChallenger ? "Challenge" : "You have been challenged";
			else if (IsChallengeRejected)
				return "Challenge Rejected";
			else if (IsEnded) {
				if (WinReason=="defeat")
					return IsWinner ? "You defeated your opponent" : "You were defeated";
				else if (WinReason=="timeout")
					return IsWinner ? "Your opponent timed out" : "You timed out";
				else if (WinReason=="concede")
					return IsWinner ? "Your opponent conceded" : "You conceded";
				else
					return "Game ended";
			} else
				return IsMyTurn ? "My Turn" : otherPlayer + "'s Turn";
		}
	}
	
}
