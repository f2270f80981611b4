/// <summary>
/// Raises the animator's itch flag, counts frame time until the current animator state's length is
/// reached, then clears the flag and returns 0, idle.
/// </summary>
public class StateItch : BasicState
{
	public StateItch(Zombie target, int id) : base(target, id)
	{
		target.animator.SetBool("itch", true);
		target.time = 0.0f;
		target.animator.SetBool("IdleActive", false);
	}

	public override int Update()
	{
		target.time += UnityEngine.Time.deltaTime;
		if (target.time >= target.currentBaseState.length)
		{
			target.animator.SetBool("itch", false);
			return 0;
		}
		return id;
	}
}
