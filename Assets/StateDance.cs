/*
 * Dance state: stops the music, then plays the target model's dance animation.
 */
using UnityEngine;

public class StateDance : BasicState {
	public StateDance(Zombie target, int id)
		: base(target, id)
	{
        MusicController.Instance.StopPlaying();
        target.model.animation.Play("dance");
	}
}
