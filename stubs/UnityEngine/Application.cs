// Stand-in for Unity's static services (Application, Screen, Input, Time, Debug, Resources, SystemInfo, GUI) and yield instructions; the host sets what a device would report.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape }

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StarfallVR");
		public static string streamingAssetsPath { get; set; } = Environment.GetEnvironmentVariable("STREAMING_ASSETS_PATH") ?? Path.Combine(Environment.CurrentDirectory, "StreamingAssets");
		/// <summary>
		/// This stays fixed as a local network connection until the host sets it, whereas Unity
		/// reports the device's current network.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying { get { return true; } }

		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }
		/// <summary>
		/// This only writes the address to the console, whereas Unity opens it with the system's
		/// handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		static bool Portrait { get { return orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown; } }
		/// <summary>
		/// The size is fixed at 1080 by 1920, swapped for landscape, whereas Unity reports the real
		/// display size.
		/// </summary>
		public static int width { get { return Portrait ? 1080 : 1920; } }
		public static int height { get { return Portrait ? 1920 : 1080; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; set; } = "PC";
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			smoothDeltaTime = frameCount == 1 ? dt : smoothDeltaTime + (dt - smoothDeltaTime) * 0.2f;
			time += dt;
		}

		internal static void Reset() { time = deltaTime = smoothDeltaTime = 0; frameCount = 0; }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Reads what the host feeds: touches and pressed buttons last one frame, keys stay held until released.</summary>
	public static class Input
	{
		static Touch[] frameTouches = new Touch[0];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>();

		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName); }

		public static void SetTouches(params Touch[] next) { frameTouches = next; }
		public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
		public static void PressButton(string buttonName) { buttons.Add(buttonName); }

		internal static void EndFrame()
		{
			frameTouches = new Touch[0];
			buttons.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			keys.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.Resource(path); }
		/// <summary>
		/// This unloads nothing and returns an operation that is already done, whereas Unity frees
		/// unused assets in the background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	/// <summary>Immediate-mode GUI: the calls draw nothing and hand back what they were given.</summary>
	public static class GUI
	{
		public static Color color { get; set; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
		public static string TextArea(Rect position, string text) { return text; }
	}
}
