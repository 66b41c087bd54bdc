/*
 * Piece of rock that stays still until Trigger is called. It then flies off at a speed taken from
 * the player's velocity, or falls straight down when custom is set. It is destroyed 10 seconds
 * later.
 */
using UnityEngine;

public class Debris : MonoBehaviour {

	GameObject player;
	
	float initXSpeed;
	float initYSpeed;
	float rotationSpeed;
	
	private bool trigger=false;
		
	public bool custom=false;
	
	private float timer=0;
	
	void Start () {
		player=GameObject.FindGameObjectWithTag("Player");
		initYSpeed=Random.value*6f;
	}

	void Update () {
		if (trigger) {
			transform.position+=new Vector3(initXSpeed*Time.deltaTime, initYSpeed*Time.deltaTime,0);
			transform.Rotate(new Vector3(0,0,rotationSpeed));
			initXSpeed*=.99f;
			initYSpeed-=8f*Time.deltaTime;
			timer+=Time.deltaTime;
		}
		if(timer>10){
			Destroy(this.gameObject);
		}
	}
	
	public void Trigger () {
		if(!custom){
			float playerSpeed=player.rigidbody.velocity.magnitude;
			float playerSpeedX=player.rigidbody.velocity.x;
			float playerSpeedY=player.rigidbody.velocity.y;
			// Horizontal speed is 40 to 90 percent of the player's x velocity. For example, an x
			// velocity of 20 gives 8 to 18.
			initXSpeed=playerSpeedX*(.4f+Random.value/2);
			initYSpeed+=playerSpeedY;
			rotationSpeed=playerSpeed*(Random.value/2);
		} else {
			// randomFall lies between -8 and -18, so custom pieces start off moving downward.
			float randomFall=-8-Random.value*10;
			initXSpeed=0;
			initYSpeed+=randomFall;
			rotationSpeed=randomFall*(Random.value/2);
		}
		trigger=true;
	}
}
