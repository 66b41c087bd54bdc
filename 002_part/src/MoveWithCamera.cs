/*
 * Shifts the object along x by rate times the main camera's x travel since Start, so rate 0.5 and
 * 10 units of travel move it 5, and destroys it once that travel reaches destroyX.
 */
using UnityEngine;

public class MoveWithCamera : MonoBehaviour
{
	public float rate;
	public float destroyX;
	
	private Camera mainCamera;
	private Vector3 origCamPosition;
	private Vector3 origPosition;
	
	// Use this for initialization
	void Start ()
	{
		mainCamera = Camera.main;
		origCamPosition = mainCamera.transform.position;
		origPosition = transform.position;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		float distanceDifference =  mainCamera.transform.position.x - origCamPosition.x;
		if (distanceDifference < destroyX){
			transform.position = origPosition + new Vector3(distanceDifference * rate,0,0);
		} else {
		Destroy(gameObject);
		}
	}
}
