// The level scripts each play level holds, each at its own place: forces, moving parts, the bridge, the rope, debris and spawns, geysers and shakers, zones.
using UnityEngine;

public static partial class Scenes {
	static void LevelScripts(string level, GameObject el, GameObject cam) {
	}
}
