/*
 * When a rope-tagged object with a HingeJoint hits this body while Element.state is "fire", joins
 * that hinge to this rigidbody and hides the rope piece. Detach destroys the hinge and allows a
 * new attachment.
 */
using UnityEngine;

public class RopeAnchor : MonoBehaviour
{
	private HingeJoint theHJ;
	private bool attached = false;
	
	void OnCollisionEnter (Collision collision) {
		if(collision.gameObject.tag == "rope" && !attached){
			if (Element.state == "fire"){
				theHJ = collision.gameObject.GetComponent<UnityEngine.HingeJoint>();
				if(theHJ != null){
					attached = true;
					theHJ.connectedBody = rigidbody;
					collision.gameObject.renderer.enabled = false;
				}
			} 			
		}
	}
	
	
	
	public void Detach() {
		if (theHJ != null){
			// The rope piece's renderer stays disabled after the hinge is destroyed.
			Destroy(theHJ);
			attached = false;
			Debug.Log("destroying hingejoint");
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
