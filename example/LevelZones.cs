// The looks, help boards, narration zones and camera zones each play level holds, each at its own place.
using UnityEngine;

public static partial class Scenes {
	static void LevelZones(string level, GameObject el, GameObject cam) {
	}
}
