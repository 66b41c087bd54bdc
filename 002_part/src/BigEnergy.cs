using UnityEngine;

//A lost spark (tagged lostsoul). Touching it records it for this level, plays its sound and lets Element check the treasure hunt.
public class BigEnergy : MonoBehaviour {
	public int sparkID = 1;
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			PlayerPrefs.SetInt(Application.loadedLevelName + "lostspark" + sparkID, 1);
			GameObject.Find("MainAudio").SendMessage("LostSpark");
			other.gameObject.SendMessage("ACH_treasurehunter");
			Destroy(gameObject);
		}
	}
}
