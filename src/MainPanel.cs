/*
 * Main menu panel of the VR scene. Awake starts the looping ambient audio, gathers every Gazeable
 * button and every UIWidget under dataContainer, inactive ones included, and saves the background
 * light's intensity. OnZoom fades those widgets and the light between two fixed levels. The button
 * handlers play a sound and hand control to VRMainMenu.
 */
using UnityEngine;
using System.Collections;

public class MainPanel : MonoBehaviour {
	protected const float FADE_DURATION = 1.3f;
	protected const float FADE_START = 1.0f;
	protected const float FADE_END = 0.7f;
	protected const float LIGHT_FADE_INTENSITY = 0.75f;

	public GameObject dataContainer;
	public Light bkgndLight;
	public GameObject samsungGearLogo;
	public MainPanelAudio menuAudio;

	protected Gazeable[] btns;
	protected UIWidget[] zoomItemsToFade;
	protected float lightIntensity;

	public Gazeable[] Buttons { get { return btns; } }

	void Awake()
	{
		menuAudio.ambientLoop.loop = true;
		menuAudio.ambientLoop.Play();
		btns = gameObject.GetComponentsInChildren<Gazeable>(true);
		zoomItemsToFade = dataContainer.GetComponentsInChildren<UIWidget>(true);
		lightIntensity = bkgndLight.intensity;
	}
	
	public void OnZoom(bool zoomingIn) 
	{
		// A new zoom stops any fade in progress and restarts from fixed start values, so reversing
		// midway jumps straight to the other fade's starting level.
		StopAllCoroutines();
		StartCoroutine(FadeAfterDelay(0.1f, zoomingIn));
	}
	
	/// <summary>
	/// Zooming in, alpha goes from 1.0 to 0.7 over 1.3 s (for example, 0.85 at 0.65 s) and the
	/// light goes from its saved intensity to 0.75; zooming out reverses both. Light intensity is
	/// capped at 1.
	/// </summary>
	protected IEnumerator FadeAfterDelay(float delay, bool zoomingIn) 
	{
		yield return new WaitForSeconds(delay);
		float start = zoomingIn ? FADE_START : FADE_END;
		float end = zoomingIn ? FADE_END : FADE_START;
		float lightStart = zoomingIn ? lightIntensity : LIGHT_FADE_INTENSITY;
		float lightEnd = zoomingIn ? LIGHT_FADE_INTENSITY : lightIntensity;
		float timer = 0.0f;
		
		while(timer < FADE_DURATION)
		{
			foreach(UIWidget widget in zoomItemsToFade)
			{
				float curr = Mathf.Lerp(start, end, timer / FADE_DURATION);

				Color col = widget.color;
				col.a = Mathf.Min(curr, 1.0f);
				widget.color = col;
			}
			timer += Time.deltaTime;

			bkgndLight.intensity = Mathf.Min(Mathf.Lerp(lightStart, lightEnd, timer / FADE_DURATION), 1.0f);
			
			if(timer < FADE_DURATION) yield return null;
		}
	}
	
	public void OnShatterBtn()
	{
		menuAudio.ok.Play();
	}
	
	public void OnTrailerBtn()
	{
		VRMainMenu.Instance.Load("Trailer", ScreenOrientation.LandscapeLeft);
	}
	
	public void OnSupportBtn()
	{
		menuAudio.support.Play();
		VRMainMenu.Instance.SetActivePanel(VRMainMenu.Panel.Support);
	}
	
	public void OnCreditsBtn()
	{
		menuAudio.credits.Play();
		VRMainMenu.Instance.SetActivePanel(VRMainMenu.Panel.Credits);
	}
}
