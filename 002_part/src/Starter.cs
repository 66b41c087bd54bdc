/*
 * Waits half a second after the scene starts, then loads the branding scene.
 */
using UnityEngine;
using System.Collections;

public class Starter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		StartCoroutine(StartUp());

	}
	
	IEnumerator StartUp (){

		yield return new WaitForSeconds(0.5f);
		Application.LoadLevel("branding");
	
	}
}
