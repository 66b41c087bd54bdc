/*
 * Controls a player character. Update reads the input axes to move it with a CharacterController
 * under gravity and picks a lower-body clip, while a weapon clip is blended on top. Weapons are
 * numbered 1 to 5: ChangeWeapon swaps the visible props through MountWeapon and sets
 * weaponAnimation, which Update and Action both read, so Start mounts weapon 2 before the first
 * Update. The Jump button starts Action, which spawns projectiles through CreateProjectile and
 * blocks further shots until the weapon's _action clip has played. The static score is shared with
 * the projectile and skeleton scripts.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class Character_Script : MonoBehaviour {

	public GameObject Object_Projectile_gun;
	public AudioClip Sound_Projectile_gun;
	public GameObject Object_Projectile_rifle;
	public AudioClip Sound_Projectile_rifle;
	public GameObject Object_Projectile_sword;
	public AudioClip Sound_Projectile_sword;
	public GameObject Object_Projectile_magic;
	public AudioClip Sound_Projectile_magic;

	public GameObject Weapon_gun1;
	public GameObject Weapon_gun2;
	public GameObject Weapon_rifle;
	public GameObject Weapon_sword;
	public GameObject Weapon_shield;
	public GameObject Weapon_wand;
	public GameObject Weapon_hat;
	/// <summary>
	/// 0 means no weapon is mounted; 1 is one gun, 2 two guns, 3 the rifle, 4 sword and shield, and
	/// 5 wand and hat.
	/// </summary>
	private int weapon = 0;
	private string weaponAnimation = null;


	public float MoveSpeed = 5;
	private Vector3 ForwardDirection = Vector3.zero;
	private CharacterController charController;
	private float gravity = 9.81f;
	private float RunSpeed = 5;

	/// <summary>
	/// 0 when ready to fire, 1 while an Action coroutine is running.
	/// </summary>
	private int CurrentAction;
	/// <summary>
	/// Static, so it is a single counter shared by all instances and by the other scripts that read
	/// or raise it.
	/// </summary>
	[System.NonSerialized]
	public static int score = 0;


	public AudioClip ButtonSound;

	public virtual void OnGUI() {
		if (GUI.Button (new Rect (Screen.width-60,10,50,20), "Back")) {
			audio.PlayOneShot(ButtonSound);
			Application.LoadLevel (0);
		}
		
		GUI.Label (new Rect(10,10,300,20), "Score : "+score);
		if (GUI.Button (new Rect (270,10,60,20), "1 Gun")) {
			audio.PlayOneShot(ButtonSound);
			ChangeWeapon(1);
		};
		if (GUI.Button (new Rect (340,10,60,20), "2 Guns")) {
			audio.PlayOneShot(ButtonSound);
			ChangeWeapon(2);
		};
		if (GUI.Button (new Rect (410,10,60,20), "Rifle")) {
			audio.PlayOneShot(ButtonSound);
			ChangeWeapon(3);
		};
		if (GUI.Button (new Rect (480,10,60,20), "Wand")) {
			audio.PlayOneShot(ButtonSound);
			ChangeWeapon(5);
		};
		if (GUI.Button (new Rect (550,10,60,20), "Sword")) {
			audio.PlayOneShot(ButtonSound);
			ChangeWeapon(4);
		};
	}


	public virtual void Start() {
		charController = (CharacterController)GetComponent(typeof(CharacterController));
		ChangeWeapon (2);
	}


	public virtual void Update() {
		// Input only steers while grounded. In the air, ForwardDirection keeps its last value and
		// only gravity changes it.
		if (charController.isGrounded == true) {

			// Forward runs at MoveSpeed and backward at half speed. Turning in place plays only
			// when Vertical is exactly 0, so Vertical 0.05 with Horizontal 1 plays idle while the
			// character still rotates.
			if (Input.GetAxis("Vertical") > 0.1f) {
				animation.CrossFade("run", 0.3f);
				RunSpeed = MoveSpeed;
			}
			else if (Input.GetAxis("Vertical") < -0.1f) {
				animation.CrossFade("back", 0.3f);
				RunSpeed = MoveSpeed/2;
			}
			else if ((Input.GetAxis("Horizontal") != 0) && (Input.GetAxis("Vertical") == 0))
				animation.CrossFade("turn", 0.3f);
			else
				animation.CrossFade("idle", 0.1f);


			// Yaw changes by 2 degrees per frame at full Horizontal, so the turn rate depends on
			// frame rate.
			float newAngle = transform.eulerAngles.y + 2*Input.GetAxis("Horizontal"); Vector3 newEulerAngles = transform.eulerAngles; newEulerAngles.y = newAngle; transform.eulerAngles = newEulerAngles;

			ForwardDirection = new Vector3(0, 0, Input.GetAxis("Vertical"));
			ForwardDirection = transform.TransformDirection(ForwardDirection);

		}

		// Firing is on the Jump button. The CurrentAction check allows only one shot sequence at a
		// time.
		if (Input.GetButton("Jump") && (CurrentAction == 0)) {
			CurrentAction = 1;
			StartCoroutine(Action());
		}
		if (CurrentAction == 0)
			animation.Blend(weaponAnimation);
		else if (CurrentAction == 1)
			animation.Blend(weaponAnimation+"_action", 1, 0);

		
		// Gravity is subtracted each frame, then the whole vector, gravity included, is scaled by
		// deltaTime and RunSpeed. Grounded frames rebuild the vector, so y restarts from 0 before
		// gravity is applied.
		ForwardDirection.y = ForwardDirection.y - (gravity * Time.deltaTime);
		charController.Move(ForwardDirection * (Time.deltaTime * RunSpeed));

	}

	/// <summary>
	/// Holds CurrentAction at 1 for the length of the weapon's _action clip, so that clip must
	/// exist for every weapon that can be mounted.
	/// </summary>
	public virtual IEnumerator Action() {
		StartCoroutine(CreateProjectile());
		yield return new WaitForSeconds(animation[weaponAnimation+"_action"].length);
		CurrentAction = 0;
	}


	public virtual IEnumerator CreateProjectile() {
		// Each case spawns at its weapon's position, facing the way the character faces. Two guns
		// fire 0.2 s apart, the wand spawns 0.3 s after its sound, and weapon 0 spawns nothing.
		switch (weapon) {
		case 1:
			GameObject MonProjectile1 = (GameObject) Instantiate(Object_Projectile_gun, Weapon_gun1.transform.position, transform.rotation);
			audio.PlayOneShot(Sound_Projectile_gun);
			break;
		
		case 2:
			GameObject MonProjectile21 = (GameObject) Instantiate(Object_Projectile_gun, Weapon_gun1.transform.position, transform.rotation);
			audio.PlayOneShot(Sound_Projectile_gun);
			yield return new WaitForSeconds(0.2f);
			GameObject MonProjectile22 = (GameObject) Instantiate(Object_Projectile_gun, Weapon_gun2.transform.position, transform.rotation);
			audio.PlayOneShot(Sound_Projectile_gun);
			break;
		
		case 3:
			GameObject MonProjectile3 = (GameObject) Instantiate(Object_Projectile_rifle, Weapon_rifle.transform.position, transform.rotation);
			audio.PlayOneShot(Sound_Projectile_rifle);
			break;
		
		case 4:
			GameObject MonProjectile4 = (GameObject) Instantiate(Object_Projectile_sword, Weapon_sword.transform.position, transform.rotation);
			audio.PlayOneShot(Sound_Projectile_sword);
			break;
		
		case 5:
			audio.PlayOneShot(Sound_Projectile_magic);
			yield return new WaitForSeconds(0.3f);
			GameObject MonProjectile5 = (GameObject) Instantiate(Object_Projectile_magic, Weapon_wand.transform.position, transform.rotation);
			break;
		
		}
	}


	public virtual void ChangeWeapon(int newWeapon) {
		// Picking the weapon already mounted does nothing. Otherwise the old props are hidden
		// before the new ones show, and MountWeapon(0) does nothing on the first call from Start.
		if(weapon != newWeapon) {
			MountWeapon(weapon, false);
			MountWeapon(newWeapon, true);
			weapon = newWeapon;
		}
	}


	/// <summary>
	/// With Action true, the props are shown and weaponAnimation is set. With false, the props are
	/// only hidden, and weaponAnimation is left for the next mount to replace.
	/// </summary>
	public virtual void MountWeapon(int WeaponNum, bool Action) {
		if(WeaponNum != 0) {
			switch (WeaponNum) {
			case 1:
				Weapon_gun1.renderer.enabled = Action;
				if (Action) weaponAnimation = "up_1gun";
				break;
			
			case 2:
				Weapon_gun1.renderer.enabled = Action;
				Weapon_gun2.renderer.enabled = Action;
				if (Action) weaponAnimation = "up_2guns";
				break;
			
			case 3:
				Weapon_rifle.renderer.enabled = Action;
				if (Action) weaponAnimation = "up_rifle";
				break;
			
			case 4:
				Weapon_sword.renderer.enabled = Action;
				Weapon_shield.renderer.enabled = Action;
				if (Action) weaponAnimation = "up_sword";
				break;
			
			case 5:
				Weapon_wand.renderer.enabled = Action;
				Weapon_hat.renderer.enabled = Action;
				if (Action) weaponAnimation = "up_wand";
				break;
			
			}
			
		}
	}


	public virtual void Main() {
	}
}
