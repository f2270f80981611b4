// Stand-in for the voice recorder Java plugin (VoiceRecorder.VoiceRecorderPlugin): records from the
// stand-in microphone, keeps its noise settings and answers through UnitySendMessage as the device would.
using com.unity3d.player;

namespace VoiceRecorder
{
	public class VoiceRecorderPlugin
	{
		private const string LISTENER = "VoiceRecorderAndroidManager";
		private static VoiceRecorderPlugin plugin;
		private readonly Microphone microphone = new Microphone();
		private float noiseLevel;
		private int countNoiseSamples;
		private int elapsedSamples;

		public static VoiceRecorderPlugin Initialization()
		{
			if (plugin == null)
			{
				plugin = new VoiceRecorderPlugin();
			}
			return plugin;
		}

		public void startRecording(string filePath)
		{
			if (microphone.Recording)
			{
				UnityPlayer.UnitySendMessage(LISTENER, "OnError", "already recording");
				return;
			}
			microphone.Start(filePath);
			UnityPlayer.UnitySendMessage(LISTENER, "OnStartRecordingVoice", string.Empty);
		}

		public void stopRecording()
		{
			if (!microphone.Recording)
			{
				UnityPlayer.UnitySendMessage(LISTENER, "OnError", "not recording");
				return;
			}
			UnityPlayer.UnitySendMessage(LISTENER, "OnStopRecordingVoice", string.Empty);
			UnityPlayer.UnitySendMessage(LISTENER, "OnVoiceSaved", microphone.Stop());
		}

		public void setNoiseLevel(float value)
		{
			noiseLevel = value;
		}

		public float getNoiseLevel()
		{
			return noiseLevel;
		}

		public void setCountNoiseSamples(int count)
		{
			countNoiseSamples = count;
		}

		public int getCountNoiseSamples()
		{
			return countNoiseSamples;
		}

		public void setDefElapsedSamples(int count)
		{
			elapsedSamples = count;
		}

		public int getDefElapsedSamples()
		{
			return elapsedSamples;
		}
	}
}
