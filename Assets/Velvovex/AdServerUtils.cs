/*
 * Static helpers for the ad server client: they build the service request URL, check the JSON
 * response and split it into AdServerProperty values, ask the Android native plugin whether an app
 * is installed, send analytics events and write tagged log lines. Handling a response takes two
 * calls: ParseReceivedPropertiesWithoutErrors confirms the required keys, then ParseProperties
 * casts them without further checks. The static tracker is shared state, and InitTracker must set
 * it before any trackEvent call. The native plugin object is filled by the static constructor only
 * on Android device builds. The per-app analytics categories and the plugin lookup read AdServer's
 * ApplicationCode and DevMode.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Velvovex
{
    public static class AdServerUtils
    {
        private const string LOG_TAG = "AdServer";

        private const string LOG_FORMAT = "[{0}]{1}";
        /// <summary>
        /// Used by the error and warning logs: the tag in brackets, then a level word, then the
        /// message after a colon.
        /// </summary>
        private const string LOG_EW_FORMAT = "[{0}]{1}:{2}";
        #region internal api

        /// <summary>
        /// Sent as the m parameter by GetAPIURLForApplication.
        /// </summary>
        internal const int API_METHOD_GET_ALL_INFO = 1;
        /// <summary>
        /// Platform numbers sent as the p parameter; GetAPIURLForApplication picks 0 or 2 from its
        /// dev flag.
        /// </summary>
        internal const int PLATFORMS_ANDROID = 0;
        internal const int PLATFORMS_IPHONE = 1;
        internal const int PLATFORMS_DEV = 2;

        internal const string SYSTEM_NAME_START_INTERSTITIAL = "start";
        internal const string SYSTEM_NAME_CLOSE_INTERSTITIAL = "end";
        internal const string SYSTEM_NAME_TIME_INTERVAL_INTERSTITIAL = "interval";
        internal const string SYSTEM_NAME_TAP_INTERVAL_INTERSTITIAL = "tap";

        /// <summary>
        /// Top-level keys of the service response JSON, looked up by the two parse methods below.
        /// </summary>
        public const string RECEIVE_TAG_ERROR = "error";
        internal const string RECEIVE_TAG_APP = "app";
        internal const string RECEIVE_TAG_LINKS = "links";
        internal const string RECEIVE_TAG_SCREEN_ADS = "screen_ads";
        internal const string RECEIVE_TAG_BANNER_ADS = "banner_ads";
        internal const string RECEIVE_TAG_PUSHES = "pushes";
        #endregion

        #region statictics
        /// <summary>
        /// Event keys and segment names for analytics; the all-apps and AdServer categories are
        /// fixed, while the per-app categories come from the properties below.
        /// </summary>
        internal const string TRACK_CATEGORY_ALL_APP = "All Apps";
        internal const string TRACK_CATEGORY_ADSERVER = "AdServer";
        internal const string TRACK_SEGMENT_ADSERVER_PLUGIN = "Plugin";
        internal const string TRACK_SEGMENT_ADSERVER_EXCEPTIONS = "Exceptions";
        internal const string TRACK_SEGMENT_APP_CLICKS = "Clicks";
        internal const string TRACK_SEGMENT_APP_HOTLINKS = "Hotlinks";
        /// <summary>
        /// Set by InitTracker; trackEvent dereferences it, so tracking before InitTracker throws a
        /// NullReferenceException.
        /// </summary>
        internal static Countly tracker;
        #endregion

        internal static string TRACK_CATEGORY_CURRENT_APP
        {
            // Category holds the app code, so each app gets its own event key.
            get { return "App_" + AdServer.ApplicationCode; }
        }

        /// <summary>
        /// Same category with a fixed (AND) suffix whatever the platform; for application code 7 it
        /// gives App_7(AND), alongside App_7 from the property above.
        /// </summary>
        internal static string TRACK_CATEGORY_CURRENT_APP_PLATFORM
        {
            get { return "App_" + AdServer.ApplicationCode + "(AND)"; }
        }
        #region android
        /// <summary>
        /// Native plugin instance; null unless the static constructor ran on an Android device
        /// build.
        /// </summary>
        static UnityEngine.AndroidJavaObject _AndroidAdServerPlugin;

        static AdServerUtils()
        {
            // Native plugin is looked up only on Android device builds; in the Editor or elsewhere
            // _AndroidAdServerPlugin stays null.
            if (Application.platform != RuntimePlatform.Android)
                return;
            if (Application.isEditor)
                return;
            // The Java class wrapper is disposed after the call, while the returned instance
            // object is kept; DevMode is read only once, here, when the class is first used.
            using (var pluginClass = new UnityEngine.AndroidJavaClass("com.alvolor.adserverunity.AdServerUnityPlugin"))
            {
                _AndroidAdServerPlugin = pluginClass.CallStatic<UnityEngine.AndroidJavaObject>("instance", AdServer.DevMode);
            }
        }
        #endregion

        internal static void InitTracker()
        {
            // Replaces any earlier tracker reference and initializes the shared instance with a
            // server address and key.
            tracker = Countly.Instance;
            tracker.Init("https://cloud.count.ly", "YOUR_COUNTLY_APP_KEY", "1");
        }
        #region api

        /// <summary>
        /// For address X, appCode 12 and dev true the result is
        /// X/service.php?m=1&amp;app=12&amp;dev=1&amp;p=2; with dev false it ends in dev=0&amp;p=0.
        /// </summary>
        public static string GetAPIURLForApplication(string address, int appCode, bool dev)
        {
            int platform = PLATFORMS_ANDROID;
            if (dev)
            {
                platform = PLATFORMS_DEV;
            }
            // platform is 0 (Android) unless dev, when it becomes 2; dev is also sent as 1 or 0.
            return String.Format("{0}/service.php?m={1}&app={2}&dev={3}&p={4}",address, API_METHOD_GET_ALL_INFO, appCode, dev ? 1 : 0, platform);
        }
        private static string GetAdminURLForApplication(string address, int appcode)
        {
            return String.Format("{0}/admin/?page=appmanager&app={1}",address,appcode);
        }

        public static void OpenAdminPanelInBrowser(string ServerAddress, int ApplicationCode)
        {
        }


        /// <summary>
        /// Fails when the response has an error key or lacks app, banner_ads or screen_ads; links
        /// and pushes are not checked here.
        /// </summary>
        public static bool ParseReceivedPropertiesWithoutErrors(string receive, string url)
        {
            // The whole string is parsed here and parsed again in ParseProperties; this hashtable
            // is not kept.
            Hashtable hash = receive.hashtableFromJson();
            if (hash.ContainsKey(RECEIVE_TAG_ERROR) || !hash.ContainsKey(RECEIVE_TAG_APP) || !hash.ContainsKey(RECEIVE_TAG_BANNER_ADS) || !hash.ContainsKey(RECEIVE_TAG_SCREEN_ADS))
            {
                // An error key takes precedence: only its value is logged, even when required keys
                // are also missing.
                if(hash.ContainsKey(RECEIVE_TAG_ERROR))
                    LogError("Error recieve data: " + hash[RECEIVE_TAG_ERROR]);
                else
                {
                    LogError("Error receive data: unsupported format");
                    LogError_E("Recieve from - " + url);
                    LogError_E("Received format\n" + receive);
                }
                return false ;
            }
            return true;
        }

        /// <summary>
        /// Expects content that passed ParseReceivedPropertiesWithoutErrors: app, screen_ads and
        /// banner_ads are cast without checks, so a missing array becomes a null ArrayList and
        /// reading its Count throws.
        /// </summary>
        public static void ParseProperties(string content, out AdServer.AdServerProperty? app, out AdServer.AdServerProperty[] screenAds, out AdServer.AdServerProperty[] bannerAds, out AdServer.AdServerProperty[] pushes, out AdServer.AdServerProperty? links)
        {
            var dataHash = content.hashtableFromJson();

            app = new AdServer.AdServerProperty((Hashtable)dataHash[RECEIVE_TAG_APP]);
            Hashtable h = new Hashtable();
            // Links array is wrapped under a links key in its own hashtable so it can be built as
            // one AdServerProperty.
            h.Add(RECEIVE_TAG_LINKS, ( ArrayList )dataHash[RECEIVE_TAG_LINKS]);
            // If the response has no links key, the wrapped value is null, but the links key is
            // still present in the wrapper hashtable.
            links = new AdServer.AdServerProperty(h);
            
            ArrayList resArr = ( ArrayList )dataHash[RECEIVE_TAG_SCREEN_ADS];
            // Each array keeps the server's order and length; an empty JSON array gives a
            // zero-length array.
            screenAds = new AdServer.AdServerProperty[resArr.Count];
            for (int i = 0; i < resArr.Count; i++)
            {
                screenAds[i] = new AdServer.AdServerProperty((Hashtable)resArr[i]);
            }

            resArr = (ArrayList)dataHash[RECEIVE_TAG_BANNER_ADS];
            bannerAds = new AdServer.AdServerProperty[resArr.Count];
            for (int i = 0; i < resArr.Count; i++)
            {
                bannerAds[i] = new AdServer.AdServerProperty((Hashtable)resArr[i]);
            }

            // Pushes are optional in the response; when missing an empty array is returned instead
            // of null.
            resArr = (ArrayList)dataHash[RECEIVE_TAG_PUSHES];
            if (resArr != null)
            {
                pushes = new AdServer.AdServerProperty[resArr.Count];
                for (int i = 0; i < resArr.Count; i++)
                {
                    pushes[i] = new AdServer.AdServerProperty((Hashtable)resArr[i]);
                }
            }
            else
            {
                pushes = new AdServer.AdServerProperty[0];
            }
        }
        #endregion

        
        internal static bool GeneratePackedFile(string address, int appCode)
        {
            return false;
        }
        
        #region app check
        public static bool HasInstalledApplication(string bundle)
        {
            if (Application.isEditor)
            {
                // In the Editor the app is always reported as not installed.
                AdServerUtils.LogWarning_E("Check installed app. Not supported in Editor. But emulate.");
                return false;
            }
            // On non-Android builds outside the Editor the plugin stays null, so this check fails
            // and the method logs an error and reports false.
            if (_AndroidAdServerPlugin != null)
            {
                return _AndroidAdServerPlugin.Call<bool>("checkApplicationInstalled", bundle);
            }
            else
            {
                LogError("Android native plugin not initialized");
                return false;
            }
        }
        #endregion

        #region statictics
        /// <summary>
        /// Every event is sent with count 1 and the given segments, keyed by category.
        /// </summary>
        internal static void trackEvent(string category, Dictionary<string, string> segments)
        {
            var tracked_event = new CountlyEvent();
            tracked_event.Count = 1;
            tracked_event.Key = category;
            tracked_event.Segmentation = segments;
            // The tracker is null until InitTracker runs, so this call throws if tracking starts
            // first.
            tracker.PostEvent(tracked_event);
            Debug.Log("TRACKED");
        }
        internal static void trackEvent(string category, string segment, string eventName)
        {
            // The segment name maps to eventName and is the only segmentation entry.
            Dictionary<string, string> segments = new Dictionary<string, string>();
            segments.Add(segment, eventName);
            trackEvent(category, segments);
        }
        /// <summary>
        /// One call posts three events: all-apps, current app, and current app with platform
        /// suffix.
        /// </summary>
        internal static void trackAppAllEvent(string segment, string eventName)
        {
            trackEvent(TRACK_CATEGORY_ALL_APP, segment, eventName);
            trackAppEvent(segment, eventName);
        }
        internal static void trackAppEvent(string segment, string eventName)
        {
            trackEvent(TRACK_CATEGORY_CURRENT_APP, segment, eventName);
            trackEvent(TRACK_CATEGORY_CURRENT_APP_PLATFORM, segment, eventName);
        }
        internal static void trackException(Exception e)
        {
            // Only the exception message is sent, as the Exceptions segment value under the
            // AdServer category; the type and stack trace are not included.
            trackEvent(TRACK_CATEGORY_ADSERVER, TRACK_SEGMENT_ADSERVER_EXCEPTIONS, e.Message);
        }
        #endregion

        #region Prints/Logs

        /// <summary>
        /// Выводит информацию в лог
        /// </summary>
        public static void LogInfo(string text, string tag = null)
        {
            // Without a tag the default AdServer tag is used; output is "[tag]text".
            tag = (tag == null ? LOG_TAG : tag);
            Debug.Log(string.Format(LOG_FORMAT, tag, text));
        }
        
        public static void LogInfo_E(string text, string tag = null)
        {
        }

        public static void LogError(string error, string tag = null)
        {
            tag = (tag == null ? LOG_TAG : tag);
            // For the error text x with no tag, the line reads [AdServer]ERROR:x.
            Debug.LogError(String.Format(LOG_EW_FORMAT, tag, "ERROR", error));
        }

        public static void LogError_E(string error, string tag = null)
        {
        }

        public static void LogWarning(string error, string tag = null)
        {
            tag = (tag == null ? LOG_TAG : tag);
            // Same layout as LogError, with WARNING as the level word, written through
            // Debug.LogWarning.
            Debug.LogWarning(string.Format(LOG_EW_FORMAT, tag, "WARNING", error));
        }

        public static void LogWarning_E(string error, string tag = null)
        {
        }
        #endregion
    }
}
