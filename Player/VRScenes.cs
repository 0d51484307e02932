// The host's part: the VR scenes.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterVR()
	{
	}
}
