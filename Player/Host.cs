// The host's part: runs the frames and carries out the user's commands (tap, swipe, look, trigger, tilt, back, pause, resume, offline, online, wait, show, quit).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	public const float FrameTime = 1f / 60f;

	/// <summary>When set, frames keep to 60 a second of real time; tests leave it off and run as fast as they can.</summary>
	public static bool RealTime;

	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double nextFrame;
	static readonly Queue<Touch[]> touchFrames = new Queue<Touch[]>();

	public static void Frame()
	{
		if (touchFrames.Count > 0)
		{
			Input.SetTouches(touchFrames.Dequeue());
		}
		Engine.Step(FrameTime);
		if (RealTime)
		{
			nextFrame = Math.Max(nextFrame + FrameTime, clock.Elapsed.TotalSeconds - FrameTime);
			double ahead = nextFrame - clock.Elapsed.TotalSeconds;
			if (ahead > 0)
			{
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
			}
		}
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
		{
			Frame();
		}
	}

	/// <summary>Carries out one command line; false for quit.</summary>
	public static bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "":
				break;
			case "tap":
				Tap(arg);
				break;
			case "swipe":
				Swipe(arg == "left" ? -1 : 1);
				break;
			case "look":
				Look(arg);
				break;
			case "trigger":
				Cardboard.Trigger();
				break;
			case "tilt":
				Cardboard.Tilt();
				break;
			case "back":
				Input.SetKey(KeyCode.Escape, true);
				Wait(Seconds(arg));
				Input.SetKey(KeyCode.Escape, false);
				break;
			case "pause":
				Engine.Broadcast("OnApplicationPause", true);
				break;
			case "resume":
				Engine.Broadcast("OnApplicationPause", false);
				Engine.Broadcast("OnApplicationFocus", true);
				break;
			case "offline":
				Application.internetReachability = NetworkReachability.NotReachable;
				break;
			case "online":
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "wait":
				Wait(Seconds(arg));
				break;
			case "show":
				Show();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("Unknown command: " + line.Trim());
				break;
		}
		return true;
	}

	static float Seconds(string arg)
	{
		float seconds;
		return float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? seconds : 0;
	}

	static string Label(Component c)
	{
		Text text = c.GetComponentInChildren<Text>();
		return text != null ? text.text : null;
	}

	static bool Named(string name, string wanted)
	{
		return string.Equals(name, wanted, StringComparison.OrdinalIgnoreCase);
	}

	static string Picture(Component c)
	{
		Image image = c.GetComponent<Image>();
		return image != null && image.sprite != null ? image.sprite.name : null;
	}

	/// <summary>Presses the button on screen with that name or, failing that, that label or picture (a card's file name).</summary>
	static void Tap(string name)
	{
		Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>();
		Button button = buttons.FirstOrDefault(b => Named(b.name, name)) ?? buttons.FirstOrDefault(b => Named(Label(b), name))
			?? buttons.FirstOrDefault(b => Named(Picture(b), name));
		if (button == null)
		{
			Console.WriteLine("No button " + name + " on screen");
		}
		else if (!button.Press())
		{
			Console.WriteLine("Button " + name + " does not respond");
		}
	}

	/// <summary>A quick 300-pixel stroke: touch down one frame, lifted the next.</summary>
	static void Swipe(int direction)
	{
		Vector2 start = new Vector2(540, 960);
		touchFrames.Enqueue(new[] { new Touch { position = start, phase = TouchPhase.Began } });
		touchFrames.Enqueue(new[] { new Touch { position = start + new Vector2(300 * direction, 0), phase = TouchPhase.Ended } });
	}

	/// <summary>Turns the head so its gaze runs through the named object.</summary>
	static void Look(string name)
	{
		GameObject target = GameObject.Find(name);
		CardboardHead head = UnityEngine.Object.FindObjectOfType<CardboardHead>();
		if (target == null || head == null)
		{
			Console.WriteLine("Nothing to look at called " + name);
			return;
		}
		head.transform.forward = target.transform.position - head.transform.position;
	}

	/// <summary>Prints the scene's name and what is on screen (not scaled away): panels, buttons, texts, labels and images.</summary>
	public static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			Vector3 scale = t.lossyScale;
			Transform parent = t.parent;
			if (scale.x == 0 || scale.y == 0 || parent != null && (parent.GetComponent<Button>() != null || parent.GetComponent<Gazeable>() != null))
			{
				continue;
			}
			GameObject go = t.gameObject;
			Button button = go.GetComponent<Button>();
			Text text = go.GetComponent<Text>();
			UILabel label = go.GetComponent<UILabel>();
			if (go.name.EndsWith("Panel"))
			{
				Console.WriteLine("  panel " + go.name);
			}
			if (button != null)
			{
				Console.WriteLine("  button " + go.name + ": " + Label(button) + (button.enabled && button.interactable ? "" : " (disabled)"));
			}
			else if (go.GetComponent<Gazeable>() != null)
			{
				Console.WriteLine("  gaze button " + go.name);
			}
			else if (text != null && !string.IsNullOrEmpty(text.text))
			{
				Console.WriteLine("  text " + go.name + ": " + text.text);
			}
			else if (label != null)
			{
				Console.WriteLine("  label " + go.name + ": " + label.text);
			}
			if (Picture(go.transform) != null)
			{
				Console.WriteLine("  image " + go.name + ": " + Picture(go.transform));
			}
		}
	}
}
