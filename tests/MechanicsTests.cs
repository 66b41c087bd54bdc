using System.Linq;
using UnityEngine;
using Xunit;

// The small level scripts (issue 10), on objects built as a level holds them; physics messages delivered as the physics engine would.
public class MechanicsTests : Scene {
	static GameObject At(string name, float x = 0, float y = 0, string tag = null) { GameObject go = Scenes.Obj(name, null, tag); go.transform.position = new Vector3(x, y, 0); return go; }
	static T On<T>(string name, float x = 0, float y = 0, string tag = null) where T : Component { return At(name, x, y, tag).AddComponent<T>(); }
	// A body as the physics engine sees it: a collider and a rigidbody (the player: Element, tagged Player).
	static Rigidbody Body(string name, string tag, float x = 0, float y = 0) { GameObject go = At(name, x, y, tag); go.AddComponent<SphereCollider>(); return go.AddComponent<Rigidbody>(); }
	static Transform Cam() { return On<Camera>("Main Camera", 0, 0, "MainCamera").transform; }
	static void Enter(Component to, Component other) { Engine.Deliver(to.gameObject, "OnTriggerEnter", other.collider); }
	static void Stay(Component to, Component other) { Engine.Deliver(to.gameObject, "OnTriggerStay", other.collider); }
	static void Exit(Component to, Component other) { Engine.Deliver(to.gameObject, "OnTriggerExit", other.collider); }
	static void Hit(Component to, Component other) { Engine.Deliver(to.gameObject, "OnCollisionEnter", new Collision { collider = other.collider }); }
	static void Near(float want, float got, float by = 0.001f) { Assert.InRange(got, want - by, want + by); }

	[Fact]
	public void ForcesPushThePlayer() {
		Rigidbody p = null, crate = null, dyn = null, drop = null; Vent vent = null; Force force = null; SpeedUp up = null; WaterStream stream = null; WaterForce water = null; Lava lava = null;
		Engine.Build(() => {
			p = Body("Element", "Player", 0, 2); crate = Body("Crate", null); dyn = Body("Log", "dynamix"); drop = Body("Drop", "waterp", 3, 4);
			vent = On<Vent>("Vent"); vent.ventGo = vent.gameObject; vent.transform.localEulerAngles = new Vector3(0, 0, 90);
			force = On<Force>("Force"); force.force = new Vector3(0, 5, 0);
			up = On<SpeedUp>("SpeedUp"); up.velocity = new Vector3(10, 0, 0); up.rotation = new Vector3(0, 0, 5);
			stream = On<WaterStream>("Stream");
			water = On<WaterForce>("WaterForce");
			lava = On<Lava>("Lava"); lava.gameObject.AddComponent<MeshCollider>();
		});
		Engine.Step();
		// Vent turned 90°: pushes toward -x, 10 / (distance 2 × falloff 1) = 5 for a step; as ice a quarter.
		Element.state = "air"; Stay(vent, p); Near(-0.1f, p.velocity.x); Near(0, p.velocity.y);
		Element.state = "ice"; Stay(vent, p); Near(-0.125f, p.velocity.x);
		Stay(force, crate); Near(0.1f, crate.velocity.y);
		p.velocity = Vector3.zero; Stay(up, p); Near(0.2f, p.velocity.x); Near(0.1f, p.angularVelocity.z);
		Stay(up, crate); Near(0, crate.velocity.x);
		p.velocity = Vector3.zero; Stay(stream, p); Near(-0.2f, p.velocity.x);
		Stay(stream, dyn); Near(-1, dyn.velocity.x);
		// Drop at (3,4): direction (0.6,0.8) → (0.3,1.6) × 16 for a step.
		Stay(water, drop); Near(0.096f, drop.velocity.x); Near(0.512f, drop.velocity.y);
		Assert.True(lava.collider.isTrigger);
		p.velocity = new Vector3(8, 0, 0); Enter(lava, p); Near(0.8f, p.velocity.x);
	}

