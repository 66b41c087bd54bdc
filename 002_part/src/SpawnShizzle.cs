/*
 * When a Player-tagged collider enters, instantiates each GOS entry at the matching POS. Matching
 * SPEED and SCALE entries are optional and apply a velocity change and scale. It can also shake
 * the camera and then destroy the trigger if oneShot is set.
 */
using UnityEngine;

public class SpawnShizzle : MonoBehaviour {


	public GameObject[] GOS;
	public Vector3[] POS;
	public Vector3[] SPEED;
	public Vector3[] SCALE;

	public bool oneShot;

	public bool shake;

	
	
	
	void OnTriggerEnter(Collider other){
		
		if (other.tag=="Player"){
			
			
			
			
			for (int i = 0; i < GOS.Length; i++)
			{
				
				GameObject CurrObj =  Instantiate(GOS[i],POS[i],Quaternion.identity) as GameObject;

				if (SPEED.Length > i){
					CurrObj.rigidbody.AddForce(SPEED[i],ForceMode.VelocityChange);
				}


				if (SCALE.Length > i){
					CurrObj.transform.localScale = SCALE[i];
				}

			}
			
			if (shake){
			ThinksquirrelSoftware.Utilities.CameraShake.Shake();
			}

			if (oneShot){
			Destroy(gameObject);
			}


		}
		
	
	}
}
