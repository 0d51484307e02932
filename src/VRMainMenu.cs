/*
 * Runs the main menu scene as a singleton that panels reach through Instance. Start places the UI
 * in front of the camera, forces the call-to-action panel and holds input for one second before
 * fading in. Each frame, unless loading, showing the platform menu or locked, Update raycasts the
 * gaze against the active panel's buttons. A full gaze, a touchpad tap or a Cardboard trigger
 * clicks the button under the gaze. Holding Escape past 0.75 seconds opens the platform menu
 * instead. Panels switch through SetActivePanel, and Load fades out, strips the menu and loads a
 * scene asynchronously, after which the guard flag blocks further input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class VRMainMenu : MonoBehaviour
{
	public const string VERSION = "v1.0.10";

	public enum Panel
	{
		Main,
		Support,
		Credits,
		CTA,
	};

	public const float UI_DIST_FROM_CAM = 2.5f;
	public const float UI_ZOOM_DELTA = 0.65f;
	public const float UI_ZOOM_DURATION = 0.4f;
	protected const float LONG_PRESS_DELAY = 0.75f;
	protected const float INITIAL_UI_DELAY = 1;
	
	public MainPanel mainPanel;
	public SupportPanel supportPanel;
	public CreditsPanel creditsPanel;
	public CTAPanel ctaPanel;
	
	public GameObject moreZoomBtn;
	public GazeButton moreSupportBtn;
	public GazeButton moreCreditsBtn;
	
	public UILabel ctaLbl;

	public Reticle reticle;
	
	// Cardboard-specific
	public GameObject rootGroup;
	public float rotation;
	
	// Camera-specific
	public GameObject background;
	public GameObject waitCursor;
	public GameObject camera;

	public AudioSource moreZoomAudio;
	public AudioSource moreZoomCancelAudio;

	/// <summary>
	/// Button under the gaze this frame, or null; touch and trigger clicks act on it.
	/// </summary>
	private bool moreButtonAudioStarted;


	protected Gazeable activeBtn;
	protected Panel activePanel;
	/// <summary>
	/// Set by Load and during the CTA crossfade; blocks Update, clicks and further loads.
	/// </summary>
	protected bool loadInProgress;
	
	/// <summary>
	/// Rest position of the UI root, captured in Start; parallax offsets are measured from it.
	/// </summary>
	protected Vector3 rootPos;
	protected bool zooming;
	protected bool zoomedIn;
	
	protected float xDeltaParallax;
	protected float yDeltaParallax;
	
	// ignore inputs when loading ( to disable Quit implications)
	protected float longPressTimer;
	
	/// <summary>
	/// Set when the platform menu opens; Update stays idle until OnApplicationFocus clears it.
	/// </summary>
	protected bool platformUIStarted;

	public static bool sPendingCTA;

	/// <summary>
	/// When false, ShowMoreBtns leaves the support button's scale untouched.
	/// </summary>
	protected bool supportBtnActive = true;
 
	/// <summary>
	/// True for the first second after Start so early gaze and clicks are ignored.
	/// </summary>
	protected bool ignoreUI = false;

 	protected Transform particleRepel;

	protected static VRMainMenu sInst = null;
	public static VRMainMenu Instance 
	{
		get 
		{ 
			return sInst; 
		}
	}
	
	void Awake()
	{
		sInst = this;
		platformUIStarted = false;
		longPressTimer = 0;
		
		// don't use real Z on the way in so user doesn't see button uncentered
		Vector3 uiTransform = new Vector3(0, 1, 1.0f);

		waitCursor.SetActive(false);
		
		MovieTextureHelper.EnsureLoaded();

		Cardboard.SDK.TapIsTrigger = false;
		// TapIsTrigger is off here, so screen taps are not reported as trigger presses in this
		// menu.
		Cardboard.SDK.VRModeEnabled = VRCamMgr.VRModeEnabled;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	// Use this for initialization
	void Start ()
	{
		EVROVIOUtils.PositionInFrontOfOVR(UIRoot.list[0].transform, UI_DIST_FROM_CAM);
		rootPos = UIRoot.list[0].transform.localPosition;

		if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			// When the device is held the other way round, the group is mirrored through the
			// origin and turned 180 degrees to face the user again.
			rootGroup.transform.position *= -1;
			rootGroup.transform.eulerAngles = new Vector3(0, 180, 0);
		}

		// Touchpad taps click the gazed button; OnDestroy removes this handler.
		OVRTouchpad.TouchHandler += LocalTouchEventCallback;

		// Forced so the CTA panel is set up even though panel state starts at its default, and so
		// the hide-more-buttons step is skipped.
		SetActivePanel(Panel.CTA, true);

		ignoreUI = true;
		StartCoroutine(UnlockUI());
		StartCoroutine(TestForSlowMachine());

		VRCamMgr.Instance.BlackScreen(true);
	}

	protected IEnumerator UnlockUI()
	{
		yield return new WaitForSeconds(INITIAL_UI_DELAY);

		ignoreUI = false;

		VRCamMgr.Instance.ResetOrientation();
		VRCamMgr.Instance.Fade(true, 0.7f);
	}

	void OnApplicationFocus()
	{
		// clear any back timers if we were getting ready to shutdown
		platformUIStarted = false;
		longPressTimer = 0;
	}

	public void OnReturnFromCTA()
	{
		if (activePanel == Panel.CTA)
		{
			// Blocks input and loads during the 0.4 second crossfade; CtaFadeComplete clears it.
			loadInProgress = true;
			NGUITools.SetActive(mainPanel.gameObject, true);

			mainPanel.GetComponent<UIPanel>().alpha = 0;
			// Main panel fades from 0 to 1 while the CTA panel fades to 0; the panel switch itself
			// waits for the finish callback.
			TweenAlpha tween = TweenAlpha.Begin(mainPanel.gameObject, UI_ZOOM_DURATION, 1);
			tween.from = 0;
			tween.method = UITweener.Method.EaseInOut;
			tween.AddOnFinished(new EventDelegate(CtaFadeComplete));

			TweenAlpha ctaTween = TweenAlpha.Begin(ctaPanel.gameObject, UI_ZOOM_DURATION, 0);
			ctaTween.method = UITweener.Method.EaseInOut;
		}
	}

	public void OnRestart()
	{
		// Replays the current movie in the mode the Support title offers.
		VRCamMgr.VRModeEnabled = !VRCamMgr.VRModeEnabled;
		// VR mode is static, so the flipped value survives the scene load for the next scene's
		// camera setup.
		Load("VRMoviePlayScreen", ScreenOrientation.LandscapeLeft);
	}

	public void CtaFadeComplete()
	{
		// Unregisters itself from the tween that just finished, so that tween will not call it
		// again.
		UITweener.current.RemoveOnFinished(new EventDelegate(CtaFadeComplete));
		loadInProgress = false;
		SetActivePanel(Panel.Main);
	}

	// NGUI functionality
	public void SetActivePanel(Panel panel)
	{
		SetActivePanel(panel, false);
	}

	protected void SetActivePanel(Panel panel, bool force)
	{
		// Repeat requests for the current panel do nothing unless forced.
		if (force || panel != activePanel)
		{
			if (!force && activePanel == Panel.Main && zoomedIn)
			{
				ShowMoreBtns(false);
			}

			activePanel = panel;

			// Main panel stays active behind Support and Credits; only CTA replaces it.
			NGUITools.SetActive(mainPanel.gameObject, Panel.CTA != panel);
			NGUITools.SetActive(ctaPanel.gameObject, Panel.CTA == panel);

			if (activePanel == Panel.Support)
			{
				supportPanel.OnAboutToShow();
			}
			else if (activePanel == Panel.Credits)
			{
				creditsPanel.OnAboutToShow();
			}
			else if (activePanel == Panel.CTA)
			{
				ctaPanel.OnAboutToShow();
			}
			else if (activePanel == Panel.Main && zoomedIn)
			{
				ShowMoreBtns(true);
			}
		}
	}
	
	void OnDestroy()
	{
		OVRTouchpad.TouchHandler -= LocalTouchEventCallback;
		sInst = null;
	}
	
	public void Load(string levelName, ScreenOrientation orientation)
	{
		// Only the first request starts a load; later calls are ignored while the flag is set.
		if (!loadInProgress)
		{
			loadInProgress = true;
			StartCoroutine(RunLoad(levelName, orientation));
		}
	}
	
	protected IEnumerator RunLoad(string levelName, ScreenOrientation orientation)
	{
		// Fades out over 0.5 seconds and holds the black; the 0.51 second wait lets the fade
		// finish before the menu is torn down.
		VRCamMgr.Instance.Fade(false, 0.5f, true);
		
		// cardboard test obj fade
		yield return new WaitForSeconds(0.51f);
		
		NGUITools.SetActive(UIRoot.list[0].gameObject, false);
		Destroy(background);
		
		reticle.gameObject.SetActive(false);
		
		 VRCamMgr.Instance.RemoveEdgeObjects();

		 waitCursor.SetActive(true);

		// turn off edge object so that we don't see a line from the fade
		yield return null;
		
		VRCamMgr.Instance.BlackScreen(false);

		// raise loading priority during the level load
		ThreadPriority prevThreadPriority = Application.backgroundLoadingPriority;
		// Loading priority is raised only for the async load and restored afterwards.
		Application.backgroundLoadingPriority = ThreadPriority.High;
		
		Screen.orientation = orientation;
		AsyncOperation async = Application.LoadLevelAsync(levelName);
		yield return async;
		
		Application.backgroundLoadingPriority = prevThreadPriority;
	}
	
	protected void HandleBtnClick()
	{
		if (activeBtn != null && !loadInProgress)
		{
			// Clears the gaze timer before clicking, so the button has to be gazed at from scratch
			// to click again.
			activeBtn.ResetGaze();
			activeBtn.gameObject.SendMessage("OnClick");
			activeBtn = null;
		}
	}
	
	private void LocalTouchEventCallback(object sender, EventArgs args)
	{
		HandleBtnClick();
	}
	
	protected Gazeable[] GetCurrBtns()
	{
		switch(activePanel)
		{
		case Panel.Support:
			return supportPanel.Buttons;
		case Panel.Credits:
			return creditsPanel.Buttons;
		case Panel.CTA:
			return ctaPanel.Buttons;
		}
		
		// Main is also the fallback for any panel value without a case.
		return mainPanel.Buttons;
	}
	
	private void ShowOculusMenu()
	{
		Debug.Log("[PlatformUI-Global] Showing @ " + Time.time);
		OVRPluginEvent.Issue(RenderEventType.PlatformUI);
		platformUIStarted = true;
	}
	
	private void UpdateInput()
	{
		OVRTouchpad.Update();
		
		if (VRCamMgr.Instance.CardboardTriggered())
		{
			HandleBtnClick();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (loadInProgress || platformUIStarted || ignoreUI)
		{
			return;
		}
		
		UpdateInput();
		
		// doing this every frame is lame...
		if (Input.deviceOrientation != DeviceOrientation.LandscapeLeft)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}

		if (Input.GetKey(KeyCode.Escape))
		{
			// Escape must be held for more than 0.75 seconds of frames; releasing it resets the
			// timer to 0.
			if (longPressTimer > LONG_PRESS_DELAY)
			{
				Invoke("ShowOculusMenu", 0);
			}
			else
			{
				longPressTimer += Time.deltaTime;
			}
		}
		else
		{
			longPressTimer = 0;
			
			Ray ray = new Ray();
			
			if (VRCamMgr.Instance.GetGazeInfo(ref ray))
			{
				RaycastHit rayHit = new RaycastHit();
				activeBtn = null;

				Gazeable[] btns = GetCurrBtns();
				if (btns != null)
				{
					foreach (Gazeable btn in btns)
					{
						// Every button of the current panel is tested up to 100 units away; if
						// several are hit, the last one in the array becomes active, and every
						// missed button has its gaze reset.
						if (btn.collider.Raycast(ray, out rayHit, 100f))
						{
							activeBtn = btn;
							if (!btn.IsActiveGaze())
							{
								btn.StartGaze();
							}
						}
						else
						{
							btn.ResetGaze();
						}
					}
				}
				
				if (activeBtn != null && activeBtn.IsFullGaze())
				{
					HandleBtnClick();
				}
				
				reticle.OnUIUpdate(ray, activeBtn != null);
				UpdateParallax();
			}
		}
	}

	protected IEnumerator TestForSlowMachine()
	{
		yield return new WaitForSeconds(2.2f);
	
		int count = 0;

		// After 2.2 seconds, samples smoothed frame rate once per second until a load starts; the
		// third sample below 45 fps, consecutive or not, logs and ends the check.
		while (!loadInProgress)
		{
			float approxFPS = 1.0f/Time.smoothDeltaTime;
			if (approxFPS < 45)
			{
				count++;
				if (count >= 3)
				{
					Debug.Log("Throttling back particles for low FPS");
					yield break;
				}
			}

			yield return new WaitForSeconds(1);
		}
	}
	
	protected void ZoomBkgndX(bool goIn)
	{
		Vector3 value = goIn ? Vector3.one : Vector3.zero;
	}

	protected void UpdateParallax()
	{
		const float moveDist = 0.1f;

		const float maxMovementX = 0.1f;
		const float maxMovementY = 0.07f; // limit crosshair movement down because we have less physical room

		// Reticle offset from its start point, scaled by 0.1: a 0.5 unit move right gives 0.05,
		// and 2 units gives 0.2, clamped to 0.1.
		Vector3 moveDir = reticle.transform.localPosition - reticle.InitialPos;

		moveDir *= moveDist;

		float sign = Mathf.Sign(moveDir.x);

		// don't lean towards direction of camera motion
		xDeltaParallax = sign * -1 * Mathf.Min(Mathf.Abs(moveDir.x), maxMovementX);

		sign = Mathf.Sign(moveDir.y);
		yDeltaParallax = sign * -1 * Mathf.Min(Mathf.Abs(moveDir.y), maxMovementY);

		Vector3 worldPos = rootPos;
		worldPos.x += xDeltaParallax;
		worldPos.y += yDeltaParallax;

		// Eases toward the target at no more than 0.45 units per second.
		worldPos = Vector3.MoveTowards(UIRoot.list[0].transform.localPosition, worldPos, 0.45f * Time.deltaTime);

		// z should never change from root cam, we're tweening it ourselves
		worldPos.z = UIRoot.list[0].transform.localPosition.z;

		UIRoot.list[0].transform.localPosition = worldPos;
	}

	// hide/show the more btns when zooming in
	protected void ShowMoreBtns(bool show)
	{
		// Zero y scale collapses a button vertically; show tweens from that to full size and hide
		// tweens back, both over 0.4 seconds.
		Vector3 small = new Vector3(1, 0, 1);

		if (show)
		{
			TweenScale tween = TweenScale.Begin(moreCreditsBtn.gameObject, UI_ZOOM_DURATION, Vector3.one);
			tween.from = small;
			tween.method = UITweener.Method.EaseInOut;

			if (supportBtnActive)
			{
				tween = TweenScale.Begin(moreSupportBtn.gameObject, UI_ZOOM_DURATION, Vector3.one);
				tween.from = small;
				tween.method = UITweener.Method.EaseInOut;
			}
		}
		else
		{
			 TweenScale tween = TweenScale.Begin(moreCreditsBtn.gameObject, UI_ZOOM_DURATION, small);
			 tween.from = Vector3.one;
			 tween.method = UITweener.Method.EaseInOut;

			if (supportBtnActive)
			{
				tween = TweenScale.Begin(moreSupportBtn.gameObject, UI_ZOOM_DURATION, small);
				tween.from = Vector3.one;
				tween.method = UITweener.Method.EaseInOut;
			}
		}	
	}

	public void OnZoomFinished()
	{
		UITweener.current.RemoveOnFinished(new EventDelegate(OnZoomFinished));
		zooming = false;
		
		// set visibility for better anim control
		if (!zoomedIn)
		{
			// Once zoomed out, the collapsed buttons are deactivated.
			NGUITools.SetActive(moreSupportBtn.gameObject, false);
			NGUITools.SetActive(moreCreditsBtn.gameObject, false);
		}
	}
}
