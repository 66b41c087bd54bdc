/*
 * Spins by rotationSpeed degrees per second; with loader set, it spins only while
 * MainScript.loadingDetails is true.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{

	// Declare component variables
	public Vector3 rotationSpeed;
	public bool loader = true;
	
	void Update (){
		if (loader == false || loader == true && MainScript.loadingDetails == true){
			transform.localEulerAngles += rotationSpeed * Time.deltaTime;
		}
	}
}
