// Stand-in for the Unity player loop: the frame loop that a host program drives (load the scene, run a
// frame or some seconds of frames, set the input of a frame, pause, quit), and the static services the
// project calls (Time, Input, Debug, Application, PlayerPrefs, Random, Physics), and Android's
// com.unity3d.player.UnityPlayer, through which a Java plugin sends a script a message. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private const float FrameTime = 0.02f;

		internal struct Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		private static readonly List<Action> posted = new List<Action>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static bool loading;

		public static bool QuitRequested { get; internal set; }

		// Builds a scene as loading one does: every script gets Awake and OnEnable after all fields are set.
		public static void LoadScene(Action build)
		{
			loading = true;
			build();
			loading = false;
			foreach (GameObject go in objects.ToList())
			{
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
				{
					Toggle(b, false);
				}
			}
		}

		public static void Frame()
		{
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			List<Coroutine> running = coroutines.ToList();
			List<Action> messages = posted.ToList();
			posted.Clear();
			messages.ForEach(m => m());

			List<MonoBehaviour> scripts = Live<MonoBehaviour>();
			foreach (MonoBehaviour b in scripts.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in scripts.Where(b => b.Live))
			{
				Call(b, "Update");
			}
			foreach (Invocation i in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (i.owner.gameObject.activeInHierarchy)
				{
					Call(i.owner, i.method);
				}
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy);
			running.Where(coroutines.Contains).ToList().ForEach(c => c.Step());
			Live<Animator>().ForEach(a => a.Step(FrameTime));
			Live<Animation>().ForEach(a => a.Step(FrameTime));
			Live<AudioSource>().ForEach(a => a.Step(FrameTime));
			foreach (MonoBehaviour b in scripts.Where(b => b.Live))
			{
				Call(b, "LateUpdate");
			}
			Input.Clear();
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitRequested; i--)
			{
				Frame();
			}
		}

		// The input of the next frame: where the pointer is, and whether button 0 goes down or up there.
		public static void SetMouse(float x, float y, bool down, bool up)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.down = down;
			Input.up = up;
		}

		public static void PressKey(KeyCode key)
		{
			Input.key = key;
		}

		public static void Pause(bool paused)
		{
			Live<MonoBehaviour>().ForEach(b => Call(b, "OnApplicationPause", paused));
		}

		public static void Quit()
		{
			Live<MonoBehaviour>().ForEach(b => Call(b, "OnApplicationQuit"));
		}

		// Any object by name, inactive ones included, as the host's tools see the scene.
		public static GameObject FindAny(string name)
		{
			return objects.FirstOrDefault(o => o.name == name);
		}

		internal static void Post(Action message)
		{
			posted.Add(message);
		}

		private static List<T> Live<T>() where T : Component
		{
			return objects.ToList().SelectMany(o => o.components.OfType<T>()).Where(c => c.Live).ToList();
		}

		// Sends Awake (once) and OnEnable, or OnDisable, when a component has come alive or gone.
		internal static void Toggle(Component c, bool was)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (loading || b == null || was == b.Live)
			{
				return;
			}
			if (!was)
			{
				if (!b.awoken)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
				if (b.Live)
				{
					Call(b, "OnEnable");
				}
			}
			else
			{
				Call(b, "OnDisable");
			}
		}

		// Calls a script's method by name, private ones and a base class's included. An exception is
		// printed and the frame goes on, as in Unity.
		internal static bool Call(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null)
			{
				return false;
			}
			ParameterInfo[] ps = m.GetParameters();
			if (arg is string && ps.Length == 1 && ps[0].ParameterType != typeof(string))
			{
				arg = Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture);
			}
			try
			{
				m.Invoke(target, ps.Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		private static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo found))
			{
				for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				}
				methods[(type, name)] = found;
			}
			return found;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Input
	{
		internal static bool down;
		internal static bool up;
		internal static KeyCode key;

		public static Vector3 mousePosition { get; internal set; }

		// The host has a mouse and no touch screen.
		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Input.key == key;
		}

		internal static void Clear()
		{
			down = up = false;
			key = KeyCode.None;
		}
	}

	public enum KeyCode
	{
		None,
		Escape,
	}

	public struct Touch
	{
		public TouchPhase phase;
	}

	public enum TouchPhase
	{
		Began,
	}

	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Log("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Log("Error: " + message);
		}
	}

	public enum RuntimePlatform
	{
		WindowsEditor,
		IPhonePlayer,
		Android,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// Both paths are settable here, by the host.
		public static string persistentDataPath { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d");

		public static string dataPath { get; set; } = AppContext.BaseDirectory;

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}
	}

	// Kept in a file in the persistent data path, a key and a value a line.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> prefs;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		private static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = !File.Exists(FilePath) ? new Dictionary<string, string>() :
						File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]);
				}
				return prefs;
			}
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random();

		public static float value
		{
			get { return (float)random.NextDouble(); }
		}

		public static int Range(int min, int max)
		{
			return max > min ? random.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + value * (max - min);
		}
	}

	public struct Ray
	{
		public Vector3 origin;

		public Ray(Vector3 origin)
		{
			this.origin = origin;
		}
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
	}

	public static class Physics
	{
		// Hits the first active object on a layer of the mask whose screen rectangle (position plus or
		// minus half its scale) holds the ray's point.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			GameObject hit = Engine.objects.FirstOrDefault(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0 &&
				Math.Abs(ray.origin.x - o.transform.position.x) <= o.transform.localScale.x / 2 &&
				Math.Abs(ray.origin.y - o.transform.position.y) <= o.transform.localScale.y / 2);
			hitInfo = new RaycastHit { transform = hit == null ? null : hit.transform };
			return hit != null;
		}
	}

	// Maps world to screen one to one.
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get { return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(position);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0, 0); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		}
	}
}

namespace com.unity3d.player
{
	using UnityEngine;

	// What a Java plugin calls to reach a script: delivered to the named object on the next frame.
	public static class UnityPlayer
	{
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			Engine.Post(() =>
			{
				GameObject target = GameObject.Find(gameObjectName);
				if (target == null)
				{
					Debug.Log("UnitySendMessage: object " + gameObjectName + " not found");
					return;
				}
				target.SendMessage(methodName, message);
			});
		}
	}
}
