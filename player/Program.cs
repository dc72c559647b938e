using System;
using System.IO;
using UnityEngine;

// The start: builds the first scene as a device would, then takes typed commands (standard input or a file).
public static class Program
{
	public static int Main(string[] args) {
		TextReader input = System.Console.In;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--notif" && i + 1 < args.Length) AndroidJavaClass.IntentNotifData = args[++i];
			else input = File.OpenText(args[i]);
		}
		var shell = new Shell();
		shell.Start();
		System.Console.WriteLine(shell.Screen());
		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null) {
			System.Console.WriteLine("> " + line);
			var screen = shell.Run(line);
			if (screen != null) System.Console.WriteLine(screen);
		}
		EngineHost.SendToAll("OnApplicationQuit", null);
		return 0;
	}
}
