// Stand-in for the effect scripts on art the first commit doesn't hold: the flash of the main camera and of the element light
// (Flash, FlashSpeed), the fire prefab's particles (Emit) and the fire splats' lifetime (DontDestroy). Each keeps what it is told.
using UnityEngine;

public class FlashEffect : MonoBehaviour {
	public float flash, speed;
	void Flash(float amount) { flash = amount; }
	void FlashSpeed(float value) { speed = value; }
}

public class FireEffect : MonoBehaviour {
	public bool emitting;
	void Emit(bool on) { emitting = on; }
}

public class SplatEffect : MonoBehaviour {
	public bool kept;
	void DontDestroy() { kept = true; }
}