	[Fact]
	public void PartsMove() {
		Rigidbody p = null; WaterFill fill = null; JumpPlatform jump = null; MoveTrigger mt = null; SinMove sin = null; Rotate rot = null; Wobble wob = null; FallAfterContact fall = null;
		Engine.Build(() => {
			p = Body("Element", "Player");
			fill = On<WaterFill>("Fill"); fill.waterGO = At("Water"); fill.yFill = 1;
			jump = On<JumpPlatform>("Jump", 0, 5);
			mt = On<MoveTrigger>("MoveTrigger"); mt.gameObjectName = "Lift";
			Move m = On<Move>("Lift"); m.direction = Vector3.up; m.maxY = 2;
			sin = On<SinMove>("Sin", 0, 1); sin.movement = new Vector3(0, 2, 0); sin.speed = Vector3.one;
			rot = On<Rotate>("Loader"); rot.rotationSpeed = new Vector3(0, 0, 90);
			wob = On<Wobble>("Wobble");
			fall = On<FallAfterContact>("Piece");
		});
		Engine.Step();
		Transform w = fill.waterGO.transform, lift = Find("Lift").transform;
		Enter(fill, p); Enter(mt, p); Element.state = "ice"; Hit(jump, p);
		wob.SendMessage("StartWobble"); Hit(fall, Body("Rock", null));
		Engine.Step();
		Near(4.9f, jump.transform.position.y);
		Wait(0.5f);
		Assert.NotEqual(1f, wob.transform.localScale.y); Assert.Equal(0, fall.transform.position.y);
		Hit(fall, p);
		Wait(1);
		Near(1 + 2 * Mathf.Sin(Time.time), sin.transform.position.y);
		Near(4, jump.transform.position.y, 0.01f); Near(-1.275f, fall.transform.position.y);
		Element.state = "stone"; Wait(1); Near(3.5f, jump.transform.position.y, 0.01f);
		Assert.InRange(lift.localPosition.y, 2, 2.03f);
		Near(1, wob.transform.localScale.y, 0.002f);
		Assert.Equal(Vector3.zero, rot.transform.localEulerAngles); MainScript.loadingDetails = true; Wait(0.5f); MainScript.loadingDetails = false;
		Near(45, rot.transform.localEulerAngles.z, 0.01f);
		Assert.InRange(w.position.y, 1, 1.1f);
		Wait(2);
		Assert.False(fall);
		Exit(fill, p); Wait(1); Assert.True(w.position.y > 1); Wait(5); Assert.InRange(w.position.y, -0.3f, 0);
	}

	[Fact]
	public void FallingBridgeBuildsItsPieces() {
		FallingBridge bridge = null;
		Engine.Build(() => { bridge = On<FallingBridge>("Bridge", 4, 3); bridge.length = 3; bridge.bridgeMaterial = new Material(); });
		Engine.Step();
		Polygon[] pieces = bridge.GetComponentsInChildren<Polygon>();
		Assert.Equal(3, pieces.Length);
		for (int i = 0; i < 3; i++) {
			Polygon poly = pieces[i];
			Assert.Equal(4, poly.Points.Count); Assert.Equal(10, poly.PolygonCollider.Extrude);
			Assert.True(poly.GetComponent<MeshCollider>().convex); Assert.NotNull(poly.GetComponent<FallAfterContact>());
			Assert.Same(bridge.bridgeMaterial, poly.renderer.sharedMaterial);
			Assert.InRange(poly.Points[1].x, 4 + 2 * i + 2, 4 + 2 * i + 3);
			if (i > 0) { Assert.Equal(pieces[i - 1].Points[2], poly.Points[3]); Near(pieces[i - 1].Points[1].x + 0.1f, poly.Points[0].x); }
		}
	}

