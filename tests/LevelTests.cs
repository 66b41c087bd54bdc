/*
 * Loads the example levels and plays them through input, touches and waits, then checks the
 * element's state and rigidbody, the energy ring, PlayerPrefs counters and the end-screen texts.
 * Static state carries over between loads: MainScript flags such as raceMode, music and steam,
 * along with Element.state and PlayerPrefs, are set before a Load to choose how a level starts.
 * Touch hands a collider to the element with a trigger or collision message. EndLines samples the
 * end screen step by step so that timed texts are collected in the order they appear.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ManagedSteam;
using UnityEngine;
using Xunit;

// Playing a level: the example's play levels, driven by keys, axes and buttons, with the touches the host delivers.
public class LevelTests : Scene {
	/// <summary>
	/// Looked up by name on every access, because a restart or reload replaces the Element object.
	/// </summary>
	static GameObject El { get { return Find("Element"); } }
	static Element Player { get { return El.GetComponent<Element>(); } }
	static Rigidbody Body { get { return El.rigidbody; } }
	// The energy ring (360° at 100) as the last physics step drew it.
	static float Energy() { return Find("circleGO").GetComponent<BuildCircleMesh>().endAngle / 3.6f; }
	static void Touch(string name, string message = "OnTriggerEnter") { Touch(Find(name).collider, message); }
	static void Touch(Collider c, string message = "OnTriggerEnter") { Engine.Deliver(El, message, c); }
	/// <summary>
	/// Makes a fresh object whose name and tag are both the given string and gives it a box
	/// collider, so a touch can present whatever tag the element checks.
	/// </summary>
	static Collider Tagged(string tag) { return Scenes.Obj(tag, null, tag).AddComponent<BoxCollider>(); }
	// Holds an axis for a frame, then lets it go for a frame.
	static void Axis(string axis, float value) { Engine.SetAxis(axis, value); Engine.Step(); Engine.SetAxis(axis, 0); Engine.Step(); }
	static void Key(string key) { Engine.Tap(key); Engine.Step(); }
	/// <summary>
	/// The current level is stored per player, under "currentlevel" plus MainScript.playerName.
	/// </summary>
	static string Current { get { return PlayerPrefs.GetString("currentlevel" + MainScript.playerName); } }
	static void Near(float want, float got, float by = 0.01f) { Assert.InRange(got, want - by, want + by); }
	/// <summary>
	/// Counts every logged upload since the test began, so the count adds up across loads within
	/// one test.
	/// </summary>
	static int AchievementsStored() { return Engine.log.Count(l => l == "Achievement saved to the server successfully."); }
	// Every line EndText shows over the given seconds, in order.
	static List<string> EndLines(float seconds) {
		List<string> lines = new List<string>();
		// Steps in 0.02 s frames, so 17 s is 850 steps; each distinct text is recorded once, on
		// the first frame it shows.
		for (int i = 0; i < seconds / 0.02f; i++) {
			Engine.Step();
			foreach (TextMesh tm in Find("EndText").GetComponentsInChildren<TextMesh>()) if (!lines.Contains(tm.text)) lines.Add(tm.text);
		}
		return lines;
	}

	[Fact]
	public void StartsFullAsStoneAndStoresTheLevel() {
		// Lost spark 1 is already recorded for S1L1, so the level starts without it but keeps
		// spark 2.
		PlayerPrefs.SetInt("S1L1lostspark1", 1);
		Load("S1L1");
		Near(100, Energy());
		Assert.Equal("stone", Element.state);
		// Levels play at time scale 1.2, which the pause and slow-motion tests compare against
		// later.
		Assert.Equal(1.2f, Time.timeScale);
		Assert.Equal("S1L1", Current);
		Assert.Null(Find("LostSpark1"));
		Assert.NotNull(Find("LostSpark2"));
		// AIR starts as air, and with raceMode on ICE starts as air too; that race load does not
		// store ICE, so the current level stays AIR.
		Load("AIR"); Assert.Equal("air", Element.state);
		MainScript.raceMode = true;
		Load("ICE"); Assert.Equal("air", Element.state);
		Assert.Equal("AIR", Current);
		MainScript.advancedGraphics = false; // no fire prefab: the level still starts with its menu buttons
		Load("S1L2");
		Assert.True(Find("RestartButton").GetComponent<Button>().menuButton);
	}

	[Fact]
	public void AxesAndButtonsSwitchElements() {
		Load("S1L1");
		Vector3 v = Body.velocity;
		// Each switch applies a kick to the velocity: into air about 7.6 upward, into fire 6 to
		// the right and about 2 upward, and into stone 10 downward.
		Engine.SetAxis("Vertical", -1); Engine.Step();
		Assert.Equal("air", Element.state);
		Near(v.y + 7.6f, Body.velocity.y);
		Assert.Equal(0.2f, Body.mass);
		Assert.NotNull(El.GetComponent<SphereCollider>());
		Engine.Step(); Engine.SetAxis("Vertical", 0); Engine.Step();
		Assert.Equal(2, PlayerPrefs.GetInt("totalswitches"));
		v = Body.velocity;
		Engine.SetAxis("Horizontal", 1); Engine.Step(); Engine.SetAxis("Horizontal", 0);
		Assert.Equal("fire", Element.state);
		Near(v.x + 6, Body.velocity.x); Near(v.y + 2, Body.velocity.y, 0.15f);
		// Energy 20: nothing but ice switches, and the no-energy sound plays.
		Wait(1.2f);
		Axis("Vertical", 1);
		Assert.Equal("fire", Element.state);
		Assert.True(El.GetComponents<AudioSource>()[3].isPlaying);
		Axis("Horizontal", -1);
		Assert.Equal("ice", Element.state);
		Assert.NotNull(El.GetComponent<BoxCollider>());
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("colsphere").Length);
		Wait(1);
		v = Body.velocity;
		Engine.SetAxis("Vertical", 1); Engine.Step(); Engine.SetAxis("Vertical", 0); Engine.Step();
		Assert.Equal("stone", Element.state);
		Near(v.y - 10, Body.velocity.y);
		Assert.True(El.GetComponent<MeshCollider>().convex);
		Key("Ice");
		Assert.Equal("ice", Element.state);
		Assert.Equal(6, PlayerPrefs.GetInt("totalswitches"));
	}

	[Fact]
	public void TutorialLevelsAllowOnlyTheirElements() {
		Load("AIR");
		Axis("Horizontal", 1); Axis("Horizontal", -1); Axis("Vertical", 1); Key("Fire"); Key("Ice"); Key("Stone");
		Assert.Equal("air", Element.state);
		Load("ICE");
		Axis("Horizontal", 1); Axis("Vertical", 1);
		Assert.Equal("air", Element.state);
		Axis("Horizontal", -1);
		Assert.Equal("ice", Element.state);
		Load("STONE");
		Axis("Horizontal", 1); Key("Fire");
		Assert.Equal("stone", Element.state);
	}

	[Fact]
	public void EnergyRefillsToFullAndFrenzySwitchesFree() {
		Load("S1L1");
		// The ring refills at 0.175 × 60 = 10.5 energy per second in normal play, so it is full
		// again within the 10 s wait; on easy it refills at 0.22 × 60 = 13.2.
		Axis("Vertical", -1);
		float e = Energy();
		Wait(1);
		Near(e + 0.175f * 60, Energy(), 0.2f);
		Wait(10);
		Near(100, Energy(), 0.2f);
		// SetFrenzy with 5 makes the next switches free, so two switches still leave the ring at
		// 100.
		El.SendMessage("SetFrenzy", 5f);
		Axis("Horizontal", 1); Axis("Vertical", 1);
		Assert.Equal("stone", Element.state);
		Near(100, Energy(), 0.2f);
		PlayerPrefs.SetString("difficulty", "easy");
		Load("S1L1");
		Axis("Vertical", -1);
		e = Energy();
		Wait(1);
		Near(e + 0.22f * 60, Energy(), 0.25f);
	}

	[Fact]
	public void LosingTheElementRespawnsAtTheCheckpoint() {
		Load("S1L1");
		// Once the element has entered SpawnTrigger, a respawn puts it at (50, 2, 0).
		Engine.Deliver(Find("SpawnTrigger"), "OnTriggerEnter", El.collider);
		Axis("Horizontal", 1);
		Touch("Spikes");
		Assert.False(Player.alive);
		Assert.Equal(1, PlayerPrefs.GetInt("totalfire"));
		Assert.Equal(20, Object.FindObjectsOfType(typeof(Rigidbody)).Count(r => r.name == "FireSplat(Clone)"));
		// Respawning takes less than 2.1 s and brings the element back as stone with a full ring,
		// whatever element it was lost as.
		Wait(2.1f);
		Assert.True(Player.alive);
		Assert.Equal(new Vector3(50, 2, 0), El.transform.position);
		Assert.Equal("stone", Element.state);
		Near(100, Energy());
		Assert.Null(Find("Debris"));
		Axis("Vertical", -1); Axis("Horizontal", 1); Key("r"); Wait(2.1f); // lost as ice with the energy two switches left
		Assert.Equal("stone", Element.state);
		Near(100, Energy());
	}

	[Fact]
	public void WhatEndsEachElement() {
		Load("S1L1");
		Collider heat = Tagged("heat");
		// Runs the touch, reports whether the element died, and waits out the respawn only when it
		// did, so the next case starts alive.
		bool dies(System.Action touch) { touch(); bool dead = !Player.alive; if (dead) Wait(2.1f); return dead; }
		// Stone survives heat but dies on slime; air dies on heat, fire on ice and on water, ice
		// on a firegeiser, and r or Retry end the element straight away.
		Assert.False(dies(() => Touch(heat)));
		Assert.True(dies(() => Touch(Tagged("slime"))));
		Assert.True(dies(() => { Axis("Vertical", -1); Touch(heat); }));
		Assert.True(dies(() => { Axis("Horizontal", 1); Touch(Tagged("ice")); }));
		Assert.True(dies(() => { Axis("Horizontal", 1); Touch(Tagged("water")); }));
		Assert.True(dies(() => { Axis("Horizontal", -1); Touch(Tagged("firegeiser")); }));
		Assert.True(dies(() => Key("r")));
		Assert.True(dies(() => Key("Retry")));
	}

	[Fact]
	public void WaterHeatAndEnergyPickups() {
		Load("S1L1");
		AudioLowPassFilter lowPass = Camera.main.GetComponent<AudioLowPassFilter>();
		Touch("Water");
		Assert.Equal(750, lowPass.cutoffFrequency);
		float vy = Body.velocity.y;
		Touch("Water", "OnTriggerStay");
		// Each stay adds one step's lift to the vertical speed: 12 × 0.02 / 5 = 0.048 as stone,
		// and 5 × 0.02 / 0.2 = 0.5 as air, where 0.2 is air's mass.
		Near(vy + 12 * 0.02f / 5, Body.velocity.y, 0.001f);
		Axis("Vertical", -1);
		vy = Body.velocity.y;
		Touch("Water", "OnTriggerStay");
		Near(vy + 5 * 0.02f / 0.2f, Body.velocity.y, 0.001f);
		Touch("Water", "OnTriggerExit");
		Assert.Equal(22000, lowPass.cutoffFrequency);
		// Fire dies on its first stay in water.
		Axis("Horizontal", 1);
		Touch("Water", "OnTriggerStay");
		Assert.False(Player.alive);
		Wait(2.1f);
		// Ice touching heat melts into a blob; switching brings the element back.
		Axis("Horizontal", -1);
		// Lava comes as a collision rather than a trigger, and the state turns to blob only after
		// the following step.
		Engine.Deliver(El, "OnCollisionEnter", new Collision { collider = Find("Lava").collider });
		Engine.Step();
		Assert.Equal("blob", Element.state);
		Assert.NotNull(Find("Blob(Clone)"));
		Assert.False(Player.spriteBody.renderer.enabled);
		Axis("Vertical", -1);
		Assert.Equal("air", Element.state);
		Assert.Null(Find("Blob(Clone)"));
		Assert.True(Player.spriteBody.renderer.enabled);
		// The energy pickup fills the ring, disappears and comes back within 4.3 s; the
		// anti-energy pickup drains the ring to near 0 and is gone afterwards.
		Touch("Energy"); Engine.Step();
		Near(100, Energy(), 0.2f);
		Assert.Null(Find("Energy"));
		Wait(4.3f);
		Assert.NotNull(Find("Energy"));
		Touch("AntiEnergy"); Engine.Step();
		Near(0, Energy(), 0.5f);
		Assert.Null(Find("AntiEnergy"));
	}

	[Fact]
	public void PauseMenuResumesRestartsOrLeaves() {
		Load("S1L1");
		// Escape pauses at time scale 0, and the menu slides to y 12 within 1.1 s. The three
		// buttons wrap round: right from 2 goes to 0 and left from 0 goes to 2.
		Key("escape");
		Assert.Equal(0, Time.timeScale);
		Wait(1.1f);
		Near(12, Find("GUIMENU").transform.localPosition.y);
		Key("right"); Assert.Equal(1, Player.selectedButton);
		Key("right"); Key("right"); Assert.Equal(0, Player.selectedButton);
		Key("left"); Assert.Equal(2, Player.selectedButton);
		// In S1L1 button 0 resumes, 1 restarts and 2 leaves for MainMenu; in AIR, Return on the
		// first button leads to intro.
		Key("right"); Key("return"); Wait(0.2f);
		Assert.Equal(1.2f, Time.timeScale);
		MainScript.music = false; // a resume starts the music only when it is on
		Key("escape"); Key("return"); Wait(0.2f);
		Assert.False(Find("MainMusic").audio.isPlaying);
		Element first = Player;
		Key("escape"); Key("right"); Key("return"); Wait(0.5f);
		Assert.NotSame(first, Player);
		Assert.Equal("S1L1", Application.loadedLevelName);
		Key("escape"); Key("left"); Key("return"); Wait(0.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Load("AIR");
		Key("escape"); Key("return"); Wait(0.5f);
		Assert.Equal("intro", Application.loadedLevelName);
		// Shift+M mutes and unmutes the music, Shift+F shows the FPS text, Shift+R restarts.
		Load("S1L1");
		first = Player;
		AudioSource music = Find("Music").audio;
		Engine.Press("left shift");
		Key("m"); Assert.Equal(0, music.volume);
		Key("m"); Assert.Equal(1, music.volume);
		Key("f"); Assert.NotNull(Find("FPSHUD(Clone)"));
		Key("r"); Engine.Release("left shift"); Wait(0.5f);
		Assert.NotSame(first, Player);
	}

	[Fact]
	public void TheEndAwardsTheFlagAndLeadsOn() {
		// The run is finished 1 s after the first switch with no loss; at time scale 1.2 that wait
		// is 1.2 s of game time, which is close to the stored time and earns gold.
		Load("S1L1");
		Axis("Vertical", -1);
		Wait(1);
		Touch("END");
		List<string> lines = EndLines(17);
		float time = PlayerPrefs.GetFloat("S1L1");
		Assert.Equal(new[] { "SOULPART FOUND", "Racemode unlocked", "Elements lost: 0", "Lost sparks recovered: 0 / 2", "Gold Flag Awarded", "Time: " + time, "Press enter to continue" }, lines);
		Near(1.2f, time, 0.1f);
		Assert.Equal("gold", PlayerPrefs.GetString("S1L1flag"));
		Assert.Same(Player.goldFlag, Player.FlagGO.renderer.material.mainTexture);
		Assert.Equal("S1L2", Current);
		// The score is reported in milliseconds, the time × 1000 rounded, so 1.2 s becomes 1200.
		Assert.Contains("Score updated: " + Mathf.Round(time * 1000), Engine.log);
		Key("return"); Wait(0.5f);
		Assert.Equal("S1L2", Application.loadedLevelName);
		Load("AIR");
		Touch("END");
		Assert.Equal(new[] { "ICE ELEMENT UNLOCKED", "Press enter to continue" }, EndLines(3.5f));
		Assert.Equal("ICE", Current);
		Key("return"); Wait(0.5f);
		Assert.Equal("ICE", Application.loadedLevelName);
	}

	[Fact]
	public void FlagsGoByElementsLostAndOnlyImprove() {
		// Presets the stored flag, then finishes S1L1 after the given number of losses, each one a
		// restart with r followed by a 2.1 s respawn.
		void Finish(int deaths, string stored) {
			PlayerPrefs.SetString("S1L1flag", stored);
			Load("S1L1");
			for (int i = 0; i < deaths; i++) { Key("r"); Wait(2.1f); }
			Touch("END");
		}
		Texture Shown() { return Player.FlagGO.renderer.material.mainTexture; }
		// Four losses give bronze, one gives silver and none gives gold. The stored flag changes
		// only when it gets better, while the flag shown follows this run.
		Finish(4, "");
		Assert.Same(Player.bronzeFlag, Shown());
		Assert.Equal("bronze", PlayerPrefs.GetString("S1L1flag"));
		Finish(1, "gold");
		Assert.Same(Player.silverFlag, Shown());
		Assert.Equal("gold", PlayerPrefs.GetString("S1L1flag"));
		Finish(0, "silver");
		Assert.Same(Player.goldFlag, Shown());
		Assert.Equal("gold", PlayerPrefs.GetString("S1L1flag"));
	}

	[Fact]
	public void RaceModeTimesTheRunAgainstGhostAndBoard() {
		MainScript.raceMode = true;
		PlayerPrefs.SetFloat("S1L1gtb", 100);
		PlayerPrefs.SetString("S1L1gtbname", "Ghosty");
		// The board entry of 500 is in milliseconds and shows as "Best Online Time: 0.5".
		SteamHost.AddEntry("S1L1", "Rival", 500, false, null, null);
		Load("S1L1");
		TextMesh timer = Find("Timer(Clone)").GetComponent<TextMesh>();
		Wait(0.5f);
		// The timer text stays empty until the first switch starts the run.
		Assert.Equal("", timer.text);
		Axis("Vertical", -1);
		Wait(1);
		Near(1.2f, float.Parse(timer.text), 0.1f);
		Touch("END");
		List<string> lines = EndLines(20);
		Assert.Equal(new[] { "RACE COMPLETED", "Ghost by Ghosty beaten!", "Elements lost: 0", "Lost sparks recovered: 0 / 2", "Gold Flag Awarded" }, lines.Take(5));
		Assert.Equal("Your Best Time: " + PlayerPrefs.GetFloat("S1L1"), lines[6]);
		Assert.Equal(new[] { "Best Online Time: 0.5", "By: Rival", "Press enter to continue" }, lines.Skip(7));
		Key("return"); Wait(0.5f);
		// Return after a won race goes to the race menu, which shows as the RaceMode object at x
		// 2.8.
		Assert.Equal(2.8f, Find("RaceMode").transform.position.x);
		// A ghost not beaten: Return retries, Escape goes back to the race menu.
		PlayerPrefs.SetFloat("S1L1gtb", 0.5f);
		Load("S1L1");
		Axis("Vertical", -1);
		Wait(1);
		Touch("END");
		Assert.Contains("Ghost time to beat:0.5", EndLines(4));
		Key("return"); Wait(0.5f);
		Assert.Equal("S1L1", Application.loadedLevelName);
		Touch("END"); Wait(4);
		Key("escape"); Wait(0.5f);
		Assert.Equal(2.8f, Find("RaceMode").transform.position.x);
	}

	[Fact]
	public void SpaceSlowsTimeWhileThePowerLasts() {
		// With slomo set, holding space halves the time scale from 1.2 to 0.6 and drops the music
		// pitch to 0.5; releasing it restores both.
		PlayerPrefs.SetInt("slomo", 1);
		Load("S1L1");
		Wait(1.1f);
		AudioSource music = Find("Music").audio;
		Engine.Press("space"); Engine.Step();
		Assert.Equal(0.6f, Time.timeScale);
		Near(0.5f, music.pitch);
		Engine.Release("space"); Engine.Step();
		Assert.Equal(1.2f, Time.timeScale);
		Near(1, music.pitch);
		Engine.Press("space"); Wait(3.5f);
		Assert.Equal(1.2f, Time.timeScale); // used up while held
		Engine.Release("space"); Wait(1);
		Engine.Press("space"); Engine.Step();
		Assert.Equal(0.6f, Time.timeScale); // what rose since slows again
	}

	[Fact]
	public void WithoutTheStatsObjectALevelAndARaceStillEnd() {
		MainScript.steam = false;
		foreach (bool race in new[] { false, true }) {
			MainScript.raceMode = race;
			// The stats object is destroyed before the first step, so the level's scripts start
			// without it.
			Engine.LoadLevel("S1L1"); Object.DestroyImmediate(GameObject.FindWithTag("steamstats")); Engine.Step();
			Axis("Vertical", -1); Wait(1);
			Touch("END");
			Assert.Contains(race ? "Connection problem" : "Press enter to continue", EndLines(25));
		}
		Assert.DoesNotContain(Engine.log, l => l.Contains("Exception"));
	}

	[Fact]
	public void LostSparksAreRecordedAndAllOfThemAchieve() {
		Load("S1L1");
		// A water collider touching the spark collects nothing; only the element's collider does.
		Engine.Deliver(Find("LostSpark1"), "OnTriggerEnter", Tagged("water"));
		Engine.Deliver(Find("LostSpark1"), "OnTriggerEnter", El.collider);
		Engine.Step();
		Assert.Equal(1, PlayerPrefs.GetInt("S1L1lostspark1"));
		Assert.True(Find("MainAudio").audio.isPlaying);
		Assert.Null(Find("LostSpark1"));
		Assert.Equal("", PlayerPrefs.GetString("ACH_treasurehunter"));
		// Marks both sparks of every race level after the first as found, so collecting spark 2
		// here completes the set.
		foreach (string level in Scenes.raceLevels.Skip(1)) { PlayerPrefs.SetInt(level + "lostspark1", 1); PlayerPrefs.SetInt(level + "lostspark2", 1); }
		Engine.Deliver(Find("LostSpark2"), "OnTriggerEnter", El.collider);
		Assert.Contains("ALL LOST SPARKS FOUND", EndLines(0.1f));
		Assert.Equal("OK", PlayerPrefs.GetString("ACH_treasurehunter"));
		Assert.Equal(1, AchievementsStored());
	}

	[Fact]
	public void AchievementsAreSetOnce() {
		PlayerPrefs.SetInt("totalswitches", 9999);
		PlayerPrefs.SetInt("totalfire", 999);
		Load("S1L1");
		Assert.Equal("OK", PlayerPrefs.GetString("ACH_schizophrenic"));
		// 33 switches: no elementalist; a run without a loss under 60 s: gold medalist and 60 seconds.
		El.SendMessage("SetFrenzy", 100f);
		for (int i = 0; i < 16; i++) { Key("Ice"); Key("Stone"); }
		Touch("END");
		EndLines(13);
		Assert.Equal("", PlayerPrefs.GetString("ACH_elementalist"));
		Assert.Equal("OK", PlayerPrefs.GetString("ACH_goldmedalist"));
		Assert.Equal("OK", PlayerPrefs.GetString("ACH_60seconds"));
		Load("S1L1");
		Touch("END"); EndLines(13);
		// A second finish, this time without switching, sets elementalist.
		Assert.Equal("OK", PlayerPrefs.GetString("ACH_elementalist"));
		Load("S1L1");
		Axis("Horizontal", 1); Key("r");
		Assert.Equal("OK", PlayerPrefs.GetString("ACH_pyromaniac"));
		Engine.Step();
		// Five stores are counted: schizophrenic, gold medalist, 60 seconds, elementalist and
		// pyromaniac, each stored once even though S1L1 is finished twice.
		Assert.Equal(5, AchievementsStored());
	}

	[Fact]
	public void ScoreAnswersSaveTheReplay() {
		Load("S1L1");
		Axis("Vertical", -1);
		Wait(1);
		string file = Path.Combine(Application.dataPath, "replays", "S1L1.dat");
		// ScoreUploaded(true) saves the replay and uploads it. ScoreUploaded(false) and
		// ScoreNotUploaded save it only when the run beats the stored time: 1.2 beats 999, but not
		// 0.5, which is kept. Only the true case uploads.
		El.SendMessage("ScoreUploaded", true); Engine.Step();
		Assert.True(File.Exists(file));
		Assert.Contains("Uploading to Cloud", Engine.log);
		Assert.Contains("Data sharing on cloud succesfull", Engine.log);
		File.Delete(file);
		PlayerPrefs.SetFloat("S1L1", 0.5f);
		El.SendMessage("ScoreUploaded", false);
		El.SendMessage("ScoreNotUploaded");
		Assert.False(File.Exists(file));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("S1L1"));
		PlayerPrefs.SetFloat("S1L1", 999);
		El.SendMessage("ScoreNotUploaded");
		Assert.True(File.Exists(file));
		Near(1.2f, PlayerPrefs.GetFloat("S1L1"), 0.1f);
		File.Delete(file);
		PlayerPrefs.SetFloat("S1L1", 999);
		El.SendMessage("ScoreUploaded", false);
		Assert.True(File.Exists(file));
		Near(1.2f, PlayerPrefs.GetFloat("S1L1"), 0.1f);
		Assert.Equal(1, Engine.log.Count(l => l == "Uploading to Cloud"));
	}
}
