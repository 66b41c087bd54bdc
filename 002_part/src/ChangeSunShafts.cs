using UnityEngine;

public class ChangeSunShafts : MonoBehaviour {

	public GameObject mainCamera;
	public GameObject sunGO; //drag this to the inspector. (The empty GameObject that will function as the new sun)

	void Start () {
		mainCamera=Camera.mainCamera.gameObject;
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// Reached only through SendMessage; the object is destroyed afterwards, so it runs once.
	/// </summary>
	void TriggerIt () {
		mainCamera.SendMessage("ChangeSunTransform", sunGO.transform);
		Destroy(this.gameObject);
	}
	
}
