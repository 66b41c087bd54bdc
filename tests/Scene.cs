using System.IO;
using ManagedSteam;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a fresh player: the example's scene builders registered, an empty data folder, Steam reset.
public abstract class Scene {
	protected Scene() {
		Engine.Reset();
		Engine.onLog = null;
		SteamHost.Reset();
		Scenes.Register();
		Application.dataPath = Directory.CreateTempSubdirectory().FullName;
	}
	protected static void Load(string level) { Engine.LoadLevel(level); Engine.Step(); }
	protected static void Wait(float seconds) { Engine.Wait(seconds); }
	protected static GameObject Find(string name) { return GameObject.Find(name); }
}
