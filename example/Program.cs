// The start: a console host that plays the part of the Unity player. It builds a scene, runs the frame loop and takes typed input,
// a line a frame: key or button names to press (several joined by '+'), Axis=value to hold an axis, type:TEXT, click:LABEL, wait SECONDS,
// entry:BOARD,NAME,SCORE[,friend][,RUN] to put another player's time (ms) on a Steam board (RUN: a saved run file, its ghost),
// touch:NAME[,OTHER] and leave:NAME[,OTHER] to start and end a contact of OTHER (the Player when left out) with NAME,
// mouse:NAME to move the pointer onto NAME and click it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
	static Dictionary<TextMesh, string> shown = new Dictionary<TextMesh, string>();
	static string shownLabels = "", shownLevel = "", lastLog;
	// The player's prefs (progress, options, the offline player's name), kept in the current folder beside EasySave's files.
	const string PrefsFile = "PlayerPrefs.txt";

	public static void Main(string[] args) {
		Engine.Reset();
		// A log line repeated back to back (a script that logs every frame) is printed once, as Unity's console collapses it.
		Engine.onLog = l => { if (l.StartsWith("[view] ") || l != lastLog) Console.WriteLine(l); if (!l.StartsWith("[view] ")) lastLog = l; };
		Scenes.Register();
		Application.dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Data");
		Engine.LoadPrefs(PrefsFile);
		if (args.Length > 1 && args[1] == "offline") MainScript.steam = false; // the offline version: players by typed name, no Steam
		Engine.LoadLevel(args.Length > 0 ? args[0] : "Boot");
		Console.WriteLine("[level] " + (shownLevel = Application.loadedLevelName));
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.StartsWith("wait ")) {
				float seconds = float.Parse(line.Substring(5), CultureInfo.InvariantCulture);
				for (int i = 0; i < (int)System.Math.Round(seconds / 0.02f) && !Engine.quit; i++) Frame();
				continue;
			}
			if (line.StartsWith("type:")) Engine.Type(line.Substring(5));
			else if (line.StartsWith("click:")) Engine.Click(line.Substring(6));
			else if (line.StartsWith("entry:")) {
				string[] e = line.Substring(6).Split(',');
				string run = e.Skip(3).FirstOrDefault(f => f != "friend");
				ManagedSteam.SteamHost.AddEntry(e[0], e[1], int.Parse(e[2]), e.Contains("friend"), run == null ? null : File.ReadAllBytes(run), e[0] + ".stm");
			}
			else if (line.StartsWith("touch:") || line.StartsWith("leave:")) {
				string[] names = line.Substring(6).Split(',');
				GameObject go = GameObject.Find(names[0]), other = names.Length > 1 ? GameObject.Find(names[1]) : GameObject.FindWithTag("Player");
				if (go == null || other == null) Console.WriteLine("no object " + (go == null ? names[0] : names.Length > 1 ? names[1] : "tagged Player"));
				else if (!go.collider || !other.collider) Console.WriteLine((go.collider ? other : go).name + " has no collider: nothing touches it");
				else if (line.StartsWith("touch:")) Engine.Touch(go, other); else Engine.Leave(go, other);
			}
			else if (line.StartsWith("mouse:")) { GameObject go = GameObject.Find(line.Substring(6)); if (go == null) Console.WriteLine("no object " + line.Substring(6)); else Engine.Mouse(go); }
			else if (line.Contains("=")) Engine.SetAxis(line.Split('=')[0], float.Parse(line.Split('=')[1], CultureInfo.InvariantCulture));
			else foreach (string key in line.Split('+')) if (key != "") Engine.Tap(key);
			Frame();
		}
		Engine.SavePrefs(PrefsFile);
	}

	static void Frame() {
		Engine.Step();
		if (Application.loadedLevelName != shownLevel) Console.WriteLine("[level] " + (shownLevel = Application.loadedLevelName));
		foreach (TextMesh tm in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh))) {
			string old;
			if (tm.text != null && tm.text != "" && (!shown.TryGetValue(tm, out old) || old != tm.text)) Console.WriteLine("[" + tm.name + "] " + tm.text);
			shown[tm] = tm.text;
		}
		string labels = string.Join(" | ", Engine.labels);
		if (labels != shownLabels && labels != "") Console.WriteLine("[GUI] " + labels);
		shownLabels = labels;
	}
}