	[Fact]
	public void RopeIsBuiltHeldAndLetGo() {
		Roper roper = null; Rigidbody start = null, end = null; RopeAnchor anchor = null;
		Engine.Build(() => {
			roper = On<Roper>("Rope"); roper.endPosition = new Vector3(8, 0, 0); roper.ropeStiffness = 3;
			start = Body("Post", null); end = Body("Post2", null, 8); anchor = Body("Element", "Player").gameObject.AddComponent<RopeAnchor>();
		});
		Engine.Step();
		roper.connectedRigidbodyStart = start; roper.connectedRigidbodyEnd = end;
		roper.CreateRope(); roper.CreateRope();
		Transform[] seg = Enumerable.Range(0, roper.transform.childCount).Select(i => roper.transform.GetChild(i)).ToArray();
		Assert.Equal(new[] { "RopeStart", "RopeSegment", "RopeSegment", "RopeEnd" }, seg.Select(t => t.name));
		Assert.All(seg, t => { Assert.Equal("rope", t.tag); Near(2.2f, t.localScale.y); Near(90, t.localEulerAngles.z); });
		Assert.Equal(new[] { 1f, 3f, 5f, 7f }, seg.Select(t => t.position.x));
		HingeJoint[] h0 = seg[0].GetComponents<HingeJoint>(), h1 = seg[1].GetComponents<HingeJoint>(), h3 = seg[3].GetComponents<HingeJoint>();
		Assert.Same(start, h0[0].connectedBody); Assert.False(h0[0].useSpring);
		Assert.Same(seg[0].rigidbody, h1[0].connectedBody); Assert.Equal(3, h1[0].spring.spring);
		Assert.Equal(2, h3.Length); Assert.Same(end, h3[1].connectedBody);
		Assert.Equal(RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY, seg[2].rigidbody.constraints);
		roper.SaveTransforms();
		seg[2].position = new Vector3(9, 9, 0); seg[2].localEulerAngles = Vector3.zero;
		roper.LoadTransforms();
		Assert.Equal(new Vector3(5, 0, 0), seg[2].position); Near(90, seg[2].localEulerAngles.z);
		Element.state = "air"; Hit(anchor, seg[1]); Assert.Same(seg[0].rigidbody, h1[0].connectedBody);
		Element.state = "fire"; Hit(anchor, seg[1]);
		Assert.Same(anchor.rigidbody, h1[0].connectedBody); Assert.False(seg[1].renderer.enabled);
		anchor.Detach(); Engine.Step();
		Assert.Empty(seg[1].GetComponents<HingeJoint>());
		roper.looseStart = roper.looseEnd = true; roper.CreateRope();
		Assert.Empty(roper.transform.GetChild(0).GetComponents<HingeJoint>()); Assert.Single(roper.transform.GetChild(3).GetComponents<HingeJoint>());
	}

