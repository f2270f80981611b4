/*
 * Static wrapper that forwards Chartboost calls to an Android Java plugin singleton. Each method
 * first checks the platform and then calls the plugin only if it exists. The static constructor
 * fetches the plugin only on Android, so on any other platform, iOS included, _plugin stays null
 * and the calls do nothing even when the platform check lets them through.
 */
using UnityEngine;

public class Chartboost
{
	#region Android

	static AndroidJavaObject _plugin;


	/// <summary>
	/// The plugin class exposes its singleton through a static instance method; the using block
	/// releases the class handle once the singleton is fetched.
	/// </summary>
	static Chartboost()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		using( var pluginClass = new AndroidJavaClass( "com.exe.ChartboostAndroid" ) )
			_plugin = pluginClass.CallStatic<AndroidJavaObject>( "instance" );
	}


	public static void Init( string appId, string appSignature )
	{
		if( Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;

		if( _plugin != null )
			_plugin.Call( "Init", appId, appSignature );
	}


	public static void SetListenerName( string listenerName )
	{
		if( Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;

		if( _plugin != null )
			_plugin.Call( "SetListenerName", listenerName );
	}


	public static void CacheInterstitial()
	{
		if( Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;

		if( _plugin != null )
			_plugin.Call( "CacheInterstitial" );
	}


	public static void CacheInterstitial( string location )
	{
		if( Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;

	}


	/// <summary>
	/// Unlike the caching methods, this check also lets the editor through; there the null _plugin
	/// still turns the call into a no-op.
	/// </summary>
	public static void ShowInterstitial()
	{
		if( !Application.isEditor && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;

		if( _plugin != null )
			_plugin.Call( "ShowInterstitial" );
	}


	public static void ShowInterstitial( string location )
	{
		if( Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;
	}

	
	public static void CacheMoreApps()
	{
		if( Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;

		if( _plugin != null )
			_plugin.Call( "CacheMoreApps" );
	}
	
	
	/// <summary>
	/// Allows the editor through in the same way as ShowInterstitial.
	/// </summary>
	public static void ShowMoreApps()
	{
		if( !Application.isEditor && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;

		if( _plugin != null )
			_plugin.Call( "ShowMoreApps" );
	}


	public static void StartCB()
	{
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;

		if (_plugin != null)
			_plugin.Call("StartCB");
	}

	public static void StopCB()
	{
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;

		if (_plugin != null)
			_plugin.Call("StopCB");
	}

	/// <summary>
	/// Asks the plugin whether an interstitial is open; returns false off the supported platforms
	/// and whenever no plugin was obtained.
	/// </summary>
	public static bool InterstitialOpened() {
		if( !Application.isEditor && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return false;

		if( _plugin != null )
			return _plugin.Call<bool>( "InterstitialOpened" );
		return false;
	}

	#endregion

}
