/*
 * A lap gate that is set when a Player- or water-tagged collider enters it; RaceLapScript reads it
 * and clears it.
 */
using UnityEngine;

public class RaceLapTrigger : MonoBehaviour
{
	public bool passed = false;
	
	// Use this for initialization
	void Start ()
	{
		passed = false;
	}
	
	void OnTriggerEnter (Collider other){
		if (other.tag == "Player" || other.tag == "water"){
			passed = true;
		}
	}
	
	public void ClearPassed(){
		passed = false;
	}
}