	[Fact]
	public void RocksBreakAndThingsSpawn() {
		Rigidbody p = null; Transform cam = null; DebrisTrigger rock = null; Debris flying = null, falling = null; SpawnShizzle spawn = null; DeleteShizzle del = null; MainAudio sound = null;
		Engine.Build(() => {
			p = Body("Element", "Player"); cam = Cam();
			sound = On<MainAudio>("MainAudio", 0, 0, "mainaudio"); sound.gameObject.AddComponent<AudioSource>(); sound.audioRockCrash = new AudioClip();
			rock = On<DebrisTrigger>("Rock"); rock.debrisPE = Engine.Prefab(At("DebrisPE")); rock.destroyGO = At("Wall");
			flying = On<Debris>("Debris"); falling = On<Debris>("Debris2"); falling.custom = true; rock.debris = new[] { flying.gameObject, falling.gameObject };
			spawn = On<SpawnShizzle>("Spawner"); spawn.GOS = new[] { Engine.Prefab(Body("Boulder", null).gameObject) }; spawn.POS = new[] { new Vector3(1, 2, 0) };
			spawn.SPEED = new[] { new Vector3(0, -3, 0) }; spawn.SCALE = new[] { Vector3.one * 2 }; spawn.shake = spawn.oneShot = true;
			del = On<DeleteShizzle>("Cleaner"); del.tag = "junk"; At("Junk", 0, 0, "junk"); At("Junk", 1, 0, "junk");
			On<SelfDestruct>("Spark").time = 1;
		});
		Engine.Step();
		Vector3 camAt = cam.position; Assert.True(Find("Spark"));
		p.velocity = new Vector3(10, 0, 0); Enter(rock, p);
		Assert.Contains("Triggering!", Engine.log); Assert.True(sound.audio.isPlaying); Assert.NotEqual(camAt, cam.position);
		Near(90, Find("DebrisPE(Clone)").transform.eulerAngles.y);
		float y0 = falling.transform.position.y;
		Engine.Step();
		Assert.False(rock); Assert.False(Find("Wall"));
		Wait(1);
		Assert.InRange(flying.transform.position.x, 3.1f, 7.2f); Assert.False(Find("Spark")); Assert.Equal(0, falling.transform.position.x); Assert.True(falling.transform.position.y < y0 - 8);
		Wait(9.1f); Assert.False(flying); Assert.False(falling);
		camAt = cam.position; Enter(spawn, p); Engine.Step();
		Rigidbody boulder = Find("Boulder(Clone)").rigidbody;
		Assert.Equal(new Vector3(1, 2, 0), boulder.transform.position); Assert.Equal(new Vector3(0, -3, 0), boulder.velocity); Assert.Equal(Vector3.one * 2, boulder.transform.localScale);
		Assert.NotEqual(camAt, cam.position); Assert.False(spawn);
		Enter(del, Body("Crate", null)); Engine.Step(); Assert.Equal(2, GameObject.FindGameObjectsWithTag("junk").Length);
		Enter(del, p); Engine.Step(); Assert.Empty(GameObject.FindGameObjectsWithTag("junk"));
		// The level's checkpoint gives the player its spawn point; an easy one only in easy mode.
		Load("S1L1");
		Element e = Find("Element").GetComponent<Element>(); SpawnTrigger st = Find("SpawnTrigger").GetComponent<SpawnTrigger>(); Transform first = e.spawnPoint;
		st.easy = true; Enter(st, e); Assert.Same(first, e.spawnPoint);
		MainScript.easyMode = true; Enter(st, e); MainScript.easyMode = false; Assert.Same(st.spawnPoint, e.spawnPoint);
		e.spawnPoint = first; st.easy = false; Enter(st, Body("Drop", "water")); Assert.Same(st.spawnPoint, e.spawnPoint);
	}

