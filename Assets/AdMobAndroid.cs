/*
 * Forwards AdMob calls to the Java plugin singleton that the static constructor fetches once; if
 * no plugin object was obtained, every method does nothing.
 */
using UnityEngine;

public static class AdMobAndroid {

    static AndroidJavaObject _plugin;
    static AdMobAndroid ()
    {
        using (AndroidJavaClass klass = new AndroidJavaClass ("com.velvovex.admobplugin.AdMobUnityPlugin"))
        if (klass != null)
        {
            _plugin = klass.CallStatic<AndroidJavaObject>("Instance");
        } else {
            Debug.Log("class not founded");
        }
    }

    public static void Init (string adUnitID)
    {
        if (_plugin != null)
        {
            // The plugin returns -1 when it fails to initialise; any other value is treated as
            // success and is not logged.
            int success = _plugin.Call<int>("Init",adUnitID);
            if (success==-1) Debug.LogError("MoPub. Error init plugin.");
        }
    }

    public static void LoadInterstitial ()
    {
        if (_plugin != null) _plugin.Call("LoadInterstitial");
    }

    public static void ShowInterstitial ()
    {
        if (_plugin != null) _plugin.Call("ShowInterstitial");
    }

    public static void SetListenerName (string listenerName)
    {
        if (_plugin != null) _plugin.Call("SetListenerName",listenerName);
    }
}
