/*
 * Plays the skeleton sound when the ragdoll appears, then removes it after five seconds.
 */
using UnityEngine;

[System.Serializable]
public class Skeleton_Ragdoll_Script : MonoBehaviour {
	public AudioClip SkeletonSound;


	public virtual void Start() {
		audio.PlayOneShot(SkeletonSound);
		Destroy (gameObject, 5);
	}


	public virtual void Main() {
	}
}
