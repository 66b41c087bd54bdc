/*
 * When a Player or water collider enters, sends SetSpawnPoint with spawnPoint to the Player-tagged
 * object found in Start. Triggers marked easy react only while MainScript.easyMode is set.
 */
using UnityEngine;

public class SpawnTrigger : MonoBehaviour {


	public Transform spawnPoint;

	GameObject elementGO;

	public bool easy;



	// Use this for initialization
	void Start () {

		elementGO = GameObject.FindGameObjectWithTag ("Player");
	
	}

	void Update () {



	}
	
	void OnTriggerEnter(Collider other){


		if (easy && MainScript.easyMode){
			if (other.tag=="Player" || other.tag=="water"){
				elementGO.SendMessage("SetSpawnPoint",spawnPoint);
			}		
		}else if (!easy){
			if (other.tag=="Player" || other.tag=="water"){
				elementGO.SendMessage("SetSpawnPoint",spawnPoint);
			}	
		}


	
	}
}
