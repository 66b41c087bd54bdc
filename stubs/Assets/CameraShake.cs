// Stand-in for Thinksquirrel's CameraShake utility: Shake() jolts the main camera once by a small random offset.
using UnityEngine;

namespace ThinksquirrelSoftware.Utilities {
	public class CameraShake : MonoBehaviour {
		public static void Shake() {
			Camera cam = Camera.main;
			Vector3 jolt = Random.insideUnitSphere * 0.1f;
			cam.transform.position = cam.transform.position + new Vector3(jolt.x, jolt.y, 0);
		}
	}
}
