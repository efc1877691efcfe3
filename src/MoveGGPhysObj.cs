/*
 * On each physics step, pushes the body with a force built from WASD input plus defaultMove.
 */
using UnityEngine;
using GGPhys.Unity;
using GGPhys;

public class MoveGGPhysObj : MonoBehaviour {
	public float force;
	public Vector2 defaultMove;
	
	void FixedUpdate()
    {
		Vector2 move = new Vector2();
		if(Input.GetKey(KeyCode.A))
			move.x = -1;
		else if (Input.GetKey(KeyCode.D))
		    move.x = 1;
		if(Input.GetKey(KeyCode.W))
			move.y = 1;
		else if (Input.GetKey(KeyCode.S))
		    move.y = -1;

		move += defaultMove;
		// Normalising fixes the length at force. A zero sum, such as A pressed with defaultMove
		// (1,0), gives no force.
		move = move.normalized * force;

		GGPhysics.AddForce(GetComponent<GGRigidBody>().entity, move);
    }
}
