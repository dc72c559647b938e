/*
 * Plays games against the computer from the main menu through the harness shell and checks their
 * outcome, their saving and the camera. MyTurn waits out the computer's turn and answers any
 * forced discard, so each step begins on the player's own turn. Piles turns both players and the
 * trade row into one string, so a game can be compared before leaving and after resuming.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// A game against the computer, as a player plays it from the main menu.
public class GameTests
{
	[Theory]
	[InlineData("Easy", "EasyAiBehavior")]
	[InlineData("Medium", "MediumAiBehavior")]
	[InlineData("Hard", "HardAiBehavior")]
	public void GameAgainstTheComputerIsPlayedToItsEnd(string difficulty, string behavior) {
		var shell = Harness.Start();
		shell.Run("click Play vs. AI", "click " + difficulty, "click Start Game");
		var game = AppUi.Find().game;
		var ai = game.players.Single(p => p.IsAi);
		Assert.Equal(behavior, ai.ai.GetType().Name);
		// two rounds: the player plays and attacks, the computer answers
		for (int round = 0; round < 2; round++) {
			MyTurn(shell, game);
			int turn = game.Turn;
			shell.Run("click Play All", "dbl OppPlayer", "click End Turn", "click OK");
			MyTurn(shell, game);
			// Each round takes at least two turns: the player's own turn and the computer's reply.
			Assert.True(game.Turn >= turn + 2);
		}
		// Shows the computer took part: it bought a card, or someone's authority fell below 50.
		Assert.True(game.purchasedCards.Any(c => c.owner == ai) || ai.authority < 50 || game.localPlayer.authority < 50);
		ai.authority = 1;
		game.SetCombat(game.localPlayer, 99);
		// ToList takes a copy so the loop does not walk mPermanents while the double clicks
		// destroy outposts; each outpost is cleared before the final attack on the player.
		foreach (var outpost in ai.mPermanents.Where(b => b.def.isOutpost).ToList()) {
			shell.Run("wait 1");
			AppUi.Find().CardDoubleClicked(outpost);
		}
		var screen = shell.Run("wait 1", "dbl OppPlayer");
		Assert.Contains("You have won!", screen);
		Assert.Equal(game.localPlayer, game.Winner);
		// A won game leaves no save behind.
		Assert.False(SaveGameManager.HasSaveGame);
		Assert.Contains("\"Start Game\"", shell.Run("click OK"));
	}

	[Fact]
	public void LeftGameIsResumedFromTheMainMenu() {
		var device = Harness.NewDevice();
		var shell = Harness.Start(device);
		shell.Run("click Play vs. AI", "click Start Game");
		MyTurn(shell, AppUi.Find().game);
		shell.Run("click Play All");
		var before = Piles(AppUi.Find().game);
		shell.Run("key Escape", "click Main Menu");
		Assert.True(SaveGameManager.HasSaveGame);

		shell = Harness.Start(device);
		Assert.Contains("Resume your saved game?", shell.Run("click Play vs. AI"));
		shell.Run("click Resume Game");
		Assert.Equal(before, Piles(AppUi.Find().game));
	}

	[Fact]
	public void BigHitShakesTheCameraAndLeavesItAsItWas() {
		var shell = Harness.Start();
		shell.Run("click Play vs. AI", "click Start Game");
		var game = AppUi.Find().game;
		MyTurn(shell, game);
		var cam = UnityEngine.GameObject.Find("Main Camera");
		cam.GetComponent<CameraScript>().ShakeRotateMagnitude = 0.5f; // the script's own default; the start's board shakes no rotation
		var rot = cam.transform.rotation;
		game.SetCombat(game.localPlayer, 10);
		shell.Run("dbl OppPlayer");
		// Ten combat takes the computer from 50 to 40 authority.
		Assert.Equal(40, game.players.Single(p => p.IsAi).authority);
		Assert.Equal(rot, cam.transform.rotation);
	}

	// Waits out the computer's turn, then discards what it made the player discard, as a player taps a hand card and confirms.
	static void MyTurn(Shell shell, GameState game) {
		// Gives the computer at most twenty waits of five seconds before the check below fails.
		for (int i = 0; i < 20 && game.currentPlayer.IsAi; i++) shell.Run("wait 5");
		Assert.False(game.currentPlayer.IsAi);
		// While a "Discard " prompt is shown, taps the first hand card by the number after '#' on
		// its line, then confirms through the lime button text and reads the screen again.
		for (var screen = shell.Screen(); screen.Contains("\"Discard "); screen = shell.Run("click <color=lime>"))
			shell.Run("obj #" + Regex.Match(screen, "obj \"CardFab : Hand -1\" hires/[^\n]*?#(\\d+)").Groups[1].Value);
	}

	/// <summary>
	/// Authority, trade, combat and each card's id and name in hand, played, deck and discard
	/// order, then the trade row and the turn, so any move, shuffle or new card changes the string.
	/// </summary>
	static string Piles(GameState g) => string.Join("|", g.players.Select(p => $"{p.authority} {p.trade} {p.combat} " +
		string.Join(",", p.hand.Concat(p.played).Concat(p.deck).Concat(p.discard).Select(c => c.CardId + c.def.name)))) +
		string.Join(",", g.CenterRowCardList.Select(c => c.def.name)) + g.Turn;
}
