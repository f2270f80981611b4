/*
 * Plays one of two random action animations, returning 0 once the timer reaches the current clip's
 * length.
 */
using System;
using UnityEngine;

public class StateAction : BasicState
{
	private string tag = string.Empty;

	public StateAction(Zombie target, int id) : base(target, id)
	{
		target.animator.SetBool("IdleActive", false);
		switch (UnityEngine.Random.Range(0, 2))
		{
			case 0:
				target.animator.SetBool("random", true);
				// Remembered so Update clears the same bool it set.
				tag = "random";
				break;
			case 1:
				target.animator.SetBool("random2", true);
				tag = "random2";
				break;
		}
		target.time = 0.0f;
	}

	public override int Update()
	{
		target.time += Time.deltaTime;
		if (target.time >= target.currentBaseState.length)
		{
			target.animator.SetBool(tag, false);
			return 0;
		}
		return id;
	}
}
