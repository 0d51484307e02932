/*
 * Runs the theater scene's timed sequence. The intro window fogs up and clears to reveal the movie
 * screens. The movie player is then watched until it is almost finished, after which the glass
 * shatters, the room swaps to its broken version, outro audio plays and the scene fades back to
 * the VRMainMenu level. Start launches three coroutines that share the scene objects and the intro
 * screen material's "_Alpha" value. ShatterGlass cannot advance until FogUpWindow activates the
 * movie player, and an exit request from the player or a ForceExit call cuts the sequence short.
 */
using UnityEngine;
using System.Collections;

public class GlassShatter : MonoBehaviour 
{
    private const float minimum = 0.1f; 
    private const float maximum = 1.0f;
    private const float timeToFade = 1.5f;
    
	public MoviePlayer moviePlayer;
    public GameObject glassShatter, tentacles,
    normalRoom, shatteredRoom, projector,
    screenLeft, screenRight,
    introFadeScreen, chair;
    public TheaterAudio theaterAudio;

    public bool MovieStarted { get; private set; }
    public bool MovieEnded { get; private set; }

	/// <summary>
	/// The movie player starts inactive, so ShatterGlass stays blocked until FogUpWindow switches
	/// it on.
	/// </summary>
	void Awake() 
	{
		moviePlayer.gameObject.SetActive(false);
        normalRoom.SetActive(true);
        shatteredRoom.SetActive(false);

        theaterAudio.PlayIntroMusic();
	}
    
    void Start()
    {
        projector.SetActive(false);
        
        projector.SetActive(false);
        StartCoroutine(ShatterGlass(3));
        // Alpha starts at 0 and jumps to 0.1 on FogUpWindow's first frame; changes to
        // sharedMaterial affect every renderer that uses this material.
        introFadeScreen.renderer.sharedMaterial.SetFloat("_Alpha", 0f);
        
        StartCoroutine(FogUpWindow(2));
        
        StartCoroutine(WatchForMovieEnd());
    }
    
    /// <summary>
    /// Polls once per frame; on an exit request it stops the fog and shatter coroutines before
    /// fading out.
    /// </summary>
    IEnumerator WatchForMovieEnd()
    {
        while(!moviePlayer.ExitRequested)
        {
            yield return null;
        }

        StopAllCoroutines();
        StartCoroutine(FadeOut());
    }
    
    /// <summary>
    /// With delay 2 the fade begins at 2 s; 0.75 s in, alpha is 0.55 (0.1 + 0.9 × 0.5). After 1.5 s
    /// plus 0.4 s the screens and movie player switch on.
    /// </summary>
    IEnumerator FogUpWindow(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        float startTime = Time.time; 
        float elapsedTime = 0;
        do
        {
            elapsedTime = Time.time - startTime;
                    
            float screenAlpha = Mathf.Lerp(minimum, maximum, elapsedTime/timeToFade);
            introFadeScreen.renderer.sharedMaterial.SetFloat("_Alpha", screenAlpha);
            
            yield return null;
        }
	    while(elapsedTime < timeToFade);
        
        yield return new WaitForSeconds(.4f);
        
        screenLeft.GetComponent<MeshRenderer>().enabled = true; 
        screenRight.GetComponent<MeshRenderer>().enabled = true;
        moviePlayer.gameObject.SetActive(true);
        MovieStarted = true;
        
        StartCoroutine(FadeOutWindow(0));
    }

    IEnumerator FadeOutWindow(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        float startTime = Time.time; 
        float elapsedTime = 0;
        do
        {
            elapsedTime = Time.time - startTime;
                    
            // Lerp clamps, so alpha reaches 0 after 1 s and holds there until the loop ends at 1.5
            // s.
            float screenAlpha = Mathf.Lerp(maximum, 0f, elapsedTime/1f);
            introFadeScreen.renderer.sharedMaterial.SetFloat("_Alpha", screenAlpha);
            
            yield return null;
        }
	    while(elapsedTime < timeToFade);
        
        introFadeScreen.SetActive(false);

        screenLeft.GetComponent<MeshRenderer>().enabled = true; 
        screenRight.GetComponent<MeshRenderer>().enabled = true;
        moviePlayer.gameObject.SetActive(true);
        tentacles.SetActive(false);
        chair.SetActive(false);        
    }

    /// <summary>
    /// Waits for three things in turn: the movie player becoming active, then delay seconds, then a
    /// play percentage of at least 0.98, checked each frame.
    /// </summary>
    protected IEnumerator ShatterGlass(float delay)
    {
        while(!moviePlayer.gameObject.activeSelf)
        {
            yield return null;
        }

        yield return new WaitForSeconds(delay);

        float perc = 0;
        while(perc < .98f)
        {
            yield return null;
            perc = moviePlayer.PlayPercentage();
        }

        theaterAudio.PlayGlassBreaking();
        yield return null;
        
        glassShatter.SetActive(true);
        projector.SetActive(false);

        Animator glassAnimator = glassShatter.GetComponent<Animator>();
        glassAnimator.SetBool("DestroyWindow", true);
        
        moviePlayer.leftScreen.SetActive(false);
        moviePlayer.rightScreen.SetActive(false);
        
        MovieEnded = true;

        normalRoom.SetActive(false);
        shatteredRoom.SetActive(true);
        
        yield return null;

        theaterAudio.PlayWindNoise();
        theaterAudio.PlayOutroMusic();

        // Lets the outro play for 8 seconds before fading out.
        yield return new WaitForSeconds(8f);

        StartCoroutine(FadeOut());
    }

    public void ForceExit()
    {
        StopAllCoroutines();
        StartCoroutine(FadeOut());
    }

    /// <summary>
    /// Fades the VR camera over timeToFade (1.5 s) and waits that long, then flags VRMainMenu and
    /// loads it asynchronously.
    /// </summary>
    protected IEnumerator FadeOut()
    {
        VRCamMgr.Instance.Fade(false, timeToFade, true);

        yield return new WaitForSeconds(timeToFade);

        VRMainMenu.sPendingCTA = true;
        AsyncOperation async = Application.LoadLevelAsync("VRMainMenu");

        yield return async;
    }
}
