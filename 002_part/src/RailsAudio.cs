/*
 * Ties pitch and volume to speed: at 10 units/s, pitch is 1 and volume is 0.5.
 */
using UnityEngine;

public class RailsAudio : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	void FixedUpdate(){
		float speed = rigidbody.velocity.magnitude;
		audio.pitch = 0.5f + speed/20;
		audio.volume = speed/20;
	}
}
