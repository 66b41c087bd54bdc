/*
 * These tests check saving, racing against and hinting with recorded runs by driving level scenes
 * through the Engine harness one frame at a time. The helpers load a level, move the player by
 * hand each frame, send Element its Save message, and read the BinaryFormatter file written under
 * the data folder. Raced chains these steps in a fixed order: record, copy to the ghost file, flag
 * the level as finished, enable race mode, then reload. The race and ghost tests build on that
 * order. Each test relies on Scene's constructor restoring statics and creating a fresh temporary
 * data folder, so files from one test never reach another.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// Replays, ghosts and hints: SaveReplay on the player of the example's play levels.
public class ReplayTests : Scene {
	static GameObject El { get { return Find("Element"); } }
	static string Dat { get { return Application.dataPath + "/replays/S1L1.dat"; } }
	/// <summary>
	/// Deserializes the whole file back into ReplayData. The cast throws if the stream holds a
	/// different type.
	/// </summary>
	static ReplayData Read(string path) { using (Stream s = File.OpenRead(path)) return (ReplayData)new BinaryFormatter().Deserialize(s); }
	/// <summary>
	/// The Step after the Tap lets the press be handled before the caller asserts anything.
	/// </summary>
	static void Key(string button) { Engine.Tap(button); Engine.Step(); }
	static void Save(bool upload) { El.SendMessage("Save", upload); }
	// From the first action (a button), the player is carried 1 along x a frame (as physics would) and turned to 10° a unit.
	static void Run(string button, int frames) {
		Engine.Tap(button);
		for (int i = 0; i < frames; i++) {
			// The position is set directly rather than through physics, so the recorded x values
			// are exact. After five frames from x = 0, x is 5 and the rotation z is 50.
			El.transform.position += Vector3.right;
			El.transform.eulerAngles = new Vector3(0, 0, El.transform.position.x * 10);
			Engine.Step();
		}
	}
	// A run of S1L1 saved (and copied as the ghost the menu downloads), then the level loaded again in race mode (it has a flag now).
	static Vector3[] Raced() {
		Load("S1L1"); Run("Fire", 20); Save(false);
		// File.Copy without overwrite throws if the target already exists. The fresh data folder
		// per test keeps this from happening.
		File.Copy(Dat, Application.dataPath + "/replays/s1l1.gho");
		PlayerPrefs.SetString("S1L1flag", "gold");
		MainScript.raceMode = true;
		Load("S1L1");
		return Read(Dat).GetReplayTransform();
	}
	static TextMesh[] Tags() { return Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>().Where(t => t.name == "replayTM(Clone)").ToArray(); }
	static Texture Shown(GameObject replay) { return replay.transform.Find("Texture").renderer.material.mainTexture; }

	[Fact]
	public void RecordsEverySecondPhysicsStepFromTheFirstAction() {
		Load("S1L1");
		Wait(0.5f);
		float start = Time.time;
		El.rigidbody.velocity = new Vector3(3, 1, 0);
		Run("Fire", 10);
		Run("Ice", 10);
		Save(false);
		ReplayData run = Read(Dat);
		// At one sample per 0.04 s, 1.2 s of elapsed time gives an allowed length of 29 to 31
		// samples.
		Assert.InRange(run.state.Length, (Time.time - start) / 0.04f - 1, (Time.time - start) / 0.04f + 1);
		Assert.Equal(new[] { "fire", "ice" }, run.state.Distinct());
		for (int i = 0; i < run.state.Length; i++) // the fire rotation while fire (18.4° up to the right, +90), else the player's own
			Assert.InRange(run.rotationZ[i], run.state[i] == "fire" ? 108 : run.positionX[i] * 10 - .01f, run.state[i] == "fire" ? 109 : run.positionX[i] * 10 + .01f);
	}

	[Fact]
	public void SavesTheRunAndUploadsItOnlyWhenAsked() {
		Load("S1L1");
		Run("Air", 10);
		Save(false);
		Assert.Equal(new[] { "air" }, Read(Dat).state.Distinct());
		Assert.Contains("Not uploading ghost", Engine.log);
		Save(true);
		Engine.Step();
		Assert.Contains("Uploading filename:S1L1.stm with a size of " + new FileInfo(Dat).Length + " bytes", Engine.log);
		Assert.Contains("Attaching Leaderboard Data", Engine.log);
		MainScript.ghosts = false;
		Save(true);
		Assert.Single(Engine.log, l => l.StartsWith("Uploading filename"));
	}

	[Fact]
	public void InRaceModeTheSavedRunPlaysOnTheReplayObjectUnderYou() {
		Vector3[] run = Raced();
		// Halves are midpoints of consecutive recorded points. For example, (1, 0) and (2, 0) give
		// (1.5, 0), and z is forced to 2 as it is for the samples.
		List<Vector3> samples = run.Select(v => new Vector3(v.x, v.y, 2)).ToList(), halves = run.Zip(run.Skip(1), (a, b) => a + (b - a) / 2).Select(v => new Vector3(v.x, v.y, 2)).ToList(), seen = new List<Vector3>();
		GameObject replay = Find("Replay");
		Wait(0.5f); // longer than the run: it starts with the player's first action, not the level
		Key("Air");
		for (int f = 0; f < 10; f++) {
			Engine.Step();
			seen.Add(replay.transform.position);
			// The name tag must follow the replay every frame, held 5 units above it.
			Assert.Equal(seen.Last() + new Vector3(0, 5, 0), Tags()[0].transform.position);
		}
		Assert.Contains(seen[0], new[] { samples[0], halves[0] });
		Assert.Equal(seen.OrderBy(p => p.x), seen); // forward only: each sample, then halfway to the next
		Assert.All(seen, p => Assert.Contains(p, samples.Concat(halves)));
		Assert.Contains(seen, samples.Contains);
		Assert.Contains(seen, halves.Contains);
		Assert.Equal("fire-grey", Shown(replay).name);
		Assert.Equal("You", Tags()[0].text);
		Wait(0.5f);
		Assert.False(replay.transform.Find("Texture").renderer.enabled); // the run is over
		PlayerPrefs.SetString("S1L2flag", "gold");
		Load("S1L2"); // never saved
		Engine.Tap("Air");
		Wait(0.2f);
		// With no saved run for the level, the replay object is expected parked at (-1000, -1000,
		// 0) instead of playing.
		Assert.Equal(new Vector3(-1000, -1000, 0), Find("Replay").transform.position);
		Load("ICE");
		Assert.Equal("", Tags()[0].text);
	}

	[Fact]
	public void TheGhostPlaysInColourUnderItsOwnersNameWhenGhostsAreOn() {
		PlayerPrefs.SetString("S1L1gtbname", "Alice");
		Raced();
		Engine.Tap("Air");
		Wait(0.2f);
		GameObject ghost = Find("Replay(Clone)");
		Assert.Equal(Find("Replay").transform.position, ghost.transform.position);
		Assert.Equal("FireTexture", Shown(ghost).name);
		Assert.Equal("Alice", Tags()[1].text);
		PlayerPrefs.SetInt("noghosts", 1); // the menu's option
		Load("S1L1");
		Engine.Tap("Air");
		Wait(0.2f);
		// With the noghosts preference set, the ghost clone is expected at (-10000, 10000, 0),
		// away from the replay.
		Assert.Equal(new Vector3(-10000, 10000, 0), Find("Replay(Clone)").transform.position);
	}

	[Fact]
	public void AHintPlaysOutsideRaceModeThenMovesAway() {
		EasySave.windowsDataPath = Application.dataPath;
		// Each Vector3 holds x, y and the z rotation of one frame. The .ext file gives each
		// frame's state, which sets the texture shown.
		EasySave.save(new[] { new Vector3(1, 2, 90), new Vector3(3, 4, 0) }, "hints/jump.rpl", EasySave.Mode.Overwrite);
		EasySave.save(new[] { "fire", "air" }, "hints/jump.ext", EasySave.Mode.Overwrite);
		Load("S1L1");
		Key("Air"); // the player has played, and asked for help
		Transform replay = Find("Replay").transform;
		El.SendMessage("PlayHint", "jump");
		string seen = "";
		for (int f = 0; f < 10; f++) {
			Engine.Step();
			string now = replay.position + " " + Mathf.Round(replay.eulerAngles.z) + " " + Shown(replay.gameObject).name + "; ";
			// Only changes are appended, so the string lists each distinct pose once in the order
			// it appeared.
			if (!seen.EndsWith(now)) seen += now;
		}
		Assert.Equal("(1.0, 2.0, 2.0) 90 FireTexture; (3.0, 4.0, 2.0) 0 AirTexture; (-1000.0, -1000.0, 0.0) 0 AirTexture; ", seen);
		MainScript.raceMode = true;
		El.SendMessage("PlayHint", "jump");
		Wait(0.1f);
		Assert.Equal(new Vector3(-1000, -1000, 0), replay.position);
	}

	[Fact]
	public void ReplayDataGivesItsFramesBackAfterASaveAndALoad() {
		Vector3[] frames = { new Vector3(1.5f, -2, 270), new Vector3(3, 4.25f, 0) };
		MemoryStream m = new MemoryStream();
		// Three states are given for two frames, yet only two come back, matching the frame count.
		new BinaryFormatter().Serialize(m, new ReplayData(frames, new[] { "fire", "ice", "extra" }));
		m.Position = 0;
		ReplayData back = (ReplayData)new BinaryFormatter().Deserialize(m);
		Assert.Equal(frames, back.GetReplayTransform());
		Assert.Equal(new[] { "fire", "ice" }, back.GetReplayExtra());
	}
}
