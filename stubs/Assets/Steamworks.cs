// Stand-in for the Steamworks component of the ManagedSteam asset: starts Steam in Awake, keeps its object
// across loads, sets steamConnection when Steam is up and pumps Steam's callbacks in Update.
using UnityEngine;
using ManagedSteam;

public class Steamworks : MonoBehaviour {
	public static Steam SteamInterface;
	public static bool steamConnection;
	public static bool console; // the cheat key toggles it; nothing is drawn

	static Steamworks pump; // one component pumps, even when several scenes brought one

	void Awake() {
		DontDestroyOnLoad(gameObject);
		Steam steam = Steam.Initialize();
		if (steam != SteamInterface) {
			SteamInterface = steam;
			steam.Stats.RequestCurrentStats();
		}
		steamConnection = SteamInterface != null;
	}

	void Update() {
		if (!pump) pump = this;
		if (pump == this) SteamInterface.Update();
	}
}
