// The host's part: the VR scenes (the intro, the 360 play screen, the gaze menu, the remove-Cardboard screen and the theater).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// VRCallToAction and VRMainMenu both map to VRMenu, so the two scenes get identical objects
	/// and differ only in name; VRMoviePlayScreen is built by MoviePlayScreen and VRRemoveCardboard
	/// by RemoveCardboard.
	/// </summary>
	static void RegisterVR()
	{
		Engine.RegisterScene("Startup", Startup);
		Engine.RegisterScene("VRMoviePlayScreen", MoviePlayScreen);
		Engine.RegisterScene("VRCallToAction", VRMenu);
		Engine.RegisterScene("VRMainMenu", VRMenu);
		Engine.RegisterScene("VRRemoveCardboard", RemoveCardboard);
		Engine.RegisterScene("Trailer", Trailer);
	}

	/// <summary>
	/// A MoviePlayer with its MediaPlayerCtrl (off until MoviePlayer.Awake has set the file) and two 360 screens;
	/// a path plays from StreamingAssets and skips the continue load, null plays the current movie.
	/// </summary>
	static MoviePlayer VRPlayer(string name, string streamingPath)
	{
		MoviePlayer player = Build.Add<MoviePlayer>(name);
		player.gameObject.AddComponent<MediaPlayerCtrl>().enabled = false;
		player.leftScreen = Build.Screen360("LeftScreen", player.gameObject);
		player.rightScreen = Build.Screen360("RightScreen", player.gameObject);
		// Both flags follow the path: VRPlayer("IntroPlayer", "intro.mp4") sets
		// fromStreamingAssets and skipContinueLoad to true, while VRPlayer("MoviePlayer", null)
		// leaves moviePath null and both flags false.
		player.moviePath = streamingPath;
		player.fromStreamingAssets = streamingPath != null;
		player.skipContinueLoad = streamingPath != null;
		return player;
	}

	/// <summary>The VR UI: a root group holding the UIRoot at eye height (the scripts place it 2.5 ahead), a background and an inactive wait cursor.</summary>
	static GameObject VRRoot(out GameObject ui, out GameObject background, out GameObject waitCursor)
	{
		GameObject rootGroup = Build.Obj("RootGroup");
		ui = Build.Add<UIRoot>("UIRoot", rootGroup).gameObject;
		// Raising the UI by 0.5 puts it at the same height as the background, the wait cursor and
		// the Startup logo.
		ui.transform.localPosition = new Vector3(0, 0.5f, 0);
		background = Build.Quad("Background", rootGroup);
		// The background stands 6 ahead and spans 12 by 8, behind both the UI and the wait cursor,
		// which sits 2 ahead.
		background.transform.localPosition = new Vector3(0, 0.5f, 6);
		background.transform.localScale = new Vector3(12, 8, 1);
		waitCursor = Build.Add<UISprite>("WaitCursor", rootGroup).gameObject;
		waitCursor.transform.localPosition = new Vector3(0, 0.5f, 2);
		waitCursor.SetActive(false);
		return rootGroup;
	}

	/// <summary>
	/// Adds the panel component T and a UIPanel to one new object under parent and shifts it
	/// sideways by x; the menu uses -1.05 for Support, 0 for Main and CTA, and 1.05 for Credits.
	/// </summary>
	static T VRPanel<T>(string name, GameObject parent, float x) where T : Component
	{
		T panel = Build.Add<T>(name, parent);
		panel.gameObject.AddComponent<UIPanel>();
		panel.transform.localPosition = new Vector3(x, 0, 0);
		return panel;
	}

	static UILabel VRLabel(string name, GameObject parent, string text, float y)
	{
		UILabel label = Build.Add<UILabel>(name, parent);
		label.text = text;
		label.transform.localPosition = new Vector3(0, y, 0);
		return label;
	}

	static GazeButton VRBtn(string name, GameObject parent, float x, float y, EventDelegate.Callback onClick)
	{
		GazeButton button = Build.GazeBtn(name, parent, new Vector3(x, y, 0), onClick);
		// Every VRBtn gets the same selection colours, a blue background and a yellow-orange
		// title; the VRAnimBtn buttons keep whatever Build.GazeAnimBtn gives them.
		button.bkgndSelColor = new Color(0.2f, 0.5f, 1f);
		button.titleSelColor = new Color(1f, 0.85f, 0.3f);
		return button;
	}

	static GazeAnimButton VRAnimBtn(string name, GameObject parent, float x, float y, EventDelegate.Callback onClick)
	{
		GazeAnimButton button = Build.GazeAnimBtn(name, parent, new Vector3(x, y, 0), onClick);
		// Two separate AudioSources sit on the button, one for gaze start and one for gaze stop,
		// and neither is given a clip here.
		button.gazeStartAudio = button.gameObject.AddComponent<AudioSource>();
		button.gazeStoppedAudio = button.gameObject.AddComponent<AudioSource>();
		return button;
	}

	// Startup: the intro movie from StreamingAssets on the camera, then the visuals and MainMenu.
	static void Startup()
	{
		Build.VRRig();
		StartupMain main = Build.Add<StartupMain>("StartupMain");
		main.delayBeforeLoad = 1;
		main.player = VRPlayer("IntroPlayer", "intro.mp4");
		main.visuals = Build.Obj("Visuals");
		// The logo sits 2 ahead at eye height, the same place as the wait cursor in VRRoot, and is
		// a child of Visuals, so it is active only while Visuals is.
		Build.Quad("Logo", main.visuals).transform.localPosition = new Vector3(0, 0.5f, 2);
	}

	// VRMoviePlayScreen: the current movie on the spheres; the end loads VRCallToAction, tilt or pause exits.
	static void MoviePlayScreen()
	{
		Build.VRRig();
		// With a null path the player takes the current movie and keeps the continue load.
		Build.Add<VRMoviePlayScreen>("VRMoviePlayScreen").player = VRPlayer("MoviePlayer", null);
	}

	// VRMainMenu and VRCallToAction: Support | Main or CTA | Credits side by side, every gaze button at its own place.
	static void VRMenu()
	{
		VRCamMgr cam = Build.VRRig();
		VRMainMenu menu = Build.Add<VRMainMenu>("VRMainMenu");
		GameObject ui;
		// VRRoot writes background and waitCursor straight into the menu's fields through out; the
		// UIRoot is kept only in the local ui, which parents all four panels.
		menu.rootGroup = VRRoot(out ui, out menu.background, out menu.waitCursor);
		menu.camera = cam.gameObject;
		// The reticle goes under rootGroup, beside the UIRoot rather than inside it.
		menu.reticle = Build.Reticle(menu.rootGroup);

		MainPanel mainPanel = menu.mainPanel = VRPanel<MainPanel>("MainPanel", ui, 0);
		GameObject main = mainPanel.gameObject;
		mainPanel.dataContainer = Build.Obj("DataContainer", main);
		VRLabel("Title", mainPanel.dataContainer, "STARFALL VR", 0.65f);
		VRLabel("Version", mainPanel.dataContainer, VRMainMenu.VERSION, -0.65f);
		mainPanel.samsungGearLogo = Build.Add<UISprite>("SamsungGearLogo", mainPanel.dataContainer).gameObject;
		mainPanel.bkgndLight = Build.Add<Light>("BkgndLight", main);
		// All seven menu sounds are separate AudioSources on the one MenuAudio object, and none is
		// given a clip here.
		MainPanelAudio audio = mainPanel.menuAudio = Build.Add<MainPanelAudio>("MenuAudio", main);
		audio.ambientLoop = audio.gameObject.AddComponent<AudioSource>();
		audio.home = audio.gameObject.AddComponent<AudioSource>();
		audio.more = audio.gameObject.AddComponent<AudioSource>();
		audio.support = audio.gameObject.AddComponent<AudioSource>();
		audio.back = audio.gameObject.AddComponent<AudioSource>();
		audio.ok = audio.gameObject.AddComponent<AudioSource>();
		audio.credits = audio.gameObject.AddComponent<AudioSource>();
		// More is a plain sprite, not a gaze button; in this builder it carries only the zoom and
		// zoom-cancel sounds.
		menu.moreZoomBtn = Build.Add<UISprite>("More", main).gameObject;
		menu.moreZoomAudio = menu.moreZoomBtn.AddComponent<AudioSource>();
		menu.moreZoomCancelAudio = menu.moreZoomBtn.AddComponent<AudioSource>();
		// The main panel's four buttons form a 2 by 2 grid at x ±0.35 and y ±0.3, with Trailer and
		// Shatter on top and Support and Credits below; only the lower two are kept in menu
		// fields.
		VRAnimBtn("Trailer", main, -0.35f, 0.3f, mainPanel.OnTrailerBtn);
		VRAnimBtn("Shatter", main, 0.35f, 0.3f, mainPanel.OnShatterBtn);
		menu.moreSupportBtn = VRBtn("Support", main, -0.35f, -0.3f, mainPanel.OnSupportBtn);
		menu.moreCreditsBtn = VRBtn("Credits", main, 0.35f, -0.3f, mainPanel.OnCreditsBtn);

		// The CTA panel also sits at x 0, in the same place as the main panel.
		CTAPanel cta = menu.ctaPanel = VRPanel<CTAPanel>("CTAPanel", ui, 0);
		menu.ctaLbl = VRLabel("CtaLbl", cta.gameObject, "Thanks for watching", 0.75f);
		cta.theaterLbl = VRLabel("TheaterLbl", cta.gameObject, "Now in theaters", 0.55f);
		cta.movieCard = Build.Quad("MovieCard", cta.gameObject);
		cta.movieCard.transform.localScale = new Vector3(0.44f, 0.65f, 1);
		Build.Managers(out cta.contentManager);
		// The fallback card is a blank 4 by 4 texture wrapped in a sprite that covers the whole
		// rectangle, with its pivot at the centre.
		cta.defaultTexture = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		// The four CTA buttons are spaced 0.7 apart along y -0.7, from x -1.05 to 1.05; Menu calls
		// the menu's OnReturnFromCTA instead of a CTAPanel method.
		VRAnimBtn("Play Next", cta.gameObject, -1.05f, -0.7f, cta.PlayNext);
		VRAnimBtn("Play Again", cta.gameObject, -0.35f, -0.7f, cta.PlayAgain);
		VRAnimBtn("Share", cta.gameObject, 0.35f, -0.7f, cta.Share);
		VRAnimBtn("Menu", cta.gameObject, 1.05f, -0.7f, menu.OnReturnFromCTA);

		SupportPanel support = menu.supportPanel = VRPanel<SupportPanel>("SupportPanel", ui, -1.05f);
		support.dataContainer = Build.Add<UIWidget>("DataContainer", support.gameObject);
		// A y scale of 0 flattens the container and everything in it, the back button included, so
		// the support panel shows nothing until that scale is raised.
		support.dataContainer.transform.localScale = new Vector3(1, 0, 1);
		support.titleLbl = VRLabel("Title", support.dataContainer.gameObject, "Switch to @1", 0.65f);
		VRBtn("Restart", support.dataContainer.gameObject, 0, 0.3f, support.OnRestartBtn);
		VRBtn("Support Back", support.dataContainer.gameObject, 0, -0.3f, support.OnBackBtn);

		CreditsPanel credits = menu.creditsPanel = VRPanel<CreditsPanel>("CreditsPanel", ui, 1.05f);
		credits.dataContainer = Build.Add<UIWidget>("DataContainer", credits.gameObject);
		// The credits container has the same collapsed start; the credit content and Credits Back
		// are inside it.
		credits.dataContainer.transform.localScale = new Vector3(1, 0, 1);
		credits.creditsContent = Build.Add<UIWidget>("CreditsContent", credits.dataContainer.gameObject);
		// The title template is a UILabel with an Underline widget child; both credit templates
		// are built with no parent and are handed to Engine.Prefab as builders.
		credits.creditTitleLblPrefab = Engine.Prefab(() =>
		{
			UILabel title = Build.Add<UILabel>("CreditTitle");
			Build.Add<UIWidget>("Underline", title.gameObject);
			return title.gameObject;
		});
		credits.creditLblPrefab = Engine.Prefab(() => Build.Add<UILabel>("Credit").gameObject);
		VRBtn("Credits Back", credits.dataContainer.gameObject, 0, -0.3f, credits.OnBackBtn);
	}

	// VRRemoveCardboard: asks to take the phone out of the viewer; a trigger opens the portrait CallToActionScreen.
	static void RemoveCardboard()
	{
		VRCamMgr cam = Build.VRRig();
		VRRemoveCardboard screen = Build.Add<VRRemoveCardboard>("VRRemoveCardboard");
		GameObject ui;
		screen.rootGroup = VRRoot(out ui, out screen.background, out screen.waitCursor);
		screen.camera = cam.gameObject;
		// The message sits at the UIRoot's centre; this screen adds no reticle and no buttons.
		VRLabel("Message", ui, "Remove your phone from the viewer, then tap the screen", 0);
	}

	// Trailer: the theater; the user faces +x (TrailerMenu turns the rig 90 degrees) with Back ahead and below.
	static void Trailer()
	{
		GameObject rig = Build.VRRig().cardboardVRController;
		Crosshair3D crosshair = Build.Add<Crosshair3D>("Crosshair3D", rig);
		crosshair.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		// The controller goes on the first Camera found under the rig, inactive ones included; a
		// rig with no camera at all would make this index throw.
		crosshair.cameraController = rig.GetComponentsInChildren<Camera>(true)[0].gameObject.AddComponent<OVRCameraController>();

		GlassShatter shatter = Build.Add<GlassShatter>("GlassShatter");
		MoviePlayer player = shatter.moviePlayer = VRPlayer("TheaterPlayer", "theater.mp4");
		shatter.screenLeft = player.leftScreen;
		shatter.screenRight = player.rightScreen;
		// Both 360 screens start with rendering off, so the theater shows none of the movie until
		// their renderers are enabled again.
		player.leftScreen.renderer.enabled = false;
		player.rightScreen.renderer.enabled = false;
		// GlassShatter plays through the same player whose two screens it holds, and its glass
		// object starts inactive.
		shatter.glassShatter = Build.Add<Animator>("Glass").gameObject;
		shatter.glassShatter.SetActive(false);
		shatter.tentacles = Build.Obj("Tentacles");
		shatter.normalRoom = Build.Obj("NormalRoom");
		shatter.shatteredRoom = Build.Obj("ShatteredRoom");
		shatter.projector = Build.Obj("Projector");
		shatter.chair = Build.Obj("Chair");
		// The fade screen stands 3 along +x, turned 90 degrees about y to face a user looking
		// along +x, and is 3 wide by 2 high.
		shatter.introFadeScreen = Build.Quad("IntroFadeScreen", null);
		shatter.introFadeScreen.transform.position = new Vector3(3, 0.5f, 0);
		shatter.introFadeScreen.transform.rotation = Quaternion.Euler(0, 90, 0);
		shatter.introFadeScreen.transform.localScale = new Vector3(3, 2, 1);

		TheaterAudio audio = shatter.theaterAudio = Build.Add<TheaterAudio>("TheaterAudio");
		audio.glassBreaking = audio.gameObject.AddComponent<AudioSource>();
		audio.introMusic = audio.gameObject.AddComponent<AudioSource>();
		audio.outroMusic = audio.gameObject.AddComponent<AudioSource>();
		audio.ambientSpeakers = new List<AmbientSpeaker>();
		// One speaker is built per side, each with its own noise and wind sources, and they go
		// into ambientSpeakers in the order Left, then Right.
		foreach (string side in new[] { "Left", "Right" })
		{
			AmbientSpeaker speaker = Build.Add<AmbientSpeaker>("Speaker" + side, audio.gameObject);
			speaker.ambientNoise = speaker.gameObject.AddComponent<AudioSource>();
			speaker.ambientWind = speaker.gameObject.AddComponent<AudioSource>();
			audio.ambientSpeakers.Add(speaker);
		}

		TrailerMenu menu = Build.Add<TrailerMenu>("TrailerMenu");
		menu.moviePlayer = player;
		menu.glassShatter = shatter;
		menu.reticle = Build.Reticle(null);
		// TrailerMenu and the NormalRoom renderer share the same material, so a change made to it
		// through the menu shows on the room.
		menu.roomMat = new Material { mainTexture = new Texture2D(4, 4) };
		shatter.normalRoom.AddComponent<MeshRenderer>().sharedMaterial = menu.roomMat;
		menu.backBtn = VRBtn("Back", null, 1.5f, -0.4f, menu.OnBackBtn);
		// The Back button gets the same 90 degree turn as the fade screen, so it faces a user
		// looking along +x.
		menu.backBtn.transform.rotation = Quaternion.Euler(0, 90, 0);
		menu.backBtn.gameObject.layer = 8;

		// A second quad plays theater.mp4 at x -4, behind a user facing +x; unlike the players
		// from VRPlayer, its MediaPlayerCtrl is left enabled and its file name is set at once.
		GameObject sample = Build.Quad("MediaPlayerSample", null);
		sample.transform.position = new Vector3(-4, 1.5f, 0);
		sample.AddComponent<MediaPlayerCtrl>().m_strFileName = "theater.mp4";
		sample.AddComponent<MediaPlayerSample>();
	}
}
