/*
 * Portrait page that asks whether to watch the current movie in Cardboard, showing its hero card
 * when a local path exists. Each button loads its next scene straight away, without a fade. Yes
 * leads to the Cardboard continue page, No to the regular one, and Back to the main menu.
 */
using UnityEngine;

// Google Cardboard confirm page
public class MovieCardboardViewController : MonoBehaviour 
{
	public GameObject movieCard;
	public MovieManager movieManager;
	public ContentManager contentManager;
	
	void Awake()
	{
		Screen.orientation = ScreenOrientation.Portrait;
						
		MovieInfo info = MovieManager.CurrentMovie();
		if(info.heroCardPath != null)
		{
			contentManager.LoadLocalImageAsset(info.heroCardPath, null, delegate(Sprite sprite) 
			{
				UnityEngine.UI.Image cardImage = movieCard.GetComponent<UnityEngine.UI.Image>();
				cardImage.sprite = sprite;
			});	
		}
		else
		{
			UnityEngine.Debug.Log ("MOVIE CARD PATH NULL");
		}
	}
	
	void Update () 
	{
	}

    public void CardboardYes()
    {
		Application.LoadLevel("MovieCardboardContinue");
    }

    public void CardboardNo()
    {
		Application.LoadLevel("MovieRegularContinue");
    }

    public void CardboardBack()
    {
		Application.LoadLevel("MainMovieMenuScreen");
    }
}
