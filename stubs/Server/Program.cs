// Stand-in for the game's web server (not available here): plain HTTP on 127.0.0.1, accounts seeded from a file,
// games, profiles, leaderboard and sync blobs kept in memory; it never unlocks a purchase or licence.
using System.Text;
using System.Xml.Linq;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
if (builder.Configuration["users"] == null) {
	Console.Error.WriteLine("usage: Server --port 8080 --users users.txt   (users file: one 'name email password' a line)");
	return 1;
}
builder.WebHost.UseUrls("http://127.0.0.1:" + (builder.Configuration["port"] ?? "8080"));
var app = builder.Build();
var server = new GameServer(builder.Configuration["users"]);
app.Run(async ctx => {
	var req = ctx.Request;
	var fields = new Dictionary<string, string>();
	foreach (var kv in req.Query) fields[kv.Key] = kv.Value.ToString();
	byte[] file = null;
	if (req.HasFormContentType) {
		var form = await req.ReadFormAsync();
		foreach (var kv in form) fields[kv.Key] = kv.Value.ToString();
		if (form.Files["gamedat"] is IFormFile f) {
			var ms = new MemoryStream();
			await f.CopyToAsync(ms);
			file = ms.ToArray();
		} else if (fields.TryGetValue("gamedat", out var text)) {
			file = Encoding.UTF8.GetBytes(text);
		}
	}
	Reply r;
	lock (server) r = server.Handle(req.Path.Value, fields, file, "http://" + req.Host.Value);
	Console.WriteLine($"{req.Method} {req.Path} -> {(r.Status != 200 ? r.Status + " " : "")}{r.Log}");
	ctx.Response.StatusCode = r.Status;
	ctx.Response.ContentType = r.Type;
	await ctx.Response.Body.WriteAsync(r.Body);
});
app.Run();
return 0;

record Reply(int Status, string Type, byte[] Body, string Log)
{
	public const string Plain = "text/plain; charset=utf-8";
	public static Reply Text(string s, string type = Plain, int status = 200) => new(status, type, Encoding.UTF8.GetBytes(s), Head(s));
	public static Reply Xml(XElement x) => Text(x.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
	public static string Head(string s) { s = s.ReplaceLineEndings(" "); return s.Length > 60 ? s[..60] : s; }
}

class User
{
	public string Name, Email, Pwd, Avatar = "Scout", Sync = "";
	public int Wins, Losses, Level = 1, Stars;
	public HashSet<string> Achieved = new();
	public int Need => Level + 2;
}

class Game
{
	public int Id, P1Auth, P2Auth, Turn, Cur, Winner = -1, Exp, TurnTime = 1;
	public string Status, P1, P2 = "", Reason = "";
	public DateTime Last = DateTime.UtcNow;
	public byte[] Dat;
	public string Player(int i) => i == 1 ? P1 : P2;
}

class GameServer
{
	// Avatars the client's avatar screen knows, with the rule it shows for each.
	static readonly string[] LevelAvatars = { "Explorer", "Imperial Fighter", "Battle Pod", "Missile Bot", "Corvette", "Ram",
		"Battle Station", "Trading Post", "Imperial Frigate", "Blob Wheel", "Embassy Yacht", "Survey Ship", "Blob Destroyer",
		"Recycling Station", "Space Station", "Stealth Needle", "Patrol Mech", "Barter World", "Freighter" };
	static readonly (int Games, string Name)[] PlayAvatars = { (50, "Federation Shuttle"), (100, "Trade Bot"), (200, "Trade Pod"),
		(500, "Trade Escort"), (1000, "Battle Mech"), (2500, "War World"), (5000, "Defense Center") };
	static readonly string[] HardModeAvatars = { "Blob Fighter", "Pirates", "Nemesis Beast", "Battle Barge", "Battle Screecher" };
	static readonly (string Url, string Image)[] Ads = { ("#gambits", "gambits"), ("#bnb", "bnb"), ("#fullgame", "fullgame"),
		("https://www.example.com/", "link") };
	static readonly HashSet<string> NeedLogin = new() { "/change_password", "/games/list", "/games/start_game", "/games/start_challenge",
		"/games/accept_challenge", "/games/reject_challenge", "/games/update", "/games/choose_avatar", "/games/achieve_avatar",
		"/load_singledat", "/save_singledat" };
	// A blank 256 x 64 ad image: the PNG signature and header, all that the game reads of it.
	static readonly byte[] Png = [137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 0, 0, 0, 0, 64, 8, 2, 0, 0, 0];

	readonly List<User> users = new();
	readonly Dictionary<string, User> tokens = new();
	readonly List<Game> games = new();
	int lastId;

	public GameServer(string file)
	{
		foreach (var line in File.ReadAllLines(file)) {
			var p = line.Trim().Split(' ', 3);
			if (p.Length == 3) users.Add(new User { Name = p[0], Email = p[1], Pwd = p[2] });
		}
	}

