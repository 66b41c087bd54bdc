/*
 * While any collider is inside this trigger, the rain emitter's x velocity is set to direction; on
 * exit it goes back to the value captured in Start. The z velocity is set to 0 both times.
 */
using UnityEngine;

public class TriggerRainDirection : MonoBehaviour {
	public float direction;
	public ParticleEmitter myPE;
	
	private float oldDirection;
		
	
	// Use this for initialization
	void Start () {
		oldDirection = myPE.localVelocity.x;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter () {
			Vector3 tempVector = new Vector3(direction, myPE.localVelocity.y,0);
			myPE.localVelocity = tempVector;
	}
	
	void OnTriggerExit () {
		Vector3 tempVector = new Vector3(oldDirection, myPE.localVelocity.y,0);
		myPE.localVelocity = tempVector;
		
	
	}
}
