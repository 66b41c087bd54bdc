/*
 * Shows a help image while the player or water is inside this trigger, outside race mode, and lets
 * the player press h there to send replayName to the Element object. The first entry only arms it:
 * after one second firstTime clears, and later entries show the board until the exit fades it out.
 * Each new board first removes any other board tagged popboard.
 */
using UnityEngine;
using System.Collections;

public class PopBoardHelpTrigger : MonoBehaviour {

	public Texture texture;
	/// <summary>
	/// Never assigned, so it stays 0 and the board never fades by itself; only OnTriggerExit
	/// removes it.
	/// </summary>
	float duration;
	bool entered;
	public bool isMovie;
	PopBoard myPB;
	public string replayName;
	SaveReplay mySR;
	
	public float posX = 0.5f;
	public float posY = 0.5f;
	public float size = 1.0f;
	public float aspect = 1.0f;
	public float fadeInTime = 0.5f;
	public float fadeOutTime = 0.5f;
	
	public bool firstTime = true;
	
	void Start () {
		entered = false;
		gameObject.layer = 2;
		mySR = GameObject.Find("Element").GetComponent<SaveReplay>();
	}
	
	void OnTriggerEnter(Collider other){
		if(!MainScript.raceMode){
			if(other.tag == "Player" || other.tag == "water")
			if(myPB == null && !firstTime && !Element.helpWanted){
				DestroyPBs();
				myPB = new PopBoard(posX, posY, texture, isMovie, size, aspect, duration, fadeInTime, fadeOutTime);
				entered = true;
			}
			if(firstTime){
				Element.helpWanted = false;
				StartCoroutine(SetFirstTime(false, 1.0f));
			}
		}
	}
	
	void Update(){
		if(entered && Input.GetKeyDown("h")){
			GameObject.Find("Element").SendMessage("SetHelp", replayName);
		}
	}
	
	IEnumerator SetFirstTime(bool myBool, float delay){
		yield return new WaitForSeconds(delay);
		firstTime = myBool;
	}
	
	void OnTriggerExit(){
		entered = false;
		if(myPB != null){
			myPB.FadeOut();
			myPB = null;
		}
	}
	void DestroyPBs(){
		GameObject[] lostGarbage = GameObject.FindGameObjectsWithTag("popboard");
		if (lostGarbage != null)
		{
			foreach (GameObject gb in lostGarbage)
			{
				Debug.Log("destroying pb");
				GameObject.Destroy(gb);
			}
		}
	}
}
