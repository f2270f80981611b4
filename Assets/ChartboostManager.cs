/*
 * Relays each public callback method, which takes a string, into a matching static event that
 * other code, such as ChartboostInterstititalHelper, subscribes to. Each method logs its name,
 * then raises its event if it has subscribers. Interstitial events pass the string on, and More
 * Apps events drop it. Instance points at the most recently awakened component.
 */
using UnityEngine;

public class ChartboostManager : MonoBehaviour
{
	public static ChartboostManager Instance
	{
		get;
		private set;
	}

	public static event System.Action<string> didCacheInterstitialEvent;
	public static event System.Action didCacheMoreAppsEvent;
	public static event System.Action<string> didClickInterstitialEvent;
	public static event System.Action didClickMoreAppsEvent;
	public static event System.Action<string> didCloseInterstitialEvent;
	public static event System.Action didCloseMoreAppsEvent;
	public static event System.Action<string> didDismissInterstitialEvent;
	public static event System.Action didDismissMoreAppsEvent;
	public static event System.Action<string> didFailToLoadInterstitialEvent;
	public static event System.Action didFailToLoadMoreAppsEvent;
	public static event System.Action<string> didShowInterstitialEvent;
	public static event System.Action didShowMoreAppsEvent;
	public static event System.Action onApplicationQuitEvent;
	public static event System.Action onInitCompleteEvent;
	
	void Awake()
	{
		// Instance stays null until this component has awakened. A later instance replaces an
		// earlier one.
		Instance = this;
	}

	/// <summary>
	/// Returns true when a quit handler is subscribed and has run. False tells the caller that no
	/// one took over quitting, and ChartboostPM then calls Application.Quit itself.
	/// </summary>
	public bool onQuit()
	{
		if (onApplicationQuitEvent != null)
		{
			onApplicationQuitEvent();
			return true;
		}
		return false;
	}

	public void SetListenerName()
	{
		// Registers this GameObject's name with Chartboost as its listener name. ChartboostPM
		// calls this before Chartboost.Init.
		Chartboost.SetListenerName(name);
	}

	public void onInitComplete(string s)
	{
		log("onInitComplete");
		// ChartboostPM waits on onInitCompleteEvent before caching More Apps and scheduling the
		// startup interstitial.
		if (onInitCompleteEvent != null)
		{
			onInitCompleteEvent();
		}
	}

	public void didCacheInterstitial(string s)
	{
		log("didCacheInterstitial");
		// The null check skips raising the event when nobody has subscribed, since invoking a null
		// delegate would throw.
		if (didCacheInterstitialEvent != null)
		{
			didCacheInterstitialEvent(s);
		}
	}

	public void didClickInterstitial(string s)
	{
		log("didClickInterstitial");
		if (didClickInterstitialEvent != null)
		{
			didClickInterstitialEvent(s);
		}
	}

	public void didCloseInterstitial(string s)
	{
		log("didCloseInterstitial");
		if (didCloseInterstitialEvent != null)
		{
			didCloseInterstitialEvent(s);
		}
	}

	public void didDismissInterstitial(string s)
	{
		log("didDismissInterstitial");
		if (didDismissInterstitialEvent != null)
		{
			didDismissInterstitialEvent(s);
		}
	}

	public void didFailToLoadInterstitial(string s)
	{
		log("didFailToLoadInterstitial");
		if (didFailToLoadInterstitialEvent != null)
		{
			didFailToLoadInterstitialEvent(s);
		}
	}

	public void didShowInterstitial(string s)
	{
		log("didShowInterstitial");
		if (didShowInterstitialEvent != null)
		{
			didShowInterstitialEvent(s);
		}
	}

	public void didCacheMoreApps(string s)
	{
		log("didCacheMoreApps");
		// More Apps events take no parameter, so the received string is dropped here and in the
		// other More Apps methods.
		if (didCacheMoreAppsEvent != null)
		{
			didCacheMoreAppsEvent();
		}
	}

	public void didClickMoreApps(string s)
	{
		log("didClickMoreApps");
		if (didClickMoreAppsEvent != null)
		{
			didClickMoreAppsEvent();
		}
	}

	public void didCloseMoreApps(string s)
	{
		log("didCloseMoreApps");
		if (didCloseMoreAppsEvent != null)
		{
			didCloseMoreAppsEvent();
		}
	}

	public void didDismissMoreApps(string s)
	{
		log("didDismissMoreApps");
		if (didDismissMoreAppsEvent != null)
		{
			didDismissMoreAppsEvent();
		}
	}

	public void didFailToLoadMoreApps(string s)
	{
		log("didFailToLoadMoreApps");
		if (didFailToLoadMoreAppsEvent != null)
		{
			didFailToLoadMoreAppsEvent();
		}
	}

	public void didShowMoreApps(string s)
	{
		log("didShowMoreApps");
		if (didShowMoreAppsEvent != null)
		{
			didShowMoreAppsEvent();
		}
	}

	private static void log(string text)
	{
		// Logging happens only in development builds, but the events fire either way.
		if (Debug.isDebugBuild)
		{
			Debug.Log(text);
		}
	}
}
