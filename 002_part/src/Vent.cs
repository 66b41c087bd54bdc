/*
 * Pushes the player inside this trigger away from the vent, along the vent's up direction as set
 * by its z rotation. The force is divided by the distance to the vent position taken at Start,
 * times falloff, and is a quarter as strong while Element.state is "ice".
 */
using UnityEngine;

public class Vent : MonoBehaviour {
	
	public GameObject ventGo;
	public GameObject player; 
	public float ventForce = 10;
	public float falloff = 1;
	
	private Vector3 VentPos;
	
	private bool contact;
	
	// Use this for initialization
	void Start () {
		
		VentPos = ventGo.transform.position;
		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerStay(Collider myCol){
		if(myCol.tag == "Player"){
			
				float rotY = ventGo.transform.localEulerAngles.z;
				
				// At a z rotation of 0 the push is straight up; at 90 it is (-1, 0), toward -x.
				// With ventForce 10, falloff 1 and a distance of 2, the push has magnitude 5.
				float cY=Mathf.Cos((rotY/360)*2*Mathf.PI);
				float cX=Mathf.Sin((rotY/360)*2*Mathf.PI);
				
				float playerDis = Vector3.Distance(player.transform.position,VentPos);
				
				if(Element.state!="ice"){
					player.rigidbody.AddForce(new Vector3(-cX*ventForce*(1.0f/(playerDis*falloff)),ventForce*cY*(1.0f/(playerDis*falloff)),0));
				} else {
					
					player.rigidbody.AddForce(new Vector3(-cX*(ventForce/4)*(1.0f/(playerDis*falloff)),(ventForce/4)*cY*(1.0f/(playerDis*falloff)),0));
					
				}
				
				
			
			
			
		}
	
	}
	
	
}
