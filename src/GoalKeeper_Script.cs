/*
 * Slides the keeper along his own left at 5 units a second while state is JUMP_LEFT, along his
 * right while it is JUMP_RIGHT, and otherwise walks him back toward the spot saved in Start.
 * Facing -z, his left is +x, so JUMP_LEFT adds 0.1 to x in each 0.02 s frame.
 */
using UnityEngine;

public class GoalKeeper_Script : MonoBehaviour
{
	public enum GoalKeeper_State
	{
		GO_ORIGIN,
		JUMP_LEFT,
		JUMP_RIGHT
	}

	public GoalKeeper_State state;
	private float speed = 5.0f;
	private Vector3 startPosition;

	// Use this for initialization
	void Start ()
	{
		startPosition = transform.position;
	}

	// Update is called once per frame
	void Update ()
	{
		// The keeper's own left, on the ground.
		Vector3 left = new Vector3(-transform.forward.z, 0, transform.forward.x);
		float step = speed * Time.deltaTime;

		if (state == GoalKeeper_State.JUMP_LEFT)
		{
			transform.position = transform.position + left * step;
		}
		else if (state == GoalKeeper_State.JUMP_RIGHT)
		{
			transform.position = transform.position - left * step;
		}
		else
		{
			Vector3 toStart = startPosition - transform.position;
			// Within one step he snaps onto the spot instead of overshooting it.
			if (toStart.magnitude <= step)
			{
				transform.position = startPosition;
			}
			else
			{
				toStart.Normalize();
				transform.position = transform.position + toStart * step;
			}
		}
	}
}
