// 001_part's scenes: the character showcase (Characters, build index 0, which both scenes' Back loads) and the shooter.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Bone paths inside the characters. RHand and LArm both extend Spine, so every weapon chain
	/// passes through biped/Spine/Spine1/Spine2. The left gun hangs on LArm + "/L Hand", while the
	/// shield sits on the forearm itself.
	/// </summary>
	const string Spine = "biped/Spine/Spine1/Spine2/", RHand = Spine + "R UpperArm/R Forearm/R Hand", LArm = Spine + "L UpperArm/L Forearm";
	/// <summary>
	/// Clip names the host watches. Clips also tests each name with "_action" appended, so 15 names
	/// give 30 checks.
	/// </summary>
	static readonly string[] clips = "dance ZombiWalk back idle jump run turn walk up_idle up_1gun up_2guns up_rifle up_sword up_wand".Split(' ');

	static void RegisterShowcase() {
		Engine.Register("Characters", BuildCharacters);
		Engine.Register("Shooter", BuildShooter);
	}

	/// <summary>
	/// The showcase camera carries CharacterAnimations_Script, which gets three characters and
	/// three camera marks. The characters are each armed with the same six weapon meshes.
	/// </summary>
	static void BuildCharacters() {
		GameObject cam = Obj("Main Camera", null, "MainCamera");
		Add<Camera>(cam); Add<AudioSource>(cam);
		CharacterAnimations_Script s = Add<CharacterAnimations_Script>(cam);
		s.ButtonSound = new AudioClip();
		GameObject[] chars = new GameObject[3], cams = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			chars[i] = Obj("Character" + (i + 1));
			Add<Animation>(chars[i]);
			Weapon(chars[i], RHand, "gun1"); Weapon(chars[i], LArm + "/L Hand", "gun2"); Weapon(chars[i], LArm, "shield");
			foreach (string w in new[] { "rifle", "wand", "sword" }) Weapon(chars[i], RHand, w);
			// Characters stand at x = -2, 0 and 2, and the camera marks at x = -4, 0 and 4. Every
			// mark sits at height 1.5 and z = -6, all looking at (0, 1, 0).
			chars[i].transform.position = new Vector3(2 * i - 2, 0, 0);
			cams[i] = Obj("Cam" + (i + 1));
			cams[i].transform.position = new Vector3(4 * i - 4, 1.5f, -6);
			cams[i].transform.LookAt(new Vector3(0, 1, 0));
		}
		s.Character1 = chars[0]; s.Character2 = chars[1]; s.Character3 = chars[2];
		s.Cam1 = cams[0]; s.Cam2 = cams[1]; s.Cam3 = cams[2];
		// Copying Cam1's pose makes the first view line report "camera at Cam1".
		cam.transform.position = cams[0].transform.position;
		cam.transform.rotation = cams[0].transform.rotation;
		// The camera part names whichever marks have a position equal to the camera's, so it is
		// empty while the camera sits between marks.
		Add<View>(cam).show = () => "camera at " + string.Join("", cams.Where(c => c.transform.position == cam.transform.position).Select(c => c.name))
			+ " | clips " + string.Join(" ", chars.SelectMany(c => Clips(c.animation)).Distinct()) + " | shown " + Shown(chars);
	}

	static void BuildShooter() {
		// The "Player" tag is what Program's touch: and leave: commands fall back on when no
		// second object is named.
		GameObject player = Obj("Player", null, "Player");
		Add<CharacterController>(player); Add<Animation>(player); Add<AudioSource>(player);
		Character_Script p = Add<Character_Script>(player);
		p.Weapon_gun1 = Weapon(player, RHand, "gun1"); p.Weapon_gun2 = Weapon(player, LArm + "/L Hand", "gun2");
		p.Weapon_rifle = Weapon(player, RHand, "rifle"); p.Weapon_sword = Weapon(player, RHand, "sword");
		p.Weapon_shield = Weapon(player, LArm, "shield"); p.Weapon_wand = Weapon(player, RHand, "wand");
		p.Weapon_hat = Weapon(player, Spine + "Neck/Head", "hat");
		foreach (MeshRenderer r in player.GetComponentsInChildren<MeshRenderer>()) r.enabled = false; // the scene holds them hidden; Start mounts two guns
		p.ButtonSound = new AudioClip { length = 0.1f };
		p.Sound_Projectile_gun = new AudioClip(); p.Sound_Projectile_rifle = new AudioClip();
		p.Sound_Projectile_sword = new AudioClip(); p.Sound_Projectile_magic = new AudioClip();

		GameObject rag = Obj("Ragdoll");
		Add<AudioSource>(rag);
		// The skeleton sound is given a 2-second length, and the ragdoll's only child is a "biped"
		// holding a Rigidbody.
		Add<Skeleton_Ragdoll_Script>(rag).SkeletonSound = new AudioClip { length = 2 };
		Add<Rigidbody>(Obj("biped", rag.transform));
		Engine.Prefab(rag);
		// Arguments are speed, range and up force. For example, the sword's Slash moves at 5 with
		// range 2 and up force 400.
		p.Object_Projectile_gun = Projectile("Bullet", rag, 10, 20, 200);
		p.Object_Projectile_rifle = Projectile("RifleBullet", rag, 20, 40, 100);
		p.Object_Projectile_sword = Projectile("Slash", rag, 5, 2, 400);
		p.Object_Projectile_magic = Projectile("MagicBall", rag, 8, 15, 600);

		GameObject skeleton = Obj("Skeleton", null, "skeleton");
		Add<CapsuleCollider>(skeleton);
		Add<Skeleton_Script>(skeleton).Player = player.transform;
		skeleton.transform.position = new Vector3(10, 0, 10);
		Transform spawns = Obj("SpawnPoints").transform;
		// Twelve spawn points are rotated in 30-degree steps around a radius-20 circle, each
		// facing the centre. For example, i = 3 turns (0, 0, 20) by 90 degrees, giving (20, 0, 0).
		for (int i = 1; i <= 12; i++) {
			Transform t = Obj("SpawPoint" + i, spawns).transform;
			t.position = Quaternion.Euler(0, 30 * i, 0) * new Vector3(0, 0, 20);
			t.LookAt(Vector3.zero);
		}
		GameObject cam = Obj("Main Camera", null, "MainCamera");
		Add<Camera>(cam);
		Add<SmoothFollow>(cam).target = player.transform;
		cam.transform.position = new Vector3(0, 10, -15);
		Transform table = Add<rotate>(Obj("Turntable")).transform;
		table.position = new Vector3(-5, 0, 5);
		// Facing is rounded to 45-degree steps, so 100 degrees shows as 90. The turntable's angle
		// is also taken mod 360, so 350 rounds to 360 and shows as 0.
		Add<View>(cam).show = () => "player " + string.Join(" ", Clips(player.animation)) + " at " + Round(player.transform.position) + " facing " + 45 * Mathf.Round(player.transform.eulerAngles.y / 45)
			+ " | shown " + Shown(new[] { player }) + " | shots " + UnityEngine.Object.FindObjectsOfType(typeof(Projectile_Script)).Length
			+ " | skeleton at " + Round(skeleton.transform.position) + " | ragdolls " + UnityEngine.Object.FindObjectsOfType(typeof(Skeleton_Ragdoll_Script)).Length
			+ " | camera at " + Round(cam.transform.position, "xyz") + " | turntable " + 45 * Mathf.Round(table.eulerAngles.y / 45) % 360;
	}

	// A bone path under the character (made where missing) holding a weapon mesh, 1.2 up and 0.3 ahead, at the right or left hand's side.
	static GameObject Weapon(GameObject character, string bones, string name) {
		Transform t = character.transform;
		// An existing bone is reused and a missing one is created, so weapons added later share
		// one bone chain instead of duplicating it.
		foreach (string b in bones.Split('/')) t = t.Find(b) ?? Obj(b, t).transform;
		GameObject w = Obj(name, t);
		Add<MeshRenderer>(w);
		// A path containing "L " puts the mesh on the left at x = -0.4. The gun2 and shield paths
		// do; RHand and the hat's Neck/Head path do not, so those get 0.4.
		w.transform.localPosition = new Vector3(bones.Contains("L ") ? -0.4f : 0.4f, 1.2f, 0.3f);
		return w;
	}
	static GameObject Projectile(string name, GameObject ragdoll, float speed, int range, int upForce) {
		GameObject go = Engine.Prefab(Obj(name, null, "projectile"));
		Add<SphereCollider>(go); Add<Rigidbody>(go);
		Projectile_Script s = Add<Projectile_Script>(go);
		s.Ragdoll = ragdoll; s.MoveSpeed = speed; s.ProjectileRange = range; s.UpForce = upForce;
		return go;
	}

	// What the host shows of these scenes, whose scripts print nothing: the clips playing, the weapons shown.
	static string[] Clips(Animation a) { return clips.Concat(clips.Select(c => c + "_action")).Where(a.IsPlaying).ToArray(); }
	/// <summary>
	/// Enabled meshes are grouped by name. With several characters each name gets a count, e.g.
	/// "gun1 x3"; a single character shows names only.
	/// </summary>
	static string Shown(GameObject[] chars) {
		return string.Join(" ", chars.SelectMany(c => c.GetComponentsInChildren<MeshRenderer>()).Where(r => r.enabled)
			.GroupBy(r => r.name).Select(g => g.Key + (chars.Length > 1 ? " x" + g.Count() : "")));
	}
	/// <summary>
	/// Only the listed axes are rounded, and the default "xz" drops height. For example, (1.4, 2,
	/// -3.6) becomes "(1, -4)".
	/// </summary>
	static string Round(Vector3 v, string axes = "xz") { return "(" + string.Join(", ", axes.Select(a => Mathf.Round(a == 'x' ? v.x : a == 'y' ? v.y : v.z))) + ")"; }
}

// The host's view of a scene: a console line when what it describes changes (tests, which set no onLog, print nothing).
public class View : MonoBehaviour {
	public Func<string> show;
	string last;
	void LateUpdate() {
		// Returning before show() means tests never build the description at all.
		if (Engine.onLog == null) return;
		string s = show();
		// Only a change is sent, but last is refreshed every frame, so a line that comes back
		// after a different one is printed again.
		if (s != last) Engine.onLog("[view] " + s);
		last = s;
	}
}
