using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as a device would, each time as a fresh app start on a device of its own (its data folder).
public static class Harness
{
	public static readonly string Root = FindRoot();
	static Process server;
	static readonly int serverPort = FreePort();

	// The game reads its server's address once, so it is pointed at the loopback port before anything starts.
	static Harness() {
		Environment.SetEnvironmentVariable("CONNECT_STRING", ConnectString);
		Environment.SetEnvironmentVariable("AD_URL", ConnectString + "/ad.xml");
	}

	static int FreePort() {
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static string FindRoot() {
		var dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	public static string NewDevice() {
		var dir = Path.Combine(Path.GetTempPath(), "cardgame-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// A fresh start of the app on the given device: the engine and the game's singletons begin anew.
	public static Shell Start(string device = null, string notif = null) {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", device ?? NewDevice());
		EngineHost.Reset();
		AppUi.Reset();
		foreach (var (type, field) in new[] { (typeof(DataManager), "instance"), (typeof(LevelManager), "mGlobalInstance"),
			(typeof(Registration), "GlobalInstance"), (typeof(Achievements), "instance"), (typeof(NetworkManager), "GlobalInstance"),
			(typeof(StartMenuScreen), "BackMenuArg"), (typeof(PerformNetworkScript), "Www"), (typeof(PerformNetworkScript), "CompletionHandler") })
			type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, null);
		((IDictionary)typeof(InitArgs).GetField("GlobalArgs", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		AndroidJavaClass.IntentNotifData = notif;
		var shell = new Shell();
		shell.Start();
		return shell;
	}

	// The server stand-in on a loopback port, with the given accounts; the game is pointed at it through CONNECT_STRING.
	public static void StartServer(params string[] users) {
		if (server != null) return;
		var file = Path.Combine(NewDevice(), "users.txt");
		File.WriteAllLines(file, users);
		var dll = Directory.GetFiles(Path.Combine(Root, "stubs", "Server", "bin"), "Server.dll", SearchOption.AllDirectories).First();
		server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --port {serverPort} --users \"{file}\"") { RedirectStandardOutput = true, UseShellExecute = false });
		server.OutputDataReceived += (s, e) => { };
		server.BeginOutputReadLine();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch { } };
		for (int i = 0; i < 100; i++) {
			try { using (new TcpClient("127.0.0.1", serverPort)) return; } catch (SocketException) { System.Threading.Thread.Sleep(100); }
		}
		throw new Exception("server stand-in did not start");
	}

	public static string ConnectString => "http://127.0.0.1:" + serverPort;

	// A card made into a player's hand (or bases) as the game makes one.
	public static GameCard Give(this Shell shell, GamePlayer p, string name, CardLoc loc = CardLoc.Hand) {
		var pile = loc == CardLoc.Base ? p.mPermanents : p.hand;
		AppUi.Find().game.CreateCardIntoGame(name, p, pile, loc);
		shell.Run("wait 0.5");
		return pile.Last();
	}

	public static void Play(this Shell shell, GameCard gc, PlayCardMode mode = PlayCardMode.Play) {
		AppUi.Find().PlayCard(gc, mode);
		shell.Run("wait 0.5");
	}

	public static void Dbl(this Shell shell, GameCard gc) {
		shell.Run("wait 0.5");
		AppUi.Find().CardDoubleClicked(gc);
		shell.Run("wait 0.5");
	}

	// Runs the typed commands in order and returns the last screen.
	public static string Run(this Shell shell, params string[] commands) {
		string screen = null;
		foreach (var c in commands) screen = shell.Run(c);
		return screen;
	}
}
