/*
 * Tests that load play levels into the host scene and drive them through simulated contacts, input
 * and fixed steps, then check velocities, positions, materials, spawned clones and log lines.
 * Helpers place objects and bodies, open S1L1 at time scale 1, and start or end contacts with the
 * player or with a given object. Touch steps once so Enter has run, and Stay adds one Stay step
 * before leaving. The tests share static state, such as Element.state, MainScript flags,
 * PlayerPrefs and Engine.log, so each test sets what it reads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The small level scripts, on the objects a play level holds; touches as the host's physics plays them.
public class MechanicsTests : Scene {
	/// <summary>
	/// Creates the named object with an optional tag and puts it on the z = 0 plane, where every
	/// object these tests place lies.
	/// </summary>
	static GameObject At(string name, float x = 0, float y = 0, string tag = null) { GameObject go = Scenes.Obj(name, null, tag); go.transform.position = new Vector3(x, y, 0); return go; }
	/// <summary>
	/// Returns the new component rather than the object, so a test can set fields on a freshly
	/// attached script at once.
	/// </summary>
	static T On<T>(string name, float x = 0, float y = 0, string tag = null) where T : Component { return At(name, x, y, tag).AddComponent<T>(); }
	// A body as the physics engine sees it: a collider and a rigidbody.
	static Rigidbody Body(string name, string tag, float x = 0, float y = 0) { GameObject go = At(name, x, y, tag); go.AddComponent<SphereCollider>(); return go.AddComponent<Rigidbody>(); }
	/// <summary>
	/// Passes when got lies within want ± by; with the default 0.001, Near(0.02f, v) accepts any v
	/// from 0.019 to 0.021.
	/// </summary>
	static void Near(float want, float got, float by = 0.001f) { Assert.InRange(got, want - by, want + by); }
	/// <summary>
	/// Looked up again on each access, so after a reload or a melt it names the player of the
	/// current scene.
	/// </summary>
	static GameObject El { get { return Find("Element"); } }
	// S1L1 at time scale 1 (a fixed step a frame). Still: the player's own script is off, so only the level's scripts move it (stone: mass 5).
	static Rigidbody Level(bool still = false) { Load("S1L1"); Time.timeScale = 1; El.GetComponent<Element>().enabled = !still; return El.rigidbody; }
	// Comes into contact: Enter at the next fixed step.
	static void Touch(string name, GameObject other = null) { Engine.Touch(Find(name), other ?? El); Engine.Step(); }
	/// <summary>
	/// Ends the contact without stepping, so Exit effects appear only after the caller's next
	/// Engine.Step.
	/// </summary>
	static void Leave(string name, GameObject other = null) { Engine.Leave(Find(name), other ?? El); }
	// In contact for one fixed step after the one it enters at (Enter, one Stay, then Exit).
	static void Stay(string name, GameObject other = null) { GameObject go = Find(name); Touch(name, other); Engine.Step(); Engine.Leave(go, other ?? El); }
	static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

	[Fact]
	public void ForcesPushThePlayer() {
		// The log is a bare body tagged "dynamix", made to compare how the forces treat a body
		// that is not the player.
		Rigidbody p = Level(true), drop = Find("WaterDrop").rigidbody, log = Body("Log", "dynamix");
		// Starting from rest makes each later velocity the gain from that force alone.
		p.velocity = Vector3.zero;
		// The upright vent pushes up while the player stays; as ice a quarter as hard; nothing once it has left.
		Element.state = "air"; Touch("Vent"); Engine.Step(); float push = p.velocity.y;
		Assert.True(push > 0.03f); Near(0, p.velocity.x);
		// One further step as ice adds a quarter of push: if push were 0.04, the velocity would
		// read 0.05.
		Element.state = "ice"; Engine.Step(); Near(push * 1.25f, p.velocity.y);
		Leave("Vent"); Engine.Step(); Near(push * 1.25f, p.velocity.y);
		// A force F gives F × 0.02 / 5 a step.
		p.velocity = Vector3.zero; Stay("Force"); Near(0.02f, p.velocity.y);
		// Mass is the same for every trigger here, so 0.04 in x is twice the Force's gain; SpeedUp
		// also spins the player about z.
		p.velocity = Vector3.zero; Stay("SpeedUp"); Near(0.04f, p.velocity.x); Near(0.02f, p.angularVelocity.z);
		// The water drop ends with zero velocity, so SpeedUp leaves it unmoved.
		Stay("SpeedUp", drop.gameObject); Assert.Equal(Vector3.zero, drop.velocity);
		p.velocity = Vector3.zero; Stay("WaterStream"); Near(-0.04f, p.velocity.x);
		// The log ends at −1 in x, far more than the player's −0.04 from the same stream.
		Stay("WaterStream", log.gameObject); Near(-1, log.velocity.x);
		// The drop 3 right of and 4 above the water force: direction (0.6,0.8) → (0.3,1.6) × 16 for a step.
		Stay("WaterForce", drop.gameObject); Near(0.096f, drop.velocity.x); Near(0.512f, drop.velocity.y);
		// As a trigger, the pool does not stop the player; it only changes the player's motion.
		Assert.True(Find("LavaPool").collider.isTrigger);
		// One step of contact cuts x velocity from 8 to 0.8, a tenth.
		p.velocity = new Vector3(8, 0, 0); Touch("LavaPool"); Near(0.8f, p.velocity.x);
	}

	[Fact]
	public void PartsMove() {
		// With the player's script off, only the parts react, and their timers all start from the
		// contacts below.
		Level(true);
		Transform w = Find("FillWater").transform, lift = Find("Move").transform, jump = Find("JumpPlatform").transform;
		Transform sin = Find("SinMove").transform, rot = Find("Rotate").transform, wob = Find("SpriteBody").transform;
		FallAfterContact fall = Get<FallAfterContact>("FallAfterContact");
		// The triggers are touched together so their motions run side by side over the same waits;
		// the jump platform is first touched as ice.
		Touch("WaterFill"); Touch("MoveTrigger"); Element.state = "ice"; Touch("JumpPlatform");
		// The wobble starts by message, and the falling part is touched by a new Rock body rather
		// than the player.
		wob.SendMessage("StartWobble"); Engine.Touch(fall.gameObject, Body("Rock", null).gameObject);
		Engine.Step();
		Near(4.9f, jump.position.y);
		Wait(0.5f);
		// Half a second after the rock's contact, the falling part is still at y 0; only the
		// player's touch on the next line sets it off.
		Assert.NotEqual(1f, wob.localScale.y); Assert.Equal(0, fall.transform.position.y);
		Touch("FallAfterContact");
		Wait(1);
		// SinMove's y follows absolute Time.time, so the check uses the current time, not the time
		// waited.
		Near(1 + 2 * Mathf.Sin(Time.time), sin.position.y);
		Near(4, jump.position.y, 0.01f); Near(-1.275f, fall.transform.position.y);
		// As stone the platform sinks further, to 3.5, while it is still touched.
		Element.state = "stone"; Wait(1); Near(3.5f, jump.position.y, 0.01f);
		Leave("JumpPlatform"); Element.state = "ice"; Wait(1); Near(3.5f, jump.position.y, 0.01f); // left: it sinks no more
		// Scaled to 2 in x, so the check below shows the wobble returns y to 1 whatever the other
		// axes are.
		Transform wide = On<Wobble>("Wide").transform; wide.localScale = new Vector3(2, 1, 1);
		Engine.Step(); wide.SendMessage("StartWobble"); Wait(2);
		// Two seconds after its start, the wobble has ended with y back at 1.
		Near(1, wide.localScale.y, 0.01f);
		// The lift started by MoveTrigger has reached local y 2, within 0.03.
		Assert.InRange(lift.localPosition.y, 2, 2.03f);
		Near(1, wob.localScale.y, 0.002f);
		// Zeroed and then left for half a second, it reads 45°, a rate of 90° a second.
		rot.localEulerAngles = Vector3.zero; Wait(0.5f); Near(45, rot.localEulerAngles.z, 0.01f);
		// While WaterFill is still touched, the water stays between −2 and −1.9.
		Assert.InRange(w.position.y, -2, -1.9f);
		Wait(2);
		// The Unity object converts to false once destroyed, so the falling part is gone by now.
		Assert.False(fall);
		// After leaving, the water first rises above −2 and then settles between −3.3 and −3
		// within five more seconds.
		Leave("WaterFill"); Wait(1); Assert.True(w.position.y > -2); Wait(5); Assert.InRange(w.position.y, -3.3f, -3);
	}

	[Fact]
	public void FallingBridgeBuildsItsPieces() {
		Load("S1L1");
		FallingBridge bridge = Get<FallingBridge>("FallingBridge");
		// The bridge is built from three child Polygon pieces, read in their child order.
		Polygon[] pieces = bridge.GetComponentsInChildren<Polygon>();
		Assert.Equal(3, pieces.Length);
		for (int i = 0; i < 3; i++) {
			Polygon poly = pieces[i];
			// Each piece is a quad extruded to depth 10.
			Assert.Equal(4, poly.Points.Count); Assert.Equal(10, poly.PolygonCollider.Extrude);
			Assert.True(poly.GetComponent<MeshCollider>().convex); Assert.NotNull(poly.GetComponent<FallAfterContact>());
			Assert.Same(bridge.bridgeMaterial, poly.renderer.sharedMaterial);
			// Point 1's x moves 2 per piece: piece 0 lies in 232–233, piece 2 in 236–237.
			Assert.InRange(poly.Points[1].x, 230 + 2 * i + 2, 230 + 2 * i + 3);
			// Neighbouring pieces share the corner at Points[3] and Points[2], while their other
			// edge leaves a 0.1 gap.
			if (i > 0) { Assert.Equal(pieces[i - 1].Points[2], poly.Points[3]); Near(pieces[i - 1].Points[1].x + 0.1f, poly.Points[0].x, 0.0001f); }
		}
		float y = pieces[1].transform.position.y;
		// Touching only the middle piece drops it more than 1 unit in a second, while piece 0
		// stays where it was.
		Engine.Touch(pieces[1].gameObject, El); Wait(1);
		Assert.True(pieces[1].transform.position.y < y - 1); Assert.Equal(y, pieces[0].transform.position.y);
	}

	[Fact]
	public void RopeIsBuiltHeldAndLetGo() {
		Load("S1L1");
		Roper roper = Get<Roper>("Roper"); GameObject anchor = Find("RopeAnchor");
		// The children are read in index order, which the next line checks as start, segments,
		// end.
		Transform[] seg = Enumerable.Range(0, roper.transform.childCount).Select(i => roper.transform.GetChild(i)).ToArray();
		Assert.Equal(new[] { "RopeStart", "RopeSegment", "RopeSegment", "RopeEnd" }, seg.Select(t => t.name));
		Assert.All(seg, t => { Assert.Equal("rope", t.tag); Near(2.2f, t.localScale.y); Near(90, t.localEulerAngles.z); });
		// The segments are spaced 2 apart along x, from 251.
		Assert.Equal(new[] { 251f, 253f, 255f, 257f }, seg.Select(t => t.position.x));
		HingeJoint[] h0 = seg[0].GetComponents<HingeJoint>(), h1 = seg[1].GetComponents<HingeJoint>(), h3 = seg[3].GetComponents<HingeJoint>();
		// The start's hinge has no connected body, which ties it to the world, and it has no
		// spring.
		Assert.Null(h0[0].connectedBody); Assert.False(h0[0].useSpring);
		// Each segment hangs from the one before it by a spring of 3.
		Assert.Same(seg[0].rigidbody, h1[0].connectedBody); Assert.Equal(3, h1[0].spring.spring);
		// The end carries a second hinge to the world, so an unloose rope is held at both ends.
		Assert.Equal(2, h3.Length); Assert.Null(h3[1].connectedBody);
		// These constraints keep each segment in the xy plane, turning only about z.
		Assert.Equal(RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY, seg[2].rigidbody.constraints);
		// The snapshot taken here is what LoadTransforms restores after segment 2 is moved and
		// turned.
		roper.SaveTransforms();
		seg[2].position = new Vector3(9, 9, 0); seg[2].localEulerAngles = Vector3.zero;
		roper.LoadTransforms();
		Assert.Equal(new Vector3(255, 8, 0), seg[2].position); Near(90, seg[2].localEulerAngles.z);
		// The second rope is built in code, and saving the first rope's transforms afterwards does
		// not overwrite the second rope's snapshot.
		Roper other = On<Roper>("Other"); other.CreateRope(); // a second rope keeps its own
		Transform o = other.transform.GetChild(2); Vector3 at = o.position;
		other.SaveTransforms(); roper.SaveTransforms();
		o.position = Vector3.zero; other.LoadTransforms();
		Assert.Equal(at, o.position);
		// The anchor takes a segment it touches only as fire.
		Element.state = "air"; Engine.Touch(seg[1].gameObject, anchor); Engine.Step(); Engine.Leave(seg[1].gameObject, anchor);
		Assert.Same(seg[0].rigidbody, h1[0].connectedBody);
		// As fire the same touch rewires the hinge to the anchor and hides the segment.
		Element.state = "fire"; Engine.Touch(seg[1].gameObject, anchor); Engine.Step();
		Assert.Same(anchor.rigidbody, h1[0].connectedBody); Assert.False(seg[1].renderer.enabled);
		// The joints disappear only after a step, so the Step is needed before the check.
		anchor.GetComponent<RopeAnchor>().Detach(); Engine.Step();
		Assert.Empty(seg[1].GetComponents<HingeJoint>());
		// Rebuilding with both loose flags drops the world hinges: the start has none and the end
		// keeps only its link to the segment before it.
		roper.looseStart = roper.looseEnd = true; roper.CreateRope();
		Assert.Empty(roper.transform.GetChild(0).GetComponents<HingeJoint>()); Assert.Single(roper.transform.GetChild(3).GetComponents<HingeJoint>());
	}

	[Fact]
	public void RocksBreakAndThingsSpawn() {
		Rigidbody p = Level(true); Transform cam = Camera.main.transform;
		Debris flying = Get<Debris>("DebrisPiece"), falling = Get<Debris>("DebrisPiece2"); GameObject rock = Find("DebrisTrigger");
		Vector3 camAt = cam.position;
		// The player moves right at 10 as it hits the rock.
		p.velocity = new Vector3(10, 0, 0); Touch("DebrisTrigger");
		// The one contact logs, plays the main audio and shakes the camera.
		Assert.Contains("Triggering!", Engine.log); Assert.True(Find("MainAudio").audio.isPlaying); Assert.NotEqual(camAt, cam.position);
		// The spawned particle effect is turned 90° about y.
		Near(90, Find("DebrisPE(Clone)").transform.eulerAngles.y);
		float y0 = falling.transform.position.y;
		Engine.Step();
		// The rock and the wall are gone only after a further step.
		Assert.False(rock); Assert.Null(Find("DebrisWall"));
		Wait(1);
		// After a second, the flying piece has moved into 274.1–278.2, while the falling one kept
		// x 271 and dropped more than 8.
		Assert.InRange(flying.transform.position.x, 274.1f, 278.2f); Assert.Equal(271, falling.transform.position.x); Assert.True(falling.transform.position.y < y0 - 8);
		// Both pieces are destroyed about ten seconds after the trigger.
		Wait(9.1f); Assert.False(flying); Assert.False(falling);
		// The camera shakes on contact; the boulder clone is looked up only after one more step.
		camAt = cam.position; Touch("SpawnShizzle"); Assert.NotEqual(camAt, cam.position); Engine.Step();
		Rigidbody boulder = Find("Boulder(Clone)").rigidbody;
		Assert.Equal(new Vector3(281, 2, 0), boulder.transform.position); Assert.Equal(new Vector3(0, -3, 0), boulder.velocity); Assert.Equal(Vector3.one * 2, boulder.transform.localScale);
		// The spawn trigger removes itself, so it spawns a single boulder.
		Assert.Null(Find("SpawnShizzle"));
		Wait(3); Assert.False(boulder);
		// A crate in DeleteShizzle leaves Junk alone; only the player's stay on the next line
		// removes it.
		Stay("DeleteShizzle", Body("Crate", null).gameObject); Assert.NotNull(Find("Junk"));
		Stay("DeleteShizzle"); Assert.Null(Find("Junk"));
		// The level's checkpoint gives the player its spawn point; an easy one only in easy mode.
		Element e = El.GetComponent<Element>(); SpawnTrigger st = Get<SpawnTrigger>("SpawnTrigger"); Transform first = e.spawnPoint;
		st.easy = true; Stay("SpawnTrigger"); Assert.Same(first, e.spawnPoint);
		MainScript.easyMode = true; Stay("SpawnTrigger"); MainScript.easyMode = false; Assert.Same(st.spawnPoint, e.spawnPoint);
		// A checkpoint not marked easy also takes contact from a water-tagged body.
		e.spawnPoint = first; st.easy = false; Stay("SpawnTrigger", Body("Drop", "water").gameObject); Assert.Same(st.spawnPoint, e.spawnPoint);
	}

	[Fact]
	public void FireGeisersShakersAndRumble() {
		Level(true);
		ParticleSystem flame = Get<ParticleSystem>("FireGeiser"); Transform box = Find("FireHitBox").transform, cam = Camera.main.transform;
		// The flame starts off and the hit box at y 2.
		Assert.False(flame.enableEmission); Assert.Equal(2, box.position.y);
		// Flame from 0.5 s for 1 s, then 2 s off; the box rises with it and drops 0.2 s after it stops.
		Wait(1.3f); Assert.True(flame.enableEmission); Near(3, box.position.y, 0.01f);
		// At 2.6 s the flame has been off since 1.5 s, and the box is back within 0.15 of 2.
		Wait(1.3f); Assert.False(flame.enableEmission); Assert.InRange(box.position.y, 2, 2.15f);
		// At 4.2 s the second burst, due from 3.5 s, is on.
		Wait(1.6f); Assert.True(flame.enableEmission); Near(3, box.position.y, 0.01f);
		// With the follow script off, any camera motion comes from the shaker.
		cam.GetComponent<CameraMovement>().enabled = false;
		Vector3 camAt = cam.position; Wait(1); Assert.Equal(camAt, cam.position);
		// The shake shows 3.1 s after the trigger.
		Touch("TriggerShaker"); Wait(3.1f); Assert.True(Shaker.shake); Assert.NotEqual(camAt, cam.position);
		Touch("TriggerShakerOff"); camAt = cam.position; Wait(3.1f); Assert.False(Shaker.shake); Assert.Equal(camAt, cam.position);
		// A stone player resting on a geyser: leaving early resets it; after 4 s it is launched.
		GeiserStoneDetect gs = Get<GeiserStoneDetect>("GeiserStoneDetect");
		// Resting turns the geyser's effect off; leaving after 0.5 s turns it back on.
		Touch("GeiserStoneDetect"); Assert.False(gs.PE.enableEmission); Wait(0.5f); Leave("GeiserStoneDetect"); Assert.True(gs.PE.enableEmission);
		// 3.5 s into the second rest there is no launch yet; the loop then steps until the log
		// shows it.
		Touch("GeiserStoneDetect"); Wait(3.5f); Assert.DoesNotContain(Engine.log, l => l.StartsWith("creating supergeiser"));
		while (!Engine.log.Any(l => l.StartsWith("creating supergeiser"))) Engine.Step();
		// The launch sets the player's velocity straight up at 16.
		Assert.Equal(new Vector3(0, 16, 0), El.rigidbody.velocity); Assert.True(Find("MainAudio").audio.isPlaying);
		ParticleSystem super = Get<ParticleSystem>("SuperGeiser(Clone)");
		// 270° about x points the super geyser up.
		Assert.True(super.enableEmission); Near(270, super.transform.localEulerAngles.x, 0.01f);
		// Its emission stops after about a second, and the object itself is destroyed within six
		// more.
		Wait(1.1f); Assert.False(super.enableEmission); Assert.True(super); Wait(6); Assert.False(super);
		// A rumble sounds the Shaker only in the last level.
		Touch("Rumble"); Assert.False(Find("Shaker").audio.isPlaying);
		Load("S4L4"); Touch("Rumble"); Assert.True(Find("Shaker").audio.isPlaying);
	}

	[Fact]
	public void ZonesActWhileInside() {
		// The player's script stays on here, since the zone test switches state through input.
		Level(); GameObject hint = Find("NoChangeHint");
		// Inside NoChange (its count rebuilt by the stays after each fixed step) a switch is refused; once left, it is taken.
		Touch("NoChange"); Engine.Step();
		Assert.True(MainScript.noChange); Assert.False(hint.activeSelf);
		// The axis is held at 1 for one step and then released, a single switch press.
		Engine.SetAxis("Horizontal", 1); Engine.Step(); Engine.SetAxis("Horizontal", 0); Engine.Step();
		// The player's state is unchanged inside the zone.
		Assert.Equal("stone", Element.state);
		Leave("NoChange"); Engine.Step(); Assert.False(MainScript.noChange);
		// Outside, the same press switches the player to fire.
		Engine.SetAxis("Horizontal", 1); Engine.Step(); Assert.Equal("fire", Element.state);
		SecretArea secret = Get<SecretArea>("SecretArea");
		// The secret area's sprite is fully opaque before entry, 0.2 after two seconds inside, and
		// opaque again two seconds after leaving.
		Wait(2); Assert.Equal(1, secret.secretGO.renderer.material.color.a);
		Touch("SecretArea"); Wait(2.1f); Near(0.2f, secret.secretGO.renderer.material.color.a);
		Leave("SecretArea"); Wait(2.1f); Assert.Equal(1, secret.secretGO.renderer.material.color.a);
		ParticleEmitter rain = Get<ParticleEmitter>("Rain");
		// The rain's direction changes on entry and reverts on exit without a further step.
		Touch("TriggerRainDirection"); Assert.Equal(new Vector3(4, -5, 0), rain.localVelocity);
		Leave("TriggerRainDirection"); Assert.Equal(new Vector3(-1, -5, 0), rain.localVelocity);
		RaceLapScript finish = Get<RaceLapScript>("RaceLapScript");
		Touch("RaceLapTrigger"); Touch("RaceLapScript");
		// Finishing before every gate is passed logs a skip and counts no lap.
		Assert.Contains("Not all gates passed, skipping lap", Engine.log); Assert.Equal(0, finish.laps);
		// The second gate is passed by a water-tagged body, which counts like the player.
		Touch("RaceLapTrigger2", Body("Drop", "water").gameObject); Touch("RaceLapScript");
		// After a counted lap, every gate's passed flag is cleared for the next lap.
		Assert.Equal(1, finish.laps); Assert.Contains("Laps done: 1", Engine.log); Assert.All(finish.lapTriggers, g => Assert.False(g.passed));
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
		// The loop counts the steps showing the blink texture, and the steps showing open eyes
		// after the first blink.
		for (int i = 0; i < 100; i++) { Engine.Step(); if (eyes.renderer.material.mainTexture == eyes.eyesTex_Blink) closed++; else if (closed > 0) opened++; }
		// A blink lasts 4 to 30 steps, and the eyes reopen after it.
		Assert.InRange(closed, 4, 30); Assert.True(opened > 0);
		Near(2.02f, Find("Bubble").renderer.material.mainTextureOffset.x, 0.01f);
		RageSpline hill = Find("Hill2").GetComponent<RageSpline>();
		Near(0.3f, hill.fillColor1.r); Near(0.4f, hill.fillColor1.g); Near(0.5f, hill.fillColor1.b); Assert.Equal(Color.white, hill.fillColor2);
		zSorting z = Find("ZSort").GetComponent<zSorting>();
		Renderer[] back = z.zRageSplineGroup[0].GetComponentsInChildren<Renderer>(), front = z.zRageSplineGroup[1].GetComponentsInChildren<Renderer>();
		// The back group gets queue 0 and the front group 10.
		Assert.Equal(0, back[0].sharedMaterial.renderQueue); Assert.Equal(10, front[1].sharedMaterial.renderQueue);
		// Members of one group share a material, which is a copy of the template material, not the
		// template itself.
		Assert.Same(front[0].sharedMaterial, front[1].sharedMaterial); Assert.NotSame(z.rageSplineMaterial, back[0].sharedMaterial);
		// Sorting again from base 50 puts the second group at 50.
		z.zSort(new[] { back[0].gameObject, front[0].gameObject }, 50); Assert.Equal(50, front[0].sharedMaterial.renderQueue);
		RenderOrder order = Find("Order").GetComponent<RenderOrder>();
		Assert.Equal(new[] { 0, 1, 30 }, order.materialOrder1.Concat(order.materialOrder3).Select(m => m.renderQueue));
		Assert.True(Find("Crystal").GetComponent<MeshCollider>().convex);
		Rigidbody sphere = Find("Extra").rigidbody;
		// The extra sphere starts moving left and faces −x.
		Assert.True(sphere.velocity.x < 0); Near(-1, sphere.transform.forward.x, 0.01f);
		// One step after SetTarget with a target at (530, 300), the sphere faces +y.
		sphere.SendMessage("SetTarget", At("Mother", 530, 300)); Engine.Step(); Near(0, sphere.transform.forward.x); Near(1, sphere.transform.forward.y);
		// Spawns 5 sparks within 1 of (0, 0, 2), each given half the passed velocity: (4, 2, 0)
		// gives (2, 1, 0).
		new FireSplash(spark, 5, new Vector3(0, 0, 2), new Vector3(4, 2, 0), false);
		GameObject[] splats = Object.FindObjectsOfType(typeof(Rigidbody)).Select(r => ((Rigidbody)r).gameObject).Where(g => g.name == "Splat(Clone)").ToArray();
		Assert.Equal(5, splats.Length);
		Assert.All(splats, g => { Assert.True(Vector3.Distance(g.transform.position, new Vector3(0, 0, 2)) <= 1); Assert.Equal(new Vector3(2, 1, 0), g.rigidbody.velocity); });
		// Each spawned spark logs one DontDestroy line.
		Assert.Equal(5, Engine.log.Count(l => l.Contains("DontDestroy")));
		// The looping screen plays its movie on its material; the poster's movie does not loop.
		Assert.Same(movie.myMov, movie.renderer.material.mainTexture); Assert.True(movie.myMov.isPlaying && movie.myMov.loop); Assert.False(still.myMov.loop);
		movie.SendMessage("Stop"); Assert.False(movie.myMov.isPlaying);
		// Adding an object tagged "waterp" and tapping y raises the logged count from 3 to 4.
		Assert.Contains("3 found", Engine.log); At("P4", 0, 0, "waterp"); Engine.Tap("y"); Engine.Step(); Assert.Contains("4 found", Engine.log);
	}

	// Ice touching heat in a level melts the player into a blob (Element.CreateBlob instantiates the level's Blob prefab).
	static Blob Melt() {
		// One step with the axis held switches the player to ice.
		Load("S1L1"); Engine.SetAxis("Horizontal", -1); Engine.Step(); Engine.SetAxis("Horizontal", 0);
		Touch("Lava"); Engine.Step();
		return Find("Blob(Clone)").GetComponent<Blob>();
	}

	[Fact]
	public void BlobHoldsTogetherAndReacts() {
		Blob blob = Melt(); GameObject[] pts = blob.pointsGO; GameObject el = El;
		Assert.Equal(24, pts.Length);
		Vector3 c = blob.transform.position;
		// Points 0, 6, 12 and 18 sit on the corners of a unit square around the centre, so each
		// side holds six points.
		Assert.Equal(new[] { new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, -0.5f, 0) }, new[] { 0, 6, 12, 18 }.Select(i => pts[i].transform.position - c));
		Assert.All(pts, g => { Assert.Equal("water", g.tag); Assert.True(g.GetComponent<HingeJoint>().useSpring); Assert.Equal(0.5f, g.GetComponent<SphereCollider>().radius); });
		// The hinges close a ring: each point hangs on the one before it, and point 0 hangs on
		// point 23.
		Assert.Same(pts[23].rigidbody, pts[0].GetComponent<HingeJoint>().connectedBody); Assert.Same(pts[4].rigidbody, pts[5].GetComponent<HingeJoint>().connectedBody);
		Assert.Same(pts[0], Camera.main.GetComponent<CameraMovement>().target);
		// After a step, the player object follows point 6.
		pts[6].transform.position += new Vector3(0.2f, 0, 0); Engine.Step();
		Assert.Equal(pts[6].transform.position, el.transform.position);
		RageSpline spline = blob.GetComponent<RageSpline>();
		// The spline's points are the blob points' positions relative to the blob's centre.
		Assert.Equal(24, spline.points.Count); Assert.Equal(pts[6].transform.position - c, spline.points[6].point);
		// Point 0 is already moving right and down.
		Assert.True(pts[0].rigidbody.velocity.x > 0 && pts[0].rigidbody.velocity.y < 0);
		int steam = GameObject.FindGameObjectsWithTag("steam").Length;
		Touch("Lava", pts[0]); Touch("Lava", pts[1]);
		// Two points touching lava make one steam object.
		Assert.Equal(steam + 1, GameObject.FindGameObjectsWithTag("steam").Length);
		// An impact with the spikes makes a water splash.
		Engine.Deliver(pts[2], "OnCollisionEnter", new Collision { collider = Find("Spikes").collider, impactForceSum = new Vector3(0, 5, 0) });
		Assert.NotNull(Find("SplashWater(Clone)"));
		Touch("END", pts[3]); Engine.Step();
		// Reaching the end destroys the blob and every point and stores a gold flag for S1L1.
		Assert.False(blob); Assert.All(pts, g => Assert.False(g)); Assert.Equal("gold", PlayerPrefs.GetString("S1L1flag"));
		blob = Melt(); el = El;
		Engine.Touch(blob.pointsGO[0], Scenes.Obj("Slime", null, "slime").AddComponent<BoxCollider>().gameObject); Engine.Step();
		// Slime removes the blob and leaves the player's body kinematic.
		Assert.False(blob); Assert.True(el.rigidbody.isKinematic);
	}
}
