// The play levels: the tutorial levels AIR, ICE and STONE and the story levels S1L1..S4L4, all by one builder: the player
// (Element, with SaveReplay) and every object, name, tag, field and Resources entry that Element.Start, its menus and its touches look up.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes {
	static void RegisterLevels() {
		string[] tutorials = { "AIR", "ICE", "STONE", "intro" };
		for (int i = 0; i < 3; i++) { string level = tutorials[i], next = tutorials[i + 1]; Engine.Register(level, () => BuildLevel(level, next, true)); }
		// After each stage's fourth level comes its story screen; after the last, the credits.
		string[] stageEnds = { "HEART", "MIND", "WILLPOWER", "CREDITS" };
		for (int i = 0; i < raceLevels.Length; i++) {
			string level = raceLevels[i], next = i % 4 == 3 ? stageEnds[i / 4] : raceLevels[i + 1];
			Engine.Register(level, () => BuildLevel(level, next, false));
		}
	}

	// Every null art field (material, texture, mesh, physic material, clip, font) of a script gets a blank placeholder named after the field.
	static T Blanks<T>(T script) where T : Component {
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.GetValue(script) == null && (f.FieldType == typeof(Material) || f.FieldType == typeof(Texture2D) || f.FieldType == typeof(Mesh) ||
				f.FieldType == typeof(PhysicMaterial) || f.FieldType == typeof(AudioClip) || f.FieldType == typeof(Font))) {
				UnityEngine.Object blank = (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
				blank.name = f.Name;
				f.SetValue(script, blank);
			}
		return script;
	}
	static GameObject PrefabObj(string name, string tag = null) { return Engine.Prefab(Obj(name, null, tag)); }
	static GameObject AsResource(string name, GameObject prefab) { Engine.Resource(name, prefab); return prefab; }
	static void TextPrefab(string name) { GameObject go = AsResource(name, PrefabObj(name)); Add<MeshRenderer>(go); Add<TextMesh>(go); }
	static GameObject Placed(GameObject go, float x, float y) { go.transform.position = new Vector3(x, y, 0); return go; }
	// A touch target: a trigger collider (or a solid one) with the tag the player's script reads.
	static GameObject TouchTarget(string name, string tag, float x, float y, bool trigger = true) {
		GameObject go = Placed(Obj(name, null, tag), x, y);
		Add<BoxCollider>(go).isTrigger = trigger;
		return go;
	}
	static bool Shows(GameObject go, GameObject texture) { return go.transform.position.x > -1000 && texture.renderer.enabled; }
	static GameObject Drawn(string name, Transform parent, string tag = null) { GameObject go = Obj(name, parent, tag); Add<MeshRenderer>(go); return go; }

	static void BuildLevel(string level, string next, bool tutorial) {
		// Kept from Boot; built here only when the level is started on its own.
		if (GameObject.FindGameObjectWithTag("steamstats") == null) {
			GameObject steam = Obj("Steam", null, "steamstats");
			Add<Steamworks>(steam);
			Add<Stats>(steam);
			// The player the menu would have named: the Steam persona (the stand-in's is the user's login), offline the last player.
			MainScript.playerName = MainScript.steam ? Environment.UserName : PlayerPrefs.GetString("playername");
		}
		GameObject cam = FadeCamera();
		cam.camera.orthographic = true;
		Add<SunShafts>(cam);
		Add<MotionBlur>(cam);
		Add<FlashEffect>(cam);
		CameraMovement move = Add<CameraMovement>(cam);
		cam.camera.orthographicSize = move.orthoSize;
		move.pLayer = new[] { Obj("Hills"), Obj("Clouds") };
		move.pLayerRate = new[] { 0.5f, 0.8f }; move.pLayerRateY = new[] { 0.25f, 0.5f };
		move.pLayerOffset = new[] { 1f, 0f }; move.pLayerOffsetY = new[] { 2f, 10f };
		Add<Camera>(Obj("BackgroundCamera"));
		GameObject audio = Obj("MainAudio", null, "mainaudio");
		Add<AudioSource>(audio).playOnAwake = false;
		Blanks(Add<MainAudio>(audio));
		foreach (string clip in new[] { "pop", "energy-spark", "frenzy", "splash2", "DarkEnergyImpact", "rock-hard-filter", "noenergy" }) Engine.Resource(clip, new AudioClip { name = clip });

		// The music: the menu's MainMusic is kept across loads (built here when missing); the level's own music bar (musicGO, with the MusicTM line) slides in under the camera.
		if (GameObject.Find("MainMusic") == null) {
			GameObject mm = Obj("MainMusic", null, "mainmusic");
			Add<AudioSource>(mm);
			MainMusic music = Add<MainMusic>(mm);
			music.trackList = new[] { new AudioClip { length = 120f } };
			music.trackNames = new[] { "Track 1" };
			music.musicLevelNames = raceLevels;
		}
		GameObject bar = Obj("Music", cam.transform);
		bar.transform.localPosition = new Vector3(0, 18, 10);
		AudioSource barAudio = Add<AudioSource>(bar);
		barAudio.clip = new AudioClip { length = 120f };
		barAudio.loop = true;
		Text("MusicTM", bar.transform, "");

		// The player and its parts.
		GameObject spawn = Placed(Obj("SpawnPoint"), 0, 2);
		GameObject el = Placed(Obj("Element", null, "Player"), 0, 2);
		Element e = Blanks(Add<Element>(el));
		SaveReplay replay = Blanks(Add<SaveReplay>(el));
		for (int i = 0; i < 5; i++) Add<AudioSource>(el);
		Add<Rigidbody>(el); Add<MeshFilter>(el); Add<MeshRenderer>(el); Add<BoxCollider>(el);
		e.spawnPoint = spawn.transform;
		e.spriteBody = Drawn("SpriteBody", el.transform);
		Add<Wobble>(e.spriteBody);
		e.spriteEyes = Drawn("Eyes", e.spriteBody.transform);
		Blanks(Add<EyesBlink>(e.spriteEyes));
		e.firePE = Add<ParticleEmitter>(Obj("FirePE", el.transform));
		e.sparkPE = Add<ParticleEmitter>(Obj("SparkPE"));
		e.stonePE = Add<ParticleEmitter>(Obj("StonePE"));
		e.waterBreath = Add<ParticleSystem>(Obj("WaterBreath"));
		e.elementLF = Obj("ElementLight");
		Add<FlashEffect>(e.elementLF);
		e.infoText = Add<GUIText>(Obj("InfoText"));
		e.splashPE = PrefabObj("Splash"); e.airSplashPE = PrefabObj("AirSplash"); e.changePE = PrefabObj("ChangeRing"); e.changePEDark = PrefabObj("ChangeRingDark");
		e.DustLPE = PrefabObj("DustL"); e.DustRPE = PrefabObj("DustR");
		e.fireSplatGO = PrefabObj("FireSplat"); Add<Rigidbody>(e.fireSplatGO); Add<SplatEffect>(e.fireSplatGO);
		e.waterParticle = PrefabObj("WaterParticle", "water"); Add<Rigidbody>(e.waterParticle);
		e.extras = PrefabObj("Extras", "extras");
		GameObject steamPE = AsResource("SteamPE", PrefabObj("SteamPE", "steam"));
		e.blobGO = PrefabObj("Blob");
		Add<MeshRenderer>(e.blobGO);
		Blanks(Add<Blob>(e.blobGO)).steamPE = steamPE;
		AsResource("SplashWater", PrefabObj("SplashWater"));
		e.musicGO = bar;
		e.prologue = tutorial;
		e.nextLevelName = next;
		move.target = el;

		// The replay object (SaveReplay plays saved runs and hints on it) and what SaveReplay loads.
		replay.replayGO = Placed(Obj("Replay"), -1000, -1000);
		replay.TextureGO = Drawn("Texture", replay.replayGO.transform);
		GameObject ghost = AsResource("Replay", PrefabObj("Replay"));
		Drawn("Texture", ghost.transform);
		TextPrefab("replayTM");
		foreach (string tex in new[] { "air-grey", "stone-grey", "ice-grey", "fire-grey", "Air" }) Engine.Resource(tex, new Texture2D { name = tex });
		// What the player sees: the element, its energy, place and speed; the replay and the ghost (with its name) while they show.
		FieldInfo energy = typeof(Element).GetField("energy", BindingFlags.NonPublic | BindingFlags.Instance);
		Add<View>(cam).show = () => {
			string changed = ScriptsView();
			return "element " + Element.state + (e.alive ? "" : " (lost)") + " | energy " + 10 * Mathf.Round((float)energy.GetValue(e) / 10)
				+ " | at " + Round(el.transform.position, "xy") + " | velocity " + Round(el.rigidbody.velocity, "xy")
				+ (Shows(replay.replayGO, replay.TextureGO) ? " | replay at " + Round(replay.replayGO.transform.position, "xy") : "")
				+ (Shows(replay.ghostGO, replay.TextureGhostGO) ? " | ghost " + PlayerPrefs.GetString(level + "gtbname") + " at " + Round(replay.ghostGO.transform.position, "xy") : "")
				+ " | " + ZonesView() + (changed != "" ? " | " + changed : "");
		};

		// What Element.Start loads: the loading line, the timer, the FPS text, the frenzy lens, the advanced meshes, the circle materials.
		GameObject loader = AsResource("loaderGOLevels", PrefabObj("loaderGOLevels"));
		Text("TM-LOADING", loader.transform, "");
		TextPrefab("Timer");
		Add<GUIText>(AsResource("FPSHUD", PrefabObj("FPSHUD"))).text = "FPS";
		AsResource("FrenzyLens", PrefabObj("FrenzyLens"));
		AsResource("IceCubeMesh", PrefabObj("IceCubeMesh", "advancedmesh"));
		AsResource("AirMesh", PrefabObj("AirMesh", "advancedmesh"));
		Add<FireEffect>(AsResource("Fire", PrefabObj("Fire")));
		AsResource("rock3D", PrefabObj("rock3D", "advancedmesh"));
		foreach (string mat in new[] { "circleMeshMat", "circleMeshMatFlash", "circleMeshMatFat", "circleMeshMatSlo" }) Engine.Resource(mat, new Material { name = mat });

		// The GUI under the camera: the energy bar and the four element icons; the pause menu (RESUME or, in the tutorial levels, SKIP; RESTART; MAIN MENU).
		GameObject gui = Obj("GUI", cam.transform);
		Drawn("GUI-EnergyBack", gui.transform);
		e.GUIEnergy = Drawn("GUI-Energy", gui.transform);
		e.GUIStone = Drawn("GUI-Stone", gui.transform); e.GUIAir = Drawn("GUI-Air", gui.transform);
		e.GUIFire = Drawn("GUI-Fire", gui.transform); e.GUIIce = Drawn("GUI-Ice", gui.transform);
		GameObject menu = Obj("GUIMENU", cam.transform);
		menu.transform.localPosition = new Vector3(0, 18, 10);
		string[] entries = tutorial ? new[] { "SKIP", "SkipButton", "SkipButton" } : new[] { "RESUME", "ResumeButton", "ResumeButton" };
		string[] texts = { entries[0], "RESTART", "MAIN MENU" }, buttons = { entries[1], "RestartButton", "MMButton" }, calls = { entries[2], "RestartButton", "MainMenuButton" };
		for (int i = 0; i < 3; i++) {
			GameObject b = Placed(Obj(buttons[i], menu.transform), i * 4 - 4, 0);
			Add<BoxCollider>(b);
			Button button = Add<Button>(b);
			button.targetGO = el; button.callFunction = calls[i];
			Text(texts[i], b.transform, texts[i]);
		}

		// The end lines, the tutorial lines, and the end: its big energy and the flag.
		NarLines("EndText", new Vector3(0, 4, 0), true, 4f).transform.parent = cam.transform;
		NarLines("NarTextTutorial", new Vector3(0, -4, 0), true, 4f);
		GameObject end = TouchTarget("END", "end", 100, 0);
		Obj("Energy Big", end.transform);
		e.FlagGO = Drawn("Flag", end.transform);

		// What the player touches: water, heat, spikes, energy and anti-energy, a checkpoint, a piece that goes on a reset, the lost sparks.
		TouchTarget("Water", "levelwater", 20, -5);
		TouchTarget("Lava", "heat", 30, -5, false);
		TouchTarget("Spikes", "gameover", 40, 0);
		TouchTarget("Energy", "energy", 10, 4);
		TouchTarget("AntiEnergy", "antienergy", 12, 4);
		SpawnTrigger check = Add<SpawnTrigger>(TouchTarget("SpawnTrigger", null, 50, 0));
		check.spawnPoint = Placed(Obj("SpawnPoint2"), 50, 2).transform;
		TouchTarget("Debris", "destroy", 60, 0, false);
		if (!tutorial) for (int id = 1; id <= 2; id++) Add<BigEnergy>(TouchTarget("LostSpark" + id, "lostsoul", 70 + id * 5, 6)).sparkID = id;
		LevelScripts(level, el, cam);
		LevelZones(level, el, cam);
	}
}
