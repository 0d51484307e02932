// Stand-in for Unity's player loop: lifecycle messages, coroutines, Invoke, scene loading and Destroy, stepped by the host one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public float due;
			public int frame;
			public Coroutine handle;
		}

		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Stack<List<MonoBehaviour>> batches = new Stack<List<MonoBehaviour>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static AsyncOperation pendingLoad;

		/// <summary>Raised after a scene is built and awake, with its name.</summary>
		public static event Action<string> SceneLoaded;

		internal static IEnumerable<GameObject> Live { get { return all.Where(g => !g.destroyed && !IsPrefab(g)).ToList(); } }

		static bool IsPrefab(GameObject g) { return g.transform.root.gameObject.isPrefab; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Builds a template that Resources.Load hands out; it never runs and survives scene loads.</summary>
		public static void RegisterResource(string name, Func<GameObject> build)
		{
			GameObject go = Prefab(build);
			go.keepOnLoad = true;
			resources[name] = go;
		}

		/// <summary>Builds a prefab: a template that never runs, is only cloned by Instantiate and goes with its scene.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			batches.Push(new List<MonoBehaviour>());
			GameObject go = build();
			go.isPrefab = true;
			batches.Pop();
			return go;
		}

		internal static Object Resource(string name)
		{
			Object o;
			return resources.TryGetValue(name, out o) ? o : null;
		}

		/// <summary>Loads a scene now, as at start-up.</summary>
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in all.Where(g => !g.destroyed && g.transform.parent == null && !g.transform.root.gameObject.keepOnLoad).ToList())
				DestroyNow(go);
			Application.loadedLevelName = name;
			Batch(build);
			if (SceneLoaded != null) SceneLoaded(name);
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			pendingScene = name;
			pendingLoad = new AsyncOperation();
			return pendingLoad;
		}

		/// <summary>Runs build with every Awake held until it has finished.</summary>
		public static void Batch(Action build)
		{
			batches.Push(new List<MonoBehaviour>());
			try
			{
				build();
			}
			finally
			{
				foreach (MonoBehaviour mb in batches.Pop()) Awake(mb);
			}
		}

		/// <summary>Destroys every object and forgets all pending work (for a fresh start).</summary>
		public static void Reset()
		{
			foreach (GameObject go in all.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			all.Clear();
			routines.Clear();
			invokes.Clear();
			doomed.Clear();
			resources.Clear();
			pendingScene = null;
			Time.Reset();
			Input.Reset();
		}

		internal static void Register(GameObject go) { all.Add(go); }

		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (batches.Count > 0) batches.Peek().Add(mb);
			else Awake(mb);
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
		}

		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.Children())
				foreach (GameObject g in Subtree(child.gameObject)) yield return g;
		}

		static List<MonoBehaviour> Behaviours(GameObject go)
		{
			return Subtree(go).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		internal static void Activated(GameObject go)
		{
			foreach (MonoBehaviour mb in Behaviours(go))
			{
				if (!mb.gameObject.activeInHierarchy) continue;
				if (!mb.awoken)
				{
					if (batches.Count > 0) batches.Peek().Add(mb);
					else Awake(mb);
				}
				else if (mb.enabled) Call(mb, "OnEnable");
			}
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (MonoBehaviour mb in Behaviours(go))
			{
				routines.RemoveAll(r => r.owner == mb);
				if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
			}
		}

		internal static void Destroy(Object obj)
		{
			if ((object)obj != null && !doomed.Contains(obj)) doomed.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				bool active = go.activeInHierarchy;
				foreach (Transform child in go.transform.Children().ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) Unload(c, active);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.RemoveChild(go.transform);
				all.Remove(go);
			}
			else if (comp != null)
			{
				Unload(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
			}
			obj.destroyed = true;
		}

		static void Unload(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				routines.RemoveAll(r => r.owner == mb);
				if (mb.awoken && active && mb.enabled) Call(mb, "OnDisable");
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		internal static Object Clone(Object original, Action<Transform> place)
		{
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = null;
			Batch(() =>
			{
				copy = CloneTree(src, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
				{
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
				}
				copy.name = src.name + "(Clone)";
				copy.transform.position = src.transform.position;
				copy.transform.rotation = src.transform.rotation;
				if (place != null) place(copy.transform);
				foreach (Object o in map.Values.ToList())
				{
					if (o is Component && !(o is Transform)) Added((Component)o);
				}
			});
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.layer = src.layer;
			go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components.Where(c => !(c is Transform)))
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.transform.Children())
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object value = f.GetValue(from);
					Object o = value as Object;
					Object mapped;
					if ((object)o != null && map.TryGetValue(o, out mapped)) value = mapped;
					Array arr = value as Array;
					if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
					{
						arr = (Array)arr.Clone();
						for (int i = 0; i < arr.Length; i++)
						{
							Object e = arr.GetValue(i) as Object;
							if ((object)e != null && map.TryGetValue(e, out mapped)) arr.SetValue(mapped, i);
						}
						value = arr;
					}
					// Every public or [SerializeField] field is copied as it stands, so lists,
					// arrays of non-Object elements and other reference values are shared by
					// original and clone, and fields of types Unity does not serialize (a
					// Dictionary, say) are copied too. Unity's Instantiate gives the clone its own
					// copies of serialized data and leaves unserialized fields at their initial
					// values.
					f.SetValue(to, value);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = owner, body = body, handle = new Coroutine() };
			routines.Add(r);
			Advance(r);
			return r.handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Routine r in routines.Where(r => r.owner == owner).ToList()) Finish(r);
		}

		static void Finish(Routine r)
		{
			routines.Remove(r);
			r.handle.done = true;
		}

		static void Advance(Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || !routines.Contains(r))
			{
				Finish(r);
				return;
			}
			r.wait = r.body.Current;
			r.frame = Time.frameCount;
			WaitForSeconds w = r.wait as WaitForSeconds;
			if (w != null) r.due = Time.time + w.seconds;
		}

		static bool Ready(Routine r)
		{
			if (r.wait is WaitForSeconds) return Time.time >= r.due;
			if (r.wait is AsyncOperation) return ((AsyncOperation)r.wait).isDone;
			if (r.wait is Coroutine) return ((Coroutine)r.wait).done;
			if (r.wait is WWW) return ((WWW)r.wait).isDone;
			return r.frame < Time.frameCount;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToList())
			{
				if (!routines.Contains(r)) continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
				{
					Finish(r);
					continue;
				}
				if ((r.wait is WaitForEndOfFrame) == endOfFrame && (endOfFrame || Ready(r))) Advance(r);
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay)
		{
			invokes.Add(Tuple.Create(owner, method, Time.time + delay));
		}

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Step(float dt)
		{
			Time.Advance(dt);
			List<MonoBehaviour> live = Live.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour mb in live)
			{
				if (Runs(mb) && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in live)
			{
				if (Runs(mb) && mb.started) Call(mb, "Update");
			}
			foreach (Tuple<MonoBehaviour, string, float> inv in invokes.Where(i => i.Item3 <= Time.time).ToList())
			{
				invokes.Remove(inv);
				// A method name that the behaviour does not declare is skipped silently here,
				// whereas Unity logs an error that the Invoke couldn't be called.
				if (!inv.Item1.destroyed && inv.Item1.gameObject.activeInHierarchy) Call(inv.Item1, inv.Item2);
			}
			RunRoutines(false);
			foreach (MonoBehaviour mb in live)
			{
				if (Runs(mb) && mb.started) Call(mb, "LateUpdate");
			}
			RunRoutines(true);
			foreach (Object o in doomed.ToList()) DestroyNow(o);
			doomed.Clear();
			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation op = pendingLoad;
				pendingScene = null;
				LoadScene(name);
				op.isDone = true;
			}
			Input.EndFrame();
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		/// <summary>Sends a message with one argument to every live behaviour (e.g. OnApplicationPause).</summary>
		public static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in Live.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
			{
				if (Runs(mb)) Call(mb, message, arg);
			}
		}

		internal static bool Send(GameObject go, string message, object arg)
		{
			bool received = false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (!mb.destroyed && Find(mb.GetType(), message, arg) != null)
				{
					Call(mb, message, arg);
					received = true;
				}
			}
			return received;
		}

		static MethodInfo Find(Type type, string name, object arg)
		{
			string key = type.FullName + ":" + name + ":" + (arg != null);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (int count = arg != null ? 1 : 0; found == null && count >= 0; count--)
			{
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length == count).FirstOrDefault();
				}
			}
			methods[key] = found;
			return found;
		}

		internal static void Call(Component target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name, arg);
			if (m == null) return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
