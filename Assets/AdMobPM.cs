using System.Collections.Generic;

[AutoGenContainer("AdMob", "Fullscreen ADs")]
public class AdMobPM : IEventListener
{
	[AutoGenValue("AdUnitID", "AdMob interstitial ad unit id")]
	public string AdUnitID
	{
		get
		{
			return pluginKeys[0];
		}
		set
		{
			pluginKeys[0] = value;
		}
	}

	public override void DrawContent()
	{
	}

	public override void HandleEvent(PluginEvent eventType, PluginsManager manager)
	{
		if (eventType == PluginEvent.Init)
		{
			// The manager comes first, so the plugin's answers to Init have an object to reach.
			manager.AddCustomManager<AdMobManager>();
			AdMob.Init(pluginKeys[0]);
		}
	}

	public override void InitPluginKeys()
	{
		pluginKeys = new List<string>();
		pluginKeys.Add(string.Empty);
	}
}
