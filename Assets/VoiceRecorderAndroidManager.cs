/*
 * Receives string callbacks from the native recorder on a GameObject that persists across scenes
 * and republishes them as static events. Each handler invokes its event only when it has
 * subscribers.
 */
using System;
using UnityEngine;

public class VoiceRecorderAndroidManager : MonoBehaviour
{
	#region __> events

	/// <summary>
	/// будет вызван 10 раз в секунду,содержит значение громкости.
	/// (работает только при записи голоса)
	/// </summary>
	[Obsolete]
	public static event Action<float> OnCheckNoiseEvent;
	public static event Action<string> OnErrorEvent;
	public static event Action OnStartRecordingVoiceEvent;
	public static event Action OnStopRecordingVoiceEvent;
	/// <summary>
	/// файл с записью голоса сохранён.
	/// </summary>
	public static event Action<string> OnVoiceSavedEvent;

	#endregion

    void Awake()
    {
        // Names the GameObject after the class, giving the callbacks a fixed object name to be
        // addressed by; DontDestroyOnLoad keeps it across scene loads.
        this.name = this.GetType().ToString();

        DontDestroyOnLoad(this);
    }

    #region __> Android callbacks

    public void OnCheckNoise(string param)
    {
        if (OnCheckNoiseEvent != null)
        {
            // The string is parsed with Convert.ToSingle under the current culture.
            OnCheckNoiseEvent(Convert.ToSingle(param));
        }
    }

    public void OnError(string error)
    {
        if (OnErrorEvent != null)
        {
            OnErrorEvent(error);
        }
    }

    public void OnStartRecordingVoice(string nothing)
    {
        if (OnStartRecordingVoiceEvent != null)
        {
            OnStartRecordingVoiceEvent();
        }
    }

    public void OnStopRecordingVoice(string nothing)
    {
        if (OnStopRecordingVoiceEvent != null)
        {
            OnStopRecordingVoiceEvent();
        }
    }

    public void OnVoiceSaved(string fileName)
    {
        if (OnVoiceSavedEvent != null)
        {
            OnVoiceSavedEvent("file://" + fileName);
        }
    }

    #endregion
}
