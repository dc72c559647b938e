using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	// Every account of the run (the server starts once); each test plays with its own names, password "p".
	public static readonly string[] Users = new[] { "ann a@x pw1", "bob b@x pw2" }.Concat(
		"li qa qb ca cb cc lb pr pw sy lo na nb ra rb".Split(' ').Select(n => n + " " + n + "@x p")).ToArray();

	/// <summary>
	/// Restarts the app on the device and logs in with the typed name and password. The yellow name
	/// on the returned screen is the sign that the login worked. StartServer does nothing after its
	/// first call.
	/// </summary>
	static Shell LogIn(string device, string user, string pwd = "p") {
		Harness.StartServer(Users);
		var shell = Harness.Start(device);
		Assert.Contains("<color=yellow>" + user + "</color>", shell.Run("click Play Online", "type 2 " + user, "type 4 " + pwd, "click Log In"));
		return shell;
	}

	/// <summary>
	/// Reaches the online lobby without logging in, because the device's folder keeps the earlier
	/// login (LogOutForgetsTheAccount shows the opposite after Log Out).
	/// </summary>
	static Shell Lobby(string device) {
		var shell = Harness.Start(device);
		shell.Run("click Play Online");
		return shell;
	}

	/// <summary>
	/// Plays the whole hand and ends the turn, then clicks OK for as long as the returned screen
	/// still asks "Continue?".
	/// </summary>
	static void EndTurn(Shell shell) {
		for (var s = shell.Run("click Play All", "click End Turn"); s.Contains("Continue?");) s = shell.Run("click OK");
	}

	/// <summary>
	/// Sorted card ids, so the hand just played can be compared with the opponent's discard seen
	/// from the other device, whatever order either pile is in.
	/// </summary>
	static System.Collections.Generic.List<int> Hand() => AppUi.Find().game.localPlayer.hand.Select(c => c.CardId).OrderBy(n => n).ToList();

	/// <summary>
	/// The one player in the game who is not the local player.
	/// </summary>
	static GamePlayer Opp => AppUi.Find().game.players.First(p => p != AppUi.Find().game.localPlayer);

	[Fact]
	public void LogInShowsTheServersMessageOnWrongPassword() {
		Harness.StartServer(Users);
		var shell = Harness.Start();
		// Logs in by email here; the other tests log in by name.
		Assert.Contains("\"Wrong login or password\"", shell.Run("click Play Online", "type 2 li@x", "type 4 bad", "click Log In"));
		Assert.False(OnlineInfoManager.Instance.IsLoggedIn);
		// Cancel only closes the message: field 2 still holds li@x, so retyping the password alone
		// is enough.
		var s = shell.Run("click Cancel", "type 4 p", "click Log In");
		Assert.Contains("<color=yellow>li</color>", s);
		Assert.Equal(("li", "li@x"), (OnlineInfoManager.Instance.PlayerName, OnlineInfoManager.Instance.PlayerEmail));
	}

	[Fact]
	public void QuickMatchPlayedInTurnsUntilOneConcedes() {
		string a = Harness.NewDevice(), b = Harness.NewDevice();
		// qa starts first, finds no partner and waits; qb's Start Game is paired with it, and qb's
		// lobby shows their turn, so qa moves first.
		Assert.Contains("\"Please Wait...\"", LogIn(a, "qa").Run("click New Game", "click Start Game"));
		Assert.Contains("<gui/lobby-TheirTurn>", LogIn(b, "qb").Run("click New Game", "click Start Game"));
		var shell = Lobby(a);
		shell.Run("click vs qb");
		var played = Hand();
		EndTurn(shell);

		shell = Lobby(b);
		Assert.Contains("text OppPlayerName: \"qa\"", shell.Run("click vs qa"));
		// The cards qa played now lie in qa's discard as qb sees it, which shows the turn reached
		// the server.
		Assert.Equal(played, Opp.discard.Select(c => c.CardId).OrderBy(n => n));
		played = Hand();
		EndTurn(shell);

		shell = Lobby(a);
		shell.Run("click vs qb");
		Assert.Equal(played, Opp.discard.Select(c => c.CardId).OrderBy(n => n));
		Assert.Contains("\"You have been defeated.\"", shell.Run("key Escape", "click Concede", "click OK"));
		Assert.Contains("<gui/lobby-YouLost>", shell.Run("click OK"));
		// The loser's profile counts the game but no win.
		Assert.Contains("0 Total Wins\n1 Total Games", shell.Run("click qa"));
		var s = Lobby(b).Run("screen");
		Assert.Contains("<gui/lobby-YouWon>", s);
	}

	[Fact]
	public void ChallengeAcceptedAndAnotherRejected() {
		var a = Harness.NewDevice();
		// ca sends two challenges in a row; each then shows in ca's lobby as a line "To <name>".
		var s = LogIn(a, "ca").Run("click Challenge", "type 1 cb", "click Send Challenge", "click Challenge", "type 1 cc", "click Send Challenge");
		Assert.Contains("\"To cb\"", s);
		Assert.Contains("\"To cc\"", s);
		// The accepting side sees their turn, so the challenger moves first.
		Assert.Contains("<gui/lobby-TheirTurn>", LogIn(Harness.NewDevice(), "cb").Run("click From ca", "click Accept"));
		Assert.Contains("\"vs ca : Declined\"", LogIn(Harness.NewDevice(), "cc").Run("click From ca", "click Reject"));
		// After cb accepts and cc rejects, ca's lobby shows its own turn in one game and the
		// declined challenge in the other.
		s = Lobby(a).Run("screen");
		Assert.Contains("<gui/lobby-YourTurn>", s);
		Assert.Contains("\"vs cc : Declined\"", s);
		Assert.Contains("text OppPlayerName: \"cb\"", Lobby(a).Run("click vs cb"));
	}

	// The leaderboard shows the rows the server answers for the page it asks for, and the player's own line.
	[Fact]
	public void LeaderboardShowsTheServersRowsAndMine() {
		var shell = LogIn(Harness.NewDevice(), "lb");
		// One row is three screen lines: a numeric label (the rank), an avatar line, then a label
		// whose word is the name; the groups capture rank and name.
		var rows = new Regex("label \"(\\d+)\"\n.*<avatar/.*>\n.* label \"(\\w+)\"");
		// Two pages: the first from rank 1, and the one the Last button opens, asked here with
		// start int.MaxValue.
		foreach (var (command, start) in new[] { ("click Leaderboard", 1), ("click Last", int.MaxValue) }) {
			var s = shell.Run(command);
			// Asks the server directly with the arguments the screen is expected to use, passing
			// the player's name only for the first page, and then waits frame by frame for the
			// reply.
			var w = OnlineInfoManager.Instance.GetLeaderboardList("lifetime", start == 1 ? "lb" : null, start, 10);
			while (!w.isDone) shell.Frames(1);
			var answer = XDocument.Parse(w.text).Root;
			// Rank and name pairs must match the server's user elements one for one and in order.
			Assert.Equal(answer.Elements("user").Select(u => (u.Attribute("rank").Value, u.Attribute("name").Value)),
				rows.Matches(s).Select(m => (m.Groups[1].Value, m.Groups[2].Value)));
			// The player's own line shows the rank_level attribute from the server's answer.
			if (start == 1) Assert.Contains("lb <color=grey>Lifetime Level:</color> <color=yellow>" + answer.Attribute("rank_level").Value + "</color>", s);
		}
		Assert.Contains("lb <color=grey>Weekly Level:", shell.Run("click Weekly"));
		// A page shorter than the rows, as the last page of a board, leaves no row of the page before.
		typeof(LeaderboardScreen).GetField("mLeaderboardWww", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(Object.FindObjectOfType<LeaderboardScreen>(), OnlineInfoManager.Instance.GetLeaderboardList("weekly", null, 1, 3));
		// "wait 0" lets the screen take up the injected three-row reply; only three rows may be
		// left.
		Assert.Equal(3, rows.Matches(shell.Run("wait 0")).Count);
	}

	[Fact]
	public void ProfileShowsRecordAndChosenAvatar() {
		var device = Harness.NewDevice();
		var shell = LogIn(device, "pr");
		// A new account starts with no games and no wins.
		Assert.Contains("0 Total Wins\n0 Total Games", shell.Run("click pr"));
		// Clicking Explorer leaves the chooser on screen and the avatar at Scout.
		Assert.Contains("\"Choose your avatar\"", shell.Run("click Change Avatar", "click Explorer"));
		Assert.Equal("Scout", OnlineInfoManager.Instance.PlayerAvatar.Value);
		Assert.Contains("<avatar/Viper>", shell.Run("click Viper", "click Back"));
		// The chosen avatar is still shown after a fresh start of the app.
		Assert.Contains("<avatar/Viper>", Lobby(device).Run("click pr"));
	}

	[Fact]
	public void PasswordChangeTakesEffectAtTheNextLogIn() {
		var shell = LogIn(Harness.NewDevice(), "pw");
		// Fields 1 and 3 differ, so the change is refused before anything is sent.
		Assert.Contains("\"Passwords do not match.\"", shell.Run("click Change Password", "type 1 new1", "type 3 new2", "click Change Password"));
		// After OK, retyping field 3 alone makes the two match.
		Assert.Contains("\"Password Changed.\"", shell.Run("click OK", "type 3 new1", "click Change Password"));
		// A fresh device logging in with the old password is refused; the new one works on the
		// next line.
		Assert.Contains("\"Wrong login or password\"", Harness.Start().Run("click Play Online", "type 2 pw", "type 4 p", "click Log In"));
		LogIn(Harness.NewDevice(), "pw", "new1");
	}

	[Fact]
	public void SyncCarriesCampaignProgressToAnotherDevice() {
		var shell = LogIn(Harness.NewDevice(), "sy");
		// Marks the level done on this device only; Sync Campaign then carries it across.
		LevelManager.Instance.MarkComplete("levels/level1");
		shell.Run("click sy", "click Sync Campaign");
		var device = Harness.NewDevice();
		shell = LogIn(device, "sy");
		// A second device starts without the level until it syncs.
		Assert.False(LevelManager.IsLevelComplete("levels/level1"));
		shell.Run("click sy", "click Sync Campaign");
		Assert.True(LevelManager.IsLevelComplete("levels/level1"));
		// The synced progress is still there after a restart, so it was stored on the device.
		Harness.Start(device);
		Assert.True(LevelManager.IsLevelComplete("levels/level1"));
	}

	[Fact]
	public void LogOutForgetsTheAccount() {
		var device = Harness.NewDevice();
		Assert.Contains("\"Play Online\"", LogIn(device, "lo").Run("click lo", "click Log Out"));
		Assert.False(OnlineInfoManager.Instance.IsLoggedIn);
		// After a restart, the device asks for a login again instead of opening the lobby.
		Assert.Contains("\"Log in to play online\"", Harness.Start(device).Run("click Play Online"));
	}

	[Fact]
	public void PushNoticeOpensItsGame() {
		var a = Harness.NewDevice();
		LogIn(a, "na").Run("click Challenge", "type 1 nb", "click Send Challenge");
		var shell = LogIn(Harness.NewDevice(), "nb");
		shell.Run("click From na", "click Accept");
		// Asks the server for nb's game list to learn the id of the accepted game.
		var w = OnlineInfoManager.Instance.GetListGamesWww();
		while (!w.isDone) shell.Frames(1);
		int id = new GameList(w.text)[0].GameId;
		shell = Harness.Start(a);
		// The push command delivers a notice while the app is running; its text shows on screen,
		// and clicking it opens that game.
		Assert.Contains("\"nb accepted\"", shell.Run("push " + id + " 1 nb accepted"));
		Assert.Contains("text OppPlayerName: \"nb\"", shell.Run("click nb accepted"));
		// Starting with notification data that holds the game id opens the game at once.
		Assert.Contains("text OppPlayerName: \"nb\"", Harness.Start(a, "{\"game_id\":" + id + "}").Screen());
	}

	// From MainMenu > Settings to the network screen with the given request and a handler that navigates by nav.
	[Theory]
	[InlineData("/games/activate_purchases", true, "b:", "\"Faster Animations\"", "")]
	[InlineData("/games/validate_code", true, "b:", "label \"Invalid code\"|button \"Cancel\"", null)]
	[InlineData("/games/validate_code", false, "m:seen", "\"seen\"", "EX Invalid code")]
	[InlineData("/missing", true, "b:", "button \"Cancel\"", null)]
	public void NetworkScreenHandsItsHandlerOnlyOkReplies_EveryReplyWithoutStandardHandling(string path, bool standard, string nav, string shown, string handed) {
		Harness.StartServer(Users);
		var shell = Harness.Start();
		shell.Run("click Settings");
		string got = null;
		// The request and handler are set before navigating, since Harness.Start cleared the
		// script's static request and handler. got stays null unless the handler runs, and that is
		// what the null rows expect.
		PerformNetworkScript.Init("Test", "Waiting", new WWW(Harness.ConnectString + path), (script, text) => { got = text; return nav; }, standard);
		GuiNavManager.Instance.Go("s:PerformNetworkScreen");
		// In the "m:seen" row, the text after "m:" is what appears; in the first row, "b:" brings
		// back Settings, whose text includes "Faster Animations".
		var s = shell.Run("wait 0");
		Assert.All(shown.Split('|'), part => Assert.Contains(part, s));
		Assert.Equal(handed, got);
	}

	/// <summary>
	/// Twelve games read as seen by "me". Game 11 has no p2, so reading stops there: games 1 to 10
	/// are read and game 12 is not.
	/// </summary>
	const string List = "<games level=\"3\" stars=\"2\" total_stars=\"5\" avatar=\"Viper\" exp=\"1\">"
		+ "<game id=\"1\" status=\"waitjoin\" lastagosecs=\"5\" p1=\"me\" p2=\"\" turn_time=\"2\"/>"
		+ "<game id=\"2\" status=\"waitstart\" lastagosecs=\"70\" p1=\"me\" p2=\"x\" turn=\"1\" currentplayer=\"1\" exp=\"2\"/>"
		+ "<game id=\"3\" status=\"inprogress\" lastagosecs=\"7200\" p1=\"x\" p2=\"me\" p1auth=\"40\" p2auth=\"33\" turn=\"4\" currentplayer=\"1\"/>"
		+ "<game id=\"4\" status=\"inprogress\" lastagosecs=\"90000\" p1=\"x\" p2=\"me\" turn=\"5\" currentplayer=\"2\"/>"
		+ "<game id=\"5\" status=\"ended\" lastagosecs=\"1\" p1=\"me\" p2=\"x\" winner=\"1\" win_reason=\"defeat\" currentplayer=\"1\"/>"
		+ "<game id=\"6\" status=\"ended\" lastagosecs=\"1\" p1=\"me\" p2=\"x\" winner=\"2\" win_reason=\"concede\"/>"
		+ "<game id=\"7\" status=\"ended\" lastagosecs=\"1\" p1=\"x\" p2=\"me\" winner=\"1\" win_reason=\"timeout\"/>"
		+ "<game id=\"8\" status=\"challenge\" lastagosecs=\"1\" p1=\"x\" p2=\"me\" currentplayer=\"2\"/>"
		+ "<game id=\"9\" status=\"challenge\" lastagosecs=\"1\" p1=\"me\" p2=\"x\"/>"
		+ "<game id=\"10\" status=\"challenge_rejected\" lastagosecs=\"1\" p1=\"me\" p2=\"x\"/>"
		+ "<game id=\"11\" status=\"inprogress\" lastagosecs=\"1\" p1=\"me\"/>"
		+ "<game id=\"12\" status=\"inprogress\" lastagosecs=\"1\" p1=\"me\" p2=\"x\"/></games>";

	// Each status reads into its own state; a game missing a required attribute ends the list there.
	[Fact]
	public void GameListReadsEachStatus() {
		Harness.Start();
		// Player names in the list are compared with this name, so it is set after Start and
		// before parsing.
		OnlineInfoManager.Instance.PlayerName = "me";
		var l = new GameList(List);
		Assert.Equal((3, 2, 5, "Viper", 1), (l.Level, l.Stars, l.StarsNeeded, l.Avatar, l.AvailableExpansions.BitField));
		var games = Enumerable.Range(0, l.Count).Select(i => l[i]).ToList();
		// Whose turn it is comes from currentplayer and the side "me" is on. Game 2 has me as p1
		// and player 1 to move, giving "My Turn". Game 3 has player 1 to move but me as p2, giving
		// "x's Turn".
		Assert.Equal(new[] { "Waiting for Joiner", "My Turn", "x's Turn", "My Turn", "You defeated your opponent", "You conceded",
			"You timed out", "You have been challenged", "Challenge", "Challenge Rejected" }, games.Select(g => g.Subtitle));
		// Ages round down to the largest whole unit: 70 s gives 1m, 7200 s gives 2h, and 90000 s
		// (25 h) gives 1d.
		Assert.Equal(new[] { "5s", "1m", "2h", "1d" }, games.Take(4).Select(g => g.LastTime));
		// Game 1 has turn_time "2" and reads Short; game 2 has no turn_time and reads Long.
		Assert.Equal(new[] { OnlineGameTurnTime.Short, OnlineGameTurnTime.Long }, games.Take(2).Select(g => g.TurnTime));
		// In game 3, me is p2, so MyAuth takes p2auth (33) and OppAuth takes p1auth (40).
		Assert.Equal((2, 33, 40, 4), (games[1].Expansions.BitField, games[2].MyAuth, games[2].OppAuth, games[2].GameTurn));
	}

	// The lobby opens a game under way from the local save only when that save is one turn ahead of the server's.
	[Fact]
	public void LobbyPrefersTheLocalSaveOneTurnAhead() {
		string a = Harness.NewDevice(), b = Harness.NewDevice();
		LogIn(a, "ra").Run("click Challenge", "type 1 rb", "click Send Challenge");
		LogIn(b, "rb").Run("click From ra", "click Accept");
		var shell = Lobby(a);
		shell.Run("click vs rb");
		int id = AppUi.Find().game.OnlineGameId;
		EndTurn(shell);
		// rb plays its whole hand, then leaves through Main Menu, which saves the game on rb's
		// device without ending the turn.
		Lobby(b).Run("click vs ra", "click Play All", "key Escape", "click Main Menu");
		var dat = SaveGameManager.LoadOnlineGame(id, "rb");
		foreach (var ahead in new[] { 1, 0, 2 }) {
			shell = Lobby(b);
			// The saved turn is set to 1 + ahead. Only ahead = 1 loads the local save, which
			// brings back the five cards played; ahead 0 and 2 open the server's state with
			// nothing played.
			dat.start.CurrentTurn = 1 + ahead;
			SaveGameManager.SaveOnlineGame(dat, "rb");
			shell.Run("click vs ra");
			Assert.Equal(ahead == 1 ? 5 : 0, AppUi.Find().game.localPlayer.played.Count);
		}
	}
}
