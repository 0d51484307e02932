// Stand-in for the Oculus Mobile SDK and Platform SDK: the camera controller's rays from its transform, the touchpad event, plug-in events (printed) and gamepad button names.
using System;
using UnityEngine;

namespace Oculus.Platform { static class Core { } }
namespace Oculus.Platform.Models { static class User { } }

public enum RenderEventType { PlatformUI }

public class OVRCameraController : MonoBehaviour
{
	public bool GetCameraForward(ref Vector3 dir) { dir = transform.forward; return true; }
	public bool GetCameraPosition(ref Vector3 pos) { pos = transform.position; return true; }
	public bool GetCameraRay(ref Ray ray) { ray = new Ray(transform.position, transform.forward); return true; }
}

public static class OVRTouchpad
{
	/// <summary>Raised by a tap on the headset's touchpad, which this host does not have.</summary>
	public static event EventHandler TouchHandler;

	public static void Update() { }
}

public static class OVRPluginEvent
{
	public static void Issue(RenderEventType eventType) { Debug.Log("OVRPluginEvent " + eventType); }
}

public static class OVRGamepadController
{
	public static readonly string[] ButtonNames = { "Button A", "Button B", "Button X", "Button Y" };
}
