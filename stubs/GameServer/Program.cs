// Stand-in for the game's server (wreward/index_wheel.php and wreward/token.php, named in src/Communication/ConstCommunication.cs):
// a plain local server on 127.0.0.1. Players are kept in a JSON file (GAME_SERVER_PLAYERS), settings in settings.json beside it.
// Every path ending in .png or /picture gets a blank PNG, so the app's images can come from here too (through http_proxy).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

/// <summary>
/// Serve routes each request by path: a POST to the wheel endpoint carries a form field data
/// holding JSON with an event name and a query-string payload, which Answer parses and dispatches,
/// while the token path answers in plain text and image paths get the fixed PNG. Both handlers run
/// under a lock on store, the one object all requests share, since ASP.NET Core may serve requests
/// at once. Answer finds the player by fbid before its switch and refuses player events without
/// one. After every event that succeeds, it adds the player record and any message to the reply and
/// rewrites the whole players file; an error returns before that and changes nothing. Settings are
/// read once at construction and only read afterwards, and tokens live only in memory, so a restart
/// loses them.
/// </summary>
public class GameServer
{
	public class Player
	{
		public int id, stars, points, rated, newsletter;
		public string fbid = "", name = "", email = "", phone = "", dob = "", gender = "", ppic = "", dvcid = "";
		public long lastStar, lastSwitch, lastBonus, created, updated;
		public float bonusMult;
	}

	public class Winner
	{
		public string name, phone;
		public int pulsa;
		public long date;
	}

	public class Store
	{
		public List<Player> players = new List<Player>();
		public List<Winner> winners = new List<Winner>();
	}

	const long Day = 86400;
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
	static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

	JsonNode settings = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
	string playersFile;
	Store store;
	Dictionary<string, string> tokens = new Dictionary<string, string>();

