/*
 * Makes the linked goalkeeper dive when a fast, non-kinematic ball enters this trigger moving
 * against the keeper's facing. This object's own tag picks a left or right dive state and its
 * animation.
 */
using UnityEngine;

public class GoalKeeperJump : MonoBehaviour 
{
	public GoalKeeper_Script goalKeeper;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Ball")
		{
			Vector3 a = goalKeeper.transform.forward;
			Vector3 b = other.gameObject.GetComponent<Rigidbody>().velocity;
			b.Normalize();
			float dot = Vector3.Dot(a,b);
			Debug.Log("det " + Mathf.Acos(dot) * 57.0f + " speed " + other.gameObject.GetComponent<Rigidbody>().velocity.magnitude);
		// The factor 57 roughly converts radians to degrees. Acos gives 0 to pi, so the angle
		// falls between 0 and about 179. Above 90 means the ball travels against the keeper's
		// forward direction; for example, a head-on ball gives dot -1 and an angle of about 179.
		float angle = Mathf.Acos(dot) * 57.0f; 
		if( angle > 90 &&  angle < 270 )
		{
			if(other.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 5.0f 
			   && other.gameObject.GetComponent<Rigidbody>().isKinematic==false)
			{
			  if(tag == "GoalKeeper_Jump_Left")
			  {
				goalKeeper.state = GoalKeeper_Script.GoalKeeper_State.JUMP_LEFT;
				goalKeeper.gameObject.animation.Play("portero_despeje_lateral_izquierdo_alto");
				Debug.Log("Left");
			  }
				if(tag == "GoalKeeper_Jump_Right")
			  {
				goalKeeper.state = GoalKeeper_Script.GoalKeeper_State.JUMP_RIGHT;
				goalKeeper.gameObject.animation.Play("portero_despeje_lateral_derecho_alto");
				Debug.Log("Right");
			  }

			}
		}
		}
	}

}
