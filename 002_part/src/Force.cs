using UnityEngine;

public class Force : MonoBehaviour
{
	public  Vector3 force;
	
	/// <summary>
	/// Pushes every rigidbody inside this trigger by a constant force each physics call.
	/// </summary>
	void OnTriggerStay(Collider other)
	{
		if (other.rigidbody != null)
			other.rigidbody.AddForce(force);
	}
}
