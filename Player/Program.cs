// The host's part: starts at the first scene (Startup, or the one named) and runs 60 frames a second, taking one command a line from standard input.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Engine.SceneLoaded += name => Console.WriteLine("[scene] " + name);
		Host.RealTime = true;

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Engine.LoadScene(args.Length > 0 ? args[0] : "Startup");
		while (!lines.IsCompleted)
		{
			string line;
			if (lines.TryTake(out line) && !Host.Execute(line))
			{
				break;
			}
			Host.Frame();
		}
	}
}
