/*
 * Enums for app, network and lobby modes, turn length, locks, packages and StarRalmsExpansion,
 * along with a network interface and completion delegates.
 */
using UnityEngine;

public enum AppUiMode {
	None,
	SinglePlayer_Campaign,
	Online,
	MultiplayerClient,
	MultiplayerHost,
	PassAndPlay,
	SinglePlayer_vsAI
}

public enum NetworkManagerMode {
	None,
	Interface,
	Online
}

public enum LobbyButtonMode {
	None,
	Challenge,
	ChallengeInactive,
	YourTurn,
	TheirTurn,
	YouWon,
	YouLost,
	WaitJoin
}

/// <summary>
/// GameList maps turn_time 1 to Long and any other number to Short.
/// </summary>
public enum OnlineGameTurnTime {
	Short,
	Long
}

public enum LockType {
	None,
	MainExpansion,
	GambitExpansion,
	CrisisBasesBattleships
}

public enum PackageNames {
	MainPackage,
	GambitsExpansion,
	CrisisBasesAndShips
}

public enum StarRalmsExpansion {
	GambitCardsOnly,
	GambitShipsOnly,
	CrisisBasesAndShips
}

public interface INetworkInterface {

	/// <summary>
	/// Sends its argument as XML text.
	/// </summary>
	void Send(string xml);
	void Disconnect();
}

/// <summary>
/// Receives the script and the response text, and returns a string.
/// </summary>
public delegate string NetworkCompletionHandler(PerformNetworkScript script, string txt);
public delegate void IabDelegate(string error);
public delegate void onHttpRequestComplete(string text);