	public Reply Handle(string path, Dictionary<string, string> f, byte[] file, string origin)
	{
		string F(string k) => f.TryGetValue(k, out var v) ? v : "";
		int I(string k, int def = 0) => int.TryParse(F(k), out var v) ? v : def;
		Expire();
		tokens.TryGetValue(F("token"), out var me);
		bool gamePath = path.StartsWith("/games/") && int.TryParse(path[7..], out _);
		if (me == null && (NeedLogin.Contains(path) || gamePath)) return Reply.Text("EX Please log in again");
		switch (path) {
			case "/login":
				var u = users.Find(x => x.Name == F("login") || x.Email.Equals(F("login"), StringComparison.OrdinalIgnoreCase));
				if (u == null || u.Pwd != F("pwd")) return Reply.Text("EX Wrong login or password");
				var token = Guid.NewGuid().ToString("N");
				tokens[token] = u;
				return Reply.Text($"OK {u.Name} {token}");
			case "/reset_password": return Reply.Text("OK Password reset is not available on this server");
			case "/change_password": me.Pwd = F("pwd"); return Reply.Text("OK");
			case "/games/register_user": return Reply.Text("EX Registration is not available on this server");
			case "/games/register_purchase": return Reply.Text("EX Purchases are not available on this server");
			case "/check_purchase": return Reply.Text("EX Purchases can't be checked on this server");
			case "/games/validate_code": return Reply.Text("EX Invalid code");
			case "/games/activate_purchases": return Reply.Text("OK");
			case "/deregister_android_device": tokens.Remove(F("token")); return Reply.Text("OK");
			case "/register_android_device": return Reply.Text("OK");
			case "/games/list":
				int gid = I("gameid", -1);
				return Reply.Xml(new XElement("games", A("level", me.Level), A("stars", me.Stars), A("total_stars", me.Need),
					A("avatar", me.Avatar), A("exp", 0),
					games.Where(g => (g.P1 == me.Name || g.P2 == me.Name) && (gid < 0 || g.Id == gid)).OrderByDescending(g => g.Id).Select(GameXml)));
			case "/games/start_game": StartGame(me, I("turn_time", 1), I("exp")); return Reply.Text("OK");
			case "/games/start_challenge":
				var opp = users.Find(x => x.Name == F("opp"));
				if (opp == null) return Reply.Text("EX No such player");
				if (opp == me) return Reply.Text("EX You can't challenge yourself");
				games.Add(new Game { Id = ++lastId, Status = "challenge", P1 = me.Name, P2 = opp.Name, Exp = I("exp") });
				return Reply.Text("OK");
			case "/games/accept_challenge":
			case "/games/reject_challenge":
				var c = games.Find(g => g.Id == I("id") && g.Status == "challenge" && g.P2 == me.Name);
				if (c == null) return Reply.Text("EX No such challenge");
				if (path == "/games/accept_challenge") Begin(c); else c.Status = "challenge_rejected";
				c.Last = DateTime.UtcNow;
				return Reply.Text("OK");
			case "/games/update": return Reply.Text(Update(me, games.Find(g => g.Id == I("id")), I("gameturn"), I("p1auth"), I("p2auth"), file));
			case "/games/user_profile":
			case "/games/user_profile_full":
				var pu = users.Find(x => x.Name == F("user_name"));
				return pu == null ? Reply.Text("EX No such player") : Reply.Xml(Profile(pu, path.EndsWith("_full")));
			case "/games/choose_avatar":
				if (!Available(me).Contains(F("avatar_name"))) return Reply.Text("EX That avatar is not available to you");
				me.Avatar = F("avatar_name");
				return Reply.Text("OK");
			case "/games/achieve_avatar":
				if (HardModeAvatars.Contains(F("avatar_name"))) me.Achieved.Add(F("avatar_name"));
				return Reply.Text("OK");
			case "/leaderboard": return Reply.Xml(Leaderboard(F("board"), users.Find(x => x.Name == F("username")), I("page_size", 10), I("start", 1)));
			case "/load_singledat": return Reply.Text(me.Sync);
			case "/save_singledat": me.Sync = F("dat"); return Reply.Text("OK");
			case "/ad.xml":
				return Reply.Xml(new XElement("ads", Ads.Select(a => new XElement("ad", A("url", a.Url), A("image", $"{origin}/ads/{a.Image}.png")))));
		}
		if (path.StartsWith("/latest-") && path.EndsWith("2.txt")) return Reply.Text("0");
		if (path.StartsWith("/ads/") && path.EndsWith(".png")) return new Reply(200, "image/png", Png, $"<png {Png.Length} bytes>");
		if (gamePath) {
			var g = games.Find(x => x.Id == int.Parse(path[7..]));
			if (g?.Dat == null) return Reply.Text("No game data uploaded yet", status: 404);
			return new Reply(200, Reply.Plain, g.Dat, Reply.Head(Encoding.UTF8.GetString(g.Dat)));
		}
		return Reply.Text("Not found", status: 404);
	}

	static XAttribute A(string name, object value) => new(name, value);

