/*
 * Idle state that may start a looped background effect, then turns mouse drags that begin on
 * activator colliders into transitions. A press records which activator was hit and where, and the
 * release checks the drag against thresholds to return 12, 14 or 15.
 */
using System;
using UnityEngine;

public class StateIdle : BasicState
{
	private const float TIME_BEFORE_ACTION = 7.0f;
	private float beforeAction;
	private float backgroundRoll;
	private Vector3 OldMouse;
	private bool itchClicked;
	private bool leftSlapClicked;
	private bool rightSlapClicked;

	public StateIdle(Zombie target, int id) : base(target, id)
	{
		beforeAction = UnityEngine.Random.Range(TIME_BEFORE_ACTION, 14.0f);
		MusicController.Instance.StopPlaying();
		// The roll is uniform in [1, 50], so only values above 40, roughly a fifth of the range,
		// start the loop.
		backgroundRoll = UnityEngine.Random.Range(1.0f, 50.0f);
		if (backgroundRoll > 40)
		{
			Debug.Log("FON!" + backgroundRoll);
			MusicController.Instance.PlayEffectByNameLooped("fon21");
		}
	}

	public override void DoAction(string action)
	{
		if (action == "scretch")
		{
			MusicController.Instance.PlayEffectByName("poch");
		}
	}

	public override int Update()
	{
		RaycastHit hit;
		// Mask 1024 limits the raycast to layer 10.
		if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000.0f, 1024))
		{
			Debug.Log(hit.transform.name);
			if (hit.transform.name == "ItchActivator")
			{
				OldMouse = Input.mousePosition;
				itchClicked = true;
			}

			if (hit.transform.name == "LeftSlapActivator")
			{
				OldMouse = Input.mousePosition;
				leftSlapClicked = true;
			}

			if (hit.transform.name == "RightSlapActivator")
			{
				OldMouse = Input.mousePosition;
				rightSlapClicked = true;
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			if (itchClicked && (Vector3.Distance(OldMouse, Input.mousePosition) > 50.0f))
			{
				itchClicked = false;
				return 12;
			}

			if (leftSlapClicked)
			{
				// Requires a rightward drag: pressing at x=100 and releasing at x=130 gives -30,
				// so this returns 14.
				if ((OldMouse.x - Input.mousePosition.x) < -20.0f)
				{
					leftSlapClicked = false;
					return 14;
				}
			}

			if (rightSlapClicked)
			{
				if ((OldMouse.x - Input.mousePosition.x) > 20.0f)
				{
					rightSlapClicked = false;
					return 15;
				}
			}
		}

		return id;
	}
}
