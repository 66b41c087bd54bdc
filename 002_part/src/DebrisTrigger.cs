/*
 * Breakable spot that fires once when the Player, or an object tagged destroy or slimerock, enters
 * it. It sends Trigger to each debris object, shakes the camera, then destroys itself and
 * destroyGO.
 */
using UnityEngine;

public class DebrisTrigger : MonoBehaviour {

	public float forceImpactTrigger=5;
	
	Vector3 myPosition;
	
	bool triggered=false;

	public GameObject[] debris;
	public GameObject debrisPE;
	public GameObject destroyGO; //optional
	
	public float directionEulerDegree;	
	
	public bool custom=false;
	GameObject mainAudioGO;

	void Start () {
		myPosition=transform.position;
		// The RockCrash message below goes to the object found here by the mainaudio tag.
		mainAudioGO=GameObject.FindGameObjectWithTag("mainaudio");
	}
	
	void FixedUpdate () {
		
		
	}
	
	void Trigger () {
		// Two bodies can enter in the same step, before the destroy takes effect.
		if(triggered) return;
		triggered=true;
		// Unless custom is set, a particle effect spawns here and a rock-crash sound plays.
		// directionEulerDegree tilts the effect about the x axis.
		if(!custom){
			GameObject debrisEffect = (GameObject) Instantiate(debrisPE, transform.position, Quaternion.identity); 
			debrisEffect.transform.eulerAngles+=new Vector3(directionEulerDegree,90,0);
		}
		for(int i=0;i<debris.Length;i++){
			debris[i].SendMessage("Trigger");
		}
		if(!custom){
			mainAudioGO.SendMessage("RockCrash");	
		}
		ThinksquirrelSoftware.Utilities.CameraShake.Shake();
		Destroy(this.gameObject);
		Destroy(destroyGO);
		
	}
	
	void OnTriggerEnter(Collider colInfo){
		if(colInfo.gameObject.tag=="Player" || colInfo.gameObject.tag=="destroy" || colInfo.gameObject.tag=="slimerock"){
			Debug.Log("Triggering!");
			Trigger();
		}
	}
	
}
