/*
 * Shows the details of the current movie once its file is on the device, and offers play, delete,
 * back and a YouTube link. Start fills the hero image, tagline and description from
 * MovieManager.CurrentMovie. It also enables or dims the YouTube button depending on whether a
 * link exists. Delete asks for confirmation through the shared DialogManager, and only then does
 * DeleteMovieFile remove the local file, clear moviePath and return to the main menu.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// Movie Availble Page
public class MovieAvailableScreenController : MonoBehaviour 
{

	public ContentManager contentManager;
	public GameObject heroCardImage;

	public GameObject description;
	public GameObject tagline;
	public GameObject youTubeButton;
	
	void Awake()
	{
		Screen.orientation =  ScreenOrientation.Portrait;
	}

	// Use this for initialization
	void Start () 
	{
		MovieInfo info = MovieManager.CurrentMovie();
		
		Image heroCardImageComponent = heroCardImage.GetComponent<Image>();
		
		// The sprite arrives through the callback, so the image keeps its scene default until
		// ContentManager delivers it.
		contentManager.LoadLocalImageAsset(info.heroCardPath, null, delegate(Sprite sprite) 
		{
			heroCardImageComponent.sprite = sprite;
			
		});
		
		Text taglineUI = tagline.GetComponent<Text>();
		taglineUI.text = info.tagline;
		
		Text descriptionUI = description.GetComponent<Text>();
		descriptionUI.text = info.description;
		
		Color youTubeButtonImageColor = youTubeButton.GetComponent<Image>().color;
		// An empty or null link disables the button and sets its alpha to 0.7, so it looks
		// inactive. Any other link enables it at full opacity.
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
		// Color is a struct, so the alpha edited above only takes effect once the copy is written
		// back here.
		youTubeButton.GetComponent<Image>().color = youTubeButtonImageColor;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
    public void Launch()
	{
		AutoFade.LoadLevel("MovieCardboardScreen");
	}

	void DeleteMovieFile()
	{
		MovieInfo info = MovieManager.CurrentMovie();
		// A null path is only logged. The method still returns to the main menu below.
		if (info.moviePath == null)
		{
			Debug.Log( "Delete called with NULL path" );
		}
		if (info.moviePath != null)
		{
			Debug.Log( "Delete " + info.moviePath );
			try
			{
				if( File.Exists(info.moviePath) )
				{
					File.Delete(info.moviePath);
				}   
			}
			catch (IOException)
			{
				Debug.Log( "Error deleting movie content" );
			}
			// The path is cleared even when the IOException branch was taken, so the in-memory
			// record no longer points at a local file.
			info.moviePath = null;
		}
			
		AutoFade.LoadLevel("MainMovieMenuScreen");
	}
	
	public void Delete()
	{
		// DialogManager is a shared instance, so its labels are set again before each dialog is
		// shown.
		DialogManager.Instance.SetLabel("Ok", "Cancel", "Ok");
		
		string message = "Do you want to delete this vr experience?";

		DialogManager.Instance.ShowSelectDialog( message, delegate(bool result) 
		{
			if(result)
		   	{
				DeleteMovieFile();
			}
		});	
	}
	
    public void Back()
	{
		AutoFade.LoadPortraitLevel("MainMovieMenuScreen");
	}

	public void LaunchYouTube()
	{
		MovieInfo info = MovieManager.CurrentMovie();

		Application.OpenURL(info.youTubeLink);
	}
}
