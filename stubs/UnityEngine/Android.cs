// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): a device stand-in that records an object's calls and prints the intent an activity is asked to start.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public string className { get; private set; }

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		/// <summary>A setter (setAction, setType) or putExtra records its value and returns the object, as Intent does.</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName.StartsWith("set")) values[methodName.Substring(3).ToLower()] = args[0];
			else if (methodName == "putExtra") values[(string)args[0]] = args[1];
			return (T)(object)this;
		}

		public void Call(string methodName, params object[] args)
		{
			AndroidJavaObject target = args.FirstOrDefault() as AndroidJavaObject;
			if (methodName == "startActivity" && target != null)
			{
				AndroidJavaObject intent = target.Get("intent") as AndroidJavaObject ?? target;
				Console.WriteLine("startActivity: action=" + intent.Get("action") + " type=" + intent.Get("type") + " text=" + intent.Get(AndroidJavaClass.ExtraText));
			}
		}

		internal object Get(string key) { object v; return values.TryGetValue(key, out v) ? v : null; }
		internal void Set(string key, object value) { values[key] = value; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		internal const string ExtraText = "android.intent.extra.TEXT";
		static readonly Dictionary<string, object> statics = new Dictionary<string, object>
		{
			{ "android.content.Intent.ACTION_SEND", "android.intent.action.SEND" },
			{ "android.content.Intent.EXTRA_TEXT", ExtraText },
			{ "com.unity3d.player.UnityPlayer.currentActivity", new AndroidJavaObject("android.app.Activity") },
		};

		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string fieldName) { return (T)statics[className + "." + fieldName]; }

		/// <summary>createChooser wraps the intent it is given.</summary>
		public T CallStatic<T>(string methodName, params object[] args)
		{
			AndroidJavaObject chooser = new AndroidJavaObject(className);
			chooser.Set("intent", args[0]);
			chooser.Set("title", args[1]);
			return (T)(object)chooser;
		}
	}
}
