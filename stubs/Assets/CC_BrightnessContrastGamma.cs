// Stand-in for the Colorful image effect CC_BrightnessContrastGamma: a camera effect that keeps its brightness; nothing is drawn.
using UnityEngine;

public class CC_BrightnessContrastGamma : MonoBehaviour {
	public float brightness;
}
