/*
 * Runs a four-phase guessing scene on the legacy Animation component. The model plays an intro and
 * loops until a click hits a layer-12 collider, then waits for that object's animation. It then
 * plays close on the object and an end animation on the model, returning 0 when that ends.
 */
using UnityEngine;

public class StateSunduk : BasicState
{
	private enum EPhases
	{
		PHASE_IN = 0,
		PHASE_LOOP = 1,
		PHASE_WAIT = 2,
		PHASE_OUT = 3
	}

	private EPhases Phase;
	private GameObject chest;

	public StateSunduk(Zombie target, int id) : base(target, id)
	{
		BubbleController.Instance.Show("Угадай куда спрятал деньги?", true);
		target.model.animation.Play("sunduk_start");
		Phase = EPhases.PHASE_IN;
	}

	public override int Update()
	{
		switch (Phase)
		{
			case EPhases.PHASE_IN:
				if (!target.model.animation.isPlaying)
				{
					target.model.animation.CrossFade("sunduk_loop");
					Phase = EPhases.PHASE_LOOP;
				}
				break;
			case EPhases.PHASE_LOOP:
				RaycastHit hit;
				// Mask 4096 limits hits to layer 12; the hit object is kept for the wait phase.
				if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 10000.0f, 4096))
				{
					Debug.Log("asd");
					BubbleController.Instance.Show("Не угадал", true);
					chest = hit.transform.gameObject;
					chest.animation.Play();
					Phase = EPhases.PHASE_WAIT;
				}
				break;
			case EPhases.PHASE_WAIT:
				if (!chest.animation.isPlaying)
				{
					chest.animation.Play("close");
					target.model.animation.CrossFade("sunduk_end");
					Phase = EPhases.PHASE_OUT;
				}
				break;
			case EPhases.PHASE_OUT:
				if (!target.model.animation.isPlaying)
				{
					return 0;
				}
				break;
		}

		return id;
	}
}
