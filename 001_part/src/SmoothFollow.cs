using UnityEngine;

[System.Serializable]

[AddComponentMenu("Camera-Control/Smooth Follow")]

public class SmoothFollow : MonoBehaviour {

	public Transform target;

	public float distance = 10.0f;

	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;


	/// <summary>
	/// Runs in LateUpdate so the target has already moved this frame, which keeps the camera from
	/// lagging one frame behind.
	/// </summary>
	public virtual void LateUpdate () {
		// Early out if we don't have a target
		if (!target) return;

		// Calculate the current rotation angles
		float wantedRotationAngle = target.eulerAngles.y;
		// Only yaw and height are damped; the target's pitch and roll never affect the camera.
		float wantedHeight = target.position.y + height;

		float currentRotationAngle = transform.eulerAngles.y;
		// Height is taken from the camera itself so the lerp below eases toward wantedHeight over
		// several frames.
		float currentHeight = transform.position.y;

		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Offset uses the damped yaw, not the target's, so the camera swings round behind it
		// gradually; with distance 10 it sits 10 units back on the x-z plane.
		transform.position -= currentRotation * Vector3.forward * distance;
		
		// Set the height of the camera
		var newPosition = transform.position; newPosition.y=currentHeight; transform.position = newPosition;
		
		// Always look at the target
		transform.LookAt (target);
	}


	public virtual void Main() {
	}
}
