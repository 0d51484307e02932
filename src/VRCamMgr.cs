/*
 * Builds and drives the Cardboard camera rig as a scene singleton that menus and players reach
 * through Instance. Awake spawns the rig prefab, sets the field of view from the static VR mode
 * flag, finds the screen-fade components and, if a prefab is assigned, pins four corner markers in
 * front of the camera. Other scripts then use it for gaze rays, trigger and tilt input,
 * orientation resets, fades and attaching objects to the right-eye camera. The VR mode flag is
 * static, so a value set before a scene load is read by the next Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class VRCamMgr : MonoBehaviour
{
	protected const float cardboardYAdj = 0.5f;
	protected const float cardboardAttachYAdj = -0.1f;

	public GameObject gearVRController;
	public GameObject cardboardVRController;

	public GameObject edgeObject;
	protected List<GameObject> edgeObjs;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null outside that window.
	/// </summary>
	protected static VRCamMgr sInst = null;
	
	public static VRCamMgr Instance 
	{
		get 
		{ 
			return sInst;
		}
	}

	private static bool vrmodeEnabled = false;
	public static bool VRModeEnabled
	{
		get
		{
			return vrmodeEnabled;
		}

		set
		{
			vrmodeEnabled = value;
		}
	}

	protected OVRCameraController ovrCamController;
	protected Camera vrCam;
	protected Cardboard cardboardController;
	protected CardboardHead cardboardHead;
	protected bool knownInCardboard = false;
	protected Transform cardboardAttachPoint;
	protected VRScreenFade[] fades;

	public float verticalFOV = 90;

	void Awake() 
	{
		sInst = this;

		// Rig is spawned half a unit above this object, keeping its rotation.
		GameObject vrAdapter = Instantiate(cardboardVRController, transform.position + new Vector3(0, cardboardYAdj, 0), transform.rotation) as GameObject;

		cardboardController = vrAdapter.GetComponent<Cardboard>();
		cardboardHead = vrAdapter.GetComponentInChildren<CardboardHead>();

		vrCam = cardboardHead.GetComponentInChildren<Camera>();

		cardboardController.VRModeEnabled = VRModeEnabled;

		// Outside VR mode the field of view is halved, e.g. 90 becomes 45.
		if (!VRModeEnabled)
		{
			vrCam.fieldOfView = verticalFOV * 0.5f;
		}
		else
		{
			vrCam.fieldOfView = verticalFOV;
		}

		cardboardAttachPoint = vrCam.transform.FindChild("Main Camera Right");
		fades = vrCam.GetComponentsInChildren<VRScreenFade>(true);

		// add an object to represent the edge of the screen to the user
		if (edgeObject != null)
		{
			// Size of the near-plane view; corners are placed from its halves.
			Vector2 screenDims = CalculateScreenSizeInWorldCoords(vrCam);

			// add texture objects to the 4 corners of the screen
			float edgeObjWidth = 0;

			edgeObjs = new List<GameObject>(4);

			// upper left
			AddEdgeObject(-screenDims.x, screenDims.y, false);

			// upper right
			AddEdgeObject(screenDims.x - edgeObjWidth, screenDims.y, true);

			// lower left
			AddEdgeObject(-screenDims.x, -screenDims.y, false);
			
			// lower right
			AddEdgeObject(screenDims.x - edgeObjWidth, -screenDims.y, true);
		}
	}

	void OnDestroy()
	{
		sInst = null;
	}
	
	protected void AddEdgeObject(float x, float y, bool flipX)
	{
		GameObject edgeObj = Instantiate(edgeObject) as GameObject;
		edgeObj.transform.parent = vrCam.transform;

		// x/y coords -1 to 1 here
		edgeObj.transform.localPosition = new Vector3(x * 0.5f, y * 0.5f, 0.4f);
		edgeObj.transform.localRotation = Quaternion.identity; // face camera

		// 25px @ 800px and 1.33f = 0.04% scale
		// 25px @ 1600px and 1.33f = 0.02% scale
		const float scaleVal = 0.04f;

		// Negative x scale mirrors the right-hand markers so the texture faces inward on both
		// sides.
		edgeObj.transform.localScale = new Vector3(scaleVal * (flipX ? -1 : 1), scaleVal, scaleVal);

		// save obj so we can fade out later
		edgeObjs.Add(edgeObj);
	}

	public void RemoveEdgeObjects()
	{
		if (edgeObjs != null)
		{
			foreach (GameObject edgeObj in edgeObjs)
			{
				Destroy(edgeObj);
			}

			// List is cleared, so a second call destroys nothing.
			edgeObjs.Clear();
		}
	}

	public void SetLoading()
	{
	}

	// Get the size of the camera view at the near clip plane in world units
    protected Vector2 CalculateScreenSizeInWorldCoords(Camera cam)
    {
		Vector3 vec = cam.ViewportToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
		Vector3 vec2 = cam.ViewportToWorldPoint(new Vector3(1, 0, cam.nearClipPlane));
		Vector3 vec3 = cam.ViewportToWorldPoint(new Vector3(1, 1, cam.nearClipPlane));

		// Width comes from the bottom edge and height from the right edge, both measured at the
		// near clip plane.
		float width = (vec2 - vec).magnitude;
		float height = (vec3 - vec2).magnitude;

		return new Vector2(width, height);
    }

	public Camera GetOVRCamera()
	{
		return vrCam;
	}

	public bool CardboardTriggered()
	{
		if (cardboardController != null)
		{
			return cardboardController.CardboardTriggered;
		}

		return false;
	}

	public bool GetGazeInfo(ref Ray ray)
	{
		bool result = true;

		// An assigned ovrCamController supplies the ray and success flag; otherwise the Cardboard
		// head's gaze is used and the result is always true.
		if (ovrCamController != null)
		{
			result = ovrCamController.GetCameraRay(ref ray);
		}
		else 
		{
			ray = cardboardHead.Gaze;
		}

		return result;
	}

	public void ResetOrientation(float additionalYRot)
	{
		// Levels the view first, then yaws the head's parent by the extra degrees; TrailerMenu
		// passes 90 and the movie screen 180.
		ResetOrientation();

		// in cardboard, since we have a 360 display, cut off views behind you come up as black areas
		// rotate the head directly 180 for those users
		cardboardHead.transform.parent.transform.Rotate(0, additionalYRot, 0);
	}

	public void ResetOrientation()
	{
		Transform neckPos = cardboardHead.target != null ? cardboardHead.target : cardboardHead.transform.parent;

		if (neckPos != null)
		{
			// Undoes the head's current rotation on the neck so the user's present look direction
			// becomes straight ahead.
			neckPos.rotation = Quaternion.Inverse(cardboardHead.transform.rotation) * neckPos.rotation;
			// Then tips the neck so its up matches world up, removing any leftover roll or pitch.
			neckPos.rotation = Quaternion.FromToRotation(neckPos.up, Vector3.up) * neckPos.rotation;
		}
	}

	public void BlackScreen(bool set)
	{		
		if (fades != null)
		{
			foreach (VRScreenFade fade in fades)
			{
				fade.BlackScreen(set);
			}
		}
	}
	
	public void Fade(bool fadeIn, float time, bool holdFadeOut=false)
	{
		if (fades != null)
		{
			foreach (VRScreenFade fade in fades)
			{
				if (fadeIn)
				{
					fade.StartFadeIn(time);
				}
				else
				{
					fade.StartFadeOut(time, holdFadeOut);
				}

			}
		}

	}

	public bool IsCardboardBackTiltGesture()
	{
		float dot = Vector3.Dot(vrCam.transform.up, Vector3.right);
		const float TOL = 0.95f;
		// True when the camera's up axis lies within about 18 degrees of world right or left, i.e.
		// the head is rolled roughly sideways.
		return Mathf.Abs(dot) >= TOL;
	}

	public void AttachToVRCam(GameObject gob)
	{
		gob.transform.parent = cardboardAttachPoint;
		// Translate defaults to local space, so the object sits 0.1 units below the right-eye
		// camera along that camera's own up axis.
		gob.transform.Translate(0, cardboardAttachYAdj, 0);
	}
}
