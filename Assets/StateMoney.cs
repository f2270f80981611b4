/*
 * Cross-fades to Money and spawns a copy of Tools[0] on every action, whatever its string.
 */
using System;
using UnityEngine;

public class StateMoney : BasicState
{
	public StateMoney(Zombie target, int id) : base(target, id)
	{
		target.model.animation.CrossFade("Money");
	}

	public override void DoAction(string action)
	{
		UnityEngine.Object.Instantiate(target.Tools[0]);
	}
}
