/*
 * Portrait confirmation page that continues the current movie in Cardboard VR mode.
 * CardboardContinue fades to black over 4.5 seconds, then turns VRCamMgr.VRModeEnabled on and
 * switches to landscape. VRMoviePlayScreen loads only after that, so MoviePlayer.Awake reads the
 * new flag.
 */
using UnityEngine;

// Google Cardboard confirm Continue Experience page
public class MovieCardboardContinueViewController : MonoBehaviour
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
			// The hero card is only requested when a local path exists. Otherwise the card keeps
			// its scene image.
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
	
    public void CardboardContinue()
    {
        AutoFade.FadeOut(4.5f, Color.black, () =>
		{
			VRCamMgr.VRModeEnabled = true;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			AutoFade.LoadLevel("VRMoviePlayScreen", 0.0f, 0.5f, Color.black);
		});
    }
}
