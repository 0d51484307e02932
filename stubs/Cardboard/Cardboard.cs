// Stand-in for the Cardboard SDK: Cardboard.SDK with VR mode, the trigger and tilt (each true for one frame), and CardboardHead's gaze from its transform.
using UnityEngine;

public class Cardboard : MonoBehaviour
{
	static Cardboard sdk;
	static int triggerFrame = -1;
	static int tiltFrame = -1;

	/// <summary>The scene's Cardboard, made on first use when the scene has none.</summary>
	public static Cardboard SDK
	{
		get
		{
			if (sdk == null) sdk = FindObjectOfType<Cardboard>();
			if (sdk == null) sdk = new GameObject("Cardboard").AddComponent<Cardboard>();
			return sdk;
		}
	}

	public bool VRModeEnabled = true;
	public bool TapIsTrigger = true;
	public bool Triggered { get { return triggerFrame == Time.frameCount; } }
	public bool CardboardTriggered { get { return Triggered; } }
	public bool Tilted { get { return tiltFrame == Time.frameCount; } }

	/// <summary>The host's trigger pull (magnet or tap), seen during the next frame.</summary>
	public static void Trigger() { triggerFrame = Time.frameCount + 1; }
	/// <summary>The host's back tilt, seen during the next frame.</summary>
	public static void Tilt() { tiltFrame = Time.frameCount + 1; }

	void Awake()
	{
		if (sdk == null) sdk = this;
	}
}

public class CardboardHead : MonoBehaviour
{
	public Transform target;
	public Ray Gaze { get { return new Ray(transform.position, transform.forward); } }
}
