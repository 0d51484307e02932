// Test helpers: a fresh game per test on a temp folder, fast frames, and the catalog rows and bucket files each test lays out on the servers .ci/run starts.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTest : IDisposable
{
	static readonly HttpClient http = new HttpClient();
	readonly TextWriter console = Console.Out;
	protected readonly StringWriter log = new StringWriter();
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "starfall-test-" + Guid.NewGuid().ToString("N"));

	public GameTest()
	{
		Engine.Reset();
		Scenes.Register();
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		Application.streamingAssetsPath = dir;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		SystemInfo.deviceModel = "PC";
		VRCamMgr.VRModeEnabled = false;
		typeof(MovieManager).GetField("movies", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(MovieManager).GetField("currentMovieIndex", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Engine.Reset();
		Console.SetOut(console);
		Directory.Delete(dir, true);
	}

	protected static string Scene { get { return Application.loadedLevelName; } }
	protected string Log { get { return log.ToString(); } }

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Host.Execute(command);
			Host.Frame();
		}
	}

	/// <summary>Runs frames, a little real time each so the servers can answer, until done holds; fails after 20 s.</summary>
	protected static void Until(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(20);
		while (!done())
		{
			Assert.True(DateTime.Now < end, "timed out in scene " + Scene);
			Host.Frame();
			Thread.Sleep(2);
		}
	}

	/// <summary>Waits for the scene, then for its fade-in: AutoFade ignores loads asked for while it fades.</summary>
	protected static void Reach(string scene)
	{
		Until(() => Scene == scene);
		Host.Wait(1);
	}

	protected static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static string Text(string name)
	{
		return Find<UnityEngine.UI.Text>(name).text;
	}

	/// <summary>An MP4 that is just ftyp and moov/mvhd, lasting the given seconds.</summary>
	protected static byte[] Mp4(int seconds)
	{
		byte[] mvhd = Box("mvhd", new byte[12].Concat(Int(1000)).Concat(Int(seconds * 1000)).Concat(new byte[80]).ToArray());
		return Box("ftyp", Encoding.ASCII.GetBytes("isom\0\0\0\0")).Concat(Box("moov", mvhd)).ToArray();
	}

	static byte[] Int(int v) { return BitConverter.GetBytes(v).Reverse().ToArray(); }
	static byte[] Box(string type, byte[] body) { return Int(body.Length + 8).Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray(); }

	protected static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

	/// <summary>Puts a file in the bucket with a PUT that ContentManager signs, as it signs its GETs.</summary>
	protected static void Put(string serverPath, byte[] data)
	{
		MethodInfo sign = typeof(ContentManager).GetMethod("EncodedS3RequestUrl", BindingFlags.NonPublic | BindingFlags.Instance);
		string url = (string)sign.Invoke(new ContentManager(), new object[] { serverPath, "PUT" });
		http.PutAsync(url, new ByteArrayContent(data)).Result.EnsureSuccessStatusCode();
	}

	/// <summary>A catalog row with its two card images in the bucket.</summary>
	protected static object Movie(string name, string availability, string youTube = "")
	{
		Put("/cards/" + name + "-menu.png", Png);
		Put("/cards/" + name + "-hero.png", Png);
		return new
		{
			title = name, tagline = name + " tagline", description = name + " description", availability = availability,
			movieCardPath = "/cards/" + name + "-menu.png", movieHeroCardPath = "/cards/" + name + "-hero.png",
			androidDownloadSize = "120 MB", iosDownloadSize = "90 MB", youTube360Link = youTube,
			androidMoviePath = "/movies/" + name + "-android.mp4", iOSMoviePath = "/movies/" + name + "-ios.mp4",
		};
	}

	/// <summary>Replaces the MovieInfo rows on the Parse server.</summary>
	protected static void Catalog(params object[] rows)
	{
		string server = Environment.GetEnvironmentVariable("PARSE_SERVER_URL") + "/classes/MovieInfo";
		using (JsonDocument doc = JsonDocument.Parse(Parse(HttpMethod.Get, server, null)))
		{
			foreach (JsonElement row in doc.RootElement.GetProperty("results").EnumerateArray())
				Parse(HttpMethod.Delete, server + "/" + row.GetProperty("objectId").GetString(), null);
		}
		foreach (object row in rows) Parse(HttpMethod.Post, server, JsonSerializer.Serialize(row));
	}

	static string Parse(HttpMethod method, string url, string json)
	{
		HttpRequestMessage request = new HttpRequestMessage(method, url);
		request.Headers.Add("X-Parse-Application-Id", Environment.GetEnvironmentVariable("PARSE_APPLICATION_ID"));
		request.Headers.Add("X-Parse-Master-Key", Environment.GetEnvironmentVariable("PARSE_MASTER_KEY"));
		if (json != null) request.Content = new StringContent(json, Encoding.UTF8, "application/json");
		HttpResponseMessage response = http.SendAsync(request).Result;
		response.EnsureSuccessStatusCode();
		return response.Content.ReadAsStringAsync().Result;
	}

	/// <summary>Lays out alpha (download, with a YouTube link), beta (download) and gamma (coming soon), then loads the catalog from MainMenu.</summary>
	protected void OpenCatalog()
	{
		Catalog(Movie("alpha", "download", "https://youtube.example/alpha"), Movie("beta", "download"), Movie("gamma", "coming-soon"));
		Engine.LoadScene("MainMenu");
		Do("tap Continue");
		Reach("MainMovieMenuScreen");
	}
}
