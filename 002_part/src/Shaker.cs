/*
 * While the static shake flag is set, shakes the camera at random intervals of 0 to maxTime
 * seconds. Each shake picks a new interval, and the timer accumulates frame time up to it.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {

	// Use this for initialization
	
	public static bool shake = false;
	private float timer;
	private float nextShake;

	public float maxTime=3;

	void Start () {
		timer = 0;
		
		nextShake = Random.value * maxTime;
		
		
	}
	
	// Update is called once per frame
	void Update () {


		if (shake){

			if (timer < nextShake){
				timer += Time.deltaTime;
			} else {
				
				nextShake = Random.value * maxTime;
				
				timer = 0;
				
				
				ThinksquirrelSoftware.Utilities.CameraShake.Shake();
				
				
				
				
			}
			
			
		}
	}
}