	[Fact]
	public void FireGeisersAndShakers() {
		TriggerFireGeisers geiser = null; ParticleSystem flame = null; Transform box = null, cam = null; TriggerShaker on = null, off = null; Rigidbody p = null;
		Engine.Build(() => {
			geiser = On<TriggerFireGeisers>("Geiser"); flame = geiser.fireGeiser = On<ParticleSystem>("Flame"); box = (geiser.fireTrigger = At("HitBox", 0, 3)).transform;
			geiser.firstStartDelay = 0.5f; geiser.geiserDuration = 1; geiser.timeInBetween = 2; geiser.hitBoxLerp = 0.3f; geiser.hitBoxDelay = 0.2f;
			cam = Cam(); On<Shaker>("Shaker").maxTime = 0.3f; on = On<TriggerShaker>("ShakeOn"); off = On<TriggerShaker>("ShakeOff"); off.shake = false; p = Body("Element", "Player");
		});
		Engine.Step();
		Assert.False(flame.enableEmission); Assert.Equal(2, box.position.y);
		// Flame from 0.5 s for 1 s, then 2 s off; the box rises with it and drops 0.2 s after it stops.
		Wait(1.3f); Assert.True(flame.enableEmission); Near(3, box.position.y, 0.01f);
		Wait(1.3f); Assert.False(flame.enableEmission); Assert.InRange(box.position.y, 2, 2.15f);
		Wait(1.6f); Assert.True(flame.enableEmission); Near(3, box.position.y, 0.01f);
		Vector3 camAt = cam.position; Wait(1); Assert.Equal(camAt, cam.position);
		Enter(on, p); Wait(1); Assert.True(Shaker.shake); Assert.NotEqual(camAt, cam.position);
		Enter(off, p); Wait(0.1f); camAt = cam.position; Wait(1); Assert.False(Shaker.shake); Assert.Equal(camAt, cam.position);
		// A stone player resting on a geyser in a level: leaving early resets it; after gTime it is launched.
		Load("S1L1"); GeiserStoneDetect gs = null;
		Engine.Build(() => {
			gs = On<GeiserStoneDetect>("Geiser", 5); gs.gTime = 1; gs.PE = On<ParticleSystem>("GeiserPE");
			gs.superPE = Engine.Prefab(At("SuperGeiser")); gs.superPE.AddComponent<ParticleSystem>(); gs.superPE.AddComponent<SuperGeiser>();
		});
		Engine.Step();
		Transform el = Find("Element").transform;
		Enter(gs, el); Assert.False(gs.PE.enableEmission); Wait(0.5f); Exit(gs, el); Assert.True(gs.PE.enableEmission);
		Enter(gs, el); Wait(0.5f); Assert.DoesNotContain(Engine.log, l => l.StartsWith("creating supergeiser"));
		while (!Engine.log.Any(l => l.StartsWith("creating supergeiser"))) Engine.Step();
		Assert.Equal(new Vector3(0, 16, 0), el.rigidbody.velocity); Assert.True(Find("MainAudio").audio.isPlaying);
		ParticleSystem super = Find("SuperGeiser(Clone)").GetComponent<ParticleSystem>();
		Assert.True(super.enableEmission); Near(270, super.transform.localEulerAngles.x, 0.01f);
		Wait(1); Assert.False(super.enableEmission); Assert.True(super); Wait(5.2f); Assert.False(super);
	}

	[Fact]
	public void ZonesActWhileInside() {
		Rigidbody p = null; NoChange nc = null; SecretArea secret = null; TriggerRainDirection rain = null; RaceLapScript finish = null; RaceLapTrigger[] gates = null;
		Engine.Build(() => {
			p = Body("Element", "Player");
			nc = On<NoChange>("NoChange"); nc.disable = true; nc.disableGO = At("Hint");
			secret = On<SecretArea>("Secret"); secret.secretGO = At("Cave"); secret.secretGO.AddComponent<MeshRenderer>();
			rain = On<TriggerRainDirection>("RainTurn"); rain.direction = 4; rain.myPE = On<ParticleEmitter>("Rain"); rain.myPE.localVelocity = new Vector3(-1, -5, 3);
			finish = On<RaceLapScript>("Finish"); gates = new[] { On<RaceLapTrigger>("Gate1"), On<RaceLapTrigger>("Gate2") }; finish.lapTriggers = gates;
		});
		Engine.Step();
		// Physics messages come after the fixed step and before Update: a half-speed frame has no fixed step, so Update sees the stay.
		Time.timeScale = 0.5f; Stay(nc, p); Engine.Step(); Time.timeScale = 1;
		Assert.True(MainScript.noChange); Assert.False(nc.disableGO.activeSelf);
		Engine.Step(); Assert.False(MainScript.noChange);
		Wait(2); Assert.Equal(1, secret.secretGO.renderer.material.color.a);
		Enter(secret, p); Wait(2.1f); Near(0.2f, secret.secretGO.renderer.material.color.a);
		Exit(secret, p); Wait(2.1f); Assert.Equal(1, secret.secretGO.renderer.material.color.a);
		Enter(rain, p); Assert.Equal(new Vector3(4, -5, 0), rain.myPE.localVelocity);
		Exit(rain, p); Assert.Equal(new Vector3(-1, -5, 0), rain.myPE.localVelocity);
		Enter(gates[0], p); Enter(finish, p);
		Assert.Contains("Not all gates passed, skipping lap", Engine.log); Assert.Equal(0, finish.laps);
		Enter(gates[1], Body("Drop", "water")); Enter(finish, p);
		Assert.Equal(1, finish.laps); Assert.Contains("Laps done: 1", Engine.log); Assert.All(gates, g => Assert.False(g.passed));
	}

