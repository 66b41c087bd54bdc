/*
 * When the player or water enters, sets the static Shaker.shake flag to this trigger's shake
 * value, so one trigger can start shaking and another stop it.
 */
using UnityEngine;

public class TriggerShaker : MonoBehaviour {

	public bool shake = true;
	
	void OnTriggerEnter (Collider other) {
		if(shake){
			if(other.tag == "Player" || other.tag == "water"){
				Shaker.shake = true;
			}
		} else {
			if(other.tag == "Player" || other.tag == "water"){
				Shaker.shake = false;
			}
		}
	}
}
