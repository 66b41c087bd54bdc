/*
 * When the Player enters, destroys every object whose tag matches the tag field.
 */
using UnityEngine;

public class DeleteShizzle : MonoBehaviour {

	public string tag;
	
	void OnTriggerEnter(Collider other){
		if(other.tag=="Player"){
			GameObject[] shizzle=GameObject.FindGameObjectsWithTag(tag);
			for(int i=0;i<shizzle.Length;i++){
				Destroy(shizzle[i]);
			}
		}
	}
}
