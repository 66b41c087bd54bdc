/*
 * Blinking text caret: every half second its own TextMesh switches between "|" and empty, and each
 * frame it moves to the right edge of targetTM's rendered bounds, centred vertically.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Caret : MonoBehaviour {

	TextMesh myTM;
	public TextMesh targetTM;
	Bounds textBounds;
	
	void Start () {
		myTM=gameObject.GetComponent<TextMesh>();
		StartCoroutine(CaretSwitch());
	}
	
	void Update () {
		Bounds textBounds=targetTM.renderer.bounds;
		transform.position=new Vector3(textBounds.max.x,textBounds.center.y,textBounds.center.z);
	}
	
	public IEnumerator CaretSwitch(){
		while(true){
			yield return new WaitForSeconds(.5f);
			if(myTM.text==""){
				myTM.text="|";
			} else {
				myTM.text="";
			}
		}
	}
	
}
