// The scenes the Unity editor would hold, built in code: just the objects, names, tags and fields that the scripts look up.
// Build order (Application.LoadLevel by index): Characters is level 0.
using UnityEngine;

public static partial class Scenes {
	public static void Register() {
		RegisterShowcase();
		RegisterBoot();
		RegisterMenu();
		RegisterLevels();
		RegisterStory();
	}

	// A new object under parent (or at the root), with an optional tag.
	public static GameObject Obj(string name, Transform parent = null, string tag = null) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		if (tag != null) go.tag = tag;
		return go;
	}
	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
}
