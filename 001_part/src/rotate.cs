/*
 * Spins the object about its local up axis at rotationspeed degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class rotate : MonoBehaviour {

	public float rotationspeed = 30;


	public virtual void Update () {
		transform.Rotate(Vector3.up * Time.deltaTime * rotationspeed);
	}


	public virtual void Main() {
	}
}
