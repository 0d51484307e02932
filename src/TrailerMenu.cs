/*
 * Runs the gaze-driven back button shown over the trailer. Start sharpens the room texture and
 * then fades in from black. Each frame, the reticle is shown only while the user looks downward.
 * While it is shown, a gaze ray hitting the back button fills its gaze timer, and a full gaze
 * sends OnClick. OnBackBtn asks the movie player to exit, and that stops all gaze handling.
 */
using UnityEngine;
using System.Collections;

public class TrailerMenu : MonoBehaviour 
{
	public MoviePlayer moviePlayer;
	public GazeButton backBtn;
	public GlassShatter glassShatter;
	public Material roomMat;
	public Reticle reticle;

	protected Gazeable activeBtn;

	// Use this for initialization
	void Start ()
	{
		if (roomMat != null)
		{
			// -1 gives us better looking tex on Samsung S6
			roomMat.mainTexture.mipMapBias = -1;
		}

		StartCoroutine(RunInit());
	}
	
	protected IEnumerator RunInit()
	{
		// eyes open
		VRCamMgr.Instance.BlackScreen(true);
		yield return new WaitForEndOfFrame();
		// BlackScreen comes first and the fade waits a frame, so the first rendered frame is
		// already black before the 1.2 second fade-in starts.
		VRCamMgr.Instance.Fade(true, 1.2f);
		VRCamMgr.Instance.ResetOrientation(90);
	}

	void OnApplicationPause(bool wasPaused)
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		Ray ray = new Ray();
		activeBtn = null;
		
		if (!moviePlayer.ExitRequested &&
			VRCamMgr.Instance.GetGazeInfo(ref ray))
		{
			// updates reticle
			float xDot = Vector3.Dot(ray.direction, Vector3.forward);
			float yDot = Vector3.Dot(ray.direction, Vector3.up);
			// Reticle shows only when gaze is nearly perpendicular to forward and tilted down:
			// looking straight down (xDot 0, yDot -1) shows it; looking level and ahead (xDot 1)
			// hides it.
			bool showReticle = (Mathf.Abs(xDot) <= 0.3f) && (yDot <= -0.2f);
			reticle.gameObject.SetActive(showReticle);
			if (showReticle)
			{
				RaycastHit rayHit = new RaycastHit();
				
				if (backBtn.collider.Raycast(ray, out rayHit, 100f))
				{
					activeBtn = backBtn;
					if (!activeBtn.IsActiveGaze())
					{
						activeBtn.StartGaze();
					}
					
					if (activeBtn.IsFullGaze())
					{
						activeBtn.ResetGaze();
						activeBtn.gameObject.SendMessage("OnClick");
						activeBtn = null;
					}
				}
				else
				{
					backBtn.ResetGaze();
				}
				
				reticle.OnUIUpdate(ray, activeBtn != null);
			}
		}
	}
	
	public void OnBackBtn()
	{
		moviePlayer.ExitRequested = true;
	}
}
