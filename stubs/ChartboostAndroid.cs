// Stand-in for the Chartboost Java plugin (com.exe.ChartboostAndroid): an ad is shown and closed at
// once, and the plugin answers through UnitySendMessage as the device would.
using com.unity3d.player;
using UnityEngine;

namespace com.exe
{
	public class ChartboostAndroid
	{
		private static ChartboostAndroid plugin;
		private string listener = "ChartboostManager";

		public static ChartboostAndroid instance()
		{
			if (plugin == null)
			{
				plugin = new ChartboostAndroid();
			}
			return plugin;
		}

		public void Init(string appId, string appSignature)
		{
			Debug.Log("Chartboost: init " + appId);
			Send("onInitComplete", string.Empty);
		}

		public void SetListenerName(string listenerName)
		{
			listener = listenerName;
		}

		public void CacheInterstitial()
		{
			Send("didCacheInterstitial", "Default");
		}

		public void ShowInterstitial()
		{
			Debug.Log("Chartboost: interstitial shown");
			Send("didShowInterstitial", "Default");
			Send("didCloseInterstitial", "Default");
		}

		public void CacheMoreApps()
		{
			Send("didCacheMoreApps", string.Empty);
		}

		public void ShowMoreApps()
		{
			Debug.Log("Chartboost: more apps shown");
			Send("didShowMoreApps", string.Empty);
			Send("didCloseMoreApps", string.Empty);
		}

		public void StartCB()
		{
			Debug.Log("Chartboost: session started");
		}

		public void StopCB()
		{
			Debug.Log("Chartboost: session stopped");
		}

		// An ad here is closed as soon as it is shown.
		public bool InterstitialOpened()
		{
			return false;
		}

		private void Send(string method, string message)
		{
			UnityPlayer.UnitySendMessage(listener, method, message);
		}
	}
}
