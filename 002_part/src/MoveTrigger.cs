/*
 * On any trigger entry, sends StartMove to the object named gameObjectName.
 */
using UnityEngine;

public class MoveTrigger : MonoBehaviour
{
	public string gameObjectName;
	private GameObject myGO;
	
	void OnTriggerEnter (){
		myGO = GameObject.Find(gameObjectName);
		myGO.SendMessage("StartMove");
	}
}
