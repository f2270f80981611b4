/// <summary>
/// Right-slap reaction that sets rightSlapActive, plays an effect and resets the timer, then clears
/// the bool and returns 0 once the current clip's length elapses.
/// </summary>
public class StateSlapRight : BasicState
{
	public StateSlapRight(Zombie target, int id) : base(target, id)
	{
		target.animator.SetBool("rightSlapActive", true);
		MusicController.Instance.PlayEffectByName("ïîùå÷èíî");
		target.time = 0.0f;
		target.animator.SetBool("IdleActive", false);
	}

	public override int Update()
	{
		target.time += UnityEngine.Time.deltaTime;
		if (target.time >= target.currentBaseState.length)
		{
			target.animator.SetBool("rightSlapActive", false);
			return 0;
		}

		return id;
	}
}