	XElement GameXml(Game g) => new("game", A("id", g.Id), A("status", g.Status), A("lastagosecs", (int)(DateTime.UtcNow - g.Last).TotalSeconds),
		A("p1", g.P1), A("p2", g.P2), A("p1auth", g.P1Auth), A("p2auth", g.P2Auth), A("turn", g.Turn), A("currentplayer", g.Cur),
		A("winner", g.Winner), A("win_reason", g.Reason), A("exp", g.Exp == 128 ? 0 : g.Exp), A("turn_time", g.TurnTime));

	XElement Profile(User u, bool full)
	{
		var x = new XElement("user_profile", A("total_win", u.Wins), A("total_lose", u.Losses), A("level", u.Level), A("stars", u.Stars),
			A("total_stars", u.Need), A("current_avatar", u.Avatar));
		if (full) x.Add(A("available_avatars", string.Join(",", Available(u))));
		return x;
	}

	IEnumerable<string> Available(User u) => new[] { "Scout", "Viper" }
		.Concat(LevelAvatars.Where((a, i) => u.Level >= 2 * i + 2))
		.Concat(PlayAvatars.Where(p => u.Wins + u.Losses >= p.Games).Select(p => p.Name))
		.Concat(u.Achieved);

	// Every board ranks by level, then wins towards the next level, then total wins.
	XElement Leaderboard(string board, User me, int size, int start)
	{
		var ranked = users.OrderByDescending(u => u.Level).ThenByDescending(u => u.Stars).ThenByDescending(u => u.Wins)
			.ThenBy(u => u.Name, StringComparer.Ordinal).ToList();
		size = Math.Max(1, size);
		start = Math.Clamp(start, 1, Math.Max(1, ranked.Count - size + 1));
		var x = new XElement("leaderboard", A("ago", 0), A("start", start), A("board", board == "" ? "lifetime" : board),
			ranked.Skip(start - 1).Take(size).Select((u, i) => new XElement("user", A("name", u.Name), A("avatar", u.Avatar),
				A("rank", start + i), A("rank_level", u.Level), A("rank_stars", u.Stars), A("rank_total_stars", u.Need))));
		if (me != null) x.Add(A("rank_level", me.Level), A("rank_stars", me.Stars), A("rank_total_stars", me.Need));
		return x;
	}

	// Quick match: join another player's waiting game with the same turn time and expansions (128 = any), else wait.
	void StartGame(User me, int turnTime, int exp)
	{
		var g = games.Find(x => x.Status == "waitjoin" && x.P1 != me.Name && x.TurnTime == turnTime && (x.Exp == exp || x.Exp == 128 || exp == 128));
		if (g == null) {
			games.Add(new Game { Id = ++lastId, Status = "waitjoin", P1 = me.Name, Exp = exp, TurnTime = turnTime });
			return;
		}
		g.P2 = me.Name;
		if (g.Exp == 128) g.Exp = exp == 128 ? 0 : exp;
		Begin(g);
	}

	static void Begin(Game g)
	{
		g.Status = "waitstart";
		g.Turn = 1;
		g.Cur = 1;
		g.Last = DateTime.UtcNow;
	}

	// A turn counts only from the player whose turn it is, for the current turn; the blob is kept as sent.
	string Update(User me, Game g, int turn, int a1, int a2, byte[] dat)
	{
		if (g == null || (g.Status != "waitstart" && g.Status != "inprogress") || g.Player(g.Cur) != me.Name || turn != g.Turn)
			return "EX Not your turn";
		g.Dat = dat ?? g.Dat;
		g.P1Auth = a1;
		g.P2Auth = a2;
		g.Last = DateTime.UtcNow;
		if (a1 > 0 && a2 > 0) {
			g.Turn = turn + 1;
			g.Cur = 3 - g.Cur;
			g.Status = "inprogress";
		} else {
			End(g, a1 > 0 ? 1 : a2 > 0 ? 2 : 3 - g.Cur, (g.Cur == 1 ? a1 : a2) <= 0 ? "concede" : "defeat");
		}
		return "OK";
	}

	// A win earns a star; Level+2 stars make the next level. From level 5 a loss costs a star.
	void End(Game g, int winner, string reason)
	{
		g.Status = "ended";
		g.Winner = winner;
		g.Reason = reason;
		g.Last = DateTime.UtcNow;
		var w = users.Find(u => u.Name == g.Player(winner));
		var l = users.Find(u => u.Name == g.Player(3 - winner));
		w.Wins++;
		if (++w.Stars >= w.Need) { w.Level++; w.Stars = 0; }
		l.Losses++;
		if (l.Level >= 5 && l.Stars > 0) l.Stars--;
	}

	// Turn time runs out after 48 hours (long games) or 3 minutes (short games): the player to move loses.
	void Expire()
	{
		var now = DateTime.UtcNow;
		foreach (var g in games.Where(g => (g.Status == "waitstart" || g.Status == "inprogress")
			&& now - g.Last > (g.TurnTime == 1 ? TimeSpan.FromHours(48) : TimeSpan.FromMinutes(3))).ToList())
			End(g, 3 - g.Cur, "timeout");
	}
}
