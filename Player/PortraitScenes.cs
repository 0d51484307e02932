// The host's part: the portrait (uGUI) scenes.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterPortrait()
	{
	}
}