	public static void Main(string[] args)
	{
		int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8787");
		Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port);
		Build(args, port).Run();
	}

	// The app on 127.0.0.1:port (tests start it in-process); playersFile defaults to GAME_SERVER_PLAYERS, then players.json.
	public static WebApplication Build(string[] args, int port, string playersFile = null)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
		builder.Logging.ClearProviders();
		builder.WebHost.UseUrls("http://127.0.0.1:" + port);
		WebApplication app = builder.Build();
		app.Run(new GameServer(playersFile ?? Environment.GetEnvironmentVariable("GAME_SERVER_PLAYERS") ?? "players.json").Serve);
		return app;
	}

	GameServer(string file)
	{
		playersFile = file;
		store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) : new Store();
	}

	async Task Serve(HttpContext context)
	{
		HttpRequest request = context.Request;
		string path = request.Path.Value ?? "", answer;
		if (request.Method == "POST" && path == "/wreward/index_wheel.php") {
			JsonNode sent = JsonNode.Parse((await request.ReadFormAsync())["data"].ToString());
			lock (store) answer = Answer((string)sent["event"], (string)sent["data"] ?? "").ToJsonString();
			context.Response.ContentType = "application/json";
		} else if (path == "/wreward/token.php") {
			lock (store) answer = Token(request.Query["u_id"], request.Query["tokenkey"]);
		} else if (path.EndsWith(".png") || path.EndsWith("/picture")) {
			context.Response.ContentType = "image/png";
			await context.Response.Body.WriteAsync(blankPng);
			return;
		} else {
			context.Response.StatusCode = 404;
			return;
		}
		await context.Response.WriteAsync(answer);
	}

	// u_id alone: a new token for that player; with tokenkey: "OK" when it is that player's token.
	string Token(string uId, string key)
	{
		if (!store.players.Exists(x => x.id.ToString() == uId))
			return "ERROR: Invalid User ID";
		if (string.IsNullOrEmpty(key))
			return tokens[uId] = Guid.NewGuid().ToString("N");
		return tokens.TryGetValue(uId, out string token) && token == key ? "OK" : "ERROR: Invalid token key";
	}

	int Int(string key) => (int)settings[key];

	static JsonObject Error(string message) => new JsonObject { ["status"] = "error", ["message"] = message };

	JsonObject Answer(string ev, string data)
	{
		Dictionary<string, StringValues> sent = QueryHelpers.ParseQuery(data);
		string V(string key) => sent.TryGetValue(key, out StringValues value) ? value.ToString() : "";
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		string fbid = V("fbid"), message = null;
		Player p = fbid == "" ? null : store.players.Find(x => x.fbid == fbid);
		JsonObject answer = new JsonObject { ["status"] = "ok", ["time"] = now };
		int maxStars = Int("maxStars");
		// the players with an e-mail whose id is in the sent range, and those marked for the newsletter
		List<Player> InRange() => store.players.Where(x => x.id >= int.Parse(V("start")) && x.id <= int.Parse(V("end")) && !string.IsNullOrEmpty(x.email)).ToList();
		List<Player> Marked() => store.players.Where(x => x.newsletter == 1).ToList();

		if (p == null && ev is "upduser" or "getspinnum" or "addstar" or "regenstar" or "dorate" or "swtchdvc" or "sharefb" or "rdmpls")
			return Error("Data pemain tidak ditemukan.");
		switch (ev) {
		case "reguser":
			if (fbid == "")
				return Error("Data pemain tidak lengkap.");
			if (p == null) {
				p = new Player { id = store.players.Count == 0 ? 1 : store.players.Max(x => x.id) + 1, fbid = fbid, dvcid = V("dvcid"), stars = Int("initialStars"), bonusMult = 1, lastStar = now, lastBonus = now, created = now };
				Fill(p, V, now);
				Player referrer = store.players.Find(x => x.id + "-" + x.fbid == V("ref"));
				if (referrer != null) {
					referrer.points += Int("referralBonus");
					p.points += Int("referralBonus");
				}
				store.players.Add(p);
			} else {
				Login(p, now, answer);
			}
			answer["settings"] = settings.DeepClone();
			break;
		case "upduser":
			Fill(p, V, now);
			Login(p, now, answer);
			answer["settings"] = settings.DeepClone();
			break;
		case "getspinnum":
			if (p.stars <= 0)
				return Error("Bintang anda sudah habis. Tonton video untuk mendapat bintang!");
			if (p.stars >= maxStars)
				p.lastStar = now;
			p.stars--;
			int slot = Random.Shared.Next(12);
			int added = (int)((float)settings["prizes"][slot] * (float)settings["eventBonus"]);
			p.points += added;
			answer["slot"] = slot;
			answer["added"] = added;
			break;
		case "addstar":
			p.stars = Math.Min(p.stars + 1, maxStars);
			message = "Anda mendapat 1 bintang!";
			break;
		case "regenstar":
			if (Regen(p, now))
				message = "Bintang anda bertambah 1!";
			break;
		case "dorate":
			message = "Anda sudah pernah memberi rating. Terima kasih!";
			if (p.rated == 0) {
				p.rated = 1;
				p.stars = Math.Min(p.stars + Int("rateStars"), maxStars);
				message = "Terima kasih atas rating anda! Anda mendapat " + Int("rateStars") + " bintang.";
			}
			break;
		case "swtchdvc":
			if (now - p.lastSwitch < 14 * Day)
				return Error("ID unik hanya bisa diubah dua minggu sekali.");
			p.dvcid = V("dvcid");
			p.lastSwitch = now;
			message = "ID unik ponsel anda berhasil diubah.";
			break;
		case "sharefb":
			p.stars = Math.Min(p.stars + Int("shareStars"), maxStars);
			message = "Terima kasih sudah berbagi! Anda mendapat " + Int("shareStars") + " bintang.";
			break;
		case "rdmpls":
			int i = settings["pulsa"].AsArray().Select(x => x.ToString()).ToList().IndexOf(V("pulsa"));
			if (i < 0)
				return Error("Pulsa tersebut tidak tersedia.");
			int cost = (int)settings["pulsaCost"][i];
			if (p.points < cost)
				return Error("Poin anda tidak cukup untuk pulsa ini.");
			p.points -= cost;
			store.winners.Insert(0, new Winner { name = p.name, phone = p.phone, pulsa = (int)settings["pulsa"][i], date = now });
			answer["pulsa"] = (int)settings["pulsa"][i];
			answer["cost"] = cost;
			break;
		case "getwnnrs":
			JsonArray names = new JsonArray(), numbers = new JsonArray();
			foreach (Winner w in store.winners.Take(Int("winnersShown"))) {
				names.Add(w.name);
				names.Add("Pulsa Rp. " + w.pulsa);
				numbers.Add(w.date);
				numbers.Add(long.TryParse(w.phone, out long phone) ? phone : 0);
				numbers.Add(w.pulsa);
			}
			answer["names"] = names;
			answer["numbers"] = numbers;
			break;
		case "emls":
			answer["emails"] = new JsonArray(InRange().Select(x => (JsonNode)x.email).ToArray());
			break;
		case "stpnwsltr":
			List<Player> range = InRange();
			range.ForEach(x => x.newsletter = 1);
			message = range.Count + " email disiapkan untuk newsletter.";
			break;
		case "rstnwsltr":
			List<Player> marked = Marked();
			marked.ForEach(x => x.newsletter = 0);
			message = "Newsletter direset, " + marked.Count + " email dihapus dari daftar kirim.";
			break;
		case "tstcron":
			message = "Tes kirim newsletter: akan dikirim ke " + Marked().Count + " email.";
			break;
		default:
			return Error("ERROR: Invalid request type");
		}
		if (p != null)
			answer["user"] = JsonSerializer.SerializeToNode(p, options);
		if (message != null)
			answer["message"] = message;
		File.WriteAllText(playersFile, JsonSerializer.Serialize(store, options));
		return answer;
	}

	// The fields sent (non-empty) replace the stored ones; the device id changes only through swtchdvc.
	static void Fill(Player p, Func<string, string> sent, long now)
	{
		foreach (string key in new[] { "name", "email", "phone", "dob", "gender", "ppic" })
			if (sent(key) != "")
				typeof(Player).GetField(key).SetValue(p, sent(key));
		p.updated = now;
	}

	// On sign-in: a daily bonus when a day has passed since the last, its multiplier growing on consecutive days; a regenerated star.
	void Login(Player p, long now, JsonObject answer)
	{
		if (now - p.lastBonus >= Day) {
			p.bonusMult = now - p.lastBonus < 2 * Day ? Math.Min(p.bonusMult + 1, Int("maxDailyMultiplier")) : 1;
			int bonus = (int)(Int("dailyBonus") * p.bonusMult);
			p.points += bonus;
			p.lastBonus = now;
			answer["bonus"] = bonus;
		}
		Regen(p, now);
	}

	bool Regen(Player p, long now)
	{
		if (now - p.lastStar < Day)
			return false;
		p.stars = Math.Min(p.stars + 1, Int("maxStars"));
		p.lastStar = now;
		return true;
	}
}
