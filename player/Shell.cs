using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

// The typed commands: each one acts on the game as a player's touch would, then runs frames until the game is idle
// and returns the screen.
public class Shell
{
	const int Fps = 30;
	const float SettleSeconds = 1.5f;
	const float MaxSeconds = 120f;
	// what the game flashed on the screen since the last command
	readonly List<string> flashes = new List<string>();

	public void Start() {
		ScoreFlash.Pushed = flashes.Add;
		Scenes.RegisterAll();
		Application.LoadLevel("Start");
		Settle();
	}

	public string Run(string line) {
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return null;
		var parts = line.Split(new[] { ' ' }, 2);
		string cmd = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1].Trim() : "";
		if (cmd == "screen") return Screen();
		flashes.Clear();
		switch (cmd) {
		case "quit": EngineHost.QuitRequested = true; return null;
		case "click": {
			Frames(1);
			var c = FindControl(arg);
			if (c == null) return "no control " + arg;
			GuiFrame.Click = c.Index;
			break;
		}
		case "type": {
			var p = arg.Split(new[] { ' ' }, 2);
			GuiFrame.TypeIndex = int.Parse(p[0]);
			GuiFrame.TypeText = p.Length > 1 ? p[1] : "";
			break;
		}
		case "key":
			InputFrame.Key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
			break;
		case "obj": case "dbl": case "rclick": {
			var go = FindObject(arg);
			if (go == null) return "no object " + arg;
			MoveTo(go);
			if (cmd == "rclick") { InputFrame.RightClick = true; Frames(1); break; }
			Press();
			if (cmd == "dbl") { Frames(2); Press(); }
			break;
		}
		case "drag": {
			var p = SplitNames(arg);
			GameObject from = FindObject(p[0]), to = p.Length > 1 ? FindObject(p[1]) : null;
			if (from == null || to == null) return "no object " + arg;
			Drag(from, to);
			break;
		}
		case "wait":
			Frames((int)(float.Parse(arg, CultureInfo.InvariantCulture) * Fps));
			break;
		case "push": {
			var p = arg.Split(new[] { ' ' }, 3);
			GCM.Deliver(new Dictionary<string, object> { { "game_id", p[0] }, { "turn", p[1] }, { "message", p.Length > 2 ? p[2] : "" } });
			break;
		}
		default: return "unknown command " + cmd;
		}
		Settle();
		return Screen();
	}

	static string[] SplitNames(string arg) {
		if (arg.StartsWith("\"")) {
			int end = arg.IndexOf('"', 1);
			return new[] { arg.Substring(1, end - 1) }.Concat(SplitNames(arg.Substring(end + 1).Trim())).Where(s => s.Length > 0).ToArray();
		}
		return arg.Split(new[] { ' ' }, 2);
	}

	void Press() {
		InputFrame.MouseHeld = true;
		Frames(1);
		InputFrame.MouseHeld = false;
		Frames(1);
	}

	void MoveTo(GameObject go) {
		InputFrame.MousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
		Frames(1);
	}

	void Drag(GameObject from, GameObject to) {
		MoveTo(from);
		InputFrame.MouseHeld = true;
		Frames(1);
		Vector3 a = InputFrame.MousePosition, b = Camera.main.WorldToScreenPoint(to.transform.position);
		for (int i = 1; i <= 10; i++) {
			InputFrame.MousePosition = Vector3.Lerp(a, b, i / 10f);
			Frames(1);
		}
		InputFrame.MouseHeld = false;
		Frames(1);
	}

	public void Frames(int n) {
		for (int i = 0; i < n && !EngineHost.QuitRequested; i++) EngineHost.Frame();
	}

	// Runs frames until no request or load is pending and the game waits for the player. Frames spent waiting on a
	// request don't count against the limit: the request ends by itself, answered, refused or timed out.
	public void Settle() {
		Frames((int)(SettleSeconds * Fps));
		int gameFrames = 0, idle = 0;
		while (!EngineHost.QuitRequested && gameFrames < MaxSeconds * Fps) {
			bool busy = EngineHost.Busy;
			// idle for a second: a finished request may still lead to a load or another request
			if (busy || Scenes.GameBusy()) idle = 0;
			else if (++idle > Fps) break;
			if (busy) Thread.Sleep(2);
			else gameFrames++;
			EngineHost.Frame();
		}
		Frames(3);
	}

	GuiControl FindControl(string arg) {
		var controls = GuiFrame.Controls;
		int n;
		if (int.TryParse(arg, out n)) return controls.FirstOrDefault(c => c.Index == n);
		Func<GuiControl, bool> named = c => (c.Text ?? "").IndexOf(arg, StringComparison.OrdinalIgnoreCase) >= 0 || (c.Texture ?? "").IndexOf(arg, StringComparison.OrdinalIgnoreCase) >= 0;
		Func<GuiControl, bool> touchable = c => c.Kind == "button" || c.Kind == "toggle" || c.Kind == "field";
		var hit = controls.FirstOrDefault(c => touchable(c) && named(c));
		if (hit != null) return hit;
		// a tap on a label or image lands on the control drawn under it
		var shown = controls.FirstOrDefault(named);
		if (shown == null) return null;
		var at = new Vector2(shown.Rect.x + shown.Rect.width / 2, shown.Rect.y + shown.Rect.height / 2);
		return controls.LastOrDefault(c => touchable(c) && c.Rect.Contains(at));
	}

	static List<GameObject> Clickables() {
		return EngineHost.AllObjects.Where(g => g.activeInHierarchy && g.collider != null && g.collider.enabled).ToList();
	}

	// NAME, or #N for the object listed with #N (objects that share a name).
	static GameObject FindObject(string name) {
		name = name.Trim('"');
		var all = Clickables();
		int n;
		if (name.StartsWith("#") && int.TryParse(name.Substring(1), out n)) return n < all.Count ? all[n] : null;
		return all.LastOrDefault(g => g.name == name) ?? all.LastOrDefault(g => g.name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
	}

	// Where an object shows on the screen, in GUI pixels (origin top-left).
	static string At(GameObject go) {
		var p = Camera.main.WorldToScreenPoint(go.transform.position);
		return " at " + (int)p.x + "," + (int)(UnityEngine.Screen.height - p.y);
	}

	public string Screen() {
		var sb = new StringBuilder();
		foreach (var c in GuiFrame.Controls) {
			if (string.IsNullOrEmpty(c.Text) && c.Texture == null && (c.Kind == "label" || c.Kind == "box")) continue;
			sb.Append("[" + c.Index + "] " + c.Kind);
			if (c.Kind == "toggle") sb.Append(c.On ? " [x]" : " [ ]");
			if (c.Texture != null) sb.Append(" <" + c.Texture + ">");
			if (c.Texture == null || !string.IsNullOrEmpty(c.Text)) sb.Append(" \"" + c.Text + "\"");
			sb.AppendLine();
		}
		foreach (var go in EngineHost.AllObjects.Where(g => g.activeInHierarchy)) {
			var tm = go.GetComponent<TextMesh>();
			if (tm != null && !string.IsNullOrEmpty(tm.text)) sb.AppendLine("text " + go.name + ": \"" + tm.text + "\"");
			var ut = go.GetComponent<UnityEngine.UI.Text>();
			if (ut != null && ut.enabled && !string.IsNullOrEmpty(ut.text)) sb.AppendLine("text " + go.name + ": \"" + ut.text + "\"");
			var ri = go.GetComponent<UnityEngine.UI.RawImage>();
			if (ri != null && ri.enabled) sb.AppendLine("image " + go.name);
		}
		foreach (var f in flashes) sb.AppendLine("flash \"" + f + "\"");
		var objs = Clickables();
		for (int i = 0; i < objs.Count; i++) {
			var go = objs[i];
			var r = go.renderer;
			var tex = r != null && r.enabled && r.material != null && r.material.mainTexture != null ? " " + r.material.mainTexture.name : "";
			// a card lying face down shows its back
			if ((go.transform.rotation * new Vector3(0, 1, 0)).y < 0) tex = " face down";
			sb.AppendLine("obj \"" + go.name + "\"" + tex + (objs.Count(o => o.name == go.name) > 1 ? " #" + i + At(go) : ""));
		}
		return sb.ToString();
	}
}
