/*
 * Static entry point that creates and initialises one AppSponsorDummyHelper on first use. While
 * the plugin is absent, OpenInterstitial passes (false, false) to the callback at once.
 */
using System;

public static class AppSponsorDummy
{
	public static AppSponsorDummyHelper AppSponsorPlugin
	{
		get;
		private set;
	}
	public static bool HasAppSponsorPlugin
	{
		get
		{
			return AppSponsorPlugin.Present;
		}
	}
	
	static AppSponsorDummy()
	{
		AppSponsorPlugin = new AppSponsorDummyHelper();
		AppSponsorPlugin.Init();
	}
	
	public static void OpenInterstitial(Action<bool, bool> onClose)
	{
		AppSponsorPlugin.OpenInterstitial(onClose);
	}
}
