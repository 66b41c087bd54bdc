/*
 * Keeps this object at the target's position plus a fixed offset, leaving rotation unchanged.
 */
using UnityEngine;

public class FollowNoRotation : MonoBehaviour
{
	public Transform target;
	
	public Vector3 offset = new Vector3(0, 0, 10);
	
	void Start ()
	{
	
	}
	
	
	void Update ()
	{
		transform.position = target.position + offset;
	}
}
