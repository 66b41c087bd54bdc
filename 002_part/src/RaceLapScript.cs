/*
 * Counts a lap when a Player- or water-tagged collider enters this trigger and every gate in
 * lapTriggers reports passed, then clears all gates.
 */
using UnityEngine;

public class RaceLapScript : MonoBehaviour
{

	// Declare component variables
	public RaceLapTrigger[] lapTriggers;
	private bool allPassed;
	public int laps = 0;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void OnTriggerEnter (Collider other){
		if (other.tag == "Player" || other.tag == "water"){
			// With three gates and one missed, the lap is skipped and the gates already passed
			// stay set. An empty array counts every entry as a lap.
			if (CheckIfPassed() == true){
				laps++;
				Debug.Log("Laps done: " + laps);
				ResetAllTriggers();
			} else {
				Debug.Log("Not all gates passed, skipping lap");
			}
		}
	}
	
	//check if all triggers have been passed
	private bool CheckIfPassed(){
		allPassed = true;
		for (int i=0; i<lapTriggers.Length; i++){
			if (lapTriggers[i].passed == false){
				allPassed = false;
			}
		}
		return allPassed;
	}
	
	private void ResetAllTriggers(){
		for (int i=0; i<lapTriggers.Length; i++){
			lapTriggers[i].ClearPassed();
		}
		
	}
}
