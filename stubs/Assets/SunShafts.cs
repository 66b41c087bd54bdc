// Stand-in for the SunShafts image effect: a camera effect that keeps its blur radius, intensity and sun transform; nothing is drawn.
using UnityEngine;

public class SunShafts : MonoBehaviour {
	public float sunShaftBlurRadius, sunShaftIntensity;
	public Transform sunTransform;

	// Reached through SendMessage (ChangeSunShafts).
	public void ChangeSunTransform(Transform sun) { sunTransform = sun; }
}
