/*
 * Exercises pass-and-play, the credits, rules and quit paths, the card gallery, saved settings and
 * the faster-animation option by driving a harness shell with text commands and matching the text
 * dump each run returns. Two regex helpers read a named text field from that dump and count
 * pattern matches in it. The persistence tests create one device with Harness.NewDevice and start
 * the harness on it twice, so the second start sees what the first one saved.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
	/// <summary>
	/// Takes the quoted value after "text &lt;name&gt;: "; since '.' skips newlines the match stays
	/// on one line, and a missing field gives an empty string.
	/// </summary>
	static string Text(string screen, string name) => Regex.Match(screen, "text " + name + ": \"(.*)\"").Groups[1].Value;

	static int Count(string screen, string pattern) => Regex.Matches(screen, pattern).Count;

	[Fact]
	public void PassAndPlayHidesEndedHandAndResumesAfterRestart() {
		var device = Harness.NewDevice();
		var shell = Harness.Start(device);
		var s = shell.Run("click Pass and Play", "type 1 Ann", "type 2 Bob", "click Start Game");
		// The game picks who moves first, so the test reads the first name and derives the other
		// instead of assuming the order.
		string first = Text(s, "LocalPlayerName"), second = first == "Ann" ? "Bob" : "Ann";
		Assert.Equal(second, Text(s, "OppPlayerName"));
		s = shell.Run("click Play All", "click End Turn");
		while (s.Contains("Continue?")) s = shell.Run("click OK");
		Assert.Equal(second, Text(s, "LocalPlayerName"));
		// Both counts match the same hand objects: ten in all, five of them face down, so the
		// previous player's hand stays hidden after the handover.
		Assert.Equal(5, Count(s, "CardFab : Hand -1\" face down"));
		Assert.Equal(10, Count(s, "CardFab : Hand -1\""));
		Assert.Contains("\"Resume Game\"", shell.Run("key Escape", "click Main Menu"));
		Assert.True(SaveGameManager.HasPassAndPlaySaveGame);

		s = Harness.Start(device).Run("click Pass and Play", "click Resume Game");
		// After the restart the resumed game is still on the second player's turn, so the names
		// sit the other way round from the start.
		Assert.Equal((second, first), (Text(s, "LocalPlayerName"), Text(s, "OppPlayerName")));
		Assert.Equal(AppUiMode.PassAndPlay, AppUi.Find().UiMode);
	}

	[Fact]
	public void PassAndPlayRefusesEqualNames() {
		var s = Harness.Start().Run("click Pass and Play", "type 1 Ann", "type 2 Ann", "click Start Game");
		Assert.Contains("Enter two different player names.", s);
		Assert.DoesNotContain("LocalPlayerName", s);
		Assert.False(SaveGameManager.HasPassAndPlaySaveGame);
	}

	[Fact]
	public void CreditsShowTheirLines_RulesOpenTheirAddress_EscapeQuits() {
		var shell = Harness.Start();
		var s = shell.Run("click Credits");
		foreach (var line in File.ReadAllLines(Path.Combine(Harness.Root, "Assets", "Resources", "credits.txt")))
			Assert.Contains("label \"" + (line.StartsWith("H:") ? line.Substring(2) : line) + "\"", s);
		string opened = null;
		// Opening a link is seen through the log: a message starting "OpenURL " carries the
		// address after its eight-character prefix.
		Application.RegisterLogCallback((text, stack, type) => { if (text.StartsWith("OpenURL ")) opened = text.Substring(8); });
		shell.Run("click Back", "click Rules");
		Assert.Equal("http://cardgame.example/learn-to-play/", opened);
		Assert.False(EngineHost.QuitRequested);
		shell.Run("key Escape");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void GalleryListsEveryCardOfASet() {
		var shell = Harness.Start();
		var s = shell.Run("click Card Gallery", "click Core Set", "click Gambits");
		// Sorted by name so the order of the gallery pages does not matter.
		var expected = CardDefs.Instance.cardDefs.Values.Where(d => d.IsCrisisExpansionCard).Select(d => d.name).OrderBy(n => n).ToList();
		Assert.Contains("\"1 / " + expected.Count + "\"", s);
		// Index 0 reads the screen already shown and each later index clicks ">" first; Select is
		// lazy, so these clicks happen only once, when OrderBy enumerates it.
		var seen = Enumerable.Range(0, expected.Count).Select(i => Regex.Match(i == 0 ? s : shell.Run("click >"), "obj \"Card \\(Clone\\)\" hires/(.*)").Groups[1].Value.TrimEnd());
		Assert.Equal(expected, seen.OrderBy(n => n));
	}

	[Fact]
	public void SettingChangedIsKeptAfterRestart() {
		var device = Harness.NewDevice();
		// Each click flips a setting away from its default, and the second start on the same
		// device must still show it off.
		Harness.Start(device).Run("click Settings", "click Music", "click Notifications", "click Vibration");
		var shell = Harness.Start(device);
		Assert.Contains("toggle [ ] \"Music\"", shell.Run("click Settings"));
		Assert.False(SoundManager.Find().MusicEffects);
		Assert.Contains("toggle [ ] \"Vibration\"", shell.Run("click Notifications"));
		Assert.False(GCM.IsNotificationVibrationEnabled());
	}

	[Fact]
	public void FasterAnimationsHalveTheAnimationTimes() {
		var device = Harness.NewDevice();
		Harness.Start(device).Run("click Pass and Play", "click Start Game");
		var ui = AppUi.Find();
		Assert.False(ui.IsFasterAnim);
		Assert.Equal((0.1f, 0.5f), (ui.cardTweenSpeeds.FromDeckToHandSpeed, ui.handScroller.AnimTime));

		Harness.Start(device).Run("click Settings", "click Faster Animations", "click Back", "click Pass and Play", "click Start Game");
		ui = AppUi.Find();
		Assert.True(ui.IsFasterAnim);
		// Half of the defaults above: 0.1 becomes 0.05 and 0.5 becomes 0.25.
		Assert.Equal((0.05f, 0.25f), (ui.cardTweenSpeeds.FromDeckToHandSpeed, ui.handScroller.AnimTime));
	}
}
