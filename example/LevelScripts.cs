// The level scripts each play level holds, each at its own place: forces, moving parts, the bridge, the rope, debris and spawns, geysers and shakers, zones.
// Each object is named after its script (the Lava script's pool: LavaPool), so `touch:Vent` reaches the Vent; they lie past the touch targets and END, at x 110..390.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
	static List<KeyValuePair<string, Func<string>>> watched = new List<KeyValuePair<string, Func<string>>>();

	// What the level scripts changed on their parts, as a player would see it: "Move moved, DebrisTrigger gone, Shaker on".
	static string ScriptsView() {
		return string.Join(", ", watched.Select(w => new { w.Key, state = w.Value() }).Where(w => w.state != "").Select(w => w.Key + " " + w.state));
	}
	static void Watch(string name, Func<string> state) { watched.Add(new KeyValuePair<string, Func<string>>(name, state)); }
	// A part that moves or goes: shown once it is half a unit off its place, or gone.
	static GameObject Moved(GameObject go) {
		Vector3 at = go.transform.position;
		Watch(go.name, () => !go ? "gone" : Vector3.Distance(go.transform.position, at) > 0.5f ? "moved" : "");
		return go;
	}

	static void LevelScripts(string level, GameObject el, GameObject cam) {
		watched.Clear();
		// Forces while the player stays inside. The player rests where it starts (nothing moves it), about 110 away from the vent:
		// a falloff of 0.01 gives it the push it would get a unit away.
		Vent vent = Add<Vent>(TouchTarget("Vent", null, 110, 0));
		vent.ventGo = vent.gameObject; vent.falloff = 0.01f;
		Add<Force>(TouchTarget("Force", null, 120, 0)).force = new Vector3(0, 5, 0);
		SpeedUp up = Add<SpeedUp>(TouchTarget("SpeedUp", null, 130, 0));
		up.velocity = new Vector3(10, 0, 0); up.rotation = new Vector3(0, 0, 5);
		Add<WaterStream>(TouchTarget("WaterStream", null, 140, 0));
		// WaterForce pushes water drops (touch:WaterForce,WaterDrop).
		Add<WaterForce>(TouchTarget("WaterForce", null, 150, 0));
		GameObject drop = TouchTarget("WaterDrop", "waterp", 153, 4);
		Add<Rigidbody>(drop);
		Watch("WaterDrop", () => drop && drop.rigidbody.velocity != Vector3.zero ? "pushed" : "");
		// Heat that slows what falls in: its own trigger, the Lava script makes it one.
		GameObject lava = Placed(Obj("LavaPool", null, "heat"), 160, -5);
		Add<MeshCollider>(lava); Add<Lava>(lava);

		// Moving parts: water that rises while the player is in, a platform that sinks under its weight, a lift set off, a swing, a wheel, a piece that falls.
		WaterFill fill = Add<WaterFill>(TouchTarget("WaterFill", null, 170, 0));
		fill.waterGO = Moved(Placed(Obj("FillWater"), 170, -3)); fill.yFill = 1;
		Moved(Add<JumpPlatform>(TouchTarget("JumpPlatform", null, 180, 5, false)).gameObject);
		Add<MoveTrigger>(TouchTarget("MoveTrigger", null, 190, 0)).gameObjectName = "Move";
		Move lift = Add<Move>(Moved(Placed(Obj("Move"), 195, 0)));
		lift.direction = Vector3.up; lift.maxY = 2;
		SinMove sin = Add<SinMove>(Moved(Placed(Obj("SinMove"), 200, 1)));
		sin.movement = new Vector3(0, 2, 0); sin.speed = Vector3.one;
		Rotate wheel = Add<Rotate>(Placed(Obj("Rotate"), 210, 0));
		wheel.rotationSpeed = new Vector3(0, 0, 90); wheel.loader = false;
		Watch("Rotate", () => "at " + 45 * Mathf.Round(wheel.transform.localEulerAngles.z / 45) % 360);
		Moved(Add<FallAfterContact>(TouchTarget("FallAfterContact", null, 220, 0, false)).gameObject);
		// The bridge builds its pieces ("polygon") at Start; each falls when the player touches it.
		FallingBridge bridge = Blanks(Add<FallingBridge>(Placed(Obj("FallingBridge"), 230, 3)));
		bridge.length = 3;
		Watch("FallingBridge", () => {
			int fallen = bridge.length - bridge.GetComponentsInChildren<FallAfterContact>().Count(f => f.transform.position.y > -0.5f);
			return fallen > 0 ? fallen + " fallen" : "";
		});

		// The rope, made as the editor makes it, and an anchor that takes a segment it touches as fire (touch:RopeSegment,RopeAnchor).
		Roper roper = Blanks(Add<Roper>(Placed(Obj("Roper"), 250, 8)));
		roper.startPosition = new Vector3(250, 8, 0); roper.endPosition = new Vector3(258, 8, 0); roper.ropeStiffness = 3;
		roper.CreateRope();
		GameObject anchor = TouchTarget("RopeAnchor", null, 254, 6, false);
		Add<Rigidbody>(anchor); Add<RopeAnchor>(anchor);
		Watch("Roper", () => roper.GetComponentsInChildren<HingeJoint>().Any(h => h.connectedBody && h.connectedBody.transform.parent != roper.transform) ? "held" : "");

		// A rock that breaks (with its wall and flying pieces), a spawner of a boulder that goes by itself, a cleaner.
		DebrisTrigger rock = Add<DebrisTrigger>(Moved(TouchTarget("DebrisTrigger", null, 270, 0)));
		rock.debrisPE = PrefabObj("DebrisPE");
		rock.destroyGO = Moved(Placed(Obj("DebrisWall"), 272, 0));
		Debris piece = Add<Debris>(Moved(Placed(Obj("DebrisPiece"), 271, 1))), custom = Add<Debris>(Moved(Placed(Obj("DebrisPiece2"), 271, 3)));
		custom.custom = true;
		rock.debris = new[] { piece.gameObject, custom.gameObject };
		SpawnShizzle spawn = Add<SpawnShizzle>(TouchTarget("SpawnShizzle", null, 280, 0));
		GameObject boulder = PrefabObj("Boulder");
		Add<Rigidbody>(boulder); Add<SelfDestruct>(boulder).time = 3;
		spawn.GOS = new[] { boulder }; spawn.POS = new[] { new Vector3(281, 2, 0) };
		spawn.SPEED = new[] { new Vector3(0, -3, 0) }; spawn.SCALE = new[] { Vector3.one * 2 }; spawn.shake = spawn.oneShot = true;
		Watch("Boulder", () => GameObject.Find("Boulder(Clone)") ? "spawned" : "");
		Add<DeleteShizzle>(TouchTarget("DeleteShizzle", null, 290, 0)).tag = "junk";
		Moved(Placed(Obj("Junk", null, "junk"), 292, 0));

		// A geyser that launches a stone resting on it; a fire geyser that flames and raises its hit box by itself; shaking set on and off.
		GeiserStoneDetect geiser = Add<GeiserStoneDetect>(TouchTarget("GeiserStoneDetect", null, 300, 0));
		geiser.PE = Add<ParticleSystem>(Placed(Obj("GeiserPE"), 300, 0));
		geiser.superPE = PrefabObj("SuperGeiser");
		Add<ParticleSystem>(geiser.superPE); Add<SuperGeiser>(geiser.superPE);
		TriggerFireGeisers fire = Add<TriggerFireGeisers>(Placed(Obj("TriggerFireGeisers"), 310, 0));
		fire.fireGeiser = Add<ParticleSystem>(Placed(Obj("FireGeiser"), 310, 0));
		fire.fireTrigger = TouchTarget("FireHitBox", "firegeiser", 310, 3);
		fire.firstStartDelay = 0.5f; fire.geiserDuration = 1; fire.timeInBetween = 2; fire.hitBoxLerp = 0.3f; fire.hitBoxDelay = 0.2f;
		Add<TriggerShaker>(TouchTarget("TriggerShaker", null, 320, 0));
		Add<TriggerShaker>(TouchTarget("TriggerShakerOff", null, 325, 0)).shake = false;
		// Element plays the Shaker's sound in S4L4 when it touches a rumble.
		GameObject shaker = Placed(Obj("Shaker"), 330, 0);
		AudioSource rumble = Blanks(Add<AudioSource>(shaker));
		rumble.playOnAwake = false;
		Add<Shaker>(shaker);
		TouchTarget("Rumble", "rumble", 335, 0);
		Watch("Shaker", () => Shaker.shake ? "on" : "");
		Watch("Shaker sound", () => rumble.isPlaying ? "playing" : "");

		// Zones: no switching inside, a secret that shows itself, rain turned, race laps through two gates.
		NoChange noChange = Add<NoChange>(TouchTarget("NoChange", null, 340, 0));
		noChange.disable = true; noChange.disableGO = Placed(Obj("NoChangeHint"), 340, 3);
		Watch("NoChange", () => MainScript.noChange ? "on" : "");
		SecretArea secret = Add<SecretArea>(TouchTarget("SecretArea", null, 350, 0));
		secret.secretGO = Placed(Drawn("SecretCave", null), 350, 5);
		Watch("SecretCave", () => secret.secretGO.renderer.material.color.a < 0.6f ? "open" : "");
		TriggerRainDirection rain = Add<TriggerRainDirection>(TouchTarget("TriggerRainDirection", null, 360, 0));
		rain.direction = 4; rain.myPE = Add<ParticleEmitter>(Placed(Obj("Rain"), 360, 10)); rain.myPE.localVelocity = new Vector3(-1, -5, 0);
		Watch("Rain", () => rain.myPE.localVelocity.x != -1 ? "turned" : "");
		RaceLapScript laps = Add<RaceLapScript>(TouchTarget("RaceLapScript", null, 390, 0));
		laps.lapTriggers = new[] { Add<RaceLapTrigger>(TouchTarget("RaceLapTrigger", null, 370, 0)), Add<RaceLapTrigger>(TouchTarget("RaceLapTrigger2", null, 380, 0)) };
	}
}
