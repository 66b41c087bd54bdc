/*
 * Sets the shared MainScript.noChange flag while anything stays inside this trigger, and can also
 * deactivate disableGO. FixedUpdate zeroes the count before each physics step's OnTriggerStay
 * calls, so Update sees the count from the last step.
 */
using System.Collections;
using UnityEngine;

public class NoChange : MonoBehaviour
{

	// Declare component variables
	private int triggerObjects;
	public bool disable;
	public GameObject disableGO;
	
	void Start (){
		StartCoroutine("LateFixedUpdate");
	}
	
	void Update ()
	{
		if (triggerObjects > 0){
			MainScript.noChange = true;
			if (disable){
				disableGO.active = false;
			}
		} else {
			MainScript.noChange = false;
		}
	}
	
	void FixedUpdate (){
		triggerObjects = 0;
	}
	
	void OnTriggerStay (){
		triggerObjects++;
	}
	
	//wait for late fixed update
	IEnumerator LateFixedUpdate(){
		
		while (true){
			yield return new WaitForFixedUpdate();		
		}
	}
}
