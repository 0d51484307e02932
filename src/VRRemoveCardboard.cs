using UnityEngine;
using System.Collections;

public class VRRemoveCardboard : MonoBehaviour
{
	public const float UI_DIST_FROM_CAM = 2.5f;
	protected const float LONG_PRESS_DELAY = 0.75f;
	protected const float INITIAL_UI_DELAY = 1;
	
	public CTAPanel ctaPanel;
	public GameObject rootGroup;
	public float rotation;
	public GameObject background;
	public GameObject waitCursor;
	public GameObject camera;

	// ignore inputs when loading ( to disable Quit implications)
	protected bool loadInProgress;
	protected Vector3 rootPos;
	protected float longPressTimer;

	protected bool exitTriggered;

	protected static VRRemoveCardboard sInst = null;
	public static VRRemoveCardboard Instance 
	{
		get 
		{ 
			return sInst; 
		}
	}
	
	void Awake()
	{
		sInst = this;
		longPressTimer = 0;
		
		// don't use real Z on the way in so user doesn't see button uncentered
		Vector3 uiTransform = new Vector3(0, 1, 1.0f);

		waitCursor.SetActive(false);

		// Unlike the main menu, a screen tap counts as the trigger here.
		Cardboard.SDK.TapIsTrigger = true;
		Cardboard.SDK.VRModeEnabled = VRCamMgr.VRModeEnabled;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Same placement as the main menu so the UI appears at the same distance.
		EVROVIOUtils.PositionInFrontOfOVR(UIRoot.list[0].transform, UI_DIST_FROM_CAM);
		rootPos = UIRoot.list[0].transform.localPosition;
		
		if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			rootGroup.transform.position *= -1;
			rootGroup.transform.eulerAngles = new Vector3(0, 180, 0);
		}
		
		StartCoroutine(UnlockUI());

		VRCamMgr.Instance.BlackScreen(true);
	}
	
	protected IEnumerator UnlockUI()
	{
		yield return new WaitForSeconds(INITIAL_UI_DELAY);
		
		VRCamMgr.Instance.ResetOrientation();
		VRCamMgr.Instance.Fade(true, 0.7f);
	}
	
	void OnApplicationFocus()
	{
		// clear any back timers if we were getting ready to shutdown
		longPressTimer = 0;
	}
	
	void OnDestroy()
	{
		sInst = null;
	}

	void SelectLoadNextLevel()
	{
		// turn VR off for the next panel
		Cardboard.SDK.VRModeEnabled = false;
		AutoFade.LoadPortraitLevel("CallToActionScreen");
	}

	// Update is called once per frame
	void Update ()
	{
		// exitTriggered makes a held or repeated trigger load the next level only once.
		if (!exitTriggered && Cardboard.SDK.Triggered)
		{
			exitTriggered = true;
			SelectLoadNextLevel();
		}
	}

}
