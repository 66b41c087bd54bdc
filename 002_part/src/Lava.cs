using UnityEngine;

/// <summary>
/// Turns its mesh into a trigger and slows Player-tagged objects entering it.
/// </summary>
public class Lava : MonoBehaviour
{
	MeshCollider myMC;
	void Start ()
	{
		myMC = gameObject.GetComponent<MeshCollider>();
		myMC.isTrigger = true;
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Velocity is cut to a tenth, e.g. 20 becomes 2.
		if (other.collider.tag == "Player")
			other.rigidbody.velocity = other.rigidbody.velocity/10;
	}
}
