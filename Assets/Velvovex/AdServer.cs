#region Using Directives

using UnityEngine;

using System;
using System.IO;
using System.Linq;

using System.Collections;
using System.Collections.Generic;

using System.Diagnostics;
using System.Security.Permissions;
using Microsoft.Win32;

#endregion

namespace Velvovex
{
	/// <summary>
	/// Holds all of its state in static fields, so there is one ad setup per process, and every
	/// coroutine it starts runs on customManager.
	/// </summary>
	public static class AdServer
	{
		/// <summary>
		/// Each value is a single bit, so a record's "type" field can enable several networks at
		/// once; ShowInterstitialWithProps keeps a queued network only when (type &amp; value) ==
		/// value, so a type of 5 (bits 0 and 2) enables the first and third members.
		/// </summary>
		public enum AdServerInterstitialType : int
		{
			Chartboost = 1 << 0,
			AdBuddiz = 1 << 1,
			AppSponsor = 1 << 2,
			AdMob = 1 << 3,
			ChartboostAppWall = 1 << 4,
			Upsight = 1 << 5,
			Revmob = 1 << 6,
		}
		/// <summary>
		/// One stops after the first network that reports it was shown and tries the enabled
		/// networks in random order; Queue walks the enabled networks in queue order and moves on
		/// to the next one after each close, shown or not.
		/// </summary>
		public enum AdServerShowType : int
		{
			One = 0,
			Queue = 1,
		}
		/// <summary>
		/// Read from a banner record's "pivot" field as a byte; the nine values map a 3x3 grid row
		/// by row, so 6 is BottomLeft.
		/// </summary>
		public enum AdServerBannerPivot : int
		{
			TopLeft = 0,
			Top = 1,
			TopRight = 2,
			Left = 3,
			Center = 4,
			Right = 5,
			BottomLeft = 6,
			Bottom = 7,
			BottomRight = 8,
		}

		private const float TIMEOUT_FOR_STATUP_INTERSTITIAL = 4F;

		/// <summary>
		/// Resources.Load takes a path relative to a Resources folder without its extension, which
		/// is why LoadPropertesFromLocal uses "AdServer/AdServerDefaultProps" for the file in
		/// PACKED_FILE_DIRECTORY.
		/// </summary>
		internal const string PACKED_FILE_NAME = "AdServerDefaultProps";
		internal const string PACKED_FILE_PATH = "Assets/Resources/AdServer/AdServerDefaultProps.txt";
		internal const string PACKED_FILE_DIRECTORY = "Assets/Resources/AdServer/";
		public const string PACKED_HOTLINK_ICON_PATH = "Assets/Resources/AdServer/DefaultHotLinkIcon.png";

		public const string ADSERVER_VERSION = "v1.5";

		/// <summary>
		/// Set by Init and also used there to name the local data folder.
		/// </summary>
		public static int ApplicationCode { get; private set; }
		/// <summary>
		/// Init does not set this; LoadProperties sets it only after the local properties have been
		/// read, so calls made between Init and the end of that load see false.
		/// </summary>
		public static bool isInited { get; private set; }

		internal static bool DevMode { get; set; }
		internal static bool DebugMode { get; set; }

		/**
		 * Интерстишл открыт.
		 * Пока интерстишл открыт, новые интерстишілы не могут быть открыты
		 */
		public static bool isInterstitialOpened { get; private set; }

		[Obsolete("Deprecated. Use isInterstitialOpened")]
		public static bool isMoreAppsOpened 
		{ 
			get 
			{ 
				return isInterstitialOpened;
			} 
		}

		/// <summary>
		/// Gate for the startup and periodic interstitials; Init resets it to false and only
		/// EnablePluginWork sets it to true.
		/// </summary>
		public static bool PluginIsWorked { get; private set; }

		private static AdServerCustomManager customManager;

		/// <summary>
		/// Init builds "&lt;persistentDataPath&gt;/&lt;code&gt;d/" and then appends "_p" here; for
		/// code 42 this is ".../42d/_p".
		/// </summary>
		private static string localFile;
		/// <summary>
		/// The folder without the "_p" suffix, e.g. ".../42d/"; hotlink icons are stored in it as
		/// "&lt;bundle&gt;.png".
		/// </summary>
		private static string localIconFilePrefix;

		/// <summary>
		/// The network the most recent show attempt picked; the close callbacks read it for their
		/// tracking calls, so it always names the latest attempt, not the first.
		/// </summary>
		private static AdServerInterstitialType CurrentOpenedInterstitial;

		/**
		 * Менеджер, который будет генерировать эвенты в другие скрипты.
		 */
		public static AdServerCustomManager AdServerManager 
		{
			get
			{
				return customManager;
			}
		}

		/**
		 * В данный момент может быть только один интерстишл с типом interval
		 */
		private static AdServerProperty timeIntervalInterstitial_props;
		/// <summary>
		/// Copy of the "tap" record taken by ParseProperties; stays a default struct when that
		/// record is missing, in which case isEnabled reads false.
		/// </summary>
		private static AdServerProperty tapIntervalInterstitial_props;

		/// <summary>
		/// Filled by ParseProperties; hotlink methods are called on this static field directly, so
		/// the hotlink cache they build stays stored in the field rather than in a temporary copy.
		/// </summary>
		internal static AdServerProperty LinksProperties;
		internal static AdServerProperty AppProperties;
		/// <summary>
		/// Array filled by AdServerUtils.ParseProperties; null until the local load has run, which
		/// makes FindScreenAdProperties return null.
		/// </summary>
		internal static AdServerProperty[] ScreenAdsProperties;
		internal static AdServerProperty[] BannersProperties;

		/// <summary>
		/// Push records parsed with the rest and handed to AdServerPushes.StartWithPushes right
		/// after parsing.
		/// </summary>
		internal static AdServerProperty[] _pushes = null;
		
		#region Init State vars

		/// <summary>
		/// Set once the startup interstitial is shown and never cleared in this class, so the
		/// startup ad runs at most once per process.
		/// </summary>
		private static bool startupInterstitialAlreadyOpened  = false;
		/// <summary>
		/// Set on the first OnCloseInterstitial that shows the "end" ad and never cleared here, so
		/// later calls let the app close.
		/// </summary>
		private static bool onCloseInterstitialOpened = false;

		/// <summary>
		/// Seconds accumulated toward the "interval" record's threshold; reset to zero when the
		/// interval ad closes or the timer is disabled.
		/// </summary>
		private static float timeIntervalInterstitial_timer = 0F;
		private static bool timeIntervalInterstitial_enabled = false;

		/// <summary>
		/// Taps accumulated toward the "tap" record's threshold; reset to zero on close or when
		/// disabled.
		/// </summary>
		private static int tapIntervalInterstitial_taps = 0;
		private static bool tapIntervalInterstitial_enabled = false;
		
		/// <summary>
		/// Per-name call counts for custom interstitials; ShowInterstitial uses them to show only
		/// every Nth call.
		/// </summary>
		private static Dictionary<string, int> InterstitialShowNums = new Dictionary<string, int>();

		#endregion

		/**
		 * Если это интерстишл оn close, то не показывается через период.
		 */
		public static bool EnableShowTimePeriodicInterstitial { get; set; }
		public static bool EnableShowTapPeriodicInterstitial { get; set; }
		/// <summary>
		/// Write-only shortcut that sets both the time and the tap switches to the same value.
		/// </summary>
		public static bool EnableShowPeriodicInterstitial
		{
			set
			{
				EnableShowTapPeriodicInterstitial = value;
				EnableShowTimePeriodicInterstitial = value;
			}
		}

		public static bool StartInterstitialsOpened
		{
			get
			{
				return startupInterstitialAlreadyOpened;
			}
		}

