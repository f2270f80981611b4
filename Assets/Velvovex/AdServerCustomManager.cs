/*
 * Drives the custom banner ad and the plugin's per-frame timers. Each Update advances the plugin.
 * Once AdServer is initialised, Update also advances the time interval and passes the count of new
 * mouse clicks and touches to the tap interval. Banner anchors register and unregister themselves
 * in a shared list. Each LateUpdate picks the anchor with the highest priority, and when that
 * choice changes, ShowBanner either shows the native banner at that anchor's screen position or
 * hides it. Plugin callbacks are passed on to static events, so listeners need no reference to
 * this component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Velvovex;

namespace Velvovex
{
	/// <summary>
	/// Контроллер баннеров и подготовка ресурсов. Вызывается автоматически
	/// </summary>
    public class AdServerCustomManager : MonoBehaviour
    {
        /// <summary>
        /// Событие закрытия стартового интерстешиала
        /// </summary>
        public static event System.Action OnStartupInterstitialClosed;
        /// <summary>
        /// Событие закрытия интерстешиала
        /// </summary>
        public static event System.Action OnInterstitialClosed;
        /// <summary>
        /// Событие открытия интерстешиала
        /// </summary>
        public static event System.Action OnInterstitialOpen;
        /// <summary>
        /// Событие закрытия интерстешиала, показанного по интервалу
        /// </summary>
        public static event System.Action OnIntervalInterstitialClose;
        /// <summary>
        /// Событие открытия интерстешиала, показанного по интервалу
        /// </summary>
        public static event System.Action OnIntervalInterstitialOpen;
        /// <summary>
        /// Событие загрузки актуальных параметров
        /// </summary>
        public static event System.Action OnLoadedActualPropertiesFromServer;
        /// <summary>
        /// Событие загрузки новой иконки HL
        /// </summary>
        public static event System.Action OnLoadedNewHotLinkIcon;

        /// <summary>
        /// Found lazily in Update among the children of the PluginsManager instance; the search
        /// runs again each frame while this stays null.
        /// </summary>
        AdServerPM plugin;
        /// <summary>
        /// The anchor last passed to ShowBanner, whether its banner ended up shown or hidden; null
        /// means no anchor is chosen.
        /// </summary>
        AdServerBannerAnchor currentShowedBanner = null;
        /// <summary>
        /// Filled by anchors once AdServer is initialised; the Contains checks keep each anchor in
        /// the list at most once.
        /// </summary>
        List<AdServerBannerAnchor> registredBannerAnchors = new List<AdServerBannerAnchor>();

        void Update()
        {
            if (plugin == null)
                plugin = PluginsManager.Instance.GetComponentInChildren<AdServerPM>();

            //обновляем состояние плагина
            AdServer.UpdatePlugin(Time.deltaTime);

            // The interval counters only advance after initialisation, while UpdatePlugin above
            // runs every frame regardless.
            if (AdServer.isInited)
            {
                AdServer.UpdateTimeIntervalInterstitial(Time.deltaTime);

                // Counts presses begun this frame: mouse buttons 0 to 2 plus touches in the Began
                // phase, so two fingers landing in the same frame add 2.
                int countTap = 0;
                for(int i = 0 ; i < 3 ; i ++)
                {
                    if (Input.GetMouseButtonDown(i))
                        countTap++;
                }
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.touches[i].phase == TouchPhase.Began)
                        countTap++;
                }

                // Frames with no new press skip the call, so the tap interval only ever receives
                // non-zero counts.
                if (countTap > 0)
                    AdServer.UpdateTapIntervalInterstitial(countTap);
            }
        }

        /// <summary>
        /// Anchor selection runs after every Update of the frame has finished.
        /// </summary>
        void LateUpdate()
        {
            UpdateBannerAnchors();
        }

        internal void RegistreBannerAnchor(AdServerBannerAnchor anchor)
        {
            if (!registredBannerAnchors.Contains(anchor))
                registredBannerAnchors.Add(anchor);
        }

        /// <summary>
        /// Removing the shown anchor clears the choice so the next LateUpdate can pick a
        /// replacement; removing the last anchor hides the banner at once.
        /// </summary>
        internal void UnregistreBannerAnchor(AdServerBannerAnchor anchor)
        {
            if (registredBannerAnchors.Contains(anchor))
                registredBannerAnchors.Remove(anchor);
            if(currentShowedBanner == anchor)
                currentShowedBanner = null;
            if (registredBannerAnchors.Count == 0)
                ShowBanner(null);
        }

        /// <summary>
        /// Skipped entirely while the native plugin reports no ad, so anchors registered in the
        /// meantime are first considered on the first frame that has one.
        /// </summary>
        void UpdateBannerAnchors()
        {
            if (MoPubDummy.MoPubPlugin.HasAd)
            {
                // With nothing shown, the baseline is int.MinValue. A challenger must strictly
                // exceed the baseline, so the shown anchor keeps its place on ties.
                int topPriority = int.MinValue;

                if (currentShowedBanner != null)
                    topPriority = currentShowedBanner.Priority;

                int worldPriority = topPriority;
                AdServerBannerAnchor worldAnchor = currentShowedBanner;

                // Example: shown anchor A has priority 1, and registered B and C both have 3; B
                // wins as the first to exceed 1, and C does not exceed 3, so it loses.
                for (int i = 0; i < registredBannerAnchors.Count; i++)
                {
                    if (registredBannerAnchors[i] == worldAnchor)
                        continue;
                    if (registredBannerAnchors[i].Priority > worldPriority)
                    {
                        worldPriority = registredBannerAnchors[i].Priority;
                        worldAnchor = registredBannerAnchors[i];
                    }
                }

                // ShowBanner runs only when a different anchor wins, so the native banner is not
                // shown again or repositioned on frames where the choice is unchanged.
                if (worldAnchor != currentShowedBanner || worldPriority != topPriority)
                {
                    ShowBanner(worldAnchor);
                }
            }
        }

        /// <summary>
        /// Records the anchor first, then shows the banner only if the anchor has a code, is not
        /// forced hidden, and the server properties for that code exist and are enabled; every
        /// other case, including a null anchor, falls through to HideBanner.
        /// </summary>
        void ShowBanner(AdServerBannerAnchor anchor)
        {
            currentShowedBanner = anchor;
            if (anchor != null && !string.IsNullOrEmpty(anchor.BannerCode) && !anchor.HideBannerEveryTime)
            {
                AdServer.AdServerProperty? banner = AdServer.FindBannerAdProperties(anchor.BannerCode);
                if (banner.HasValue)
                {
                    if (banner.Value.isEnabled)
                    {
                        Vector2 offset = new Vector2(banner.Value.ban_Xoffset, banner.Value.ban_Yoffset);
                        AdServer.AdServerBannerPivot pivot = banner.Value.ban_Pivot;

                        Vector2 position = GetScreenCoords(anchor, offset, pivot);

                        MoPubDummy.MoPubPlugin.ShowBanner();
                        MoPubDummy.MoPubPlugin.RepositionBanner(position);
                        return;
                    }
                }
            }
            MoPubDummy.MoPubPlugin.HideBanner();
        }

        /// <summary>
        /// Treats the banner as a 320 by 50 dp box. The pivot picks a point on it, converted to
        /// pixels by PxFromDp. That point is subtracted from the anchor's placement coordinates so
        /// it lands on the anchor, and the server offset is then added.
        /// </summary>
        Vector2 GetScreenCoords(AdServerBannerAnchor anchor, Vector2 offset, AdServer.AdServerBannerPivot pivot)
        {
            Vector2 point = Vector2.zero;
            float pivotX = 0;
            float pivotY = 0;
            // Example: Center subtracts PxFromDp(160) and PxFromDp(25); a pivot value not listed
            // here leaves both at 0, the same as TopLeft.
            switch (pivot)
            {
                case AdServer.AdServerBannerPivot.TopLeft:
                    {
                        pivotX = 0;
                        pivotY = 0;
                        break;
                    }
                case AdServer.AdServerBannerPivot.Top:
                    {
                        pivotX = DisplayMetricsAndroid.PxFromDp(320 / 2);
                        pivotY = 0;
                        break;
                    }
                case AdServer.AdServerBannerPivot.TopRight:
                    {
                        pivotX = DisplayMetricsAndroid.PxFromDp(320);
                        pivotY = 0;
                        break;
                    }
                case AdServer.AdServerBannerPivot.Left:
                    {
                        pivotX = 0;
                        pivotY = DisplayMetricsAndroid.PxFromDp(50 / 2);
                        break;
                    }
                case AdServer.AdServerBannerPivot.Center:
                    {
                        pivotX = DisplayMetricsAndroid.PxFromDp(320 / 2);
                        pivotY = DisplayMetricsAndroid.PxFromDp(50 / 2);
                        break;
                    }
                case AdServer.AdServerBannerPivot.Right:
                    {
                        pivotX = DisplayMetricsAndroid.PxFromDp(320);
                        pivotY = DisplayMetricsAndroid.PxFromDp(50 / 2);
                        break;
                    }
                case AdServer.AdServerBannerPivot.BottomLeft:
                    {
                        pivotX = 0;
                        pivotY = DisplayMetricsAndroid.PxFromDp(50);
                        break;
                    }
                case AdServer.AdServerBannerPivot.Bottom:
                    {
                        pivotX = DisplayMetricsAndroid.PxFromDp(320 / 2);
                        pivotY = DisplayMetricsAndroid.PxFromDp(50);
                        break;
                    }
                case AdServer.AdServerBannerPivot.BottomRight:
                    {
                        pivotX = DisplayMetricsAndroid.PxFromDp(320);
                        pivotY = DisplayMetricsAndroid.PxFromDp(50);
                        break;
                    }
            }
            //set to pivot
            point.x = MoPubDummy.MoPubPlugin.GetPlacementCoordX(anchor.transform, anchor.LinkedCamera) - pivotX;
            point.y = MoPubDummy.MoPubPlugin.GetPlacementCoordY(anchor.transform, anchor.LinkedCamera) - pivotY;
            //set offset
            point += offset;

            return point;
        }

        #region plugin_callbacks

        /// <summary>
        /// Each handler below invokes its static event only when it has subscribers, since invoking
        /// a null event would throw.
        /// </summary>
        void AdServer_OnStartupInterstitialClosed()
        {
            if (OnStartupInterstitialClosed != null) OnStartupInterstitialClosed();
        }

        void AdServer_OnInterstitialClosed()
        {
            if (OnInterstitialClosed != null)
            {
                OnInterstitialClosed();
            }
        }

        void AdServer_OnInterstitialOpen()
        {
            if (OnInterstitialOpen != null)
            {
                OnInterstitialOpen();
            }
        }

        void AdServer_OnIntervalInterstitialClose()
        {
            if (OnIntervalInterstitialClose != null)
            {
                OnIntervalInterstitialClose();
            }
        }

        void AdServer_OnIntervalInterstitialOpen()
        {
            if (OnIntervalInterstitialOpen != null)
            {
                OnIntervalInterstitialOpen();
            }
        }

        void AdServer_OnLoadActualParameters()
        {
            if (OnLoadedActualPropertiesFromServer != null)
            {
                OnLoadedActualPropertiesFromServer();
            }
        }

        void AdServerNewHotLinkLoaded()
        {
            if (OnLoadedNewHotLinkIcon != null)
            {
                OnLoadedNewHotLinkIcon();
            }
        }
        #endregion
    }
}
