/*
 * Reacts to collisions and triggers on one blob point. Heat spawns a steam effect unless steam is
 * already near. Slime or a fire geyser makes the object named Element destroy the blob and end the
 * game. A hard impact spawns a splash, and an end trigger reports the goal reached.
 */
using UnityEngine;

public class BlobPoint : MonoBehaviour {
	
	private GameObject splash;
	private GameObject mainAudioGO;	
	public GameObject steamPE;
	
	// Use this for initialization
	void Start () {
		splash = Resources.Load("SplashWater") as GameObject;
		mainAudioGO = GameObject.Find("MainAudio");
	}
	
	void OnCollisionEnter(Collision myCol) {
		if(myCol.collider.tag == "heat"){
			bool foundSteam = false;
			GameObject[] nearbySteam = GameObject.FindGameObjectsWithTag("steam");
			for(int i = 0; i < nearbySteam.Length; i++){
				// A steam-tagged object within 0.5 units suppresses spawning, so several points
				// touching heat together don't each add steam.
				if(Vector3.Distance(nearbySteam[i].transform.position, transform.position) < .5f){
					foundSteam = true;
				}
			}
			if(!foundSteam){
				Object steam = Instantiate(steamPE, transform.position, Quaternion.identity);
			}
		}
		else if(myCol.collider.tag == "slime"){
			GameObject myBlob = GameObject.Find("Element");
			myBlob.SendMessage("DestroyBlob");
			myBlob.SendMessage("GameOver");
		}
		else if(myCol.impactForceSum.magnitude > 4){
			Object SplashGO = Instantiate(splash, transform.position, Quaternion.identity);
		}
	
	}
	
	void OnTriggerEnter(Collider myCol){
		if(myCol.tag == "firegeiser"){
			GameObject myBlob = GameObject.Find("Element");
			myBlob.SendMessage("DestroyBlob");
			myBlob.SendMessage("GameOver");
		}
		else if(myCol.tag == "end"){
			GameObject levelManager = GameObject.Find("Element");
			levelManager.SendMessage("EndReached");
		}
	}

}
