/*
 * Makes a piece drop away with growing speed once a Player touches it, then removes it four
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class FallAfterContact : MonoBehaviour
{
	bool fall;
	float fallSpeed;
	float fallA = 0.001f;
	void Start ()
	{
	}
	
	void FixedUpdate ()
	{
		if (fall)
		{
			// Speed rises 0.001 per physics step, so ten steps drop it 0.055 in total.
			fallSpeed += fallA;
			transform.position -= new Vector3(0, fallSpeed, 0);
		}
	}
	
	
	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.tag == "Player")
			StartCoroutine(SetFall());
	}
	
	
	IEnumerator SetFall()
	{
		fall = true;
		yield return new WaitForSeconds(4);
		Destroy(gameObject);
	}
}
