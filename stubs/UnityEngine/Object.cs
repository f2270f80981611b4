// Stand-in for the Unity engine (UnityEngine.dll): objects, components and the lifecycle messages, with
// plain behaviour. Unity itself is not rebuilt; only the members that the project calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; } = string.Empty;

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		// As in Unity, a destroyed object compares equal to null and converts to false.
		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied, and the clone has no components or children of the
			// original, whereas Unity's Instantiate also takes a component and copies every
			// component and child.
			return ((GameObject)original).Clone();
		}

		/// <summary>
		/// Destruction happens at once, children first, whereas Unity defers it to the end of the
		/// frame. Unity also destroys a single component, which this cast rejects.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = (GameObject)obj;
			go.SetActive(false);
			foreach (Transform child in go.transform.children.ToList())
			{
				Destroy(child.gameObject);
			}
			go.components.ForEach(c => c.destroyed = true);
			go.destroyed = true;
			go.transform.parent = null;
			Engine.objects.Remove(go);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		// There is one scene, never unloaded.
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		internal bool activeSelf { get; private set; }

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = Activator.CreateInstance<T>();
			c.gameObject = this;
			components.Add(c);
			Engine.Toggle(c, false);
			return c;
		}

		internal T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				found.AddRange(components.OfType<T>());
				foreach (Transform child in transform.children)
				{
					found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
				}
			}
			return found.ToArray();
		}

		public void SetActive(bool value)
		{
			Component[] all = GetComponentsInChildren<Component>(true);
			bool[] was = all.Select(c => c.Live).ToArray();
			activeSelf = value;
			for (int i = 0; i < all.Length; i++)
			{
				Engine.Toggle(all[i], was[i]);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
			foreach (Transform child in transform.children.ToList())
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		// Delivers to every method of that name on the object's scripts; a string is converted to
		// the parameter's type, as a typed message from the host is.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
			{
				received |= activeInHierarchy && Engine.Call(b, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// A copy of the object itself: the tools that the game copies carry no scripts.
		internal GameObject Clone()
		{
			GameObject copy = new GameObject(name + "(Clone)");
			copy.layer = layer;
			copy.transform.position = transform.position;
			copy.transform.localScale = transform.localScale;
			copy.activeSelf = activeSelf;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Animation animation
		{
			get { return gameObject.animation; }
		}

		internal bool Live
		{
			get { return !destroyed && gameObject.activeInHierarchy; }
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			gameObject.SendMessage(methodName, null, options);
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		// Positions are world positions: the stand-in keeps no local space.
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			c.Step();
			if (!c.done)
			{
				Engine.coroutines.Add(c);
			}
			return c;
		}

		public void StopAllCoroutines()
		{
			Engine.coroutines.Where(c => c.owner == this).ToList().ForEach(c => c.done = true);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time });
		}
	}

	public class Coroutine
	{
		internal readonly MonoBehaviour owner;
		private readonly IEnumerator routine;
		private object waitingFor;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		private bool Ready
		{
			get
			{
				if (waitingFor is WaitForSeconds)
				{
					return Time.time >= ((WaitForSeconds)waitingFor).until;
				}
				if (waitingFor is Coroutine)
				{
					return ((Coroutine)waitingFor).done;
				}
				if (waitingFor is WWW)
				{
					return ((WWW)waitingFor).isDone;
				}
				return true;
			}
		}

		internal void Step()
		{
			if (done || !Ready)
			{
				return;
			}
			try
			{
				done = !routine.MoveNext();
				waitingFor = done ? null : routine.Current;
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogError(e);
			}
		}
	}

	public class WaitForSeconds
	{
		internal readonly float until;

		public WaitForSeconds(float seconds)
		{
			until = Time.time + seconds;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
