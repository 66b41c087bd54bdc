/*
 * Moves the object around its starting position. On each axis the offset is the sine of Time.time
 * times speed plus offset, scaled by movement, so movement.y of 2 swings y by ±2.
 */
using UnityEngine;

public class SinMove : MonoBehaviour {


	Vector3 origPosition;

	public Vector3 movement;
	public Vector3 offset;
	public Vector3 speed;
	

	void Start () {

		origPosition = transform.position;
	
	}
	
	void FixedUpdate ()
	{

		

		float posX = Mathf.Sin(Time.time * speed.x + offset.x);
		float posY = Mathf.Sin(Time.time * speed.y + offset.y);
		float posZ = Mathf.Sin(Time.time * speed.z + offset.z);
		
		transform.position = origPosition + new Vector3(posX * movement.x,posY * movement.y,posZ * movement.z);
	}
}
