// One short test for each thing the app does, through Player's scenes and the game's own classes.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
	/// <summary>
	/// Every index is checked, and the current movie moves to each one whose title matches. With
	/// duplicate titles the last match wins, and with no match the current movie stays as it was.
	/// </summary>
	static void Select(string title)
	{
		for (int i = 0; i < MovieManager.MovieCount(); i++)
		{
			if (MovieManager.MovieAtIndex(i).title == title) MovieManager.MoveToMovieAtIndex(i);
		}
	}

	/// <summary>
	/// Card sprite names and tray taps are compared against this file name, so the tests rely on a
	/// loaded card being named after its file.
	/// </summary>
	static string Card(int index)
	{
		return Path.GetFileName(MovieManager.MovieAtIndex(index).menuCardPath);
	}

	/// <summary>Loads the VR menu, waits out its initial UI lock and gazes at Menu until the main panel shows.</summary>
	static VRMainMenu OpenMainPanel()
	{
		Engine.LoadScene("VRMainMenu");
		VRMainMenu menu = GameObject.FindObjectOfType<VRMainMenu>();
		Host.Wait(1.5f);
		Do("look Menu");
		// Four seconds is longer than the roughly three seconds RuleTests measures for a gaze
		// button to fill.
		Host.Wait(4);
		return menu;
	}

	/// <summary>
	/// Writes a generated MP4 of the given length where ContentManager keeps the -ios file for that
	/// title, and returns the path so tests can match it against moviePath or the player log.
	/// </summary>
	string Downloaded(string name, int seconds)
	{
		string path = ContentManager.GetFullAssetPath("/movies/" + name + "-ios.mp4");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, Mp4(seconds));
		return path;
	}

	[Fact]
	public void IntroPlaysThenMainMenuOpens()
	{
		// The intro file must exist in dir before Startup loads. One second later the log must
		// show it playing, and Reach then waits for MainMenu to follow.
		File.WriteAllBytes(Path.Combine(dir, "intro.mp4"), Mp4(1));
		Engine.LoadScene("Startup");
		Host.Wait(1);
		Assert.Contains("playing " + Path.Combine(dir, "intro.mp4"), Log);
		Reach("MainMenu");
	}

	[Fact]
	public void ContinueLoadsTheCatalogAndItsCards()
	{
		// The served catalog holds three movies, and both card files of the first must already be
		// on disk. The front card shows the first movie's sprite.
		OpenCatalog();
		Assert.Equal(3, MovieManager.MovieCount());
		MovieInfo first = MovieManager.MovieAtIndex(0);
		Assert.True(File.Exists(first.menuCardPath) && File.Exists(first.heroCardPath));
		Assert.Equal(Card(0), Find<Image>("MovieCard1").sprite.name);

		// An empty catalog opens an empty carousel; once the server has movies, a resume and a tap open the first.
		Catalog();
		Engine.LoadScene("MainMenu");
		Do("tap Continue");
		Reach("MainMovieMenuScreen");
		// Swiping an empty carousel must not fail. The closing check that the log holds no
		// exception covers all of these steps.
		Do("swipe right");
		Host.Wait(0.5f);
		Catalog(Movie("alpha", "download"));
		// Pausing and resuming makes the carousel fetch the catalog again. Until polls because the
		// refresh lands some frames later.
		Do("pause", "resume");
		Until(() => MovieManager.MovieCount() == 1);
		Do("tap MovieCard1");
		Reach("MovieDownloadScreen");
		Assert.Equal("alpha tagline", Text("Tagline"));
		Assert.DoesNotContain("Exception:", Log);
	}

	[Fact]
	public void AnUnreachableServerShowsTheConnectDialog()
	{
		string server = Environment.GetEnvironmentVariable("PARSE_SERVER_URL");
		// The server is pointed at a local port where the request cannot connect. The old value is
		// put back in finally, even when Until times out, so later tests reach the usual server; a
		// null old value removes the variable.
		Environment.SetEnvironmentVariable("PARSE_SERVER_URL", "http://127.0.0.1:9/parse");
		try
		{
			Engine.LoadScene("MainMenu");
			Do("tap Continue");
			Until(() => GameObject.Find("DialogPanel") != null);
		}
		finally
		{
			Environment.SetEnvironmentVariable("PARSE_SERVER_URL", server);
		}
		// The dialog was found before the restore, so these checks only read what is on screen,
		// and the app must have stayed on MainMenu.
		Assert.StartsWith("Unable to connect to server", Text("Message"));
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void ButtonsAndSwipesTurnTheCarouselAndWrap()
	{
		OpenCatalog();
		Do("tap Left");
		Host.Wait(0.5f);
		// Starting at index 0 of three, Left steps back and wraps to 2. A left swipe then steps
		// forward from 2 and wraps to 0.
		Assert.Equal(2, MovieManager.CurrentMovie().movieIndex);
		Assert.Equal(Card(2), Find<Image>("MovieCard1").sprite.name);
		Do("swipe left");
		Host.Wait(0.5f);
		Assert.Equal(0, MovieManager.CurrentMovie().movieIndex);
		Do("tap Right");
		Host.Wait(0.5f);
		// Right steps forward to 1 and a right swipe steps back to 0, so the two undo each other
		// and the front card shows movie 0 again.
		Do("swipe right");
		Host.Wait(0.5f);
		Assert.Equal(0, MovieManager.CurrentMovie().movieIndex);
		Assert.Equal(Card(0), Find<Image>("MovieCard1").sprite.name);
	}

	[Fact]
	public void TheTrayOpensTheChosenMovie()
	{
		OpenCatalog();
		Host.Wait(0.5f);
		Do("tap Tray");
		// The tray counts as open when its Animator's open flag is set. The next tap picks the
		// second movie by its card file name.
		Assert.True(Find<Animator>("ContentTray").GetBool("open"));
		Do("tap " + Card(1));
		Reach("MovieDownloadScreen");
		Assert.Equal(1, MovieManager.CurrentMovie().movieIndex);
	}

	[Fact]
	public void AMovieOnDiskOpensTheAvailableScreenElseTheDownloadScreen()
	{
		OpenCatalog();
		Select("alpha");
		Do("tap MovieCard1");
		Reach("MovieDownloadScreen");
		// The file is written only after the first tap reached the download screen. The second tap
		// therefore shows that the screen is chosen from what is on disk at tap time.
		string path = Downloaded("alpha", 1);
		Do("tap Back");
		Reach("MainMovieMenuScreen");
		Do("tap MovieCard1");
		Reach("MovieAvailableScreen");
		Assert.Equal(path, MovieManager.CurrentMovie().moviePath);
	}

	[Fact]
	public void DownloadAsksWithTheSizeThenFetchesTheSignedFile()
	{
		// The server holds this file before the download starts, and the last check compares the
		// saved bytes with it.
		Put("/movies/alpha-ios.mp4", Mp4(1));
		OpenCatalog();
		Select("alpha");
		Engine.LoadScene("MovieDownloadScreen");
		Do("tap Download");
		Assert.Equal("Do you want to download this 120 MB file?", Text("Message"));
		Do("tap Ok");
		// The test waits until LoaderBar is drawn at full width before expecting the available
		// screen.
		Until(() => Find<Transform>("LoaderBar").localScale.x == 1f);
		Reach("MovieAvailableScreen");
		Assert.Equal(Mp4(1), File.ReadAllBytes(ContentManager.GetFullAssetPath("/movies/alpha-ios.mp4")));
	}

	[Fact]
	public void DownloadRefusesOfflineAndReportsAMissingFile()
	{
		OpenCatalog();
		Select("beta");
		Engine.LoadScene("MovieDownloadScreen");
		// While offline, the tap is refused at once with the connect message, before any size
		// question.
		Do("offline", "tap Download");
		Assert.StartsWith("Unable to connect to server", Text("Message"));
		// Back online the confirmation is accepted, but beta's file was never put on the server,
		// so the fetch fails. Afterwards Download must be usable again and the scene must not
		// change.
		Do("tap Ok", "online", "tap Download", "tap Ok");
		Until(() => GameObject.Find("DialogPanel") != null);
		Assert.StartsWith("Download failed", Text("Message"));
		Assert.True(Find<Button>("Download").interactable);
		Assert.Equal("MovieDownloadScreen", Scene);
	}

	[Fact]
	public void AComingSoonMovieHasNoDownloadButton()
	{
		OpenCatalog();
		Select("gamma");
		Engine.LoadScene("MovieDownloadScreen");
		// One frame lets the screen set up its controls before the checks.
		Host.Frame();
		Assert.Null(GameObject.Find("Download"));
		Assert.NotNull(GameObject.Find("ComingSoon"));
	}

	[Fact]
	public void DetailsShowTheMovieAndItsYouTubeLink()
	{
		OpenCatalog();
		Select("alpha");
		Engine.LoadScene("MovieAvailableScreen");
		Host.Frame();
		Assert.Equal("alpha-hero.png", Find<Image>("HeroCard").sprite.name);
		Assert.Equal("alpha tagline", Text("Tagline"));
		Assert.Equal("alpha description", Text("Description"));
		Do("tap YouTube");
		Assert.Contains("OpenURL: https://youtube.example/alpha", Log);

		Select("beta");
		Engine.LoadScene("MovieAvailableScreen");
		Host.Frame();
		// For beta the link button is dimmed to an alpha of exactly 0.7, and a tap only logs that
		// it does not respond.
		Assert.Equal(0.7f, Find<Image>("YouTube").color.a);
		Do("tap YouTube");
		Assert.Contains("Button YouTube does not respond", Log);
	}

	[Fact]
	public void DeleteAsksThenRemovesTheFile()
	{
		string path = Downloaded("alpha", 1);
		OpenCatalog();
		Select("alpha");
		Engine.LoadScene("MovieAvailableScreen");
		Do("tap Delete");
		Assert.Equal("Do you want to delete this vr experience?", Text("Message"));
		// Cancel must leave the file in place. Only Delete followed by Ok removes it, returns to
		// the carousel and clears the current movie's moviePath.
		Do("tap Cancel");
		Assert.True(File.Exists(path));
		Do("tap Delete", "tap Ok");
		Reach("MainMovieMenuScreen");
		Assert.False(File.Exists(path));
		Assert.Null(MovieManager.CurrentMovie().moviePath);
	}

	[Fact]
	public void ViewingModeChoosesCardboardOrRegularPlayback()
	{
		// A 60-second file keeps the movie playing long enough that VRMoviePlayScreen is still the
		// scene when Reach checks it.
		Downloaded("alpha", 60);
		OpenCatalog();
		Select("alpha");
		Engine.LoadScene("MovieCardboardScreen");
		Do("tap Yes");
		Reach("MovieCardboardContinue");
		Do("tap Continue");
		Reach("VRMoviePlayScreen");
		// Yes must turn both VR flags on and No must turn both off, so VRCamMgr and the Cardboard
		// SDK always agree.
		Assert.True(VRCamMgr.VRModeEnabled && Cardboard.SDK.VRModeEnabled);

		Engine.LoadScene("MovieCardboardScreen");
		Do("tap No");
		Reach("MovieRegularContinue");
		Do("tap Continue");
		Reach("VRMoviePlayScreen");
		Assert.False(VRCamMgr.VRModeEnabled || Cardboard.SDK.VRModeEnabled);

		Engine.LoadScene("MovieCardboardScreen");
		Do("tap Back");
		Reach("MainMovieMenuScreen");
	}

	[Fact]
	public void TheChosenMoviePlaysUntilItsEndOrATiltOrAPause()
	{
		// Timeline for the 3-second movie: after one second, a resume and another second, the log
		// shows it playing. Two more seconds pass its end, which opens VRCallToAction.
		string path = Downloaded("alpha", 3);
		OpenCatalog();
		Select("alpha");
		Engine.LoadScene("VRMoviePlayScreen");
		Host.Wait(1);
		Do("resume");
		Host.Wait(1);
		Assert.Contains("MediaPlayerCtrl: playing " + path, Log);
		Assert.Equal("VRMoviePlayScreen", Scene);
		Host.Wait(2);
		Assert.Equal("VRCallToAction", Scene);

		// A tilt or a pause during playback must also leave early for VRCallToAction, within a
		// second.
		foreach (string exit in new[] { "tilt", "pause" })
		{
			Engine.LoadScene("VRMoviePlayScreen");
			Host.Wait(0.5f);
			Do(exit);
			Host.Wait(1);
			Assert.Equal("VRCallToAction", Scene);
		}
	}

	[Fact]
	public void GazeClicksTheCallToActionButtons()
	{
		Downloaded("alpha", 60);
		// Alpha and gamma are on disk but beta is not, so Play Next from alpha must skip beta and
		// land on gamma.
		Downloaded("gamma", 60);
		OpenCatalog();
		Select("alpha");
		Engine.LoadScene("VRCallToAction");
		Host.Wait(1.5f);
		Do("look Play Again");
		Host.Wait(4);
		Assert.Equal("VRMoviePlayScreen", Scene);
		Assert.Equal("alpha", MovieManager.CurrentMovie().title);

		Engine.LoadScene("VRCallToAction");
		Host.Wait(1.5f);
		Do("look Play Next");
		Host.Wait(4);
		Assert.Equal("VRMoviePlayScreen", Scene);
		Assert.Equal("gamma", MovieManager.CurrentMovie().title);
	}

	[Fact]
	public void TheMenuOpensSupportAndCreditsRestartsInTheOtherModeAndALongBackOpensThePlatformMenu()
	{
		string path = Downloaded("alpha", 60);
		OpenCatalog();
		Select("alpha");
		VRMainMenu menu = OpenMainPanel();
		Assert.NotNull(GameObject.Find("MainPanel"));
		Assert.Null(GameObject.Find("CTAPanel"));
		// Each gaze gets four seconds to fill. Support must open its panel at full scale and start
		// the support audio.
		Do("look Support");
		Host.Wait(4);
		Assert.Equal(Vector3.one, menu.supportPanel.dataContainer.transform.localScale);
		Assert.True(menu.mainPanel.menuAudio.support.isPlaying);
		Do("look Support Back");
		Host.Wait(4);
		Do("look Credits");
		Host.Wait(4);
		Assert.Equal(Vector3.one, menu.creditsPanel.dataContainer.transform.localScale);
		// A long back press hands over to the platform menu, which shows up in the log as the
		// OVRPluginEvent line.
		Do("back 1");
		Assert.Contains("OVRPluginEvent PlatformUI", Log);

		// Restart replays the movie in the mode the Support title offers; the corner markers go before the load.
		menu = OpenMainPanel();
		Do("look Support");
		Host.Wait(4);
		// Because the Support title offers the Cardboard switch, Restart must come back with both
		// VR flags on and replay the same file.
		Assert.Equal("Switch to Google Cardboard", menu.supportPanel.titleLbl.text);
		Assert.NotNull(GameObject.Find("EdgeObject(Clone)"));
		Do("look Restart");
		Until(() => menu.waitCursor.activeSelf);
		Assert.Null(GameObject.Find("EdgeObject(Clone)"));
		Reach("VRMoviePlayScreen");
		Assert.True(VRCamMgr.VRModeEnabled && Cardboard.SDK.VRModeEnabled);
		Assert.Contains("MediaPlayerCtrl: playing " + path, Log);
	}

	[Fact]
	public void ResumingTheCarouselRefreshesTheCatalog()
	{
		OpenCatalog();
		// The server now lists only alpha, so a pause and resume must shrink the carousel to one
		// movie and log the completed update.
		Catalog(Movie("alpha", "download"));
		Do("pause", "resume");
		Until(() => MovieManager.MovieCount() == 1);
		Assert.Contains("Updated asset operation completed", Log);

		// A new movie whose card does not load spins in blank, and the carousel still turns.
		Catalog(Movie("alpha", "download"), new { title = "delta", tagline = "delta tagline", availability = "download", movieCardPath = "/cards/delta-missing.png", movieHeroCardPath = "/cards/delta-missing.png" });
		Do("pause", "resume");
		// Until waits for the missing card's error line because cards load after the catalog does.
		Until(() => Log.Contains("ERROR! for: [/cards/delta-missing.png]"));
		// A right swipe steps back from alpha at 0 and wraps to delta at 1, whose card sprite
		// stays null. A left swipe returns to alpha and its card.
		Do("swipe right");
		Host.Wait(0.5f);
		Assert.Equal("delta", MovieManager.CurrentMovie().title);
		Assert.Null(Find<Image>("MovieCard1").sprite);
		Do("swipe left");
		Host.Wait(0.5f);
		Assert.Equal(Card(0), Find<Image>("MovieCard1").sprite.name);
	}

	[Fact]
	public void ShareGoesThroughRemoveCardboardToTheShareIntent()
	{
		Engine.LoadScene("VRRemoveCardboard");
		Host.Wait(1.5f);
		Do("trigger");
		Reach("CallToActionScreen");
		// The share button must start a SEND intent carrying plain text, seen as a startActivity
		// line in the log. More VR then leads back to the carousel.
		Do("tap Facebook");
		Assert.Contains("startActivity: action=android.intent.action.SEND type=text/plain text=I stepped into the world of Starfall VR.", Log);
		Do("tap More VR");
		Reach("MainMovieMenuScreen");
	}

	[Fact]
	public void TheTheaterPlaysShattersAndReturnsToTheMenu()
	{
		// A 3-second theater file ends quickly. The Trailer scene must play this file and, once it
		// ends, return to VRMainMenu.
		File.WriteAllBytes(Path.Combine(dir, "theater.mp4"), Mp4(3));
		OpenMainPanel();
		Do("look Trailer");
		Until(() => Scene == "Trailer");
		GlassShatter shatter = GameObject.FindObjectOfType<GlassShatter>();
		Until(() => shatter.MovieStarted);
		Assert.Contains("playing " + Path.Combine(dir, "theater.mp4"), Log);
		Until(() => shatter.MovieEnded);
		Reach("VRMainMenu");
	}

	[Fact]
	public void GazingAtBackLeavesTheTheaterEarly()
	{
		// At 60 seconds the movie cannot end during the test, so MovieEnded still being false
		// proves that Back cut it short.
		File.WriteAllBytes(Path.Combine(dir, "theater.mp4"), Mp4(60));
		Engine.LoadScene("Trailer");
		GlassShatter shatter = GameObject.FindObjectOfType<GlassShatter>();
		Until(() => shatter.MovieStarted);
		Do("look Back");
		Reach("VRMainMenu");
		Assert.False(shatter.MovieEnded);
	}

	[Fact]
	public void TheCrosshairFollowsTheGazeInItsThreeModes()
	{
		File.WriteAllBytes(Path.Combine(dir, "theater.mp4"), Mp4(60));
		Engine.LoadScene("Trailer");
		Host.Wait(0.5f);
		Crosshair3D crosshair = GameObject.FindObjectOfType<Crosshair3D>();
		Vector3 eye = crosshair.cameraController.transform.position;
		Do("look Back");
		// Gazing at Back must put the crosshair within 0.2 units of the Back object.
		Assert.True((crosshair.transform.position - GameObject.Find("Back").transform.position).magnitude < 0.2f);
		// Each Right Shoulder press moves the crosshair to its next mode. The first press lands on
		// DynamicObjects with the renderer shown.
		Input.PressButton("Right Shoulder");
		Host.Frame();
		Assert.Equal(Crosshair3D.CrosshairMode.DynamicObjects, crosshair.mode);
		Assert.True(crosshair.renderer.enabled);
		Input.PressButton("Right Shoulder");
		Host.Frame();
		// After the second press the crosshair turns blue and sits 3 units from the eye, compared
		// to three decimal places.
		Assert.Equal(Color.blue, crosshair.renderer.material.color);
		Assert.Equal(3f, (crosshair.transform.position - eye).magnitude, 3);
	}
}
