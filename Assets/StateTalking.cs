/*
 * Keeps the talk animation on while the shared audio source plays; once it stops, clears talk,
 * shows PlayButton, hides StopButton and returns 0.
 */
using UnityEngine;

public class StateTalking : BasicState
{
	public StateTalking(Zombie target, int id) : base(target, id)
	{
		target.animator.SetBool("talk", true);
		Debug.Log("talking");
	}

	public override int Update()
	{
		if (!MusicController.Instance.Source.isPlaying)
		{
			target.animator.SetBool("talk", false);
			Zombie.Instance.PlayButton.SetActiveRecursively(true);
			Zombie.Instance.StopButton.SetActiveRecursively(false);
			return 0;
		}

		return id;
	}

	private void Talking()
	{
	}
}
