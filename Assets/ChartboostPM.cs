/*
 * Describes the Chartboost plugin to the plugin framework: four key strings edited through AutoGen
 * attributes, a few startup switches, and a HandleEvent that drives Chartboost through the app
 * lifecycle. On Init it hooks the init-complete event, registers the listener and starts
 * Chartboost with the Android keys. Update maps the Escape key to showing More Apps first and
 * quitting on the next press. The ChartboostManager receiver is created lazily through
 * PluginsManager on first use.
 */
using UnityEngine;
using Velvovex;

[AutoGenContainer("Chartboost", "Fullscreen ADs")]
public class ChartboostPM: IEventListener
{
	/// <summary>
	/// The four key properties read and write pluginKeys at indexes 0 to 3, so InitPluginKeys must
	/// have filled the list first.
	/// </summary>
	[AutoGenValue("AndroidAppID", "Chartboost application id for Android")]
	public string AndroidAppID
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
	[AutoGenValue("AndroidAppSign", "Chartboost application signature for Android")]
	public string AndroidAppSign
	{
		get
		{
			return pluginKeys[1];
		}
		set
		{
			pluginKeys[1] = value;
		}
	}
	[AutoGenValue("iOSAppID", "Chartboost application id for iOS")]
	public string iOSAppID
	{
		get
		{
			return pluginKeys[2];
		}
		set
		{
			pluginKeys[2] = value;
		}
	}
	[AutoGenValue("iOSAppSign", "Chartboost application signature for iOS")]
	public string iOSAppSign
	{
		get
		{
			return pluginKeys[3];
		}
		set
		{
			pluginKeys[3] = value;
		}
	}
	
	[HideInInspector]
	[SerializeField]
	private bool cacheMoreAppsOnStart = true;
	[SerializeField]
	[HideInInspector]
	private bool showInterstitialOnStart = true;
	[HideInInspector]
	[SerializeField]
	private bool handleBackKeyPress = true;
	[HideInInspector]
	[SerializeField]
	private bool handleStopOnQuit = true;
	
	/// <summary>
	/// Becomes true on the first Escape press and is never reset here, so every later press takes
	/// the quit path.
	/// </summary>
	private bool moreAppsOpened = false;

	private ChartboostManager cbm;
	private ChartboostManager Cbm
	{
		get
		{
			if (cbm == null)
			{
				cbm = PluginsManager.Instance.AddCustomManager<ChartboostManager>();
			}
			return cbm;
		}
	}
	
	private void CacheMoreApps()
	{
		Chartboost.CacheMoreApps();
	}
	private void ShowInterstitial()
	{
		// Goes through the shared startup sequence, which runs once per session and passes no
		// close callback.
		AdBuddizChartboostInterstitialDummy.ShowStartupInterstitial(null);
	}
	
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Escape is ignored while an interstitial is open.
		if (handleBackKeyPress && Input.GetKeyDown(KeyCode.Escape) && !Chartboost.InterstitialOpened())
		{
			if (!moreAppsOpened)
			{
				Chartboost.ShowMoreApps();
				Chartboost.CacheMoreApps();
				moreAppsOpened = true;
			}
			else
			{
				// If no quit handler is subscribed, the app quits directly.
				if (!Cbm.onQuit())
                {
                    Application.Quit();
                }
            }
        }
    }

    public override void DrawContent()
    {
    }

    public override void HandleEvent(PluginEvent eventType, PluginsManager manager)
    {
        switch (eventType)
        {
            case PluginEvent.Init:
                // Subscribed before the key check, so the handler stays attached even when
                // initialisation stops because keys are missing.
                ChartboostManager.onInitCompleteEvent += () =>
                    {
                        if (cacheMoreAppsOnStart)
                        {
                            Invoke("CacheMoreApps", 0.1f);
                        }
                        // On the very first launch the CB_Showed key is missing, so no startup
                        // interstitial is shown and the key is written instead. From the next
                        // launch on, the interstitial is shown 0.2 s after init completes,
                        // following More Apps caching at 0.1 s.
                        if (showInterstitialOnStart && PlayerPrefs.HasKey("CB_Showed"))
                        {
                            Invoke("ShowInterstitial", 0.2f);
                        }
                        else
                        {
                            PlayerPrefs.SetInt("CB_Showed", 1);
                        }
                    };
                Cbm.SetListenerName();
                // Only the Android pair, at indexes 0 and 1, is checked and passed to
                // Chartboost.Init.
                if (string.IsNullOrEmpty(pluginKeys[0]) || string.IsNullOrEmpty(pluginKeys[1]))
                {
                    Debug.LogWarning("Ключи для Chartboost не установлены");
                    return;
                }
                Chartboost.Init(pluginKeys[0], pluginKeys[1]);
                break;
            // Pause and resume stop and restart Chartboost. On terminate, the stop happens only if
            // handleStopOnQuit is set.
            case PluginEvent.Pause:
                Chartboost.StopCB();
                break;
            case PluginEvent.Resume:
                Chartboost.StartCB();
                break;
            case PluginEvent.Terminate:
                if (handleStopOnQuit)
                {
                    Chartboost.StopCB();
                }
                break;
        }
    }

    public override void InitPluginKeys()
    {
        // Creates exactly four empty slots, matching the indexes used by the key properties.
        pluginKeys = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 4; i++)
        {
            pluginKeys.Add(string.Empty);
        }
    }
}