		public static bool CloseInterstitialOpened
		{
			get
			{
				return onCloseInterstitialOpened;
			}
		}

		//Если не было полной загрузки, пытаемся инициализировать с локальными параметрами
		private static bool DataLoadedFromServer = false;
		//Посылалось ли обновление параметров (с интернета)
		private static bool ActualPropertiesLoadedEvented = false;

        private static int AppIconCurrentVersion = -1;

		#region Work with Unity3D application

		/// <summary>
		/// Init relies on this running before it starts the loading coroutine, because coroutines
		/// and EVENT both need the manager; a second call keeps the existing manager and only logs
		/// a warning.
		/// </summary>
		private static void CreateCustomManager()
		{
			if (customManager == null)
			{
				customManager = PluginsManager.Instance.AddCustomManager<AdServerCustomManager>();
				customManager.name = "AdServerCM";
			}
			else
			{
				AdServerUtils.LogWarning("Duplicate creating custom manager for AdServer. Check that.");
			}
		}

		/// <summary>
		/// Sends the named message to the manager object; DontRequireReceiver keeps a missing
		/// handler from logging an error, and events raised before the manager exists are dropped.
		/// </summary>
		private static void EVENT(string eventName)
		{
			if (customManager != null)
			{
				customManager.SendMessage(eventName, SendMessageOptions.DontRequireReceiver);
			}
		}

		#endregion

		#region Init method

		/// <summary>
		/// Resets the session state, prepares the local folder and tracker, creates the manager and
		/// starts LoadProperties; loading finishes later, and only then do isInited and
		/// DataLoadedFromServer become true.
		/// </summary>
		internal static void Init(string serverAddress, int applicationCode)
		{
			// The guard reads isInited, which LoadProperties sets, not this method.
			if (isInited)
			{
				AdServerUtils.LogWarning("Duplicate initialization for AdServer. Check that.");
				AdServerUtils.trackEvent("AdServer", "Plugin", "Duplicate initialization");
				return;
			}
			
			ApplicationCode = applicationCode;

			isInterstitialOpened = false;

			// Directory.CreateDirectory runs only when the folder is absent, so repeated launches
			// reuse the same folder.
			localFile = Application.persistentDataPath + "/" + applicationCode + "d/";
            if (!Directory.Exists(localFile))
			{
				Directory.CreateDirectory(localFile);
			}

			localIconFilePrefix = localFile;

			localFile += "_p";

			PluginIsWorked = false;
			// Both periodic kinds start switched on; callers can turn them off later through the
			// Enable properties.
			EnableShowPeriodicInterstitial = true;
			DataLoadedFromServer = false;
			ActualPropertiesLoadedEvented = false;

			DevMode = false; 
			DebugMode = false;

			//-------------------------------------------
			
			AdServerUtils.InitTracker();
			AdServerUtils.trackEvent("AdServer", "Plugin", "Init plugin");

			//-------------------------------------------

			CreateCustomManager();
			// The coroutine runs on the manager object, so loading proceeds across frames after
			// Init has returned.
			customManager.StartCoroutine(LoadProperties());

			//-------------------------------------------
		}

		#endregion

		#region Searching properties

		/// <summary>
		/// Linear search by record name; the first match wins, and the result is null when the
		/// array is missing or no name matches (a warning is logged only in the no-match case).
		/// fromProps lets a caller search another array in place of ScreenAdsProperties; the
		/// returned struct is a copy.
		/// </summary>
		public static AdServerProperty?FindScreenAdProperties(string adName, AdServerProperty[] fromProps = null)
		{
			var props = fromProps;
			if (props == null)
			{
				props = ScreenAdsProperties;
			}

			if (props == null)
			{
				return null;
			}

			for (int i = 0; i < props.Length; i++)
			{
				// scrAd_Custom_name yields an empty string when "name" is absent, so Equals never
				// runs on null here; an adName of "" matches such nameless records.
				if (props[i].scrAd_Custom_name.Equals(adName))
				{
					return props[i];
				}
			}

			AdServerUtils.LogWarning_E("Properties for screenAd '" + adName + "' not founded");
			return null;
		}

		/// <summary>
		/// Same search as FindScreenAdProperties over BannersProperties; it matches on
		/// scrAd_Custom_name, which reads the same "name" key as ban_Custom_name.
		/// </summary>
		public static AdServerProperty?FindBannerAdProperties(string adName, AdServerProperty[] fromProps = null)
		{
			var props = fromProps;
			if (props == null)
			{
				props = BannersProperties;
			}

			if (props == null)
			{
				return null;
			}

			for (int i = 0; i < props.Length; i++)
			{
				if (props[i].scrAd_Custom_name.Equals(adName))
				{
					return props[i];
				}
			}

			AdServerUtils.LogWarning_E("Properties for bannerAd '" + adName + "' not founded");
			return null;
		}

		internal static AdServerProperty GetApplicationProperties()
		{
			return AppProperties;
		}

		#endregion

		#region Interstitials

		/// <summary>
		/// Builds a stack of actions in finalOnClose: index 0 is the closer that clears the open
		/// flag, raises the closed event and calls onClose, and each later entry tries one network.
		/// FinalOnCloseIterator is passed to every network as its close callback, so each close
		/// pops and runs the next action until the closer runs. Returns true when at least one
		/// network was enabled, false if already open, offline or none enabled.
		/// </summary>
		private static bool ShowInterstitialWithProps(AdServerProperty prop, Action onClose)
		{
			// Only one interstitial may be open; the second request is dropped without calling
			// onClose.
			if (isInterstitialOpened)
			{
				AdServerUtils.LogWarning_E("Intertitial already opened. New interstitial canceled");
				return false;
			}

			AdServerInterstitialType type = prop.scrAd_InterstitialType;
			AdServerShowType showType = prop.scrAd_StartShowType;

			// The closer must stay at index 0: the iterator pops from the end for the next attempt
			// and jumps to index 0 when a One-mode network has been shown.
			List<Action> finalOnClose = new List<Action>();
			finalOnClose.Add(() =>
			{
				isInterstitialOpened = false;
				EVENT("AdServer_OnInterstitialClosed");

				if (onClose != null)
				{
					onClose.Invoke();
				}
			});

			// Called with (shown, clicked) after each attempt. The tracking calls fire only while
			// isInterstitialOpened is true, so a network missing its plugin, which clears the flag
			// first, is not counted as failed. In Queue mode, or when nothing was shown, it runs
			// the last action; in One mode after a success it clears the stack and runs only the
			// closer.
			Action<bool, bool> FinalOnCloseIterator = (shown, clicked) =>
			{
				if (!shown && isInterstitialOpened)
				{
					AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Failed to open");
				}
				if (shown && isInterstitialOpened)
				{
					AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Succes opened");
				}
				if (isInterstitialOpened && clicked)
				{
					AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Clicked");
					AdServerUtils.trackAppAllEvent("Clicks", CurrentOpenedInterstitial.ToString());
				}

				if (showType == AdServerShowType.Queue ||
					!shown)
				{
					// An empty stack means the closer has already run, so a late extra callback
					// does nothing.
					if (finalOnClose.Count > 0)
					{
						var l = finalOnClose[finalOnClose.Count - 1];
						finalOnClose.RemoveAt(finalOnClose.Count - 1);
						l.Invoke();
					}
				}
				else
				{
					if (finalOnClose.Count > 0)
					{
						var l = finalOnClose[0];
						finalOnClose.Clear();
						l.Invoke();
					}
				}
			};

			// This check runs after the actions are built but before any has started; onClose is
			// called directly, without the closed event.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				isInterstitialOpened = false;

				AdServerUtils.LogWarning_E("Internet not reachable. Interstitial canceled");
				if (onClose != null)
				{
					onClose.Invoke();
				}
				return false;
			}

