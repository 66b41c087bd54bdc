using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ManagedSteam;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a fresh player: the example's scene builders registered, an empty data folder, Steam reset.
public abstract class Scene {
	// The scripts' own statics (MainScript's settings, Element's state ...) as the program starts, put back before each test.
	static readonly Dictionary<FieldInfo, object> statics = typeof(MainScript).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral && !f.IsInitOnly)
		.ToDictionary(f => f, f => f.GetValue(null));

	protected Scene() {
		foreach (KeyValuePair<FieldInfo, object> s in statics) s.Key.SetValue(null, s.Value);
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
