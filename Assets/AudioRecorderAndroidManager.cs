using UnityEngine;
using System;


public class AudioRecorderAndroidManager : MonoBehaviour
{
	#region Events and Delegates

	// Fires when starting recording fails
	public static event Action<string> startRecordingFailedEvent;

	// Fires when stopping recording fails
	public static event Action<string> stopRecordingFailedEvent;
	
	// Fires when stopping recording succeeds
	public static event Action<string> stopRecordingFinishedEvent;

	#endregion
	
	
	void Awake()
	{
		// Set the GameObject name to the class name for easy access from native code
		gameObject.name = this.GetType().ToString();
		// Survives scene loads, so native callbacks still find the named object.
		DontDestroyOnLoad( this );
	}


	/// <summary>
	/// Called by name from native code; renaming these methods stops the events.
	/// </summary>
	public void startRecordingFailed( string param )
	{
		if( startRecordingFailedEvent != null )
			startRecordingFailedEvent( param );
	}


	public void stopRecordingFailed( string error )
	{
		if( stopRecordingFailedEvent != null )
			stopRecordingFailedEvent( error );
	}


	public void stopRecordingFinished( string file )
	{
		if( stopRecordingFinishedEvent != null )
			stopRecordingFinishedEvent( "file://" + file );
	}

}
