/*
 * Each physics step that a Player collider stays inside, adds force velocity and relative torque
 * rotation to its rigidbody.
 */
using UnityEngine;

public class SpeedUp : MonoBehaviour {


	public Vector3 velocity;

	public Vector3 rotation;




	void OnTriggerStay(Collider other){

		if (other.tag=="Player"){


			other.rigidbody.AddForce(velocity);
			other.rigidbody.AddRelativeTorque(rotation);





		}
	}
}
