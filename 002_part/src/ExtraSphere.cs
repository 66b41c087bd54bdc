/*
 * Steers this body toward the mother object each frame, pushing harder the farther away it is.
 */
using UnityEngine;

public class ExtraSphere : MonoBehaviour
{
	public GameObject mother;
	
	void Start()
	{
		
	}

	
	void Update()
	{
		transform.LookAt(mother.transform.position);
		float distance = Vector3.Distance(transform.position, mother.transform.position);
		// Force grows with distance, e.g. 5 units away gives 0.05 along local z, which LookAt has
		// aimed at mother.
		rigidbody.AddRelativeForce(new Vector3(0, 0, distance / 100));
	}
	
	
	public void SetTarget(GameObject myGO)
	{
		mother = myGO;
	}
}
