using UnityEngine;

/// <summary>
/// Plays the game's sounds from Resources/Sounds on one audio source.
/// </summary>
public class MusicController : MonoBehaviour
{
	public static MusicController Instance;
	public AudioSource Source;

	void Awake()
	{
		Instance = this;
	}

	public void StopPlaying()
	{
		Source.Stop();
	}

	public void PlayEffectByName(string name)
	{
		Play(name, false);
	}

	public void PlayEffectByNameLooped(string name)
	{
		Play(name, true);
	}

	private void Play(string name, bool looped)
	{
		Source.clip = (AudioClip)Resources.Load("Sounds/" + name);
		Source.loop = looped;
		Source.pitch = 1;
		Source.Play();
	}
}
