/*
 * Destroys its own game object once time seconds have passed after Start, using a coroutine.
 */
using UnityEngine;
using System.Collections;



public class SelfDestruct : MonoBehaviour
{
	
	// Use this for initialization
	public float time = 1;
	void Start () {

		StartCoroutine(DestroyAtTime(time));
	}
	
	
	IEnumerator DestroyAtTime(float myTime) {
		yield return new WaitForSeconds(myTime);


		Destroy(gameObject);

	}
}
