/*
 * Chooses whether AdBuddiz or Chartboost shows the next interstitial, and runs a one-time startup
 * sequence that tries both in turn. The static constructor creates and initialises both helpers
 * before any member is used, so the Has* properties read their Present flags directly.
 * ShowInterstitial alternates between the two sources using shared static counters, and falls back
 * to whichever helper is present. The close callback receives (shown, clicked).
 */
using System;

public class AdBuddizChartboostInterstitialDummy
{
	public static AdBuddizInterstititalHelper AdBuddizHelper
	{
		get;
		private set;
	}
	public static ChartboostInterstititalHelper ChartBoostHelper
	{
		get;
		private set;
	}
	public static bool HasAdBuddiz
	{
		get
		{
			return AdBuddizHelper.Present;
		}
	}
	public static bool HasChartboost
	{
		get
		{
			return ChartBoostHelper.Present;
		}
	}
	
	/// <summary>
	/// Number of ShowInterstitial calls before the preferred source flips. With 1 and both helpers
	/// present, calls go AdBuddiz, Chartboost, AdBuddiz, and so on.
	/// </summary>
	public static int SwitchSponsorEachBanners = 1;
	private static int switchesForNextSponsor = 0;
	private static bool currentBannerFromAdBuddiz = true;
	private static bool startupInterstitialShowed = false;
	
	static AdBuddizChartboostInterstitialDummy()
	{
		AdBuddizHelper = new AdBuddizInterstititalHelper();
		ChartBoostHelper = new ChartboostInterstititalHelper();
		AdBuddizHelper.Init();
		ChartBoostHelper.Init();
	}
	
	public static void ShowStartupInterstitial(Action<bool, bool> onClose)
	{
		// A static flag makes every later call return without invoking onClose.
		if (startupInterstitialShowed)
		{
			return;
		}
		startupInterstitialShowed = true;
		// Only the Chartboost step receives onClose. It opens after the AdBuddiz callback fires,
		// whatever that callback reported.
		AdBuddizHelper.OpenInterstitial((shown, clicked) =>
		{
			ChartBoostHelper.OpenInterstitial(onClose);
		});
	}
	
	public static void ShowInterstitial(Action<bool, bool> onClose)
	{
		if (!HasAdBuddiz && !HasChartboost)
		{
			if (onClose != null)
			{
				onClose(false, false);
			}
			return;
		}
		bool mediationShown = false;
		if (currentBannerFromAdBuddiz && AdBuddizHelper.Present)
		{
			ShowAdBuddizInterstitial(onClose);
			mediationShown = true;
		}
		else
		{
			// Marks this call as Chartboost's turn, also when AdBuddiz was preferred but is
			// absent.
			currentBannerFromAdBuddiz = false;
		}
		if (!currentBannerFromAdBuddiz && ChartBoostHelper.Present)
		{
			ShowChartboostInterstitial(onClose);
		}
		else if (!mediationShown)
		{
			ShowAdBuddizInterstitial(onClose);
		}
		
		// The toggle runs after every call. When only one helper exists the flag still flips, but
		// the checks above route the next call back to the present helper.
		switchesForNextSponsor++;
		if (switchesForNextSponsor >= SwitchSponsorEachBanners)
		{
			currentBannerFromAdBuddiz = !currentBannerFromAdBuddiz;
			switchesForNextSponsor = 0;
		}
	}
	private static void ShowAdBuddizInterstitial(Action<bool, bool> onClose)
	{
		if (AdBuddizHelper.Present)
		{
			AdBuddizHelper.OpenInterstitial(onClose);
		}
	}
	private static void ShowChartboostInterstitial(Action<bool, bool> onClose)
	{
		if (ChartBoostHelper.Present)
		{
			ChartBoostHelper.OpenInterstitial(onClose);
		}
	}
}
