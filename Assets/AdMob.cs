/*
 * Wraps the Android AdMob plugin for interstitials and keeps one ad loaded by requesting the next
 * one after init completes, after each close and after each load failure. Callers run Init first.
 * Load and Show do nothing until the init-complete event sets isInited. Every call returns early
 * on a player that is neither the editor nor Android.
 */
using System;
using UnityEngine;

public static class AdMob {

    private static Action ai;
    
    private static bool IsNotSupportedPlatform {
        get { 
            return (!Application.isEditor && Application.platform != RuntimePlatform.Android); 
        }
    }


    public static bool isInited {get; private set;}


    public static void Init (string adUnitId)
    {
        if (IsNotSupportedPlatform) return;
        // Subscribed before AdMobAndroid.Init is called, so the completion message is not missed.
        AdMobManager.onInitCompleteEvent += () => 
        {
            isInited = true;

            AdMobAndroid.LoadInterstitial();
        };
        AdMobManager.didAdClosedEvent += onCloseInterstitial;
        AdMobManager.didAdFailToLoadEvent += onFailedLoadInterstitial;
        AdMobAndroid.Init (adUnitId);
    }

    public static void SetListenerName (string listenerName)
    {
        if (IsNotSupportedPlatform) return;
        AdMobAndroid.SetListenerName (listenerName);
    }

    public static void LoadInterstitial ()
    {
        if (IsNotSupportedPlatform) return;
        if (isInited) AdMobAndroid.LoadInterstitial ();
    }

    public static void ShowInterstitial ()
    {
        if (IsNotSupportedPlatform) return;
        if (isInited) AdMobAndroid.ShowInterstitial ();
    }

    private static void onCloseInterstitial ()
    {
        LoadInterstitial ();
    }

    private static void onFailedLoadInterstitial (string s)
    {
        LoadInterstitial ();
    }

}
