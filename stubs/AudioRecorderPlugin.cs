// Stand-in for the Android audio recorder Java plugin (com.prime31.AudioRecorderPlugin): records from
// the stand-in microphone and answers through UnitySendMessage as the device would.
using com.unity3d.player;

namespace com.prime31
{
	public class AudioRecorderPlugin
	{
		private const string LISTENER = "AudioRecorderAndroidManager";
		private static AudioRecorderPlugin plugin;
		private readonly Microphone microphone = new Microphone();

		public static AudioRecorderPlugin instance()
		{
			if (plugin == null)
			{
				plugin = new AudioRecorderPlugin();
			}
			return plugin;
		}

		public void startRecording(string filename)
		{
			if (microphone.Recording)
			{
				UnityPlayer.UnitySendMessage(LISTENER, "startRecordingFailed", "already recording");
				return;
			}
			microphone.Start(filename);
		}

		public void stopRecording()
		{
			if (!microphone.Recording)
			{
				UnityPlayer.UnitySendMessage(LISTENER, "stopRecordingFailed", "not recording");
				return;
			}
			UnityPlayer.UnitySendMessage(LISTENER, "stopRecordingFinished", microphone.Stop());
		}

		public void pause()
		{
			microphone.Pause();
		}

		public void unPause()
		{
			microphone.UnPause();
		}

		// The stand-in microphone hears silence.
		public int getMaxAmplitude()
		{
			return 0;
		}
	}
}
