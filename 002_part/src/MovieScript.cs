/*
 * Puts the movie on this object's material at startup and plays it, looping when the flag is set.
 */
using UnityEngine;

public class MovieScript : MonoBehaviour {
	
	public MovieTexture myMov;
	
	public bool loop = true ;
	void Start () {
		renderer.material.mainTexture = myMov;
		
		myMov.Play();
		if(loop){
			
			myMov.loop  = true ;
		}


		else{
				myMov.loop = false ;
		}
	}
	
	void Update () {
		
	}
	
	void Stop () {
		myMov.Stop();
	}
}
