// Stand-in for the AdMob Java plugin (com.velvovex.admobplugin.AdMobUnityPlugin): a loaded ad is shown
// and closed at once, and the plugin answers through UnitySendMessage as the device would.
using com.unity3d.player;
using UnityEngine;

namespace com.velvovex.admobplugin
{
	public class AdMobUnityPlugin
	{
		private static AdMobUnityPlugin plugin;
		private string listener = "AdMobManager";
		private bool loaded;

		public static AdMobUnityPlugin Instance()
		{
			if (plugin == null)
			{
				plugin = new AdMobUnityPlugin();
			}
			return plugin;
		}

		// -1 when there is no ad unit to work with.
		public int Init(string adUnitId)
		{
			if (string.IsNullOrEmpty(adUnitId))
			{
				return -1;
			}
			Debug.Log("AdMob: init " + adUnitId);
			Send("didInited", string.Empty);
			return 0;
		}

		public void SetListenerName(string listenerName)
		{
			listener = listenerName;
		}

		public void LoadInterstitial()
		{
			loaded = true;
			Send("didAdLoaded", string.Empty);
		}

		public void ShowInterstitial()
		{
			if (!loaded)
			{
				Send("didAdFailToLoad", "no ad loaded");
				return;
			}
			loaded = false;
			Debug.Log("AdMob: interstitial shown");
			Send("didAdOpened", string.Empty);
			Send("didAdClosed", string.Empty);
		}

		private void Send(string method, string message)
		{
			UnityPlayer.UnitySendMessage(listener, method, message);
		}
	}
}
