using UnityEngine;

public class StateListening : BasicState
{
	private bool listenOutStarted;
	private float time;

	public StateListening(Zombie target, int id) : base(target, id)
	{
		target.time = 0.0f;
		target.animator.SetBool("listening", true);
	}

	public override int Update()
	{
		// Time counts only while listen_out plays, so the exit waits for that clip's length.
		if (target.currentBaseState.IsName("listen_out"))
		{
			target.time += Time.deltaTime;
			listenOutStarted = true;
		}
		// listenOutStarted stays true once set, so time is compared against whichever state is
		// current.
		if (listenOutStarted && (target.time >= target.currentBaseState.length))
		{
			Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			return 0;
		}
		return id;
	}
}
