// Stand-in for Unity's animation, audio, assets, WWW and Android bridge: plain timing and files, no
// rendering or sound. What would be seen or heard is printed. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	// Bool parameters and a small state graph that the scene gives: states with lengths, transitions
	// on a bool or at the end of a state. The first state added is the entry state.
	public class Animator : Behaviour
	{
		private class State
		{
			public string name;
			public float length;
			public string next;
			public readonly List<(string parameter, bool value, string to)> transitions = new List<(string, bool, string)>();
		}

		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private readonly Dictionary<string, State> states = new Dictionary<string, State>();
		private State current;
		private float time;

		public void AddState(string name, float length, string next = null)
		{
			states[name] = new State { name = name, length = length, next = next };
			if (current == null)
			{
				current = states[name];
			}
		}

		public void AddTransition(string from, string parameter, bool value, string to)
		{
			states[from].transitions.Add((parameter, value, to));
		}

		public void SetBool(string name, bool value)
		{
			// A name that was never added is simply stored here, whereas Unity logs a warning for
			// a parameter the controller does not have.
			bools[name] = value;
		}

		private bool GetBool(string name)
		{
			return bools.TryGetValue(name, out bool value) && value;
		}

		/// <summary>
		/// The layer index is ignored and the one state graph is always reported, whereas Unity
		/// answers for the layer given.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(current.name, current.length);
		}

		internal void Step(float deltaTime)
		{
			time += deltaTime;
			var transition = current.transitions.FirstOrDefault(t => GetBool(t.parameter) == t.value);
			string to = transition.to ?? (current.next != null && time >= current.length ? current.next : null);
			if (to != null)
			{
				Debug.Log("Animator " + name + ": " + current.name + " -> " + to);
				current = states[to];
				time = 0;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		private readonly string stateName;

		public AnimatorStateInfo(string name, float length)
		{
			stateName = name;
			this.length = length;
		}

		public float length { get; }

		public bool IsName(string name)
		{
			return stateName == name;
		}
	}

	// Legacy animation: named clips with lengths; the first clip added is the default one.
	public class Animation : Behaviour
	{
		private readonly Dictionary<string, (float length, bool loop)> clips = new Dictionary<string, (float, bool)>();
		private string playing;
		private float time;

		public void AddClip(string name, float length, bool loop = false)
		{
			clips[name] = (length, loop);
		}

		public bool isPlaying
		{
			get { return playing != null && (clips[playing].loop || time < clips[playing].length); }
		}

		public bool Play()
		{
			return Play(clips.Keys.First());
		}

		public bool Play(string animation)
		{
			if (!clips.ContainsKey(animation))
			{
				return false;
			}
			Debug.Log("Animation " + name + ": " + animation);
			playing = animation;
			time = 0;
			return true;
		}

		/// <summary>
		/// Switches to the clip at once with no blend, whereas Unity fades the new clip in over a
		/// fade time.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		internal void Step(float deltaTime)
		{
			time += deltaTime;
		}
	}

	// Plays for the clip's length over the pitch, or loops.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;
		private bool playing;
		private float time;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || time < clip.length / Math.Abs(pitch)); }
		}

		public void Play()
		{
			playing = true;
			time = 0;
			if (clip != null)
			{
				Debug.Log("AudioSource " + name + ": play " + clip.name + " at pitch " + pitch);
			}
		}

		public void Stop()
		{
			if (isPlaying)
			{
				Debug.Log("AudioSource " + name + ": stop " + clip.name);
			}
			playing = false;
		}

		internal void Step(float deltaTime)
		{
			time += deltaTime;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		// Reads a WAV file's header; anything else is no clip.
		internal static AudioClip FromWav(string name, byte[] data)
		{
			if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
			{
				return null;
			}
			int bytesPerSecond = 0;
			for (int at = 12; at + 8 <= data.Length; at += 8 + BitConverter.ToInt32(data, at + 4))
			{
				string chunk = Encoding.ASCII.GetString(data, at, 4);
				if (chunk == "fmt ")
				{
					bytesPerSecond = BitConverter.ToInt32(data, at + 16);
				}
				if (chunk == "data" && bytesPerSecond > 0)
				{
					return new AudioClip { name = name, length = (float)BitConverter.ToInt32(data, at + 4) / bytesPerSecond };
				}
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture2D : Object
	{
		internal byte[] png;

		/// <summary>
		/// Returns the bytes the asset was read from, unchanged, whereas Unity encodes the
		/// texture's pixels; a file that is not a PNG comes back as it was.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			return png;
		}
	}

	// Searches every folder named Resources under Application.dataPath: .txt is a TextAsset, .wav an
	// AudioClip, .png a Texture2D.
	public static class Resources
	{
		public static Object Load(string path)
		{
			foreach (string folder in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
			{
				foreach (string extension in new[] { ".txt", ".wav", ".png" })
				{
					string file = Path.Combine(folder, path + extension);
					if (File.Exists(file))
					{
						string name = Path.GetFileName(path);
						byte[] data = File.ReadAllBytes(file);
						if (extension == ".txt")
						{
							return new TextAsset { name = name, text = Encoding.UTF8.GetString(data) };
						}
						return extension == ".wav" ? AudioClip.FromWav(name, data) : new Texture2D { name = name, png = data };
					}
				}
			}
			return null;
		}
	}

	// Reads file:// URLs; the stand-in has no network.
	public class WWW : IDisposable
	{
		private readonly string file;
		private readonly byte[] data;

		public WWW(string url)
		{
			if (!url.StartsWith("file://"))
			{
				error = "No network: " + url;
				return;
			}
			file = url.Substring("file://".Length);
			if (File.Exists(file))
			{
				data = File.ReadAllBytes(file);
			}
			else
			{
				error = "Couldn't open file " + file;
			}
		}

		public string error { get; }

		/// <summary>
		/// The constructor reads the file at once, so the request is always finished, whereas in
		/// Unity isDone stays false until the download completes.
		/// </summary>
		public bool isDone
		{
			get { return true; }
		}

		public AudioClip audioClip
		{
			get { return GetAudioClip(false); }
		}

		public Texture2D texture
		{
			get { return data == null ? null : new Texture2D { name = Path.GetFileNameWithoutExtension(file), png = data }; }
		}

		public AudioClip GetAudioClip(bool threeD)
		{
			return data == null ? null : AudioClip.FromWav(Path.GetFileNameWithoutExtension(file), data);
		}

		public void Dispose()
		{
		}
	}

	// A Java class is the C# class of the same full name; its members are called by reflection.
	public class AndroidJavaObject : IDisposable
	{
		private readonly object instance;
		protected readonly Type type;

		internal AndroidJavaObject(object instance, Type type)
		{
			this.instance = instance;
			this.type = type;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(instance, methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Result<T>(Invoke(instance, methodName, args));
		}

		protected object Invoke(object target, string methodName, object[] args)
		{
			MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null)
			{
				// Methods are matched by name and argument count only, and a miss throws
				// MissingMethodException, whereas Unity matches the JNI signature and throws
				// AndroidJavaException.
				throw new MissingMethodException(type.FullName, methodName);
			}
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		protected static T Result<T>(object result)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)(result == null ? null : new AndroidJavaObject(result, result.GetType()));
			}
			return (T)result;
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(null, AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null))
		{
			if (type == null)
			{
				// A missing class is a TypeLoadException carrying the Java message, whereas Unity
				// reports it as an AndroidJavaException.
				throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
			}
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Result<T>(Invoke(null, methodName, args));
		}
	}
}
