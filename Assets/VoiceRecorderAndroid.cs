/*
 * Static wrapper over a Java voice recorder object that is created once in the static constructor
 * and called by method name. Off Android the constructor skips creation and each call returns
 * early, with the getters answering -1, so the null plugin is never used. It also offers a
 * coroutine that loads a recorded file as an AudioClip.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class VoiceRecorderAndroid
{
    private static UnityEngine.AndroidJavaObject _plugin;

    static VoiceRecorderAndroid()
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		using(var pluginClass = new UnityEngine.AndroidJavaClass("VoiceRecorder.VoiceRecorderPlugin"))
		{
			_plugin = pluginClass.CallStatic<UnityEngine.AndroidJavaObject>("Initialization");
		}
	}

    public static void startRecording(string filePath)
    {
		if(Application.platform != RuntimePlatform.Android)
			return;
        _plugin.Call("startRecording", filePath);
    }
    public static void stopRecording()
    {
		if(Application.platform != RuntimePlatform.Android)
			return;
        _plugin.Call("stopRecording");
    }

	public static void setNoiseLevel(float pValue)
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("setNoiseLevel", pValue);
	}
	public static void setCountNoiseSamples(int pCount)
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		_plugin.Call("setCountNoiseSamples", pCount);
	}
	public static float getNoiseLevel()
	{
		if(Application.platform != RuntimePlatform.Android)
			return -1;
		return _plugin.Call<float>("getNoiseLevel");
	}
	public static int getCountNoiseSamples()
	{
		if(Application.platform != RuntimePlatform.Android)
			return -1;
		return _plugin.Call<int>("getCountNoiseSamples");
	}

    /// <summary>
	/// Устанавливает количество не учитываемых звуковых семплов (полезно, когда начинается зашумление из за включения аппарата).
    /// </summary>
    public static void setElapsedSamplesCount(int count) {
		if(Application.platform != RuntimePlatform.Android)
			return;
        _plugin.Call("setDefElapsedSamples", count);
    }

	public static int getElapsedSamplesCount() {
		if(Application.platform != RuntimePlatform.Android)
			return -1;
		return _plugin.Call<int>("getDefElapsedSamples");
	}

	public static IEnumerator loadAudioFileAtPath(string file, Action<string> onFailure, Action<AudioClip> onSuccess)
	{					
		WWW www = new WWW(file);
		yield return www;
		// The two checks are independent: an error goes to onFailure, and onSuccess runs whenever
		// a clip is present; the request is disposed after both.
		if (www.error != null && onFailure != null)
			onFailure(www.error);
		if (www.audioClip && onSuccess != null)
			onSuccess(www.GetAudioClip(false));
		www.Dispose();
	}

}
