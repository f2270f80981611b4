using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the plugin modules on its child objects and passes the application's events to them.
/// </summary>
public class PluginsManager : MonoBehaviour
{
	public static PluginsManager Instance
	{
		get;
		private set;
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		SendPluginEvent(PluginEvent.Init);
	}

	void OnApplicationPause(bool paused)
	{
		SendPluginEvent(paused ? PluginEvent.Pause : PluginEvent.Resume);
	}

	void OnApplicationQuit()
	{
		SendPluginEvent(PluginEvent.Terminate);
	}

	/// <summary>
	/// True when a child object holds a module of that type name.
	/// </summary>
	public bool HasPlugin(string name)
	{
		return GetComponentsInChildren<IEventListener>().Any(module => module.GetType().Name == name);
	}

	/// <summary>
	/// Adds a manager of type T on a new child object named after the type.
	/// </summary>
	public T AddCustomManager<T>() where T : Component
	{
		GameObject child = new GameObject(typeof(T).Name);
		child.transform.parent = transform;
		return child.AddComponent<T>();
	}

	private void SendPluginEvent(PluginEvent eventType)
	{
		foreach (IEventListener module in GetComponentsInChildren<IEventListener>())
		{
			module.HandleEvent(eventType, this);
		}
	}
}
