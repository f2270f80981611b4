/*
 * Receives plugin callbacks as Unity messages sent to this GameObject by name and re-raises them
 * as static C# events, so listeners such as AdMob need no scene reference. Only one instance is
 * kept: Awake destroys any extra and registers the object's name with the plugin.
 */
using System;
using UnityEngine;

public class AdMobManager : MonoBehaviour {

  public static event Action onInitCompleteEvent;
  public static event Action didAdClosedEvent;
  public static event Action didAdOpenedEvent;
  public static event Action didAdLoadedEvent;
  public static event Action<string> didAdFailToLoadEvent;

  public static AdMobManager Instance { get; private set;}

  void Awake() 
  {
    //destroy dublicate
    if (Instance != null && Instance!=this)
    {
      DestroyObject(this.gameObject);
      return;
    }

    //create instance
    Instance = this;

    //rename game object for target messages to this (if messages will be sent)
    gameObject.name = "AdMobManager";

    // Must come after the rename, so the plugin sends messages to the name the object now has.
    AdMob.SetListenerName(gameObject.name);
  }
  
	void didInited ()
	{
		if (onInitCompleteEvent!=null) onInitCompleteEvent();
	}

	void didAdClosed ()
	{
		if (didAdClosedEvent!=null) didAdClosedEvent();
	}
	
	void didAdLoaded ()
	{
		if (didAdLoadedEvent!=null) didAdLoadedEvent();
	}
	
	void didAdFailToLoad (string code)
	{
		if (didAdFailToLoadEvent!=null) didAdFailToLoadEvent(code);
	}
	
	void didAdOpened ()
	{
		if (didAdOpenedEvent!=null) didAdOpenedEvent();
	}
	
	void didAdDismissScreen ()
	{
		
	}
	
	void willAdLeaveApplication ()
	{
		
	}
}
