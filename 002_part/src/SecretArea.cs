/*
 * Fades secretGO to opaque staticColor at start. When any collider enters the trigger, it fades
 * secretGO to the translucent gotoColor over two seconds, and fades it back when a collider
 * leaves.
 */
using UnityEngine;

public class SecretArea : MonoBehaviour {

	public GameObject secretGO;





	public Color gotoColor = new Color(0,0,0,0.2f);
	public Color staticColor = new Color(0,0,0,1);

	// Use this for initialization
	void Start () {

				            
              iTween.ColorTo(secretGO, iTween.Hash("color",staticColor, "time", 2));
		

	}

	void OnTriggerEnter(Collider myCol) {


	
              iTween.ColorTo(secretGO, iTween.Hash("color",gotoColor, "time", 2));

		


	}

	void OnTriggerExit() {


	
              iTween.ColorTo(secretGO, iTween.Hash("color",staticColor, "time", 2));
		
		






	}
}
