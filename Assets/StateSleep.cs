/*
 * Sleep state that starts the sleep animation and effect, loops a dream effect once sleep_loop is
 * reached, and stops audio and clears sleep on a click. It returns 0 after sleep_out has played
 * for the current clip's length.
 */
using UnityEngine;

public class StateSleep : BasicState
{
	private bool sleepOutStarted;
	private bool dreamStarted;

	public StateSleep(Zombie target, int id) : base(target, id)
	{
		MusicController.Instance.StopPlaying();
		MusicController.Instance.PlayEffectByName("sleep_start");
		target.animator.SetBool("sleep", true);
		target.time = 0.0f;
		target.animator.SetBool("IdleActive", false);
	}

	public override int Update()
	{
		// dreamStarted makes the dream loop start only once, on first reaching sleep_loop.
		if (target.currentBaseState.IsName("sleep_loop") && (dreamStarted == false))
		{
			dreamStarted = true;
			MusicController.Instance.PlayEffectByNameLooped("Dream1");
		}

		// The timer only advances during sleep_out, so the exit check below cannot fire earlier.
		if (target.currentBaseState.IsName("sleep_out"))
		{
			target.time += Time.deltaTime;
			sleepOutStarted = true;
		}

		if (target.time >= target.currentBaseState.length && sleepOutStarted)
		{
			return 0;
		}

		if (Input.GetMouseButtonDown(0))
		{
			MusicController.Instance.StopPlaying();
			target.animator.SetBool("sleep", false);
		}

		return id;
	}
}
