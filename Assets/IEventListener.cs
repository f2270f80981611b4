using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the plugin modules that PluginsManager finds on its children. pluginKeys holds the
/// module's keys, created by InitPluginKeys.
/// </summary>
public abstract class IEventListener : MonoBehaviour
{
	protected List<string> pluginKeys;

	public abstract void DrawContent();

	public abstract void HandleEvent(PluginEvent eventType, PluginsManager manager);

	public abstract void InitPluginKeys();
}
