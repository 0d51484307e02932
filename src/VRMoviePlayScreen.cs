using UnityEngine;
using System.Collections;

public class VRMoviePlayScreen : MonoBehaviour
{
	public MoviePlayer player;
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
        Screen.orientation = ScreenOrientation.LandscapeLeft;

		StartCoroutine(RunInit());
	}

	protected IEnumerator RunInit()
	{
		VRCamMgr.Instance.BlackScreen(true);
		
		// wait to prevent screen flicker (thin bar that surely blinds)
		yield return new WaitForSeconds(0.1f);
		
		VRCamMgr.Instance.Fade(true, 1.5f);
		// The 180 degree turn makes the user start facing the screen.
		VRCamMgr.Instance.ResetOrientation(180);

	}

	void OnApplicationPause(bool wasPaused)
	{
		Debug.Log("OnApplicationPause");
		// Any pause exits the movie rather than resuming mid-playback; a resume does not.
		if (wasPaused)
		{
			player.ExitRequested = true;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Tilting the Cardboard back exits, which requests the same exit as the back button.
		if (Cardboard.SDK.Tilted)
		{
			Debug.Log("IsCardboardBackTiltGesture");
			player.ExitRequested = true;
		}
	}
}
