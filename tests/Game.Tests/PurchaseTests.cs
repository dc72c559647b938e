using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	static Registration Reg => Registration.Instance;

	// The server stand-in starts once per run with the first caller's accounts: every test file must pass these.
	static void Server() => Harness.StartServer(OnlineTests.Users);

	/// <summary>
	/// The three ownership flags these tests watch must all stay false.
	/// </summary>
	static void AssertNothingUnlocked() {
		Assert.False(Reg.HasMainPackageVar.Value);
		Assert.False(Reg.HasGabmbitsExpansion.Value);
		Assert.False(Reg.HasCrisisBasesAndShips.Value);
	}

	/// <summary>
	/// Logs in as ann by name and returns to the main menu, so that callers start from there.
	/// </summary>
	static Shell LoggedIn() {
		Server();
		var shell = Harness.Start();
		Assert.Contains("Online Games", shell.Run("click Play Online", "type 2 ann", "type 4 pw1", "click Log In"));
		shell.Run("click Back");
		return shell;
	}

	static string[] AdUrls() {
		// Reads the private list of ads held by the AdScript in the scene.
		var ads = (List<AdData>)typeof(AdScript).GetField("mAds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<AdScript>());
		return ads.Select(a => a.url).ToArray();
	}

	[Fact]
	public void BuyingTheFullGameIsRefusedByBilling() {
		var shell = Harness.Start();
		// Without an account, the offer to buy the full game is shown; Buy Now then fails in
		// billing.
		Assert.Contains("\"Buy Now $3.99\"", shell.Run("click Play Online", "click Get an Account"));
		var s = shell.Run("click Buy Now");
		Assert.Contains("\"Error Purchasing\"", s);
		Assert.Contains("Billing unavailable", s);
		AssertNothingUnlocked();
	}

	[Fact]
	public void BuyingAnExpansionOrEnteringItsCodeLeavesItLocked() {
		var shell = LoggedIn();
		// An expansion cannot be bought before the full game, so the next step sets the full-game
		// flag by hand.
		Assert.Contains("\"Buy the Full Game First\"", shell.Run("click Play vs. AI", "click Gambits"));
		shell.Run("click Back");
		Reg.HasMainPackageVar.Value = true;
		var s = shell.Run("click Gambits");
		Assert.Contains("\"Buy for ann $3.99\"", s);
		s = shell.Run("click Buy for ann");
		Assert.Contains("\"Error Purchasing\"", s);
		Assert.Contains("Billing unavailable", s);
		s = shell.Run("click Have a Code?", "type 1 abcd", "type 2 efgh", "type 3 ijkl", "click Register for ann");
		Assert.Contains("Purchases are not available on this server", s);
		Assert.False(Reg.HasGabmbitsExpansion.Value);
		// After backing out, the screen still shows three "Locked" labels.
		Assert.Equal(3, Regex.Matches(shell.Run("click Cancel", "click Back", "click Back"), "\"Locked\"").Count);
	}

	[Fact]
	public void RegistrationCodeIsRefusedByTheServer() {
		Server();
		var shell = Harness.Start();
		// Validating with the three code fields empty already gets the server's refusal.
		var s = shell.Run("click Play Online", "click Get an Account", "click Enter Registration Code", "click Validate Code");
		Assert.Contains("\"Invalid code\"", s);
		s = shell.Run("click Cancel", "type 1 abcd", "type 2 efgh", "type 3 ijkl", "click Validate Code");
		Assert.Contains("\"Invalid code\"", s);
		AssertNothingUnlocked();
	}

	[Fact]
	public void RestorePurchasesListsNothing() {
		// Without a login, Restore Purchases only explains where to find it.
		var s = Harness.Start().Run("click Restore Purchases");
		Assert.Contains("log in from Play Online, then select User Profile and then Restore Purchases.", s);
		var shell = LoggedIn();
		Assert.Contains("\"Restore the purchases made under your account on this device\"", shell.Run("click Restore Purchases"));
		// Confirming the restore returns to the main menu with nothing unlocked.
		Assert.Contains("\"Play vs. AI\"", shell.Run("click Restore Purchases"));
		AssertNothingUnlocked();
	}

	// The first ad shown is chosen at random: click until the full game's ad is up.
	[Fact]
	public void AdClickOpensItsBuyScreen() {
		Server();
		var shell = Harness.Start();
		string s = null;
		// Up to four tries, five seconds apart. The assignment in the loop condition keeps the
		// last screen in s for the assertion.
		for (int i = 0; i < 4 && !(s = shell.Run("click Open Ad")).Contains("Buy the Full Game"); i++) shell.Run("wait 5");
		Assert.Contains("\"Buy the Full Game\"", s);
	}

	[Fact]
	public void LockedToggleTogglesOnceOwned() {
		var shell = Harness.Start();
		Assert.Contains("\"Buy Gambits Expansion\"", shell.Run("click Play vs. AI", "click Gambits"));
		shell.Run("click Back");
		Reg.HasGabmbitsExpansion.Value = true;
		var s = shell.Run("click Gambits");
		Assert.Contains("<gui/GambitCardsOnly-on>", s);
		// Owning the expansion lets the toggle turn on and stores the choice as 1 in PlayerPrefs.
		Assert.Equal(1, PlayerPrefs.GetInt("selexp.GambitCardsOnly"));
	}

	[Fact]
	public void OwnedPackageAdIsHidden() {
		Server();
		var device = Harness.NewDevice();
		Harness.Start(device);
		Assert.Equal(new[] { "#fullgame", "https://www.example.com/" }, AdUrls());
		Reg.HasMainPackageVar.Value = true;
		Reg.HasGabmbitsExpansion.Value = true;
		// A restart on the same device reads the new flags, and the ad for the owned package gives
		// way to another.
		Harness.Start(device);
		Assert.Equal(new[] { "#bnb", "https://www.example.com/" }, AdUrls());
	}

	// A failed ad download keeps the ads saved from the last good one.
	[Fact]
	public void FailedAdDownloadKeepsTheSavedAds() {
		Server();
		var device = Harness.NewDevice();
		Harness.Start(device);
		// AD_URL is read at each start, so this start fetches a path the server does not have.
		System.Environment.SetEnvironmentVariable("AD_URL", Harness.ConnectString + "/missing.xml");
		try {
			Harness.Start(device);
			Assert.Equal(new[] { "#fullgame", "https://www.example.com/" }, AdUrls());
		} finally {
			// Put back in finally, because Harness's static constructor sets AD_URL only once per
			// process.
			System.Environment.SetEnvironmentVariable("AD_URL", Harness.ConnectString + "/ad.xml");
		}
	}
}