	[Fact]
	public void LooksAreSet() {
		Load("S1L1"); Time.timeScale = 1;
		GameObject spark = null; MovieScript movie = null, still = null;
		Engine.Build(() => {
			spark = Engine.Prefab(Body("Splat", null).gameObject);
			movie = On<MovieScript>("Screen"); movie.myMov = new MovieTexture(); movie.gameObject.AddComponent<MeshRenderer>();
			still = On<MovieScript>("Poster"); still.myMov = new MovieTexture(); still.loop = false; still.gameObject.AddComponent<MeshRenderer>();
		});
		EyesBlink eyes = Find("Eyes").GetComponent<EyesBlink>();
		Assert.Same(eyes.eyesTex, eyes.renderer.material.mainTexture); Assert.Equal(new Vector3(0, 0, -0.01f), eyes.transform.localPosition);
		int closed = 0, opened = 0;
		for (int i = 0; i < 100; i++) { Engine.Step(); if (eyes.renderer.material.mainTexture == eyes.eyesTex_Blink) closed++; else if (closed > 0) opened++; }
		Assert.InRange(closed, 4, 30); Assert.True(opened > 0);
		Near(2.02f, Find("Bubble").renderer.material.mainTextureOffset.x, 0.01f);
		RageSpline hill = Find("Hill2").GetComponent<RageSpline>();
		Near(0.3f, hill.fillColor1.r); Near(0.4f, hill.fillColor1.g); Near(0.5f, hill.fillColor1.b); Assert.Equal(Color.white, hill.fillColor2);
		zSorting z = Find("ZSort").GetComponent<zSorting>();
		Renderer[] back = z.zRageSplineGroup[0].GetComponentsInChildren<Renderer>(), front = z.zRageSplineGroup[1].GetComponentsInChildren<Renderer>();
		Assert.Equal(0, back[0].sharedMaterial.renderQueue); Assert.Equal(10, front[1].sharedMaterial.renderQueue);
		Assert.Same(front[0].sharedMaterial, front[1].sharedMaterial); Assert.NotSame(z.rageSplineMaterial, back[0].sharedMaterial);
		z.zSort(new[] { back[0].gameObject, front[0].gameObject }, 50); Assert.Equal(50, front[0].sharedMaterial.renderQueue);
		RenderOrder order = Find("Order").GetComponent<RenderOrder>();
		Assert.Equal(new[] { 0, 1, 30 }, order.materialOrder1.Concat(order.materialOrder3).Select(m => m.renderQueue));
		Assert.True(Find("Crystal").GetComponent<MeshCollider>().convex);
		Rigidbody sphere = Find("Extra").rigidbody;
		Assert.True(sphere.velocity.x < 0); Near(-1, sphere.transform.forward.x, 0.01f);
		sphere.SendMessage("SetTarget", At("Mother", 230, 300)); Engine.Step(); Near(0, sphere.transform.forward.x); Near(1, sphere.transform.forward.y);
		new FireSplash(spark, 5, new Vector3(0, 0, 2), new Vector3(4, 2, 0), false);
		GameObject[] splats = Object.FindObjectsOfType(typeof(Rigidbody)).Select(r => ((Rigidbody)r).gameObject).Where(g => g.name == "Splat(Clone)").ToArray();
		Assert.Equal(5, splats.Length);
		Assert.All(splats, g => { Assert.True(Vector3.Distance(g.transform.position, new Vector3(0, 0, 2)) <= 1); Assert.Equal(new Vector3(2, 1, 0), g.rigidbody.velocity); });
		Assert.Equal(5, Engine.log.Count(l => l.Contains("DontDestroy")));
		Assert.Same(movie.myMov, movie.renderer.material.mainTexture); Assert.True(movie.myMov.isPlaying && movie.myMov.loop); Assert.False(still.myMov.loop);
		movie.SendMessage("Stop"); Assert.False(movie.myMov.isPlaying);
		Assert.Contains("2 found", Engine.log); At("P3", 0, 0, "waterp"); Engine.Tap("y"); Engine.Step(); Assert.Contains("3 found", Engine.log);
	}

