/*
 * Trigger volume that, when the Player enters, sends StartZoom and StartOffset to the main camera;
 * offset.z becomes the transition time in seconds.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour {

	
	public float zoom;
	public Vector3 offset;
	
	public bool keepOffset;
	public bool keepZoom;
	
	void Start () {
		gameObject.layer=2;
	}
	
	void OnTriggerEnter (Collider col) {
			if (col.tag=="Player") {
				Camera.main.SendMessage("StartZoom", zoom);
				Camera.main.SendMessage("StartOffset", offset);
			}
		
	}
	
	void OnTriggerExit (Collider col) {
		if (col.tag=="Player") {
			// On exit, each keep flag leaves that setting in place instead of reverting it.
			if(!keepZoom){
				Camera.main.SendMessage("EndZoom");
			}
			if(!keepOffset){
				Camera.main.SendMessage("StopOffset");
			}
		}
	}
}
