/*
 * Detail screen for a movie that is not yet on the device. It fills the same text, YouTube button
 * and hero image as the available screen, and hides the download button for coming-soon movies.
 * Download checks reachability and asks for confirmation, showing the file size.
 * DownloadCurrentMovie then fetches the movie through ContentManager.LoadLargeAsset and drives the
 * progress bar. On success it stores the local path on the current MovieInfo and moves to
 * MovieAvailableScreen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Movie Downloader Screen
public class MovieDownloadScreen : MonoBehaviour 
{
	public ContentManager contentManager;
	public GameObject loaderArea;
	public GameObject loaderBar;
	public GameObject downloadButton;
	public GameObject comingSoon;
	public GameObject homeButton;
	public GameObject heroCardImage;
	public GameObject description;
	public GameObject tagline;
	public GameObject youTubeButton;
	public Sprite downloadNormalImage;
	public Sprite downloadingImage;
	
	void Awake()
	{
		Screen.orientation = ScreenOrientation.Portrait;
	}
	
	// Use this for initialization
	void Start () 
	{
		MovieInfo info = MovieManager.CurrentMovie();
		
		Text taglineUI = tagline.GetComponent<Text>();
		taglineUI.text = info.tagline;
		
		Text descriptionUI = description.GetComponent<Text>();
		descriptionUI.text = info.description;
		
		Color youTubeButtonImageColor = youTubeButton.GetComponent<Image>().color;
		if(!String.IsNullOrEmpty(info.youTubeLink))
		{
			youTubeButton.GetComponent<Button>().enabled = true;
			youTubeButtonImageColor.a = 1.0f;
		}
		else
		{
			youTubeButton.GetComponent<Button>().enabled = false;
			youTubeButtonImageColor.a = 0.7f;
		}
		youTubeButton.GetComponent<Image>().color = youTubeButtonImageColor;

		// Only the "coming-soon" case changes anything. Every other availability keeps the
		// download button as laid out in the scene.
		UpdateAvailibilityMode();

		Image heroCardImageComponent = heroCardImage.GetComponent<Image>();
		
		contentManager.LoadLocalImageAsset(info.heroCardPath, null, delegate(Sprite sprite) 
		{
			heroCardImageComponent.sprite = sprite;
		});
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void UpdateAvailibilityMode()
	{
		MovieInfo info = MovieManager.CurrentMovie();
		// This is an exact, case-sensitive comparison, so "download" and any other value leave the
		// button visible.
		if(info.availability.Equals("coming-soon"))
		{
			downloadButton.SetActive(false);
			comingSoon.SetActive(true);
		}		
	}
	
	void DownloadCurrentMovie()
	{
		MovieInfo info = MovieManager.CurrentMovie();
		
		string downloadPath = info.movieServerPath;
		Debug.Log("Download = " + downloadPath);
		
		// Blocking the button and hiding home stops a second download, or leaving the screen,
		// while one is running. The completion callback restores both on success and on failure.
		downloadButton.GetComponent<Button>().interactable = false;
		homeButton.SetActive(false);

        // Show loading
        loaderArea.SetActive(true);
		
		downloadButton.GetComponentInChildren<Text>().text = "DOWNLOADING";
        
        // The screen is kept awake for the whole transfer and handed back to the system setting in
        // the completion callback, whatever the outcome.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        // Start the download
        contentManager.LoadLargeAsset(downloadPath, delegate(float completed) {
			// The bar's x scale is set to the reported fraction, so 0.25 draws it at a quarter of
			// its scale-1 width.
			loaderBar.transform.localScale = new Vector3(completed, 1f, 1f);
		}, delegate(string path) {
			
			homeButton.SetActive(true);
			
			downloadButton.GetComponentInChildren<Text>().text = "DOWNLOAD";

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            
			// A null path is the failure signal. The loader is hidden and the button re-enabled,
			// so the user can retry after the dialog.
			if(path == null)
			{
			    downloadButton.GetComponent<Button>().interactable = true;
                loaderArea.SetActive(false);
                DialogManager.Instance.SetLabel( "Ok", "Cancel", "Ok");
                string message = "Download failed. Please check internet connection and try again.";
                DialogManager.Instance.ShowSubmitDialog( message, delegate(bool result) 
                {
                });
			}
			else
			{
				// The path is written onto the shared MovieInfo so the next screens and
				// MoviePlayer find the downloaded file.
				MovieManager.CurrentMovie().moviePath = path;
				downloadButton.GetComponent<Button>().interactable = true;
				MovieAvailable();
			}
		});
	}
	
	public void Download()
	{
		// This only catches having no network at all. A reachable network can still fail, which
		// the download callback reports.
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			DialogManager.Instance.SetLabel( "Ok", "Cancel", "Ok");
			string message = "Unable to connect to server. Please check internet connection and try again.";
			DialogManager.Instance.ShowSubmitDialog( message, delegate(bool result) 
			{
			});
		}
		else
		{
			DialogManager.Instance.SetLabel( "Ok", "Cancel", "Ok");
			
			MovieInfo info = MovieManager.CurrentMovie();
			// FileSizeString returns the androidMovieSize text unchanged, so the message shows the
			// size as the server stored it.
			string message = "Do you want to download this " + info.FileSizeString() + " file?";

			DialogManager.Instance.ShowSelectDialog( message, delegate(bool result) 
			{
				if(result)
			   	{
					DownloadCurrentMovie();
				}
			});	
		}
	}
	
    public void Back()
	{
		AutoFade.LoadPortraitLevel("MainMovieMenuScreen");
	}
	
	public void MovieAvailable()
	{
		AutoFade.LoadPortraitLevel("MovieAvailableScreen");
	}

	public void LaunchYouTube()
	{
		MovieInfo info = MovieManager.CurrentMovie();

		Application.OpenURL(info.youTubeLink);
	}
}