	// Ice touching heat in a level melts the player into a blob (Element.CreateBlob instantiates the level's Blob prefab).
	static Blob Melt() {
		Load("S1L1"); Engine.SetAxis("Horizontal", -1); Engine.Step(); Engine.SetAxis("Horizontal", 0);
		Engine.Deliver(Find("Element"), "OnCollisionEnter", new Collision { collider = Find("Lava").collider }); Engine.Step();
		return Find("Blob(Clone)").GetComponent<Blob>();
	}

	[Fact]
	public void BlobHoldsTogetherAndReacts() {
		Blob blob = Melt(); GameObject[] pts = blob.pointsGO; GameObject el = Find("Element");
		Assert.Equal(24, pts.Length);
		Vector3 c = blob.transform.position;
		Assert.Equal(new[] { new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, -0.5f, 0) }, new[] { 0, 6, 12, 18 }.Select(i => pts[i].transform.position - c));
		Assert.All(pts, g => { Assert.Equal("water", g.tag); Assert.True(g.GetComponent<HingeJoint>().useSpring); Assert.Equal(0.5f, g.GetComponent<SphereCollider>().radius); });
		Assert.Same(pts[23].rigidbody, pts[0].GetComponent<HingeJoint>().connectedBody); Assert.Same(pts[4].rigidbody, pts[5].GetComponent<HingeJoint>().connectedBody);
		Assert.Same(pts[0], Camera.main.GetComponent<CameraMovement>().target);
		pts[6].transform.position += new Vector3(0.2f, 0, 0); Engine.Step();
		Assert.Equal(pts[6].transform.position, el.transform.position);
		RageSpline spline = blob.GetComponent<RageSpline>();
		Assert.Equal(24, spline.points.Count); Assert.Equal(pts[6].transform.position - c, spline.points[6].point);
		Assert.True(pts[0].rigidbody.velocity.x > 0 && pts[0].rigidbody.velocity.y < 0);
		int steam = GameObject.FindGameObjectsWithTag("steam").Length;
		Hit(pts[0].transform, Find("Lava").transform); Hit(pts[1].transform, Find("Lava").transform);
		Assert.Equal(steam + 1, GameObject.FindGameObjectsWithTag("steam").Length);
		Engine.Deliver(pts[2], "OnCollisionEnter", new Collision { collider = Find("Spikes").collider, impactForceSum = new Vector3(0, 5, 0) });
		Assert.NotNull(Find("SplashWater(Clone)"));
		Enter(pts[3].transform, Find("END").transform); Engine.Step();
		Assert.False(blob); Assert.All(pts, g => Assert.False(g)); Assert.Equal("gold", PlayerPrefs.GetString("S1L1flag"));
		blob = Melt(); el = Find("Element");
		Hit(blob.pointsGO[0].transform, Scenes.Obj("Slime", null, "slime").AddComponent<BoxCollider>()); Engine.Step();
		Assert.False(blob); Assert.True(el.rigidbody.isKinematic);
	}
}