			List<AdServerInterstitialType> parsedTypes = new List<AdServerInterstitialType>();
			List<AdServerInterstitialType> parsedTypes_copy = new List<AdServerInterstitialType>();

			// scrAd_Queue gives the network order from the record's "q" list; filtering by the
			// type bits keeps that order, so queue [8, 1] with type 9 keeps both, with the value 8
			// first.
			AdServerInterstitialType[] queue = prop.scrAd_Queue.ToArray();
			for (int i = 0; i < queue.Length; i++)
			{
				if ((type & queue[i]) == queue[i])
				{
					parsedTypes.Add(queue[i]);
					parsedTypes_copy.Add(queue[i]);
				}
			}

			switch (showType)
			{
				case AdServerShowType.One:
					{
						// Each pass picks a random remaining network, pushes its action and
						// removes it, so the stack holds a random permutation; for networks A and
						// C the order might be [closer, C, A], and A is tried first.
						while (parsedTypes_copy.Count > 0)
						{
							int index = UnityEngine.Random.Range(0, parsedTypes_copy.Count);
							switch(parsedTypes_copy[index])
							{
								case AdServerInterstitialType.Chartboost:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.Chartboost;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

										// When the network's plugin is absent the flag is cleared
										// before the iterator call, so no failure is tracked and
										// the next action runs straight away.
										if (!AdBuddizChartboostInterstitialDummy.HasChartboost)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenInterstitial(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.AdBuddiz:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.AdBuddiz;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");
										
										if (!AdBuddizChartboostInterstitialDummy.HasAdBuddiz)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AdBuddizChartboostInterstitialDummy.AdBuddizHelper.OpenInterstitial(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.AppSponsor:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.AppSponsor;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");
										
										if (!AppSponsorDummy.HasAppSponsorPlugin)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AppSponsorDummy.AppSponsorPlugin.OpenInterstitial(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.AdMob:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.AdMob;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");
										
										if (!AdMobDummy.HasAdMobPlugin)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AdMobDummy.AdMobPlugin.OpenInterstitial(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.ChartboostAppWall:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.ChartboostAppWall;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");
										
										if (!AdBuddizChartboostInterstitialDummy.HasChartboost)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenMoreApps(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.Upsight:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.Upsight;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

										if (!UpsightDummy.UpsightPlugin.Present)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											UpsightDummy.UpsightPlugin.sendContentRequest(prop.scrAd_Custom_name, true, FinalOnCloseIterator, true, null);
										}
									});
								}
								break;
								case AdServerInterstitialType.Revmob:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.Revmob;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

										if (!RevMobDummy.RevmobPlugin.Present)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											RevMobDummy.RevmobPlugin.ShowFullScreen(prop.scrAd_Custom_name, FinalOnCloseIterator);
										}
									});
								}
								break;
							}

