// The host's part: the portrait (uGUI) scenes.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Pairs each portrait scene name with the builder below that creates its objects; here every
	/// name matches its method's name, which is not so for some of the VR scenes.
	/// </summary>
	static void RegisterPortrait()
	{
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("MainMovieMenuScreen", MainMovieMenuScreen);
		Engine.RegisterScene("MovieDownloadScreen", MovieDownloadScreen);
		Engine.RegisterScene("MovieAvailableScreen", MovieAvailableScreen);
		Engine.RegisterScene("MovieCardboardScreen", MovieCardboardScreen);
		Engine.RegisterScene("MovieCardboardContinue", MovieCardboardContinue);
		Engine.RegisterScene("MovieRegularContinue", MovieRegularContinue);
		Engine.RegisterScene("CallToActionScreen", CallToActionScreen);
	}

	/// <summary>
	/// Deactivates the object and hands the same object back, so a field can be assigned and hidden
	/// in one expression; every modal panel, wait cursor, coming-soon text and loader area built in
	/// this file starts inactive this way.
	/// </summary>
	static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static void MainMenu()
	{
		GameObject canvas = Build.Canvas().gameObject;
		HealthSafety screen = Build.Add<HealthSafety>("HealthSafety");
		// Build.Managers returns one manager and fills the other through its out argument, so both
		// fields are set by this one call; the screens that keep only contentManager drop the
		// returned value.
		screen.movieManager = Build.Managers(out screen.contentManager);
		screen.modalPanel = Hidden(Build.UiImage("ModalPanel", canvas).gameObject);
		screen.waitCursor = Hidden(Build.UiImage("WaitCursor", canvas).gameObject);
		Build.UiButton("Continue", canvas, "Continue", screen.Continue);
		Build.Dialog(canvas);
	}

	// The carousel: card 1 in the middle, card 2 where it leaves for the next movie, card 3 where the next one comes from; the tray slides out with one button per movie.
	static void MainMovieMenuScreen()
	{
		Canvas canvas = Build.Canvas();
		// This is the one canvas in these builders whose scale factor is forced to 1, so the 400
		// card offsets and the tray sizes below are taken at that scale.
		canvas.scaleFactor = 1;
		GameObject root = canvas.gameObject;
		MainMovieMenuViewController menu = Build.Add<MainMovieMenuViewController>("MainMovieMenuViewController");
		menu.movieManager = Build.Managers(out menu.contentManager);
		menu.canvas = canvas;
		menu.currentMovieCard1 = Build.UiImage("MovieCard1", root).gameObject;
		// Card 1 alone gets a Button, so tapping the middle card calls LoadMovieInfo while cards 2
		// and 3 take no taps.
		menu.currentMovieCard1.AddComponent<Button>().onClick.AddListener(menu.LoadMovieInfo);
		menu.currentMovieCard2 = Build.UiImage("MovieCard2", root).gameObject;
		// Card 2 sits 400 to the left of card 1, and card 3 (below) sits 400 to the right.
		menu.currentMovieCard2.transform.localPosition = new Vector3(-400, 0, 0);
		menu.currentMovieCard3 = Build.UiImage("MovieCard3", root).gameObject;
		menu.currentMovieCard3.transform.localPosition = new Vector3(400, 0, 0);
		Build.UiButton("Left", root, "<", menu.LeftButtonPressed);
		Build.UiButton("Right", root, ">", menu.RightButtonPressed);
		Build.UiButton("Tray", root, "Movies", menu.TrayButtonPressed);

		// ScrollView and ShelfContent are children of ContentTray, so whatever the tray's Animator
		// does to ContentTray carries the scroll view and the shelf with it.
		menu.contentTrayGroup = Build.UiObj("ContentTray", root).AddComponent<Animator>();
		menu.scrollView = Build.UiObj("ScrollView", menu.contentTrayGroup.gameObject);
		((RectTransform)menu.scrollView.transform).sizeDelta = new Vector2(400, 1600);
		menu.shelfContentPanel = Build.UiObj("ShelfContent", menu.scrollView);
		((RectTransform)menu.shelfContentPanel.transform).sizeDelta = new Vector2(400, 0);
		// Engine.Prefab receives a builder rather than a finished object; the template button is
		// made with no parent and no click listener, so any action has to be attached to each
		// copy.
		menu.shelfButtonPrefab = Engine.Prefab(() =>
		{
			GameObject button = Build.UiImage("ShelfButton", null).gameObject;
			((RectTransform)button.transform).sizeDelta = new Vector2(400, 100);
			button.AddComponent<Button>();
			return button;
		});
		menu.dividerLineImage = Engine.Prefab(() => Build.UiImage("DividerLine", null).gameObject);

		// FadeTransition is left active, unlike the modal panel and wait cursor that follow.
		menu.fadeTransition = Build.UiImage("FadeTransition", root).gameObject;
		menu.modalPanel = Hidden(Build.UiImage("ModalPanel", root).gameObject);
		menu.waitCursor = Hidden(Build.UiImage("WaitCursor", root).gameObject);
	}

	static void MovieDownloadScreen()
	{
		GameObject canvas = Build.Canvas().gameObject;
		MovieDownloadScreen screen = Build.Add<MovieDownloadScreen>("MovieDownloadScreen");
		Build.Managers(out screen.contentManager);
		screen.heroCardImage = Build.UiImage("HeroCard", canvas).gameObject;
		screen.tagline = Build.UiText("Tagline", canvas, "").gameObject;
		screen.description = Build.UiText("Description", canvas, "").gameObject;
		screen.youTubeButton = Build.UiButton("YouTube", canvas, "YouTube", screen.LaunchYouTube).gameObject;
		screen.downloadButton = Build.UiButton("Download", canvas, "DOWNLOAD", screen.Download).gameObject;
		screen.comingSoon = Hidden(Build.UiText("ComingSoon", canvas, "COMING SOON").gameObject);
		screen.loaderArea = Hidden(Build.UiObj("LoaderArea", canvas));
		// LoaderBar is itself active, but as a child of the inactive LoaderArea it stays unseen
		// until the area is shown.
		screen.loaderBar = Build.UiImage("LoaderBar", screen.loaderArea).gameObject;
		// The Back button is kept in the homeButton field and calls Back.
		screen.homeButton = Build.UiButton("Back", canvas, "Back", screen.Back).gameObject;
		Build.Dialog(canvas);
	}

	static void MovieAvailableScreen()
	{
		GameObject canvas = Build.Canvas().gameObject;
		MovieAvailableScreenController screen = Build.Add<MovieAvailableScreenController>("MovieAvailableScreenController");
		Build.Managers(out screen.contentManager);
		screen.heroCardImage = Build.UiImage("HeroCard", canvas).gameObject;
		screen.tagline = Build.UiText("Tagline", canvas, "").gameObject;
		screen.description = Build.UiText("Description", canvas, "").gameObject;
		screen.youTubeButton = Build.UiButton("YouTube", canvas, "YouTube", screen.LaunchYouTube).gameObject;
		// Launch, Delete and Back are wired to the controller's methods but stored in no field.
		Build.UiButton("Launch", canvas, "Launch", screen.Launch);
		Build.UiButton("Delete", canvas, "Delete", screen.Delete);
		Build.UiButton("Back", canvas, "Back", screen.Back);
		Build.Dialog(canvas);
	}

	/// <summary>
	/// Unlike the download and available screens, the three Cardboard screens and the
	/// call-to-action screen call no Build.Dialog.
	/// </summary>
	static void MovieCardboardScreen()
	{
		GameObject canvas = Build.Canvas().gameObject;
		MovieCardboardViewController screen = Build.Add<MovieCardboardViewController>("MovieCardboardViewController");
		screen.movieManager = Build.Managers(out screen.contentManager);
		screen.movieCard = Build.UiImage("MovieCard", canvas).gameObject;
		Build.UiButton("Yes", canvas, "Yes", screen.CardboardYes);
		Build.UiButton("No", canvas, "No", screen.CardboardNo);
		Build.UiButton("Back", canvas, "Back", screen.CardboardBack);
	}

	static void MovieCardboardContinue()
	{
		GameObject canvas = Build.Canvas().gameObject;
		MovieCardboardContinueViewController screen = Build.Add<MovieCardboardContinueViewController>("MovieCardboardContinueViewController");
		screen.movieManager = Build.Managers(out screen.contentManager);
		screen.movieCard = Build.UiImage("MovieCard", canvas).gameObject;
		Build.UiButton("Continue", canvas, "Continue", screen.CardboardContinue);
	}

	static void MovieRegularContinue()
	{
		GameObject canvas = Build.Canvas().gameObject;
		MovieRegularContinueViewController screen = Build.Add<MovieRegularContinueViewController>("MovieRegularContinueViewController");
		screen.movieManager = Build.Managers(out screen.contentManager);
		screen.movieCard = Build.UiImage("MovieCard", canvas).gameObject;
		Build.UiButton("Continue", canvas, "Continue", screen.MovieRegularContinue);
	}

	static void CallToActionScreen()
	{
		GameObject canvas = Build.Canvas().gameObject;
		// This controller gets no managers and no UI fields; its five buttons and their handlers
		// are all it is given.
		CallToActionScreenController screen = Build.Add<CallToActionScreenController>("CallToActionScreenController");
		Build.UiButton("Facebook", canvas, "Facebook", screen.Facebook);
		Build.UiButton("Twitter", canvas, "Twitter", screen.Twitter);
		Build.UiButton("Instagram", canvas, "Instagram", screen.Instagram);
		Build.UiButton("More VR", canvas, "More VR", screen.MoreVR);
		Build.UiButton("More Info", canvas, "More Info", screen.MoreInfo);
	}
}
