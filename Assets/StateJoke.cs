/*
 * Plays a random joke clip with the talk animation, and returns 0 after stopping audio and the
 * animation when the clip ends or the mouse is clicked.
 */
using System;
using UnityEngine;

public class StateJoke : BasicState
{
	private EPhases Phase;

	public StateJoke(Zombie target, int id) : base(target, id)
	{
		target.animator.SetBool("talk", true);
		// Integer Range gives clip names 0 through 24 under Jokes.
		MusicController.Instance.Source.clip = (AudioClip)Resources.Load("Jokes/" + UnityEngine.Random.Range(0, 25));
		MusicController.Instance.Source.Play();
		MusicController.Instance.Source.loop = false;
		MusicController.Instance.Source.pitch = 1;
	}

	public override int Update()
	{
		if (MusicController.Instance.Source.isPlaying && !Input.GetMouseButtonDown(0))
		{
			return id;
		}
		MusicController.Instance.StopPlaying();
		target.animator.SetBool("talk", false);
		return 0;
	}

	private enum EPhases
	{
		PHASE_IN = 0,
		PHASE_LOOP = 1,
		PHASE_OUT = 2,
	}
}
