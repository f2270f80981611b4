using System.Collections.Generic;

/// <summary>
/// Marks the MoPub plugin as present in the project; it has no keys and handles no events.
/// </summary>
[AutoGenContainer("MoPub", "Banner ADs")]
public class MoPubPM : IEventListener
{
	public override void DrawContent()
	{
	}

	public override void HandleEvent(PluginEvent eventType, PluginsManager manager)
	{
	}

	public override void InitPluginKeys()
	{
		pluginKeys = new List<string>();
	}
}