							parsedTypes_copy.RemoveAt(index);
						}
					}break;
				default:
					{
						// Pushing in reverse makes the pops follow queue order: for [A, B] the
						// stack becomes [closer, B, A], so A runs first, then B, then the closer.
						for (int i = parsedTypes.Count - 1; i > -1; i--)
						{
							switch(parsedTypes[i])
							{
								case AdServerInterstitialType.Chartboost:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.Chartboost;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");
										
										if (!AdBuddizChartboostInterstitialDummy.HasChartboost)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenInterstitial(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.AdBuddiz:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.AdBuddiz;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

										if (!AdBuddizChartboostInterstitialDummy.HasAdBuddiz)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AdBuddizChartboostInterstitialDummy.AdBuddizHelper.OpenInterstitial(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.AppSponsor:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.AppSponsor;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

										if (!AppSponsorDummy.HasAppSponsorPlugin)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AppSponsorDummy.AppSponsorPlugin.OpenInterstitial(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.AdMob:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.AdMob;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

										if (!AdMobDummy.HasAdMobPlugin)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AdMobDummy.AdMobPlugin.OpenInterstitial(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.ChartboostAppWall:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.ChartboostAppWall;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

										if (!AdBuddizChartboostInterstitialDummy.HasChartboost)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenMoreApps(FinalOnCloseIterator);
										}
									});
								}
								break;
								case AdServerInterstitialType.Upsight:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.Upsight;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

										if (!UpsightDummy.UpsightPlugin.Present)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											UpsightDummy.UpsightPlugin.sendContentRequest(prop.scrAd_Custom_name, true, FinalOnCloseIterator, true, null);
										}
									});
								}
								break;
								case AdServerInterstitialType.Revmob:
								{
									finalOnClose.Add(() =>
									{
										isInterstitialOpened = true;

										CurrentOpenedInterstitial = AdServerInterstitialType.Revmob;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

										if (!RevMobDummy.RevmobPlugin.Present)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											FinalOnCloseIterator(false, false);
										}
										else
										{
											RevMobDummy.RevmobPlugin.ShowFullScreen(prop.scrAd_Custom_name, FinalOnCloseIterator);
										}
									});
								}
								break;
							}
						}
					}break;
			}
			
			// The flag is still false here, so this call tracks nothing and just pops the first
			// action; with no enabled networks it pops the closer, which raises the closed event
			// and calls onClose before false is returned.
			FinalOnCloseIterator(false, false);
			if (parsedTypes.Count > 0)
			{
				EVENT("AdServer_OnInterstitialOpen");
				return true;
			}

			return false;
		}

		/// <summary>
		/// Picks one network by weighted chance for the periodic ads and does not chain to another
		/// when that one fails. Each "info" chance value is a weight: with weights 2 for the first
		/// checked network, 1 for the second and 0 for the rest, the total is 3 and rand in [0, 3)
		/// picks the first when below 2, else the second when rand - 2 &lt;= 1.
		/// </summary>
		private static void ShowIntervalInterstitialWithProps(AdServerProperty prop, Action onClose)
		{
			if (isInterstitialOpened)
			{
				AdServerUtils.LogWarning_E("Intertitial already opened. New interstitial canceled");
				return;
			}

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				isInterstitialOpened = false;

				AdServerUtils.LogWarning_E("Internet not reachable. Interstitial canceled");
				if (onClose != null)
				{
					onClose.Invoke();
				}
				return;
			}

			// Sum of the seven chance weights read from the record's "info" object; weights need
			// not add up to 1 or 100 because rand is scaled by their sum.
			float totalChance = prop.scrAd_Interval_Chance(AdServerInterstitialType.AdBuddiz) +
								prop.scrAd_Interval_Chance(AdServerInterstitialType.Chartboost) +
								prop.scrAd_Interval_Chance(AdServerInterstitialType.AppSponsor) +
								prop.scrAd_Interval_Chance(AdServerInterstitialType.AdMob) +
								prop.scrAd_Interval_Chance(AdServerInterstitialType.ChartboostAppWall) +
								prop.scrAd_Interval_Chance(AdServerInterstitialType.Upsight) +
								prop.scrAd_Interval_Chance(AdServerInterstitialType.Revmob);

			float rand = UnityEngine.Random.value * totalChance;

			// Single close callback for the chosen network: after tracking it always clears the
			// open flag, raises the interval close event and calls onClose, which the callers use
			// to reset their counters.
			Action<bool, bool> finalOnClose = (shown, clicked) =>
			{
				if (!shown && isInterstitialOpened)
				{
					AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Failed to open");
				}
				if (shown && isInterstitialOpened)
				{
					AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Succes opened");
				}
				if (isInterstitialOpened && clicked)
				{
					AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Clicked");
					AdServerUtils.trackAppAllEvent("Clicks", CurrentOpenedInterstitial.ToString());
				}

				isInterstitialOpened = false;

				EVENT("AdServer_OnIntervalInterstitialClose");
				
				if (onClose != null)
				{
					onClose.Invoke();
				}
			};

			// Set before the plugin call so the tracking checks inside finalOnClose see the ad as
			// open.
			isInterstitialOpened = true;

			EVENT("AdServer_OnIntervalInterstitialOpen");

			// The first test uses < and the later ones <=; with all weights zero rand is 0, the
			// first test fails and the second network's branch is taken.
			if (rand < prop.scrAd_Interval_Chance(AdServerInterstitialType.Chartboost))
			{	
				CurrentOpenedInterstitial = AdServerInterstitialType.Chartboost;
				AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

				if (!AdBuddizChartboostInterstitialDummy.HasChartboost)
				{
					AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
					isInterstitialOpened = false;
					finalOnClose(false, false);
				}
				else
				{
					AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenInterstitial(finalOnClose);
				}
			}
			else
			{
				// Subtracting each checked weight moves rand into the next network's band, so each
				// test compares against that network's own weight only.
				rand -= prop.scrAd_Interval_Chance(AdServerInterstitialType.Chartboost);
				if (rand <= prop.scrAd_Interval_Chance(AdServerInterstitialType.AdBuddiz))
				{						
					CurrentOpenedInterstitial = AdServerInterstitialType.AdBuddiz;
					AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

					if (!AdBuddizChartboostInterstitialDummy.HasAdBuddiz)
					{
						AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
						isInterstitialOpened = false;
						finalOnClose(false, false);
					}
					else
					{
						AdBuddizChartboostInterstitialDummy.AdBuddizHelper.OpenInterstitial(finalOnClose);
					}
				}
				else
				{
					rand -= prop.scrAd_Interval_Chance(AdServerInterstitialType.AdBuddiz);
					if (rand <= prop.scrAd_Interval_Chance(AdServerInterstitialType.AppSponsor))
					{						
						CurrentOpenedInterstitial = AdServerInterstitialType.AppSponsor;
						AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

						if (!AppSponsorDummy.HasAppSponsorPlugin)
						{
							AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
							isInterstitialOpened = false;
							finalOnClose(false, false);
						}
						else
						{
							AppSponsorDummy.AppSponsorPlugin.OpenInterstitial(finalOnClose);
						}
					}
					else
					{
						rand -= prop.scrAd_Interval_Chance(AdServerInterstitialType.AppSponsor);
						if (rand <= prop.scrAd_Interval_Chance(AdServerInterstitialType.AdMob))
						{							
							CurrentOpenedInterstitial = AdServerInterstitialType.AdMob;
							AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");

							if (!AdMobDummy.HasAdMobPlugin)
							{
								AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
								isInterstitialOpened = false;
								finalOnClose(false, false);
							}
							else
							{
								AdMobDummy.AdMobPlugin.OpenInterstitial(finalOnClose);
							}
						}
						else
						{
							rand -= prop.scrAd_Interval_Chance(AdServerInterstitialType.AdMob);
							if (rand <= prop.scrAd_Interval_Chance(AdServerInterstitialType.ChartboostAppWall))
							{					
								CurrentOpenedInterstitial = AdServerInterstitialType.ChartboostAppWall;
								AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");
								
								if (!AdBuddizChartboostInterstitialDummy.HasChartboost)
								{
									AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
									isInterstitialOpened = false;
									finalOnClose(false, false);
								}
								else
								{
									AdBuddizChartboostInterstitialDummy.ChartBoostHelper.OpenMoreApps(finalOnClose);
								}
							}
							else
							{
								rand -= prop.scrAd_Interval_Chance(AdServerInterstitialType.ChartboostAppWall);
								if (rand <= prop.scrAd_Interval_Chance(AdServerInterstitialType.Upsight))
								{					
									CurrentOpenedInterstitial = AdServerInterstitialType.Upsight;
									AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");
				
									if (!UpsightDummy.UpsightPlugin.Present)
									{
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
										isInterstitialOpened = false;
										finalOnClose(false, false);
									}
									else
									{
										UpsightDummy.UpsightPlugin.sendContentRequest(prop.scrAd_Custom_name, true, finalOnClose, true, null);
									}
								}
								else
								{
									rand -= prop.scrAd_Interval_Chance(AdServerInterstitialType.Upsight);
									if (rand <= prop.scrAd_Interval_Chance(AdServerInterstitialType.Revmob))
									{					
										CurrentOpenedInterstitial = AdServerInterstitialType.Revmob;
										AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Try open interstitial");
				
										if (!RevMobDummy.RevmobPlugin.Present)
										{
											AdServerUtils.trackAppEvent(CurrentOpenedInterstitial.ToString(), "Interstitial not supported");
											isInterstitialOpened = false;
											finalOnClose(false, false);
										}
										else
										{
											RevMobDummy.RevmobPlugin.ShowFullScreen(prop.scrAd_Custom_name, finalOnClose);
										}
									}
									else
									{
										//Error, do nothing
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the count before incrementing, so the first call for a name returns 0, the
		/// second 1, and so on.
		/// </summary>
		private static int IncShowNumForInterstitial(string interstitialCode)
		{
			if (!InterstitialShowNums.ContainsKey(interstitialCode))
			{
				InterstitialShowNums.Add(interstitialCode, 0);
			}

			int num = InterstitialShowNums[interstitialCode];
			InterstitialShowNums[interstitialCode] = num + 1;

			return num;
		}

		#endregion

		#region Interstitial initialisation 

		/**
		 * Показать стартовый интерстишл
		 */
		private static void ShowStartupInterstitial()
		{
			if (startupInterstitialAlreadyOpened)
			{
				return;
			}
			
			// Each call starts a new coroutine; the flag checked above only changes after the
			// delay, so repeated calls during the wait start several coroutines.
			customManager.StartCoroutine(ShowStartupInterstitialCoroutine());
		}

		/// <summary>
		/// Waits the "start" record's delay in seconds, then shows it once. The flag is checked
		/// again after the wait because UpdatePlugin may have started several of these coroutines;
		/// the first to finish sets the flag and the others exit. If the record is missing or
		/// disabled the coroutine ends at once and the flag stays false.
		/// </summary>
		private static IEnumerator ShowStartupInterstitialCoroutine()
		{
			var StatupAdProp = FindScreenAdProperties("start");
			var enabled = StatupAdProp != null && StatupAdProp.Value.isEnabled;

			if (!enabled)
			{
				yield break;
			}

			var prop = StatupAdProp.Value;
			yield return new WaitForSeconds(prop.scrAd_StartDelay);

			if (startupInterstitialAlreadyOpened)
			{
				yield break;
			}

			startupInterstitialAlreadyOpened = true;

			// The return value is ignored; the startup counts as used even when no network could
			// show.
			ShowInterstitialWithProps(prop, () =>
			{
				EVENT("AdServer_OnStartupInterstitialClosed");
			});
		}

		/**
		 * Интерстишл не обязательно должен работать. Зависит от AdBuddiz или Chartboost
		 */
		public static bool ShowInterstitial(string interstitialCode, Action OnClosed)
		{
			var customAdProp = FindScreenAdProperties(interstitialCode);
			var custom = customAdProp != null && customAdProp.Value.isEnabled && customAdProp.Value.scrAd_isCustom;

			if (!custom)
			{
				//Асервер не работает, интерстишл не работает
				return false;
			}

			AdServerProperty prop = customAdProp.Value;
			int period = prop.scrAd_Custom_period;

			int num = IncShowNumForInterstitial(interstitialCode);
			if (period <= 0 || num % period == 0)
			{
				return ShowInterstitialWithProps(prop, OnClosed);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true when the app may close now and false when an interstitial is open or was
		/// just started. The first call with an enabled "end" record shows it and returns false;
		/// since onCloseInterstitialOpened then stays set, later calls return true once no ad is
		/// open. Offline, before loading finishes or without an enabled "end" record it returns
		/// true at once.
		/// </summary>
		public static bool OnCloseInterstitial()
		{
			if (!isInited || Application.internetReachability == NetworkReachability.NotReachable)
			{
				return true;
			}

			var OnCloseAdProp = FindScreenAdProperties("end");
			var enabled = OnCloseAdProp != null && OnCloseAdProp.Value.isEnabled;

			if (!enabled)
			{
				//Асервер не работает, интерстишл не работает
				return true;
			}

			if (isInterstitialOpened)
			{
				return false;
			}

			// A true result from the helper's CanCloseMoreApps also lets the app close without
			// showing the "end" ad.
			if (AdBuddizChartboostInterstitialDummy.ChartBoostHelper.CanCloseMoreApps() ||
				 onCloseInterstitialOpened)
			{
				return true;
			}
			
			onCloseInterstitialOpened = true;
			ShowInterstitialWithProps(OnCloseAdProp.Value, null);
			return false;
		}

		#endregion
		
		#region Banner initialisation 

		/**
		 * Разрешает показывать плагин. Релевантно только при запуске
		 */ 
		public static void EnablePluginWork()
		{
			if (!PluginIsWorked)
			{
				AdServerUtils.LogInfo_E("Plugin start working");
			}
			PluginIsWorked = true;
		}

		#endregion

		#region Cross promition HotLinks

		/// <summary>
		/// Does nothing before loading finishes; an index past the list end wraps modulo the cached
		/// count in the property lookup, so index 5 over 3 links opens link 2.
		/// </summary>
		public static void ExecuteHotLink(int indx)
		{
			if (isInited)
			{
				string bundle = LinksProperties.lnk_CurrentHotLink_Bundle(indx);

				AdServerUtils.LogInfo_E("Execute hotlink " + bundle);

				AdServerUtils.trackAppAllEvent("Hotlinks", "Clicked " + bundle);
				AdServerUtils.trackAppAllEvent("Hotlinks", "All clicks");

				AdServerUtils.trackAppAllEvent("Clicks", "Hotlink " + bundle);
				AdServerUtils.trackAppAllEvent("Clicks", "All hotlinks");

				Application.OpenURL(LinksProperties.lnk_CurrentHotLink(indx));
			}
		}

		/// <summary>
		/// Должен возвращать достоверное количество иконок, если список лекально сгенерирован
		/// </summary>
		/// <returns></returns>
		public static int getCountAvailableHotlinks()
		{
			return LinksProperties.lnk_CountAvailableHotlinks();
		}

		/// <summary>
		/// icon == null, если нет иконки
		/// </summary>
		public static void GetHotLinkIcon(int indx, Action<Texture2D> onLoadIcon)
		{
			if (isInited)
			{
				customManager.StartCoroutine(LoadHotLinkIconFromLocal(indx, onLoadIcon));
			}
			else
			{
				onLoadIcon(null);
			}
		}
		
		#endregion

		/// <summary>
		/// Keeps trying the startup interstitial on each call until it has been shown; the plugin
		/// must be enabled and loading finished first.
		/// </summary>
		internal static void UpdatePlugin(float deltaTime)
		{
			if(isInited && PluginIsWorked && DataLoadedFromServer &&
				!startupInterstitialAlreadyOpened)
			{
				ShowStartupInterstitial();
			}
		}

		/// <summary>
		/// Adds deltaTime while the plugin works, no ad is open and time ads are switched on; when
		/// the total passes the record's interval (60 by default) it shows the interval ad. While
		/// the gate is closed the timer neither grows nor resets.
		/// </summary>
		internal static void UpdateTimeIntervalInterstitial(float deltaTime)
		{
			if (PluginIsWorked &&
				!isInterstitialOpened &&
				EnableShowTimePeriodicInterstitial)
			{
				// A missing or disabled "interval" record resets the timer here, so time spent
				// disabled never counts toward the next ad.
				if (timeIntervalInterstitial_enabled && timeIntervalInterstitial_props.isEnabled)
				{
					timeIntervalInterstitial_timer += deltaTime;
					if (timeIntervalInterstitial_timer > timeIntervalInterstitial_props.scrAd_TimeInterval_interval)
					{
						// Both periodic kinds are switched off while this ad is open so they
						// cannot stack; the tap switch value is saved and restored by the close
						// callback.
						timeIntervalInterstitial_enabled = false;
						AdServerUtils.LogInfo_E("Open time interval interstitial");

						bool temp_TapInterval_enabled = tapIntervalInterstitial_enabled;
						tapIntervalInterstitial_enabled = false;

						ShowIntervalInterstitialWithProps(timeIntervalInterstitial_props, () =>
						{
							timeIntervalInterstitial_timer = 0;
							timeIntervalInterstitial_enabled = true;

							tapIntervalInterstitial_enabled = temp_TapInterval_enabled;
						});
					}
				}
				else
				{
					timeIntervalInterstitial_timer = 0;
				}
			}
		}

		/// <summary>
		/// Counts taps the same way: with the default count of 15, the tap ad opens when the total
		/// reaches 16, because the test is strictly greater. While the gate is closed taps are not
		/// counted and the total is kept.
		/// </summary>
		internal static void UpdateTapIntervalInterstitial(int countTaps)
		{
			if (PluginIsWorked &&
				!isInterstitialOpened &&
				EnableShowTapPeriodicInterstitial)
			{
				if (tapIntervalInterstitial_enabled && tapIntervalInterstitial_props.isEnabled)
				{
					tapIntervalInterstitial_taps += countTaps;
					if (tapIntervalInterstitial_taps > tapIntervalInterstitial_props.scrAd_TapInterval_interval)
					{
                        AdServerUtils.LogInfo_E("Open tap interval interstitial");

						tapIntervalInterstitial_enabled = false;

						// The time switch is saved and switched off during this ad, then restored
						// on close, mirroring UpdateTimeIntervalInterstitial.
						bool temp_TimeInterval_enabled = timeIntervalInterstitial_enabled;
						timeIntervalInterstitial_enabled = false;

						ShowIntervalInterstitialWithProps(tapIntervalInterstitial_props, () =>
						{
							tapIntervalInterstitial_taps = 0;
							tapIntervalInterstitial_enabled = true;

							timeIntervalInterstitial_enabled = temp_TimeInterval_enabled;
						});
					}
				}
				else
				{
					tapIntervalInterstitial_taps = 0;
				}
			}
		}
		
		/// <summary>
		/// Only the helper with the static ChartBoostHelper is stopped, and only after loading
		/// finished.
		/// </summary>
		internal static void Stop()
		{
			if (isInited)
			{
				AdBuddizChartboostInterstitialDummy.ChartBoostHelper.Stop();
			}
		}

		#region Workflow lockic

#region Properties

		/// <summary>
		/// Runs the local load to completion, then marks the plugin initialised, raises the
		/// parameters-loaded event and sets DataLoadedFromServer, which UpdatePlugin waits for;
		/// this happens even when the resource failed to load.
		/// </summary>
		private static IEnumerator LoadProperties()
		{
			yield return customManager.StartCoroutine(LoadPropertesFromLocal());

			isInited = true;

			AdServerUtils.LogInfo_E("AdServer complete load properties");
			AdServerUtils.LogInfo_E("Wait internet connection");

			//-------------------------------------------

            ActualPropertiesLoadedEvented = true;

			EVENT("AdServer_OnLoadActualParameters");
			DataLoadedFromServer = true;			
		}	
			
		private static IEnumerator LoadPropertiesFromServer()
		{
			yield break;
		}
		
		/// <summary>
		/// Reads the bundled text resource, parses it and starts the push handler; an absent or
		/// empty resource only logs an error and leaves the properties unset.
		/// </summary>
		private static IEnumerator LoadPropertesFromLocal()
		{
			UnityEngine.Debug.Log("AdServer::Load propertes from local");
			var pack = Resources.Load("AdServer/AdServerDefaultProps") as TextAsset;

			if (pack != null && !string.IsNullOrEmpty(pack.text))
            {
                ParseProperties(pack.text);
				AdServerPushes.StartWithPushes(_pushes);
            }
            else
            {
                UnityEngine.Debug.LogError("Error load local data. ");
            }

			yield break;
		}	

#endregion

        /// <summary>
        /// The out arguments write straight into ScreenAdsProperties, BannersProperties and
        /// _pushes, while the app and link records replace the fields only when present. The
        /// "interval" and "tap" lookups must come after that because they search the freshly
        /// assigned array; each found record enables its counter from zero.
        /// </summary>
        private static void ParseProperties(string content)
        {
			AdServerProperty?AppProps, LinkProps;
            AdServerUtils.ParseProperties(content, out AppProps, out ScreenAdsProperties, out BannersProperties, out _pushes, out LinkProps);

			if (AppProps != null)
			{
				AppProperties = AppProps.Value;
			}
			
			if (LinkProps != null)
			{
				LinksProperties = LinkProps.Value;
			}

            AdServerProperty?intervalProps = FindScreenAdProperties("interval");
            if (intervalProps != null)
            {
                timeIntervalInterstitial_enabled = true;
                timeIntervalInterstitial_props = intervalProps.Value;
                timeIntervalInterstitial_timer = 0;
            }
            else
            {
                timeIntervalInterstitial_enabled = false;
                timeIntervalInterstitial_timer = 0;
            }

            AdServerProperty?tapProps = FindScreenAdProperties("tap");
            if (tapProps != null)
            {
                tapIntervalInterstitial_enabled = true;
                tapIntervalInterstitial_props = tapProps.Value;
                tapIntervalInterstitial_taps = 0;
            }
            else
            {
                tapIntervalInterstitial_enabled = false;
                tapIntervalInterstitial_taps = 0;
            }
        }

#region Loading and parseing icons

		/// <summary>
		/// Downloads an icon from link, polling once per frame, and writes it as PNG to the path in
		/// to; on success it raises AdServerNewHotLinkLoaded, and on a download error or empty link
		/// it only logs.
		/// </summary>
		private static IEnumerator LoadHotLinkIcon(string link, string to)
		{
			if (!string.IsNullOrEmpty(link))
			{
				//Начинаем загрузку иконки
				WWW www = new WWW(link);
				while (!www.isDone)
				{
					yield return null;
				}

				//Если все удачно, то сохраняем ссылку
				if (string.IsNullOrEmpty(www.error))
				{
					Texture2D icon = www.texture;
					File.WriteAllBytes(to, icon.EncodeToPNG());

					EVENT("AdServerNewHotLinkLoaded");
				}
				else
				{
					AdServerUtils.LogInfo_E("cant load icon from " + link);
				}
			}
			else
			{
				AdServerUtils.LogWarning_E("cant load icon from empty link");
			}
		}

		/// <summary>
		/// Loads a cached icon from "&lt;folder&gt;&lt;bundle&gt;.png", e.g. ".../42d/app.png". The
		/// finally block hands result to the callback when the iterator ends, so a load error still
		/// reports null; the missing-file branch reports null itself.
		/// </summary>
		private static IEnumerator LoadHotLinkIconFromLocal(int indx, Action<Texture2D> onLoadIcon)
		{
			Texture2D result = null;
			try
			{
				string path = localIconFilePrefix + LinksProperties.lnk_CurrentHotLink_Bundle(indx) + ".png";
				if (File.Exists(path))
				{
					// file URL built from the local path. In the Windows editor the path starts with
					// its drive letter, so a third slash is added in front of it.
					WWW www = new WWW("file://" + (Application.platform == RuntimePlatform.WindowsEditor ? "/" : string.Empty) + path);
					while (!www.isDone)
					{
						yield return null;
					}
					
					if (string.IsNullOrEmpty(www.error))
					{
						result = www.texture;
					}
					else
					{
						AdServerUtils.LogError("Error load local hot link icon. " + www.error);
					}
				}
				else
				{
					if (onLoadIcon != null)
					{
						onLoadIcon(null);
						// Cleared so the finally below does not call back a second time.
						onLoadIcon = null;
					}
					yield break;
				}
			}
			finally
			{
				if (onLoadIcon != null)
				{
					onLoadIcon(result);
				}
			}
		}

#endregion

		#endregion

        /// <summary>
        /// Serializable record of one hotlink: its bundle, icon address and icon version, with -1
        /// meaning no version yet.
        /// </summary>
        internal class AdServerHotlinkInfo
        {
            internal string bundle;
            internal string hotlinkIconPath;
            internal int hotlinkVersion = -1;

            public AdServerHotlinkInfo()
            {
            }

            /// <summary>
            /// Values go in as they are, with the version quoted as a string; version 3, bundle
            /// "a", path "p" gives {"ver":"3","bundle":"a","path":"p"}, the form load reads back.
            /// </summary>
            private string forSave()
            {
                return "{" +
                    string.Format("\"ver\":\"{0}\",\"bundle\":\"{1}\",\"path\":\"{2}\"",
                                    hotlinkVersion,
                                    bundle,
                                    hotlinkIconPath) +
                "}";
            }

            /// <summary>
            /// Returns null unless all three keys are present, "ver" is a string that parses as an
            /// int and the icon file for the bundle exists in the local folder; any cast or parse
            /// error also yields null.
            /// </summary>
            private static AdServerHotlinkInfo load(Hashtable data)
            {
                AdServerHotlinkInfo result = new AdServerHotlinkInfo();

                try
                {
                    if (data.ContainsKey("bundle") && data.ContainsKey("path") && data.ContainsKey("ver"))
                    {
                        result.bundle = (string)data["bundle"];
                        result.hotlinkIconPath = (string)data["path"];
                        result.hotlinkVersion = int.Parse((string)data["ver"]);

                        if (!File.Exists(AdServer.localIconFilePrefix + result.bundle + ".png"))
                        {
                            return null;
                        }

                        return result;
                    }
                }
                catch
                {
                    // do nothing
                }
                return null;
            }

            /// <summary>
            /// Items that are not Hashtables or fail to load are skipped, so the result may be
            /// shorter than the input.
            /// </summary>
            internal static List<AdServerHotlinkInfo> loadList(ArrayList list)
            {
                List<AdServerHotlinkInfo> result = new List<AdServerHotlinkInfo>();

                for (int i = 0; i < list.Count; i++)
                {
                    AdServerHotlinkInfo loaded;
                    try
                    {
                        loaded = load((Hashtable)list[i]);
                    }
                    catch
                    {
                        loaded = null;
                    }

                    if (loaded != null)
                    {
                        result.Add(loaded);
                    }
                }

                return result;
            }

            /// <summary>
            /// The first flag puts commas only between items; an empty list gives "[]".
            /// </summary>
            internal static string asJson(List<AdServerHotlinkInfo> list)
            {
                string result = "[";
                bool first = true;
                for (int i = 0; i < list.Count; i++)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        result += ",";
                    }

                    result += list[i].forSave();
                }
                return result + "]";
            }
        }

        /// <summary>
        /// Read-only view over one parsed JSON object; every getter falls back to a default when
        /// the key is missing or its value does not convert. Copies share the Hashtable, but the
        /// hotlink cache field belongs to each copy, so a copy taken before the cache is built will
        /// build its own.
        /// </summary>
        public struct AdServerProperty
        {
			private const int ANDROID_PLATFORM_ID = 1;
			private const int IPHONE_PLATFORM_ID = 2;
			/// <summary>
			/// Selects which platform's link entries the hotlink cache keeps and which variant the
			/// lnk_Current methods return.
			/// </summary>
			private const int CURRENT_PLATFORM_ID = ANDROID_PLATFORM_ID;

			Hashtable json;
			ArrayList hotlinkCahcedItems;
			
			public AdServerProperty(Hashtable json)
			{
				this.json = json;
				hotlinkCahcedItems = null;
			}
			
			#region Private get methods

			/// <summary>
			/// Convert.ChangeType turns stored values into T, so a string "1" read as int gives 1;
			/// a value such as "yes" throws inside and the default is returned.
			/// </summary>
			private T GetParameter<T>(string name, T defaultValue)
			{
				if (json == null || !json.ContainsKey(name))
				{
					return defaultValue;
				}
				
				try
				{
					return (T)Convert.ChangeType(json[name], typeof(T));
				}
				catch
				{
					return defaultValue;
				}
			}
			
			/// <summary>
			/// Reads from a nested object such as "info"; a parent that is not a Hashtable makes
			/// the cast throw and the default is returned.
			/// </summary>
			private T GetParameter<T>(string parent, string name, T defaultValue)
			{
				if (json == null || !json.ContainsKey(parent))
				{
					return defaultValue;
				}
				
				try
				{
					Hashtable parentObject = (Hashtable)json[parent];
					if (!parentObject.ContainsKey(name))
					{
						return defaultValue;
					}
				
					return (T)Convert.ChangeType(parentObject[name], typeof(T));
				}
				catch
				{
					return defaultValue;
				}
			}
			
			/// <summary>
			/// Reads a field from the cached hotlink list, building the cache on first use. An
			/// index past the end wraps modulo the count (5 over 3 items gives 2); a negative index
			/// throws inside the try and returns the default.
			/// </summary>
			private T GetParameter<T>(int platform, int indx, string name, T defaultValue)
			{
				if (hotlinkCahcedItems == null)
				{
					prepareCacheWithHotlinks();
				}
				
				if (hotlinkCahcedItems == null)
				{
					return defaultValue;
				}
				
				if (hotlinkCahcedItems.Count == 0)
				{
					return defaultValue;
				}
				
				if (hotlinkCahcedItems.Count <= indx)
				{
					indx %= hotlinkCahcedItems.Count;
				}
				
				try
				{
					if (!((Hashtable)hotlinkCahcedItems[indx]).ContainsKey(name))
					{
						return defaultValue;
					}
					
					return (T)Convert.ChangeType(((Hashtable)hotlinkCahcedItems[indx])[name], typeof(T));
				}
				catch
				{
					return defaultValue;
				}
			}
			
			/// <summary>
			/// First keeps the current platform's links whose bundle is not installed, so
			/// uninstalled apps are offered; if that leaves none, it keeps every link for the
			/// current platform, including ones without a bundle. With no "links" key the cache
			/// stays null and lookups return defaults.
			/// </summary>
			private void prepareCacheWithHotlinks()
			{
				if (json == null || !json.ContainsKey("links"))
				{
					hotlinkCahcedItems = null;
					return;
				}
				
				//Нужно проверить, сколько уже установленно приложений 
				//и в первую очередь вывести только неустановленный приложения
				hotlinkCahcedItems = new ArrayList();
				
				ArrayList allAppsList = (ArrayList)json["links"];
				Hashtable hlnk;
				
				//Сначала проходим по категории все неустановленные приложения
				for (int i = 0; i < allAppsList.Count; i++)
				{
					hlnk = (Hashtable)allAppsList[i];
					if (hlnk.ContainsKey("platform"))
					{
						if (hlnk["platform"].ToString() == CURRENT_PLATFORM_ID.ToString() && hlnk.ContainsKey("bundle"))
						{
							string bundle = (string)hlnk["bundle"];
							if (!AdServerUtils.HasInstalledApplication(bundle))
							{
								AdServerUtils.LogInfo_E(string.Format(
									"Application with bundle {0} not installed yet. Use this hotlink", bundle));

								hotlinkCahcedItems.Add(hlnk);
							}
							else
							{
								AdServerUtils.LogInfo_E(string.Format(
									"Application with bunlde {0} already installed. Skip hotlink for this bundle", bundle));
							}
						}
					}
				}
				
				//Фильтрация, неустановленных приложений не нашлось, используем полную категорию
				if (hotlinkCahcedItems.Count == 0)
				{
					AdServerUtils.LogInfo_E("All hotlinks already installed. Using full list");
					
					hotlinkCahcedItems.Clear();
					for (int i = 0; i < allAppsList.Count; i++)
					{
						hlnk = (Hashtable)allAppsList[i];
						if (hlnk.ContainsKey("platform"))
						{
							if (hlnk["platform"].ToString() == CURRENT_PLATFORM_ID.ToString())
							{
								hotlinkCahcedItems.Add(hlnk);
							}
						}
					}
				}
			}

			#endregion

			#region Public get properties
			#region General information props

			/// <summary>
			/// True only when "enable" converts to exactly 1; missing or unconvertible values count
			/// as disabled.
			/// </summary>
			public bool isEnabled
			{
				get{ return GetParameter("enable", 0) == 1; }
			}
			
			public int ID
			{
				get{ return GetParameter("id", -1); }
			}

#region Application name info
			
			public string AppName
			{
				get{ return GetParameter("name", string.Empty); }
			}
			
			/// <summary>
			/// Reads the same "id" key as ID but defaults to 0 in place of -1.
			/// </summary>
			public int AppCode
			{
				get{ return GetParameter("id", 0); }
			}
			
			public int AppGroup
			{
				get{ return GetParameter("group", 0); }
			}
			
			public int AppIconVersion
			{
				get{ return GetParameter("icon_version", -1); }
			}

			/// <summary>
			/// The true flag makes any use of this member a compile error.
			/// </summary>
			[Obsolete("Use lnk_AndroidHotLink", true)]
			public string AppAndroidHotLink
			{
				get{ return GetParameter("android_hotlink", string.Empty); }
			}
			
			[Obsolete("Use lnk_iOSHotLink", true)]
			public string AppiOSHotLink
			{
				get{ return GetParameter("ios_hotlink", string.Empty); }
			}

			[Obsolete("Use lnk_AndroidHotLink_Icon and lnk_iOSHotLink_Icon", true)]
			public string AppIconLink
			{
				get{ return GetParameter("icon_link", (string)null); }
			}

#endregion

#region Hotlinks info

			public string lnk_AndroidHotLink(int indx)
			{
				return GetParameter(ANDROID_PLATFORM_ID, indx, "link", string.Empty);
			}
			
			public string lnk_iOSHotLink(int indx)
			{
				return GetParameter(IPHONE_PLATFORM_ID, indx, "link", string.Empty);
			}

			public int lnk_AndroidHotLinkVersion(int indx)
			{
				return GetParameter(ANDROID_PLATFORM_ID, indx, "icon_version", -1);
			}

			public int lnk_iOSHotLinkVersion(int indx)
			{
				return GetParameter(IPHONE_PLATFORM_ID, indx, "icon_version", -1);
			}

			public string lnk_AndroidHotLink_Icon(int indx)
			{
				return GetParameter(ANDROID_PLATFORM_ID, indx, "icon", (string)null);
			}
			
			public string lnk_iOSHotLink_Icon(int indx)
			{
				return GetParameter(IPHONE_PLATFORM_ID, indx, "icon", (string)null);
			}

			public string lnk_AndroidHotLink_Bundle(int indx)
			{
				return GetParameter(ANDROID_PLATFORM_ID, indx, "bundle", (string)null);
			}
			
			public string lnk_iOSHotLink_Bundle(int indx)
			{
				return GetParameter(IPHONE_PLATFORM_ID, indx, "bundle", (string)null);
			}
			
			/// <summary>
			/// Resolve to the Android variants because CURRENT_PLATFORM_ID is the Android id.
			/// </summary>
			public string lnk_CurrentHotLink(int indx)
			{
				return lnk_AndroidHotLink(indx);
			}

			public string lnk_CurrentHotLink_Icon(int indx)
			{
				return lnk_AndroidHotLink_Icon(indx);
			}
	
			public string lnk_CurrentHotLink_Bundle(int indx)
			{
				return lnk_AndroidHotLink_Bundle(indx);
			}
	
			public int lnk_CurrentHotLink_IconVersion(int indx)
			{
				return lnk_AndroidHotLinkVersion(indx);
			}

			/// <summary>
			/// Builds hotlink records from the cache; an entry whose "bundle", "icon" or
			/// "icon_version" is missing, not a string, or whose version does not parse is logged
			/// and skipped.
			/// </summary>
			internal List<AdServerHotlinkInfo> lnk_CachedHotlinks()
			{
				List<AdServerHotlinkInfo> result = new List<AdServerHotlinkInfo>();
				
				if (hotlinkCahcedItems == null)
				{
    	            prepareCacheWithHotlinks();
				}
				if (hotlinkCahcedItems != null)
				{
					for (int i = 0; i < hotlinkCahcedItems.Count; i++)
					{
						try
						{
							AdServerHotlinkInfo alloc = new AdServerHotlinkInfo();

							alloc.bundle = (string)((Hashtable)hotlinkCahcedItems[i])["bundle"];
							alloc.hotlinkIconPath = (string)((Hashtable)hotlinkCahcedItems[i])["icon"];
							alloc.hotlinkVersion = int.Parse((string)((Hashtable)hotlinkCahcedItems[i])["icon_version"]);

							AdServerUtils.LogInfo_E("Add hotlink ");
							result.Add(alloc);
						}
						catch
						{
							AdServerUtils.LogInfo_E("Exceptiuon");
						}

					}
				}
				return result;
			}
			
			/// <summary>
			/// Builds the cache on first use; returns 0 when there is no "links" key.
			/// </summary>
			public int lnk_CountAvailableHotlinks()
			{
				if (hotlinkCahcedItems == null)
				{
    	            prepareCacheWithHotlinks();
				}
				if (hotlinkCahcedItems != null)
				{
					return hotlinkCahcedItems.Count;
				}
				return 0;
			}

#endregion

#endregion

#region Screen ads props

			public bool scrAd_isStart
			{
				get{ return GetParameter("name", string.Empty) == "start"; }
			}

			public bool scrAd_isClose
			{
				get{ return GetParameter("name", string.Empty) == "end"; }
			}
			
			public bool scrAd_isTimeInterval
			{
				get{ return GetParameter("name", string.Empty) == "interval"; }
			}
			
			public bool scrAd_isTapInterval
			{
				get{ return GetParameter("name", string.Empty) == "tap"; }
			}
			
			/// <summary>
			/// True for any name outside the four reserved ones, including a missing name, which
			/// reads as an empty string.
			/// </summary>
			public bool scrAd_isCustom
			{
				get{ string val = GetParameter("name", string.Empty); return val != "end" && val != "start" && val != "tap" && val != "interval"; }
			}
			
			/// <summary>
			/// Bitmask of enabled networks; a missing "type" gives 0, so no network passes the
			/// filter in ShowInterstitialWithProps.
			/// </summary>
			public AdServerInterstitialType scrAd_InterstitialType
			{
				get{ return (AdServerInterstitialType)GetParameter("type", 0); }
			}
			
			/// <summary>
			/// Seconds for WaitForSeconds in the startup coroutine; 0 when "info" or "delay" is
			/// absent.
			/// </summary>
			public float scrAd_StartDelay
			{
				get{ return GetParameter("info", "delay", 0F); }
			}

			public AdServerShowType scrAd_StartShowType
			{
				// A missing value gives 0, which is AdServerShowType.One.
				get{ return (AdServerShowType)GetParameter("info", "showtype", 0); }
			}
			
			/// <summary>
			/// Compared with the seconds summed in UpdateTimeIntervalInterstitial; 60 when not set.
			/// </summary>
			public float scrAd_TimeInterval_interval
			{
				get{ return GetParameter("info", "interval", 60F); }
			}
			
			[Obsolete("Use scrAd_Interval_Chance(type)")]
			public float scrAd_Interval_CB_Chance
			{
				get{ return GetParameter("info", "Chartboost", 0F); }
			}
			
			[Obsolete("Use scrAd_Interval_Chance(type)")]
			public float scrAd_Interval_AB_Chance
			{
				get{ return GetParameter("info", "AdBuddiz", 0F); }
			}
			
			/// <summary>
			/// The key is the enum member's name from ToString, so each network reads its own field
			/// in "info"; a missing field counts as weight 0.
			/// </summary>
			public float scrAd_Interval_Chance(AdServerInterstitialType type)
			{
				return GetParameter("info", type.ToString(), 0F);
			}
			
			public int scrAd_TapInterval_interval
			{
				get{ return GetParameter("info", "count", 15); }
			}
			
			/// <summary>
			/// 0 by default, which ShowInterstitial treats as showing on every call.
			/// </summary>
			public int scrAd_Custom_period
			{
				get{ return GetParameter("info", "everycall", 0); }
			}
			
			public string scrAd_Custom_name
			{
				get{ return GetParameter("name", string.Empty); }
			}

			/// <summary>
			/// Each "q" entry must be a string that parses as a byte, e.g. "8", which is the bit 1
			/// &lt;&lt; 3; entries that do not parse are skipped, and the list order is kept for
			/// the show queue.
			/// </summary>
			public List<AdServerInterstitialType> scrAd_Queue
			{
				get
				{
					List<AdServerInterstitialType> res = new List<AdServerInterstitialType>();

					ArrayList list = (ArrayList)json["q"];
					if (list != null)
					{
						for (int i = 0; i < list.Count; i++)
						{
							byte t;
							if (byte.TryParse((string)list[i], out t))
							{
								res.Add((AdServerInterstitialType)t);
							}
						}
					}

					return res;
				}
			}
			
#endregion

#region Banners props

			public string ban_Custom_name
			{
				get{ return GetParameter("name", string.Empty); }
			}

			public int ban_Xoffset
			{
				get{ return GetParameter("shiftx", 0); }
			}

			public int ban_Yoffset
			{
				get{ return GetParameter("shifty", 0); }
			}

			/// <summary>
			/// Read as a byte and cast, so 6 gives BottomLeft; a missing or unconvertible value
			/// gives Center.
			/// </summary>
			public AdServerBannerPivot ban_Pivot
			{
				get{ return (AdServerBannerPivot)GetParameter<byte>("pivot", (byte)AdServerBannerPivot.Center); }
			}

#endregion

#region Push notifications

			public int push_Group
			{
				get{ return GetParameter("group", 0); }
			}

			public string push_Name
			{
				get{ return GetParameter("name", string.Empty); }
			}

			public string push_Template
			{
				get{ return GetParameter("template", string.Empty); }
			}

			public int push_StartTime
			{
				get{ return GetParameter("start_time", 0); }
			}

			public int push_Length
			{
				get{ return GetParameter("push_length", 0); }
			}

			/// <summary>
			/// Defaults to 24 when the record has no "period".
			/// </summary>
			public int push_Period
			{
				get{ return GetParameter("period", 24); }
			}

			public int push_PRiority
			{
				get{ return GetParameter("priority", 0); }
			}

#endregion

#endregion
		}
	}
}
