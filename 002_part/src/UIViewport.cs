using UnityEngine;


/// <summary>
/// Attaching this script to the UI element's child will make it use the specified source camera to render it's area of the screen.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	private Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 v0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 v1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen y grows upward, so bottomRight gives the rect's bottom edge. For example, at
			// height 800 with v0.y 600 and v1.y 200, the rect gets y 0.25 and height 0.5.
			Rect rect = new Rect(v0.x / Screen.width, v1.y / Screen.height, (v1.x - v0.x) / Screen.width, (v0.y - v1.y) / Screen.height);
			// Scaling by the rect height keeps the on-screen scale the same as a full-screen
			// camera of size fullSize.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
