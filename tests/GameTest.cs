// Drives the game as the example does: the example's scene, the stand-in game server in-process (HttpClient's proxy
// pointed at it), taps and real-time frames. Each test is a new player on a new device with its own save folder.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using Facebook.Unity;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTest : IDisposable
{
	static readonly string root = Directory.CreateTempSubdirectory("wheel-tests").FullName;
	static WebApplication server;
	static IWebProxy sharedProxy;
	static int players;
	WebApplication ownServer;
	int ids;
	readonly TextWriter console = Console.Out;
	protected StringWriter output = new StringWriter();
	protected string fbId;

	public GameTest()
	{
		if (server == null) {
			server = StartServer(Path.Combine(root, "players.json"));
			sharedProxy = HttpClient.DefaultProxy;
		}
		players++;
		fbId = "2000000000" + DateTime.Now.Ticks % 100000000 + players;
		NewDevice("device-" + fbId);
		Environment.SetEnvironmentVariable("FB_USER_ID", fbId);
		Environment.SetEnvironmentVariable("FB_USER_NAME", "Pemain " + players);
		Environment.SetEnvironmentVariable("FB_USER_EMAIL", "pemain" + fbId + "@mail.example");
		Environment.SetEnvironmentVariable("FB_SCORES_FILE", Path.Combine(root, "fb-scores.json"));
		Console.SetOut(output);
		Start();
	}

	// The app's requests go to the newest server started.
	static WebApplication StartServer(string playersFile)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		WebApplication app = GameServer.Build(new string[0], port, playersFile);
		app.StartAsync().Wait();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		return app;
	}

	// A server of this test's own over these players; the app's requests go to it until SharedServer().
	protected void OwnServer(params GameServer.Player[] known)
	{
		string path = Path.Combine(Application.persistentDataPath, "players.json");
		GameServer.Store store = new GameServer.Store();
		store.players.AddRange(known);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonSerializer.Serialize(store, new JsonSerializerOptions { IncludeFields = true }));
		ownServer = StartServer(path);
	}

	protected static void SharedServer()
	{
		HttpClient.DefaultProxy = sharedProxy;
	}

	protected static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	// A player the server already knows, on this phone, last seen now.
	protected GameServer.Player Player(string fb, int points, int stars = 3)
	{
		return new GameServer.Player { id = ++ids, fbid = fb, name = "Pemain " + fb, phone = "081234567890", dvcid = "device-" + fb, points = points, stars = stars,
			lastStar = Now, lastBonus = Now, bonusMult = 1 };
	}

	// Another phone: its own device id and save folder, signed out of Facebook.
	protected void NewDevice(string deviceId)
	{
		Environment.SetEnvironmentVariable("WHEEL_DEVICE_ID", deviceId);
		Environment.SetEnvironmentVariable("WHEEL_DATA_PATH", Path.Combine(root, deviceId));
		SignOut();
	}

	protected static void SignOut()
	{
		FB.IsInitialized = FB.IsLoggedIn = false;
		AccessToken.CurrentAccessToken = null;
	}

	// The app started anew: the scene built and woken, and its first frame.
	protected void Start()
	{
		Program.quit = false;
		SignOut();
		Scene.Build();
		Host.Start();
		Program.Step();
	}

	protected void Tap(params string[] lines)
	{
		foreach (string line in lines) Program.Run(line);
	}

	// Frames until the condition holds (false after the time-out).
	protected bool Until(Func<bool> condition, float seconds = 10f)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition() && DateTime.Now < end) Program.Step();
		return condition();
	}

	protected string Output()
	{
		return output.ToString();
	}

	protected int Count(string text)
	{
		return Regex.Matches(Output(), Regex.Escape(text)).Count;
	}

	protected string Screen()
	{
		int from = output.GetStringBuilder().Length;
		Tap("screen");
		return output.ToString().Substring(from);
	}

	protected static AppHelper App { get { return AppHelper.instance; } }
	protected static UserHelper User { get { return UserHelper.instance; } }

	// The login steps: Facebook, referral, phone; true when the server's record has arrived.
	protected bool Register(string phone = "081234567890", string referral = "")
	{
		Tap("AppHelper.ConnectToFacebook", "wait 0.5", "AppHelper.ReferralIsTyped " + referral, "AppHelper.InitialLoginGoToPhone", "wait 0.5",
			"AppHelper.PhoneIsTyped " + phone, "AppHelper.InitialLoginGoToHome");
		return Until(() => User.uId != "" && App.objectHome.activeSelf);
	}

	// A player in the middle of a session: the star and bonus pop-ups of the start closed.
	protected void RegisterAndClose()
	{
		Assert.True(Register());
		Tap("wait 0.5", "AppHelper.ClosePopUpBox", "AppHelper.CloseDailyBonusBox");
	}

	public void Dispose()
	{
		Console.SetOut(console);
		SharedServer();
		ownServer?.StopAsync().Wait();
		Assert.Empty(Host.exceptions);
	}
}

// Goes between the app and the current proxy, counting the requests for one link.
class LinkCounter : IWebProxy
{
	readonly IWebProxy proxy = HttpClient.DefaultProxy;
	public readonly string link;
	public int count;
	public ICredentials Credentials { get; set; }

	public LinkCounter(string link)
	{
		this.link = link;
		HttpClient.DefaultProxy = this;
	}

	public Uri GetProxy(Uri uri)
	{
		if (uri.ToString() == link) count++;
		return proxy.GetProxy(uri);
	}

	public bool IsBypassed(Uri uri)
	{
		return proxy.IsBypassed(uri);
	}
}
