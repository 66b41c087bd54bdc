/*
 * Pushes a player inside the stream with a continuous force of playerForce along x each physics
 * step. Objects tagged "dynamix" get an impulse of dynamixSpeed instead, and the negative defaults
 * push toward -x.
 */
using UnityEngine;

public class WaterStream : MonoBehaviour {


	
	
	public float playerForce = -10;
	
	public float dynamixSpeed = -1;
	
	void OnTriggerStay (Collider other) {
		if(other.tag == "Player"){
			other.rigidbody.AddForce(new Vector3(playerForce,0,0));
		} else if(other.tag == "dynamix") {			
			other.rigidbody.AddForce(new Vector3(dynamixSpeed,0,0),ForceMode.Impulse);
		}
	}
}
