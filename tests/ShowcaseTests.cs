/*
 * Drives the Characters and Shooter scenes through simulated input and engine steps, then checks
 * transforms, playing clips, enabled weapon renderers, live projectiles and labels. Each test
 * first calls Load, which also runs one step; the helpers step further, with Click running two
 * steps and Hit one. Weapon state is read from which child renderers are enabled, so a weapon
 * choice is compared as a sorted, space-joined list of names. Every timing below counts the
 * seconds passed to Wait, and the bounds checked are tied to those counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// 001_part: the character showcase's buttons and the shooter's jobs, from the example's Characters and Shooter scenes.
public class ShowcaseTests : Scene {
	/// <summary>
	/// Runs two steps after the click so the button's effects are in place before the caller
	/// asserts.
	/// </summary>
	static void Click(string label) { Engine.Click(label); Engine.Step(); Engine.Step(); }
	static bool Near(Vector3 a, Vector3 b) { return (a - b).magnitude < 0.01f; }
	/// <summary>
	/// Uses the first renderer under the character whose name matches the weapon, and throws if
	/// there is none.
	/// </summary>
	static bool Shown(string character, string weapon) { return Find(character).GetComponentsInChildren<Renderer>().First(r => r.name == weapon).enabled; }
	static GameObject Player { get { return Find("Player"); } }
	/// <summary>
	/// Builds something like "gun1 gun2": only the enabled renderers under the player, sorted by
	/// name, so the order of children doesn't matter.
	/// </summary>
	static string Weapons() { return string.Join(" ", Player.GetComponentsInChildren<Renderer>().Where(r => r.enabled).Select(r => r.name).OrderBy(n => n)); }
	/// <summary>
	/// Returns every live projectile, so a destroyed shot drops out of the count.
	/// </summary>
	static Projectile_Script[] Shots() { return (Projectile_Script[])Object.FindObjectsOfType(typeof(Projectile_Script)); }
	// Lets the first shot hit the skeleton: the collision delivered to both, the shot first.
	static GameObject Hit(GameObject skeleton) { GameObject shot = Shots()[0].gameObject; Engine.Touch(shot, skeleton); Engine.Step(); return shot; }

	[Fact]
	public void ShowcaseButtonsMoveTheCameraAndChooseClipsAndWeapons() {
		Load("Characters");
		Transform cam = Find("Main Camera").transform;
		// Ends on Camera1, so the camera finishes at Cam1's pose after each button has been
		// checked once.
		foreach (string n in new[] { "2", "3", "1" }) {
			Click("Camera" + n);
			Assert.Equal(Find("Cam" + n).transform.position, cam.position);
			Assert.Equal(Find("Cam" + n).transform.rotation, cam.rotation);
		}
		string[] chars = { "Character1", "Character2", "Character3" };
		Animation a = Find("Character2").animation;
		Click("Rifle");
		// A rifle chosen while dancing shows the rifle on all three characters, but up_rifle does
		// not start on top of the dance.
		Assert.True(a.IsPlaying("dance") && !a.IsPlaying("up_rifle") && chars.All(c => Shown(c, "rifle")));
		Click("Run");
		// Run starts the upper-body idle clip beside run and hides the rifle.
		Assert.True(a.IsPlaying("run") && a.IsPlaying("up_idle") && !chars.Any(c => Shown(c, "rifle")));
		Click("Rifle");
		// Choosing the rifle again while running swaps up_idle for up_rifle.
		Assert.True(a.IsPlaying("run") && a.IsPlaying("up_rifle") && !a.IsPlaying("up_idle") && chars.All(c => Shown(c, "rifle")));
		Click("Sword");
		Assert.True(a.IsPlaying("up_sword") && chars.All(c => !Shown(c, "rifle") && Shown(c, "sword") && Shown(c, "shield")));
	}

	[Fact]
	public void ShooterStartsWithTwoGuns() {
		Load("Shooter");
		// Load has already stepped once; this second step comes before the starting weapons are
		// read.
		Engine.Step();
		Assert.Equal("gun1 gun2", Weapons());
		Assert.True(Player.animation.IsPlaying("up_2guns"));
	}

	[Fact]
	public void PlayerTurnsRunsBacksAndIdles() {
		Load("Shooter");
		Transform p = Player.transform;
		Animation a = Player.animation;
		// Reaching 90 degrees within 0.9 seconds means the player is facing +x when it starts
		// running.
		Engine.SetAxis("Horizontal", 1); Wait(0.9f);
		Assert.True(a.IsPlaying("turn"));
		Assert.Equal(90, p.eulerAngles.y, 1);
		Engine.SetAxis("Horizontal", 0); Engine.SetAxis("Vertical", 1); Wait(1);
		// One second of forward input moves it from the origin to (5, 0, 0), a run speed of 5.
		Assert.True(a.IsPlaying("run") && Near(new Vector3(5, 0, 0), p.position));
		Engine.SetAxis("Vertical", -1); Wait(1);
		// One second of backward input takes it back from 5 to 2.5, so backing moves at half the
		// run speed.
		Assert.True(a.IsPlaying("back") && Near(new Vector3(2.5f, 0, 0), p.position));
		Engine.SetAxis("Vertical", 0); Engine.Step();
		Assert.True(a.IsPlaying("idle") && !a.IsPlaying("back"));
	}

	[Fact]
	public void WeaponButtonsSwapTheShownWeaponAndItsClip() {
		Load("Shooter");
		// The last two entries repeat 1 Gun to check that a second click on the same button keeps
		// the same weapons and clip.
		string[][] choices = { new[] { "Rifle", "rifle", "up_rifle" }, new[] { "Sword", "shield sword", "up_sword" }, new[] { "Wand", "hat wand", "up_wand" },
			new[] { "2 Guns", "gun1 gun2", "up_2guns" }, new[] { "1 Gun", "gun1", "up_1gun" }, new[] { "1 Gun", "gun1", "up_1gun" } };
		foreach (string[] c in choices) {
			Click(c[0]);
			Assert.Equal(c[1], Weapons());
			Assert.True(Player.animation.IsPlaying(c[2]));
		}
		Assert.False(Player.animation.IsPlaying("up_2guns"));
	}

	[Fact]
	public void FiringShootsOncePerActionClipAndTheWandLate() {
		Load("Shooter");
		AudioSource au = Player.audio;
		Engine.Press("Jump"); Engine.Step();
		// The first shot starts at gun1's position in the same step as the press.
		Assert.True(Shots().Length == 1 && Shots()[0].transform.position == Find("gun1").transform.position);
		Assert.True(au.isPlaying && Player.animation.IsPlaying("up_2guns_action"));
		Wait(0.22f);
		// After 0.22 seconds both guns have fired, one shot at x = -0.4 and one at 0.4.
		Assert.Equal(new[] { -0.4f, 0.4f }, Shots().Select(s => s.transform.position.x).OrderBy(x => x));
		Wait(0.7f);
		Assert.Equal(2, Shots().Length);
		Wait(0.18f);
		// The count stays at 2 at 0.92 seconds and reaches 3 at 1.1, so holding the button fires
		// again only when the action clip comes round.
		Assert.Equal(3, Shots().Length);
		Engine.Release("Jump");
		// With the button released, 2.5 seconds are enough for every earlier shot to be gone and
		// the sound to have stopped.
		Click("Wand"); Wait(2.5f);
		Assert.True(Shots().Length == 0 && !au.isPlaying);
		Engine.Tap("Jump"); Engine.Step();
		// With the wand, the sound plays at once but no shot exists yet; the single MagicBall
		// appears by 0.32 seconds.
		Assert.True(au.isPlaying && Shots().Length == 0);
		Wait(0.32f);
		Assert.Equal("MagicBall(Clone)", Shots().Single().name);
	}

	[Fact]
	public void ShotFliesAtItsSpeedUntilOutOfRange() {
		Load("Shooter");
		Engine.Tap("Jump"); Engine.Step();
		Projectile_Script shot = Shots()[0];
		Vector3 from = shot.transform.position;
		Wait(1);
		// One second of flight moves it 10 along z, a speed of 10.
		Assert.True(Near(from + new Vector3(0, 0, 10), shot.transform.position));
		Wait(0.98f);
		Assert.True(shot);
		Wait(0.06f);
		// The shot is still alive at 1.98 seconds and destroyed by 2.04.
		Assert.False(shot);
	}

	[Fact]
	public void HitSkeletonFallsAsRagdollScoresAndRespawns() {
		Load("Shooter");
		GameObject skeleton = Find("Skeleton");
		Engine.Tap("Jump"); Engine.Step();
		Vector3 at = skeleton.transform.position;
		Quaternion turned = skeleton.transform.rotation;
		GameObject shot = Hit(skeleton);
		GameObject rag = Find("Rag0");
		// The ragdoll takes the skeleton's pose from before the hit.
		Assert.True(rag.transform.position == at && rag.transform.rotation.Equals(turned));
		// The biped gets (0, 200, 1000) scaled by the fixed time step as its velocity.
		Assert.Equal(new Vector3(0, 200, 1000) * Time.fixedDeltaTime, rag.transform.Find("biped").rigidbody.velocity);
		// The skeleton itself is moved onto one of the spawn points, to within 0.02.
		Assert.Contains(Find("SpawnPoints").transform.Cast<Transform>(), t => (t.position - skeleton.transform.position).magnitude < 0.02f);
		Engine.Step();
		Assert.False(shot);
		// The shot is destroyed and the score label updated only on the step after the hit.
		Assert.Contains("Score : 1", Engine.labels);
	}

	[Fact]
	public void SkeletonWalksAndTurnsTowardThePlayerUpright() {
		Load("Shooter");
		Transform s = Find("Skeleton").transform;
		Vector3 from = s.position;
		float off = (s.forward + s.position.normalized).magnitude;
		Wait(1);
		// One second of walking covers between 0.28 and 0.3.
		Assert.InRange((s.position - from).magnitude, 0.28f, 0.3f);
		// Adding forward to the outward unit vector gives a shorter sum the more the skeleton
		// faces the origin, so a drop of 0.3 means it has turned toward it.
		Assert.True((s.forward + s.position.normalized).magnitude < off - 0.3f);
		Assert.True(Near(Vector3.up, s.up));
	}

	[Fact]
	public void RagdollSoundsAndGoesAfterFiveSeconds() {
		Load("Shooter");
		Engine.Tap("Jump"); Engine.Step();
		Hit(Find("Skeleton"));
		GameObject rag = Find("Rag0");
		Engine.Step();
		Assert.True(rag.audio.isPlaying);
		Wait(4.9f);
		Assert.True(rag);
		Wait(0.2f);
		// The ragdoll still exists at 4.9 seconds and is gone by 5.1.
		Assert.False(rag);
	}

	[Fact]
	public void CameraSettlesBehindThePlayerAndTheTurntableSpins() {
		Load("Shooter");
		// The turn leaves the player facing +x, and the five idle seconds let the camera settle.
		Engine.SetAxis("Horizontal", 1); Wait(0.9f);
		Engine.SetAxis("Horizontal", 0); Wait(5);
		Transform cam = Find("Main Camera").transform, table = Find("Turntable").transform;
		// Settled behind and above the player, the camera sits at (-10, 5, 0) and looks along (10,
		// -5, 0).
		Assert.True(Near(new Vector3(-10, 5, 0), cam.position));
		Assert.True(Near(new Vector3(10, -5, 0).normalized, cam.forward));
		float y = table.eulerAngles.y;
		Wait(1);
		// Adding 360 before the modulo keeps the difference in 0 to 360 when the angle wraps past
		// 360, so the result is 30 degrees per second.
		Assert.Equal(30, (table.eulerAngles.y - y + 360) % 360, 2);
	}

	[Fact]
	public void BackPlaysTheButtonSoundAndLoadsLevelZero() {
		Load("Shooter");
		AudioSource au = Player.audio;
		// A single step after the click is enough for the sound to play and the level to change.
		Engine.Click("Back"); Engine.Step();
		Assert.True(au.isPlaying);
		Assert.Equal("Characters", Application.loadedLevelName);
	}
}
