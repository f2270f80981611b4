/*
 * Static wrapper over an Android audio-recorder plugin, plus a coroutine that loads a recorded
 * file as an AudioClip. The plugin is fetched only on Android; on other platforms each control
 * call returns at once and getMaxAmplitude returns 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class AudioRecorderAndroid
{
	static AndroidJavaObject _plugin;


	static AudioRecorderAndroid()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		using( var pluginClass = new AndroidJavaClass( "com.prime31.AudioRecorderPlugin" ) )
			_plugin = pluginClass.CallStatic<AndroidJavaObject>( "instance" );
	}


	public static void startRecording( string filename )
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		_plugin.Call( "startRecording", filename );
	}


	public static void stopRecording()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		_plugin.Call( "stopRecording" );
	}
	
	
	public static void pause()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		_plugin.Call( "pause" );
	}
	
	
	public static void unPause()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		_plugin.Call( "unPause" );
	}


	public static int getMaxAmplitude()
	{
		if( Application.platform != RuntimePlatform.Android )
			return 0;

		return _plugin.Call<int>( "getMaxAmplitude" );
	}


	public static IEnumerator loadAudioFileAtPath( string file, Action<string> onFailure, Action<AudioClip> onSuccess )
	{
		var www = new WWW( file );
		yield return www;

		if( www.error != null && onFailure != null )
			onFailure( www.error );
		
		if( www.audioClip && onSuccess != null )
			onSuccess( www.GetAudioClip( false ) );
		
		www.Dispose();
	}

}
