/*
 * Shows a PopBoard while the player stands in this trigger moving slower than speedTrigger, and
 * fades it when they speed up or leave. okToCreatePop allows one board at a time and is reset by
 * each fade.
 */
using UnityEngine;

public class TooSlowTrigger : MonoBehaviour {

	
	
	public float posX = 0.5f;
	public float posY = 0.5f;
	public Texture texture;
	public float size = 1;
	public float aspect = 1;
	public float fadeInTime = 0.5f;
	public float fadeOutTime = 0.5f;
	private float duration;
	private bool entered;
	public bool isMovie;
	public float speedTrigger = 1;
	
	private PopBoard myPB;
		
	private bool okToCreatePop = true;
	// Use this for initialization
	void Start () {

		// Layer 2 is Unity's built-in Ignore Raycast layer.
		gameObject.layer=2;
	}
	
	void OnTriggerStay (Collider other) {
		if(other.tag == "Player"){
			// A speed exactly equal to speedTrigger matches neither branch, so nothing changes.
			if(other.gameObject.rigidbody.velocity.magnitude<speedTrigger && okToCreatePop){
				myPB = new PopBoard(posX,posY,texture,isMovie,size,aspect,duration,fadeInTime,fadeOutTime);
				okToCreatePop = false;
			}else if(other.gameObject.rigidbody.velocity.magnitude>speedTrigger && okToCreatePop == false){
				myPB.FadeOut();
				okToCreatePop = true;
			}
			
			
		}
	
	}
	
	
	void OnTriggerExit (Collider other) {
		if(other.tag == "Player" && myPB!=null && !okToCreatePop){
			myPB.FadeOut();
			okToCreatePop = true;
		}
	
	}
}
