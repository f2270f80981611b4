// Stand-in for the iOS audio recorder plugin's manager: its two events, and the messages from the
// native side that raise them.
using System;
using UnityEngine;

public class AudioRecorderManager : MonoBehaviour
{
	public static event Action<string> audioRecorderDidFinish;
	public static event Action<string> audioRecorderFailed;

	public void audioRecorderDidFinishRecording(string filePath)
	{
		if (audioRecorderDidFinish != null)
		{
			audioRecorderDidFinish(filePath);
		}
	}

	public void audioRecorderFailedRecording(string error)
	{
		if (audioRecorderFailed != null)
		{
			audioRecorderFailed(error);
		}
	}
}
