using UnityEngine;


/// <summary>
/// Logs the recorder's finish and failure events.
/// </summary>
public class AudioRecorderEventListener : MonoBehaviour
{
	void Start()
	{
		// Listen to all events for illustration purposes; could behave differently based on when/where this component is added
		AudioRecorderManager.audioRecorderDidFinish += audioRecorderDidFinish;
		AudioRecorderManager.audioRecorderFailed += audioRecorderFailed;
		
	}

	void OnDestroy()
	{
		AudioRecorderManager.audioRecorderDidFinish -= audioRecorderDidFinish;
		AudioRecorderManager.audioRecorderFailed -= audioRecorderFailed;
	}

	/// <summary>
	/// Receives the recorded file's path; here it is only logged.
	/// </summary>
	public void audioRecorderDidFinish( string filePath )
	{
		Debug.Log( "audioRecorderDidFinish event: " + filePath );
	}
	
	public void audioRecorderFailed( string error )
	{
		Debug.Log( "audioRecorderFailed event: " + error );
	}
}
