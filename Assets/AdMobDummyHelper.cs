using System;
using UnityEngine;

/// <summary>
/// Shows one interstitial and reports its end through a single callback.
/// </summary>
public class AdMobDummyHelper {

    public bool Present { get; private set;}
    Action<bool,bool> eOnClose;
    
    public void Init ()
    {
        Present = false;
        pInit ();
    }

    private void pInit ()
    {
        Present = PluginsManager.Instance.HasPlugin ("AdMobPM");
    }

    public void OpenInterstitial (Action<bool,bool> onClose)
    {
        // Without the plugin the callback runs at once with (false, false), as does a failure to
        // show; a real close reports (true, false).
        if (Present) pOpenInterstitial (onClose);
        else if (onClose != null) onClose (false, false);
    }

    private void pOpenInterstitial (Action<bool,bool> onClose)
    {
        // A second call before the ad ends replaces the earlier callback, which then never runs.
        eOnClose = onClose;
        AdMobManager.didAdClosedEvent += OnInterstitialClosed;
        AdMobManager.didAdFailToLoadEvent += OnInterstitialFailed;
        // Before AdMob's init completes a show would be dropped, so it is reported as a failure.
        if (AdMob.isInited) AdMob.ShowInterstitial ();
        else OnInterstitialFailed ("not inited");
    }

    private void OnInterstitialClosed ()
    {
        // Both handlers are removed first, so a later show cannot run this callback again.
        AdMobManager.didAdClosedEvent -= OnInterstitialClosed;
        AdMobManager.didAdFailToLoadEvent -= OnInterstitialFailed;
        if (eOnClose!=null)
        {
            // The field is cleared before the call, so a callback that opens another interstitial
            // keeps its new callback.
            var tmpOnClose = eOnClose;
            eOnClose = null;
            tmpOnClose (true, false);
        }
    }

    private void OnInterstitialFailed (string s)
    {
        AdMobManager.didAdClosedEvent -= OnInterstitialClosed;
        AdMobManager.didAdFailToLoadEvent -= OnInterstitialFailed;
        if (eOnClose!=null)
        {
            var tmpOnClose = eOnClose;
            eOnClose = null;
            tmpOnClose (false, false);
        }
        Debug.Log ("AdMob error interstitial: " + s);
    }
}
