// Stand-in for the device's microphone, which both recorder plugins use: it hears silence, and a
// recording is a silent WAV file (8 kHz, 8 bit, mono) of the recorded length.
using System;
using System.IO;
using System.Text;
using UnityEngine;

internal class Microphone
{
	private const int RATE = 8000;
	private string path;
	private float startedAt;
	private float pausedAt = -1;
	private float pausedFor;

	public bool Recording
	{
		get { return path != null; }
	}

	public void Start(string file)
	{
		path = Path.Combine(Application.persistentDataPath, file);
		startedAt = Time.time;
		pausedAt = -1;
		pausedFor = 0;
	}

	public void Pause()
	{
		if (pausedAt < 0)
		{
			pausedAt = Time.time;
		}
	}

	public void UnPause()
	{
		if (pausedAt >= 0)
		{
			pausedFor += Time.time - pausedAt;
			pausedAt = -1;
		}
	}

	// Writes the recording and gives its path.
	public string Stop()
	{
		UnPause();
		int samples = (int)((Time.time - startedAt - pausedFor) * RATE);
		byte[] wav = new byte[44 + samples];
		Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
		BitConverter.GetBytes(36 + samples).CopyTo(wav, 4);
		Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(wav, 8);
		BitConverter.GetBytes(16).CopyTo(wav, 16);
		BitConverter.GetBytes((short)1).CopyTo(wav, 20);
		BitConverter.GetBytes((short)1).CopyTo(wav, 22);
		BitConverter.GetBytes(RATE).CopyTo(wav, 24);
		BitConverter.GetBytes(RATE).CopyTo(wav, 28);
		BitConverter.GetBytes((short)1).CopyTo(wav, 32);
		BitConverter.GetBytes((short)8).CopyTo(wav, 34);
		Encoding.ASCII.GetBytes("data").CopyTo(wav, 36);
		BitConverter.GetBytes(samples).CopyTo(wav, 40);
		for (int i = 44; i < wav.Length; i++)
		{
			wav[i] = 128;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, wav);
		string written = path;
		path = null;
		return written;
	}
}
