/*
 * Wraps the Chartboost interstitial and More Apps calls behind a Present flag that Init reads from
 * PluginsManager. Each open call stores one pending callback, subscribes handlers to the static
 * events of ChartboostManager, and shows the ad. The first close, click or load failure
 * unsubscribes all three handlers of that kind and invokes the callback once with (shown,
 * clicked): (true, false), (true, true) or (false, false). Without the plugin, callbacks receive
 * (false, false) at once.
 */
using UnityEngine;
using System;

/// <summary>
/// Класс-обертка над плагином ChartBoost. 
/// Облегчает доступ к плагину из скриптов. 
/// Добавлена проверка на установку плагина. 
/// Если плагина нет, то действия выполняться не будут.
/// </summary>
public class ChartboostInterstititalHelper
{
	public bool Present
	{
		get;
		private set;
	}
	/// <summary>
	/// Pending interstitial callback. Only one is kept, so opening again before the previous ad
	/// ends replaces it.
	/// </summary>
	protected Action<bool, bool> eOnClose;
	protected Action<bool, bool> eOnCloseMA;
	protected bool canCloseMoreApps = true;
	
	/// <summary>
	/// Проверяем наличие плагина в системе.
	/// </summary>
	public void Init()
	{
		Present = false;
		pInit();
	}
	
	/// <summary>
	/// Открываем интерстициал, если он есть в плагине. 
	/// </summary>
	public void OpenInterstitial(Action<bool, bool> onClose)
	{
		eOnClose = onClose;
		if (Present)
		{
			pOpenInterstitial();
		}
		else
		{
			if (eOnClose != null)
			{
				// The field is cleared before the call, so a callback that opens another
				// interstitial can store its own callback without it being wiped afterwards.
				Action<bool, bool> eOnClose_ = eOnClose;
				eOnClose = null;
				eOnClose_(false, false);
			}
		}
	}
	
	/// <summary>
	/// Открываем кросс-промо, если он есть в плагине. 
	/// </summary>
	public void OpenMoreApps(Action<bool, bool> onClose)
	{
		eOnCloseMA = onClose;
		if (Present)
		{
			pOpenMoreApps();
		}
		else
		{
			if (eOnCloseMA != null)
			{
				Action<bool, bool> eOnCloseM_ = eOnCloseMA;
				eOnCloseMA = null;
				eOnCloseM_(false, false);
			}
		}
	}
	
	public bool CanCloseMoreApps()
	{
		// Defaults to true, which is what callers get while the plugin is absent.
		canCloseMoreApps = true;
		if (Present)
		{
			// With the plugin present, the helper writes Chartboost.InterstitialOpened() into the
			// field, and that becomes the result.
			pCanCloseMoreApps();
		}
		return canCloseMoreApps;
	}
	
	/// <summary>
	/// Отправляем информацию о том, что игра была закрыта.
	/// </summary>
	public void Stop()
	{
		if (Present)
		{
			pStopPlugin();
		}
	}
	
	private void pInit()
	{
		// Present stays false until this runs, and every other member checks it, so Init must come
		// first. PluginsManager.Instance must already be set.
		Present = PluginsManager.Instance.HasPlugin("ChartboostPM");
	}
	private void pOpenInterstitial()
	{
		// Handlers are attached before the show call, so they are in place for any event it leads
		// to.
		ChartboostManager.didCloseInterstitialEvent += OnInterstitialClosed;
		ChartboostManager.didFailToLoadInterstitialEvent += OnInterstitialFailed;
		ChartboostManager.didClickInterstitialEvent += OnInterstitialClicked;
		
		Chartboost.ShowInterstitial();
	}
	private void pCanCloseMoreApps()
	{
		canCloseMoreApps = Chartboost.InterstitialOpened();
	}
	private void pOpenMoreApps()
	{
		ChartboostManager.didCloseMoreAppsEvent += OnMoreAppsClosed;
		ChartboostManager.didClickMoreAppsEvent += OnClickMoreApps;
		ChartboostManager.didFailToLoadMoreAppsEvent += OnFailLoadMoreApps;

		Chartboost.ShowMoreApps();
		// Caches the next More Apps screen right after showing this one.
		Chartboost.CacheMoreApps();
	}
	private void pStopPlugin()
	{
		Chartboost.StopCB();
	}

	private void OnMoreAppsClosed()
	{
		// Every outcome handler removes all three handlers, so whichever event comes first ends
		// the request and the others are not heard.
		ChartboostManager.didCloseMoreAppsEvent -= OnMoreAppsClosed;
		ChartboostManager.didClickMoreAppsEvent -= OnClickMoreApps;
		ChartboostManager.didFailToLoadMoreAppsEvent -= OnFailLoadMoreApps;
		if (eOnCloseMA != null)
		{
			Debug.Log("MOREAPPS CLOSED");
			Action<bool, bool> eOnCloseM_ = eOnCloseMA;
			eOnCloseMA = null;
			eOnCloseM_(true, false);
		}
	}
	private void OnClickMoreApps()
	{
		ChartboostManager.didCloseMoreAppsEvent -= OnMoreAppsClosed;
		ChartboostManager.didClickMoreAppsEvent -= OnClickMoreApps;
		ChartboostManager.didFailToLoadMoreAppsEvent -= OnFailLoadMoreApps;
		if (eOnCloseMA != null)
		{
			Action<bool, bool> eOnCloseM_ = eOnCloseMA;
			eOnCloseMA = null;
			eOnCloseM_(true, true);
		}
	}
	private void OnFailLoadMoreApps()
	{
		ChartboostManager.didCloseMoreAppsEvent -= OnMoreAppsClosed;
		ChartboostManager.didClickMoreAppsEvent -= OnClickMoreApps;
		ChartboostManager.didFailToLoadMoreAppsEvent -= OnFailLoadMoreApps;
		if (eOnCloseMA != null)
		{
			Action<bool, bool> eOnCloseM_ = eOnCloseMA;
			eOnCloseMA = null;
			// A load failure reports (false, false), the same as when the plugin is absent.
			eOnCloseM_(false, false);
		}
	}
	
	private void OnInterstitialClosed(string p)
	{
		ChartboostManager.didCloseInterstitialEvent -= OnInterstitialClosed;
		ChartboostManager.didFailToLoadInterstitialEvent -= OnInterstitialFailed;
		ChartboostManager.didClickInterstitialEvent -= OnInterstitialClicked;
		if (eOnClose != null)
		{
			Action<bool, bool> eOnClose_ = eOnClose;
			eOnClose = null;
			eOnClose_(true, false);
		}
	}
	private void OnInterstitialFailed(string e)
	{
		ChartboostManager.didCloseInterstitialEvent -= OnInterstitialClosed;
		ChartboostManager.didFailToLoadInterstitialEvent -= OnInterstitialFailed;
		ChartboostManager.didClickInterstitialEvent -= OnInterstitialClicked;
		if (eOnClose != null)
		{
			Action<bool, bool> eOnClose_ = eOnClose;
			eOnClose = null;
			eOnClose_(false, false);
		}
	}
	private void OnInterstitialClicked(string p)
	{
		ChartboostManager.didCloseInterstitialEvent -= OnInterstitialClosed;
		ChartboostManager.didFailToLoadInterstitialEvent -= OnInterstitialFailed;
		ChartboostManager.didClickInterstitialEvent -= OnInterstitialClicked;
		if (eOnClose != null)
		{
			Action<bool, bool> eOnClose_ = eOnClose;
			eOnClose = null;
			// A click reports (true, true) and also ends the request, so a close that follows is
			// no longer received.
			eOnClose_(true, true);
		}
	}
}
