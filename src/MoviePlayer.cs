/*
 * Plays a movie through MediaPlayerCtrl onto two screen objects, in VR or regular mode according
 * to VRCamMgr.VRModeEnabled. Awake picks the file and configures Cardboard. Start schedules
 * DelayedStartVideo, which launches the WatchForMovieEnd coroutine once. That coroutine waits for
 * a video texture and assigns it to both screens, then polls until playback stops or an exit is
 * requested. After stopping, it sets the shutdown flag and, unless skipContinueLoad is set, loads
 * VRCallToAction. StartupMain reads CheckRunning and MovieShutdown.
 */
using System;
using UnityEngine;
using System.Collections;

///////////////////////////////////////////////////////////////////////
// MoviePlayer - Entry point for playing 360 movie content
///////////////////////////////////////////////////////////////////////
public class MoviePlayer : MonoBehaviour
{
	public GameObject leftScreen;      // The game object used by MovieTexture (required)
	public GameObject rightScreen;      // The game object used by MovieTexture (required)
	public int movieWidth = 960;       // The width of the video
	public int movieHeight = 540;      // The height of the video

	public string moviePath;
	public bool fromStreamingAssets;
	public bool skipContinueLoad;
	
	public const Int32 OBB_MAIN_VERSION = 24;
	public const Int32 OBB_PATCH_VERSION = 0;
	
	public bool allowInputToSkip = true;
	private bool startedVideo;
	private bool exitRequested;
	private bool movieFullyStopped;
	private bool videoPaused;
	
	private MediaPlayerCtrl movieCtrl;

	/// <summary>
	/// The setter ignores the assigned value, so any assignment, even false, raises the flag. It is
	/// cleared only when the video starts.
	/// </summary>
	public bool ExitRequested
	{
	    get
	    {
	        return exitRequested;
	    }
	    set
	    {
		    exitRequested = true;
	    }
	}
	
	/// <summary>
	/// This turns true only after Stop and a further 0.5-second wait.
	/// </summary>
	public bool MovieShutdown
	{
		get
		{
			return movieFullyStopped;
		}
	}
	
	void Awake()
	{
		Application.targetFrameRate = 60;
		
		movieCtrl = GetComponent<MediaPlayerCtrl>();
		// With fromStreamingAssets the inspector path is used. Otherwise the file recorded on
		// MovieManager's current movie is played.
		movieCtrl.m_strFileName = fromStreamingAssets ? moviePath : MovieManager.CurrentMovie().moviePath;
		movieCtrl.enabled = true;
		
		MovieTextureHelper.EnsureLoaded();
		Cardboard.SDK.TapIsTrigger = false;
		Cardboard.SDK.VRModeEnabled = VRCamMgr.VRModeEnabled;
	}

	void DelayedStartVideo()
	{
		// This guard keeps repeated invocations from starting a second watcher.
		if (!startedVideo)
		{
			exitRequested = false;
			startedVideo = true;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Debug.Log( "Video started" );
			StartCoroutine( WatchForMovieEnd() );
		}
	}
	
	protected IEnumerator WatchForMovieEnd()
	{
		bool running = true;
		
		Texture2D vidTex = null;
		
		// Texture timeout? Try again.

        float timeoutStart = Time.time;
        while (vidTex == null && exitRequested == false)
        {
            vidTex = movieCtrl.GetVideoTexture();
            
            // After 15 seconds the wait is abandoned only if the player is not playing, leaving
            // vidTex null. A player that is playing keeps being polled.
            if( (Time.time - timeoutStart) > 15.0f )
            {
                Debug.Log ("Timeout detected @ " + (Time.time - timeoutStart));
				if(movieCtrl.playing() == false)
		        {
					Debug.Log ("Assigning texture when movie control not playing"); 
		            
		            Debug.Log ("<*> !movieCtrl.playing() MOVIE_PATH == " + movieCtrl.m_strFileName);
		            
		            break;
				}
            }
            yield return null;
        }
		
		Debug.Log ("texture assigned");
		leftScreen.renderer.material.mainTexture = vidTex;
		rightScreen.renderer.material.mainTexture = vidTex;
		
		// Watch for termination
		while (running && exitRequested == false)
		{
		    yield return null;
		    // While videoPaused is true the playing state is not sampled, so a paused player is
		    // not taken as finished.
		    if (videoPaused == false)
		    {
				running = movieCtrl.playing();
			}
		}
		
		movieCtrl.Stop();
		
		Debug.Log ("movieCtrl.Stop() ");
		
		yield return new WaitForSeconds( 0.5f );
		
		// This tells VRMainMenu to show its pending call-to-action.
		VRMainMenu.sPendingCTA = true;
		
		movieFullyStopped = true;
		
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		
		// The intro and the theater load their own next scene.
		if (skipContinueLoad)
		{
			yield break;
		}

        // Exit back into call to action screen
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Debug.Log( "LoadLevelAsync VRCallToAction" );
		AsyncOperation async = Application.LoadLevelAsync("VRCallToAction");
		yield return async;
	}
    
    public bool CheckRunning()
    {
		return movieCtrl.playing();
    }

    public float PlayPercentage()
    {
		 return movieCtrl.playPercentage();
	}

	void Start()
	{	
		// The method is invoked by name, so renaming DelayedStartVideo silently stops playback
		// from starting.
		Invoke( "DelayedStartVideo", 0.1f );
	}
	
	void OnDestroy()
	{
	}
	
	private void LocalTouchEventCallback( System.Object sender, EventArgs args )
	{
	}
	
	private void OnApplicationPause(bool wasPaused) 
	{
		Debug.Log ("OnApplicationPause: " + wasPaused); 

	}

	AndroidJavaObject StartVideoPlayerOnTextureId(int textureId)
	{
		return null;
	}
}
