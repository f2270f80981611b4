using UnityEngine;

public class StateSleep : BasicState
{
	private bool flag;
	private bool flag1;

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
		// flag1 makes the dream loop start only once, on first reaching sleep_loop.
		if (target.currentBaseState.IsName("sleep_loop") && (flag1 == false))
		{
			flag1 = true;
			MusicController.Instance.PlayEffectByNameLooped("Dream1");
		}

		// Exit timing runs only once sleep_out plays.
		if (target.currentBaseState.IsName("sleep_out"))
		{
			target.time += Time.deltaTime;
			flag = true;
		}

		if (target.time >= target.currentBaseState.length && flag)
		{
			return 0;
		}

		// A click clears sleep, which lets the animator move toward sleep_out.
		if (Input.GetMouseButtonDown(0))
		{
			MusicController.Instance.StopPlaying();
			target.animator.SetBool("sleep", false);
		}

		return id;
	}
}
