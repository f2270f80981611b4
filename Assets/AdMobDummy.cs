/*
 * Static entry point that builds one AdMobDummyHelper, runs its Init on first use, and forwards
 * interstitial requests to it.
 */
using System;

public class AdMobDummy
{
	public static AdMobDummyHelper AdMobPlugin
	{
		get;
		private set;
	}
	public static bool HasAdMobPlugin
	{
		get
		{
			return AdMobPlugin.Present;
		}
	}
	
	static AdMobDummy()
	{
		AdMobPlugin = new AdMobDummyHelper();
		AdMobPlugin.Init();
	}
	
	public static void OpenInterstitial(Action<bool, bool> onClose)
	{
		AdMobPlugin.OpenInterstitial(onClose);
	}
}
