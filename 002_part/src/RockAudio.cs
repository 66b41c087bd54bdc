/*
 * Ties sound to speed: at 1 unit/s, pitch is about 0.97 and volume 0.5.
 */
using UnityEngine;

public class RockAudio : MonoBehaviour
{
	
	void FixedUpdate(){
		float speed = rigidbody.velocity.magnitude;
		audio.pitch = 0.8f + speed/6;
		audio.volume = speed/2;
	}
}
