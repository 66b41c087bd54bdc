/*
 * Shows an image when the player enters this trigger outside race mode, first removing every board
 * tagged popboard; the board fades itself after duration, 2 s by default.
 */
using UnityEngine;

public class PopBoardTrigger : MonoBehaviour {

	public Texture texture;
	
	/// <summary>
	/// Blocks repeat boards while the player stays inside; cleared on exit unless destroy is set.
	/// </summary>
	bool entered;
	public bool isMovie;
	
	public float posX = 0.5f;
	public float posY = 0.5f;
	public float size = 1.0f;
	public float aspect = 1.0f;
	public float duration = 2.0f;
	public float fadeInTime = 0.5f;
	public float fadeOutTime = 1.0f;
	
	public bool destroy = true;
	
	void Start () {
		entered = false;
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		gameObject.layer = 2;
	}
	
	void OnTriggerEnter(Collider other){
		if(!entered && !MainScript.raceMode)
		if(other.tag == "Player"){
			DestroyPBs();
			PopBoard myPB = new PopBoard(posX, posY, texture, isMovie, size, aspect, duration, fadeInTime, fadeOutTime);
			entered = true;
		}
	}
	
	void OnTriggerExit(Collider other){
		// With destroy set, the trigger fires once only; otherwise it rearms when the player leaves.
		if(other.tag == "Player")
		if(destroy)
			GameObject.Destroy(this.gameObject);
		else entered = false;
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
