// The host program: it does the Unity player's part and no more. It builds the game's scene in code
// (no scene file is written), runs frames on the engine stand-in, and reads commands from standard
// input, one a line, printing what Debug prints. Arguments OBJECT.MEMBER=VALUE set a field or key of
// the scene, or Application.persistentDataPath and Application.dataPath, before it starts.
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;
using Velvovex;

/// <summary>
/// Static entry point. Run, Pointer and Call drive frames and commands, while BuildScene, Add and
/// Set shape the scene before its first frame.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// Settings are applied in the same callback, after BuildScene, so an argument overrides a
		// value BuildScene set, for example AdServerPM.ApplicationCode=7 replacing 12.
		Engine.LoadScene(() =>
		{
			BuildScene();
			foreach (string setting in args)
			{
				Set(setting);
			}
		});
		// One frame is advanced before the first command, so no command meets a scene that has not
		// had a frame yet.
		Engine.Frame();
		string line;
		// The loop ends on end of input, on quit, or when Engine.QuitRequested is set; Engine.Quit
		// runs after each of these.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// Runs of spaces collapse, so "drag  400 340" gives three words, and a blank or
			// all-space line gives none and is skipped without an echo.
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
			{
				continue;
			}
			if (w[0] == "quit")
			{
				break;
			}
			// Each command is echoed trimmed with a "> " prefix before it runs. The tests split
			// the output at these echoes, and quit and blank lines leave no echo.
			Console.WriteLine("> " + line.Trim());
			try
			{
				Run(w);
			}
			catch (Exception e)
			{
				// MethodInfo.Invoke wraps a thrown exception in TargetInvocationException, so the
				// inner message is printed instead; a failure ends only the current command and
				// reading goes on.
				Console.WriteLine("Exception: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
		}
		Engine.Quit();
	}

	/// <summary>
	/// Words are read by position with no count check; a short command such as "drag 1 2" throws
	/// IndexOutOfRangeException, which Main prints as a message.
	/// </summary>
	private static void Run(string[] w)
	{
		switch (w[0])
		{
			case "click":
				// A click is a drag that starts and ends at the same point, so it also takes two
				// frames.
				Pointer(F(w[1]), F(w[2]), F(w[1]), F(w[2]));
				break;
			case "drag":
				Pointer(F(w[1]), F(w[2]), F(w[3]), F(w[4]));
				break;
			case "key":
				// Only "escape" names a key; any other word presses KeyCode.None.
				Engine.PressKey(w[1] == "escape" ? KeyCode.Escape : KeyCode.None);
				Engine.Frame();
				break;
			case "wait":
				Engine.Run(F(w[1]));
				break;
			case "send":
				// The words after the method name are rejoined with single spaces into one string
				// argument, so "send Zombie DoAction drop" passes "drop"; with no such words the
				// argument is null.
				GameObject.Find(w[1]).SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
				break;
			case "call":
				Call(w[1], w.Skip(2).ToArray());
				break;
			case "enable":
			case "disable":
				// The command word itself gives the flag: enable sets true and disable sets false.
				Engine.FindAny(w[1]).SetActive(w[0] == "enable");
				break;
			case "pause":
			case "resume":
				Engine.Pause(w[0] == "pause");
				break;
			default:
				Console.WriteLine("Unknown command: " + w[0]);
				break;
		}
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any system locale; text that is not a
	/// number throws FormatException.
	/// </summary>
	private static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// Button 0 goes down at the first point in one frame and up at the second in the next.
	private static void Pointer(float x1, float y1, float x2, float y2)
	{
		Engine.SetMouse(x1, y1, true, false);
		Engine.Frame();
		Engine.SetMouse(x2, y2, false, true);
		Engine.Frame();
	}

	// Calls a public static method; each delegate parameter gets a callback that prints what it is
	// given, an IEnumerator result runs as a coroutine would, and any other result is printed.
	private static void Call(string name, string[] args)
	{
		// The name is split at its last dot, so "UnityEngine.GameObject.Find" gives the type
		// UnityEngine.GameObject and the method Find.
		int dot = name.LastIndexOf('.');
		// Every loaded assembly is asked for the type and the first match is used; a type that no
		// assembly knows makes First throw.
		Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name.Substring(0, dot))).First(t => t != null);
		// Overloads are told apart only by their count of non-delegate parameters, so if two
		// overloads share a count, the first one listed is used.
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static).First(m => m.Name == name.Substring(dot + 1) &&
			m.GetParameters().Count(p => !typeof(Delegate).IsAssignableFrom(p.ParameterType)) == args.Length);
		int next = 0;
		// Values fill parameters in order. A delegate parameter gets a printing callback and uses
		// no word; any other parameter takes the next word converted to its type, so
		// "startRecording voice.wav" passes the string voice.wav.
		object[] values = method.GetParameters().Select(p => typeof(Delegate).IsAssignableFrom(p.ParameterType) ? Callback(p.ParameterType) :
			Convert.ChangeType(args[next++], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		object result = method.Invoke(null, values);
		// The routine is stepped once per frame and what it yields is never read, so each yield
		// costs exactly one frame, whatever it yields.
		if (result is System.Collections.IEnumerator routine)
		{
			while (routine.MoveNext())
			{
				Engine.Frame();
			}
		}
		else if (method.ReturnType != typeof(void))
		{
			// A void method prints nothing; any other method prints its result, and a null result
			// prints "= null", which the tests look for.
			Console.WriteLine("= " + (result ?? "null"));
		}
	}

	/// <summary>
	/// Builds a delegate of exactly the requested type whose parameters follow that type's Invoke
	/// signature and whose body boxes them into an object array for PrintCallback; an
	/// Action&lt;bool, bool&gt; called with (false, false) prints callback(False, False).
	/// </summary>
	private static Delegate Callback(Type type)
	{
		ParameterExpression[] ps = type.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
		Expression body = Expression.Call(typeof(Program).GetMethod(nameof(PrintCallback), BindingFlags.NonPublic | BindingFlags.Static),
			Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
		return Expression.Lambda(type, body, ps).Compile();
	}

	private static void PrintCallback(object[] args)
	{
		Console.WriteLine("callback(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
	}

	private static void Set(string setting)
	{
		// Only the first '=' splits, so the value may itself contain '='; the member comes after
		// the last dot, so "AdServerPM.ApplicationCode=12" sets ApplicationCode on objects named
		// AdServerPM.
		string[] parts = setting.Split('=', 2);
		int dot = parts[0].LastIndexOf('.');
		string owner = parts[0].Substring(0, dot);
		string member = parts[0].Substring(dot + 1);
		if (owner == "Application")
		{
			// Application members are static string properties set to the raw value without
			// conversion, such as the persistentDataPath that PlayerRun points at a new temporary
			// folder.
			typeof(Application).GetProperty(member).SetValue(null, parts[1]);
			return;
		}
		// Components are matched by the name of the object they sit on. The search covers the
		// found object and its children, inactive ones included, and skips any child with another
		// name.
		foreach (Component c in Engine.FindAny(owner).GetComponentsInChildren<Component>(true).Where(c => c.name == owner))
		{
			// A component with neither member is passed over, and one with both gets both set. The
			// AdServerPM properties can be set here only because BuildScene already ran
			// InitPluginKeys.
			PropertyInfo property = c.GetType().GetProperty(member);
			FieldInfo field = c.GetType().GetField(member);
			property?.SetValue(c, Convert.ChangeType(parts[1], property.PropertyType, CultureInfo.InvariantCulture));
			field?.SetValue(c, Convert.ChangeType(parts[1], field.FieldType, CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// Width and height are stored as the transform's scale and the point as its position at z 0.
	/// BuildScene gives layer 10 to the three activators, 12 to the chests and 0 to the rest.
	/// </summary>
	private static GameObject Add(string name, float x, float y, float width, float height, int layer = 0, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(width, height, 1);
		go.transform.parent = parent;
		return go;
	}

	// The scene, on an 800 x 480 screen with the origin at the bottom left.
	private static void BuildScene()
	{
		// The camera sits at the screen centre, scaled to the full 800 x 480.
		Camera camera = Add("Main Camera", 400, 240, 800, 480).AddComponent<Camera>();

		GameObject zombieObject = Add("Zombie", 400, 240, 240, 360);
		Animator animator = zombieObject.AddComponent<Animator>();
		animator.AddState("idle", 2);
		foreach (string[] s in new[]
		{
			new[] { "random", "random" }, new[] { "random2", "random2" }, new[] { "itch", "itch" },
			new[] { "slap_left", "leftSlapActive" }, new[] { "slap_right", "rightSlapActive" }, new[] { "talk", "talk" },
		})
		{
			// Talk lasts 1 second and the others 1.5. StateItch, for example, returns idle on the
			// first frame at or past 1.5 seconds, which is after a 1.4-second wait but before a
			// further 0.2.
			animator.AddState(s[0], s[0] == "talk" ? 1 : 1.5f);
			// The bool turning true leads from idle into the state and turning false leads back,
			// the way StateItch raises and clears itch.
			animator.AddTransition("idle", s[1], true, s[0]);
			animator.AddTransition(s[0], s[1], false, "idle");
		}
		// The third argument names the state that follows when time is up, so listen_in leads to
		// listen_loop and listen_out returns to idle; the listening and sleep bools only enter and
		// leave these chains.
		animator.AddState("listen_in", 0.5f, "listen_loop");
		animator.AddState("listen_loop", 1);
		animator.AddState("listen_out", 1, "idle");
		animator.AddTransition("idle", "listening", true, "listen_in");
		animator.AddTransition("listen_in", "listening", false, "listen_out");
		animator.AddTransition("listen_loop", "listening", false, "listen_out");
		animator.AddState("sleep_start", 1, "sleep_loop");
		animator.AddState("sleep_loop", 2);
		animator.AddState("sleep_out", 1.5f, "idle");
		animator.AddTransition("idle", "sleep", true, "sleep_start");
		animator.AddTransition("sleep_loop", "sleep", false, "sleep_out");
		GameObject modelObject = Add("ZombieModel", 400, 240, 240, 360, 0, zombieObject.transform);
		Animation animation = modelObject.AddComponent<Animation>();
		// Dance and sunduk_loop loop, so the dance state does not return to idle within the five
		// seconds DanceStopsTheMusic waits.
		animation.AddClip("dance", 4, true);
		animation.AddClip("Money", 2);
		animation.AddClip("sunduk_start", 1.5f);
		animation.AddClip("sunduk_loop", 1, true);
		animation.AddClip("sunduk_end", 1.5f);
		// The itch activator sits over the zombie's top and the slap ones 80 pixels left and right
		// of its centre, where the GameTests drags begin.
		Add("ItchActivator", 400, 340, 120, 80, 10, zombieObject.transform);
		Add("LeftSlapActivator", 320, 220, 60, 120, 10, zombieObject.transform);
		Add("RightSlapActivator", 480, 220, 60, 120, 10, zombieObject.transform);
		Zombie zombie = zombieObject.AddComponent<Zombie>();
		zombie.animator = animator;
		zombie.model = modelObject;
		// Tools holds a single object, which MoneyActionSpawnsACopyOfTheTool later finds cloned as
		// Tool(Clone).
		zombie.Tools = new[] { Add("Tool", 700, 60, 40, 40) };
		zombie.PlayButton = Add("PlayButton", 60, 420, 80, 80);
		zombie.StopButton = Add("StopButton", 160, 420, 80, 80);

		for (int i = 0; i < 3; i++)
		{
			// For i = 2 the name is Chest3 at x 600, the chest the chest tests click.
			Animation chest = Add("Chest" + (i + 1), 200 + 200 * i, 60, 120, 80, 12).AddComponent<Animation>();
			chest.AddClip("open", 1);
			chest.AddClip("close", 1);
		}

		GameObject music = new GameObject("MusicController");
		music.AddComponent<MusicController>().Source = music.AddComponent<AudioSource>();
		new GameObject("Bubble").AddComponent<BubbleController>();
		foreach (ShareButtonsController.BtnAction action in Enum.GetValues(typeof(ShareButtonsController.BtnAction)))
		{
			// One button per BtnAction value, named after it and stacked 70 pixels down per step
			// from y 420, so a value of 2 lands at y 280.
			Add("ShareButton" + action, 740, 420 - 70 * (int)action, 60, 60).AddComponent<ShareButtonsController>().ButtonAction = action;
		}

		// The plugins' keys, as the editor set them: placeholder ad accounts, and the AdServer
		// application that the bundled properties describe.
		Transform plugins = new GameObject("PluginsManager").AddComponent<PluginsManager>().transform;
		ChartboostPM chartboost = Add("ChartboostPM", 0, 0, 0, 0, 0, plugins).AddComponent<ChartboostPM>();
		// InitPluginKeys has to come before the properties, which index pluginKeys, and all keys
		// must be in place before PluginsManager.Start sends Init.
		chartboost.InitPluginKeys();
		chartboost.AndroidAppID = "000000000000000000000001";
		chartboost.AndroidAppSign = "0000000000000000000000000000000000000001";
		AdServerPM adServer = Add("AdServerPM", 0, 0, 0, 0, 0, plugins).AddComponent<AdServerPM>();
		adServer.InitPluginKeys();
		adServer.ServerAddress = "http://localhost";
		// AdServerPM parses this code as an int on Init, so it must be digits.
		adServer.ApplicationCode = "12";
		AdMobPM adMob = Add("AdMobPM", 0, 0, 0, 0, 0, plugins).AddComponent<AdMobPM>();
		adMob.InitPluginKeys();
		adMob.AdUnitID = "ca-app-pub-0000000000000000/0000000000";
		// These two modules have no keys; their presence lets PluginsManager.HasPlugin find them
		// by type name, as PushwooshDummyHelper does for PushwooshPM.
		Add("MoPubPM", 0, 0, 0, 0, 0, plugins).AddComponent<MoPubPM>().InitPluginKeys();
		Add("PushwooshPM", 0, 0, 0, 0, 0, plugins).AddComponent<PushwooshPM>().InitPluginKeys();

		// Each object is named after its component so that send commands can reach it, as
		// StopWithoutVoiceListensOutToIdle does with VoiceRecorderAndroidManager.
		new GameObject("AudioRecorderAndroidManager").AddComponent<AudioRecorderAndroidManager>();
		new GameObject("AudioRecorderAndroidEventListener").AddComponent<AudioRecorderAndroidEventListener>();
		new GameObject("VoiceRecorderAndroidManager").AddComponent<VoiceRecorderAndroidManager>();
		new GameObject("AudioRecorderManager").AddComponent<AudioRecorderManager>();
		new GameObject("AudioRecorderEventListener").AddComponent<AudioRecorderEventListener>();

		GameObject interstitial = new GameObject("InterstitialAnchor");
		interstitial.SetActive(false);
		interstitial.AddComponent<AdServerInterstitialAnchor>().InterstitialCode = "menu";
		AdServerBannerAnchor bottom = Add("BannerAnchorBottom", 400, 440, 320, 50).AddComponent<AdServerBannerAnchor>();
		bottom.BannerCode = "main";
		bottom.LinkedCamera = camera;
		// Both banner anchors share the code main and the camera; the top one starts inactive and
		// has Priority 1.
		GameObject topObject = Add("BannerAnchorTop", 400, 40, 320, 50);
		topObject.SetActive(false);
		AdServerBannerAnchor top = topObject.AddComponent<AdServerBannerAnchor>();
		top.BannerCode = "main";
		top.Priority = 1;
		top.LinkedCamera = camera;
	}
}
