using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	readonly Xunit.Abstractions.ITestOutputHelper o;
	public OnlineTests(Xunit.Abstractions.ITestOutputHelper o) { this.o = o; }
	// Every account of the run (the server starts once); each test plays with its own names, password "p".
	static readonly string[] Users = new[] { "ann a@x pw1", "bob b@x pw2" }.Concat(
		"li qa qb ca cb cc lb1 lb2 pr pw sy lo na nb ra rb".Split(' ').Select(n => n + " " + n + "@x p")).ToArray();

	static Shell LogIn(string device, string user, string pwd = "p") {
		Harness.StartServer(Users);
		var shell = Harness.Start(device);
		Assert.Contains("<color=yellow>" + user + "</color>", shell.Run("click Play Online", "type 2 " + user, "type 4 " + pwd, "click Log In"));
		return shell;
	}

	static Shell Lobby(string device) {
		var shell = Harness.Start(device);
		shell.Run("click Play Online");
		return shell;
	}

	static string EndTurn(Shell shell) {
		var s = shell.Run("click Play All", "click End Turn");
		while (s.Contains("Continue?")) s = shell.Run("click OK");
		return s;
	}

	static System.Collections.Generic.List<int> Hand() => AppUi.Find().game.localPlayer.hand.Select(c => c.CardId).OrderBy(n => n).ToList();

	static GamePlayer Opp => AppUi.Find().game.players.First(p => p != AppUi.Find().game.localPlayer);

	[Fact]
	public void LogInShowsTheServersMessageOnWrongPassword() {
		Harness.StartServer(Users);
		var shell = Harness.Start();
		Assert.Contains("\"Wrong login or password\"", shell.Run("click Play Online", "type 2 li@x", "type 4 bad", "click Log In"));
		Assert.False(OnlineInfoManager.Instance.IsLoggedIn);
		var s = shell.Run("click Cancel", "type 4 p", "click Log In");
		Assert.Contains("<color=yellow>li</color>", s);
		Assert.Equal(("li", "li@x"), (OnlineInfoManager.Instance.PlayerName, OnlineInfoManager.Instance.PlayerEmail));
	}

	[Fact]
	public void QuickMatchPlayedInTurnsUntilOneConcedes() {
		string a = Harness.NewDevice(), b = Harness.NewDevice();
		Assert.Contains("\"Please Wait...\"", LogIn(a, "qa").Run("click New Game", "click Start Game"));
		Assert.Contains("<gui/lobby-TheirTurn>", LogIn(b, "qb").Run("click New Game", "click Start Game"));
		var shell = Lobby(a);
		shell.Run("click vs qb");
		var played = Hand();
		EndTurn(shell);

		shell = Lobby(b);
		Assert.Contains("text OppPlayerName: \"qa\"", shell.Run("click vs qa"));
		Assert.Equal(played, Opp.discard.Select(c => c.CardId).OrderBy(n => n));
		played = Hand();
		EndTurn(shell);

		shell = Lobby(a);
		shell.Run("click vs qb");
		Assert.Equal(played, Opp.discard.Select(c => c.CardId).OrderBy(n => n));
		Assert.Contains("\"You have been defeated.\"", shell.Run("key Escape", "click Concede", "click OK"));
		Assert.Contains("<gui/lobby-YouLost>", shell.Run("click OK"));
		Assert.Contains("0 Total Wins\n1 Total Games", shell.Run("click qa"));
		var s = Lobby(b).Run("screen");
		Assert.Contains("<gui/lobby-YouWon>", s);
		Assert.Contains("Level 1     1 / 3 wins", s);
	}

	[Fact]
	public void Probe() {
		var shell = LogIn(Harness.NewDevice(), "pr");
		o.WriteLine(shell.Run("click Leaderboard"));
		o.WriteLine(shell.Run("click Next"));
		o.WriteLine(shell.Run("click Weekly"));
		o.WriteLine(shell.Run("click Back", "click pr", "click Change Avatar"));
		o.WriteLine(shell.Run("click Viper"));
		o.WriteLine(shell.Run("click Change Avatar", "click Explorer"));
		o.WriteLine(shell.Run("click Back", "click Log Out"));
		o.WriteLine(shell.Run("click Play Online"));
	}
}
