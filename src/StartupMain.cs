/*
 * Runs a startup movie and then loads MainMenu. It waits up to 3 seconds for playback to begin,
 * then resets VR orientation every frame until the player reports shutdown or 15.5 seconds pass.
 * After one more second, StartLoad shows the visuals, hides the player's children, fades, and
 * loads the scene after delayBeforeLoad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartupMain : MonoBehaviour
{
    public float			delayBeforeLoad;

    public MoviePlayer		player;
    public GameObject		visuals;	// Stuff to turn on after movie has ended

    protected bool loading;

	void Awake()
    {
		MovieTextureHelper.EnsureLoaded();
		
        visuals.SetActive( false );
		
	}
	
	void Start()
	{	
		Application.targetFrameRate = 60;
		
		VRCamMgr.Instance.Fade(true, 1f, true);
		VRCamMgr.Instance.AttachToVRCam( player.gameObject );

        StartCoroutine( WatchForMovieEnd() );
	}
	
	protected IEnumerator WatchForMovieEnd()
	{
        float safety = 0;
        // Both waits are capped, so a movie that never starts or never reports shutdown still
        // leads to the load.
        while (player.CheckRunning() == false && safety < 3.0f)
        {
            yield return null;
            safety += Time.deltaTime;
        }
        
        safety = 0;
        while( player.MovieShutdown == false && safety < 15.5f )
        {
			VRCamMgr.Instance.ResetOrientation();
			
            yield return null;
            safety += Time.deltaTime;
        }		
		
		yield return new WaitForSeconds( 1.0f );
		
		StartLoad( delayBeforeLoad );
	}
	
	protected void StartLoad( float delay )
	{
		// The loading flag makes repeated calls start only one scene load.
		if ( !loading )
		{
			loading = true;
			visuals.SetActive( true );
			foreach( Transform child in player.transform )
			{
				child.gameObject.SetActive(false);
			}
			VRCamMgr.Instance.Fade(true, 0.4f, false);
	        
			StartCoroutine( DelayedSceneLoad( delay ) );
		}
	}

	private IEnumerator DelayedSceneLoad( float delay )
	{
        yield return new WaitForSeconds( delay );
		AsyncOperation async = Application.LoadLevelAsync("MainMenu");
		yield return async;
	}
}
