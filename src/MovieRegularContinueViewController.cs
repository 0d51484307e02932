/*
 * Portrait confirmation page that continues the current movie in regular, non-VR mode. It shows
 * the hero card when a local path exists. MovieRegularContinue fades to black over 4.5 seconds,
 * then turns VRCamMgr.VRModeEnabled off and switches to landscape before loading
 * VRMoviePlayScreen, where MoviePlayer reads that flag.
 */
using UnityEngine;

// Regular viewing experience confirm Continue Experience page
public class MovieRegularContinueViewController : MonoBehaviour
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
	
    public void MovieRegularContinue()
    {
        AutoFade.FadeOut(4.5f, Color.black, () =>
		{
			VRCamMgr.VRModeEnabled = false;
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			AutoFade.LoadLevel("VRMoviePlayScreen", 0.0f, 0.5f, Color.black);
		});
    }
}
