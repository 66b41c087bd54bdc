/*
 * Drives a showcase scene of three characters. OnGUI buttons pick camera poses, animations and
 * weapons, CharacterAnimation records the choice in BaseAnimation and TopAnimation, and Update
 * replays those two fields on all three characters every frame. Weapon props are renderers under
 * each character's bones, found by absolute scene path. HideObjects turns all six off for one
 * character, and ShowObject turns one on for all three. Calls that clear weapons must run before
 * ShowObject, which is the order OnGUI uses.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class CharacterAnimations_Script : MonoBehaviour {

	public GameObject Character1;
	public GameObject Character2;
	public GameObject Character3;

	public GameObject Cam1;
	public GameObject Cam2;
	public GameObject Cam3;

	/// <summary>
	/// The scene starts in the dance loop. An empty TopAnimation means no upper-body clip is
	/// blended.
	/// </summary>
	private string BaseAnimation = "dance";
	private string TopAnimation = string.Empty;

	public AudioClip ButtonSound;


	/// <summary>
	/// Hides every prop at load, so no weapon shows until a top animation button is pressed.
	/// </summary>
	public virtual void Start() {
		HideObjects (Character1);
		HideObjects (Character2);
		HideObjects (Character3);
	}


	/// <summary>
	/// Reapplied every frame from the two fields, so a change made in CharacterAnimation shows on
	/// the next frame with a 0.1 s fade. The top clip is blended at weight 1 with no fade on top of
	/// the base.
	/// </summary>
	public virtual void Update() {
		Character1.animation.CrossFade(BaseAnimation, 0.1f);
		Character2.animation.CrossFade(BaseAnimation, 0.1f);
		Character3.animation.CrossFade(BaseAnimation, 0.1f);
		if (TopAnimation != string.Empty) {
			Character1.animation.Blend(TopAnimation, 1, 0);
			Character2.animation.Blend(TopAnimation, 1, 0);
			Character3.animation.Blend(TopAnimation, 1, 0);
		}
	}


	public virtual void OnGUI() {
		// Immediate-mode GUI: each Button call draws the button and returns true only on the frame
		// it is clicked, so every block here runs once per click. Back loads scene index 0.
		if (GUI.Button (new Rect (Screen.width-60,10,50,20), "Back")) {
			audio.PlayOneShot(ButtonSound);
			Application.LoadLevel (0);
		}


		if (GUI.Button (new Rect (10,10,100,20), "Camera1")) {
			audio.PlayOneShot(ButtonSound);
			// Copies the marker object's position and rotation onto this object's camera.
			camera.transform.position = Cam1.transform.position;
			camera.transform.rotation = Cam1.transform.rotation;
		}

		if (GUI.Button (new Rect (120,10,100,20), "Camera2")) {
			audio.PlayOneShot(ButtonSound);
			camera.transform.position = Cam2.transform.position;
			camera.transform.rotation = Cam2.transform.rotation;
		}
		
		if (GUI.Button (new Rect (230,10,100,20), "Camera3")) {
			audio.PlayOneShot(ButtonSound);
			camera.transform.position = Cam3.transform.position;
			camera.transform.rotation = Cam3.transform.rotation;
		}

		
		GUI.Label(new Rect(10,Screen.height-125,120,20), "Regular Animations");
		if (GUI.Button (new Rect (140,Screen.height-125,100,20), "Dance")) {
			audio.PlayOneShot(ButtonSound);
			// Type 1 replaces the whole-body clip and drops any upper-body layer and props.
			CharacterAnimation("dance", 1);
		}
		if (GUI.Button (new Rect (250,Screen.height-125,100,20), "Zombi Walk")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("ZombiWalk", 1);
		}
		
		GUI.Label(new Rect(10,Screen.height-100,120,20), "Bottom Animations");
		if (GUI.Button (new Rect (140,Screen.height-100,100,20), "Back")) {
			audio.PlayOneShot(ButtonSound);
			// Type 2 changes only the legs. Weapons stay as they are unless no top layer was set.
			CharacterAnimation("back", 2);
		}
		
		if (GUI.Button (new Rect (250,Screen.height-100,100,20), "Idle")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("idle", 2);
		}
		if (GUI.Button (new Rect (360,Screen.height-100,100,20), "Jump")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("jump", 2);
		}
		if (GUI.Button (new Rect (470,Screen.height-100,100,20), "Run")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("run", 2);
		}
		if (GUI.Button (new Rect (580,Screen.height-100,100,20), "Turn")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("turn", 2);
		}
		if (GUI.Button (new Rect (690,Screen.height-100,100,20), "Walk")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("walk", 2);
		}
		
		GUI.Label(new Rect(10,Screen.height-50,120,20), "Top Animations");
		if (GUI.Button (new Rect (140,Screen.height-50,100,20), "1 gun")) {
			audio.PlayOneShot(ButtonSound);
			// Type 3 hides all props first, then ShowObject re-enables just this weapon's props on
			// all three characters.
			this.CharacterAnimation("up_1gun", 3);
			ShowObject("gun1");
		}
		if (GUI.Button (new Rect (250,Screen.height-50,100,20), "2 guns")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("up_2guns", 3);
			ShowObject("gun1");
			ShowObject("gun2");
		}
		if (GUI.Button (new Rect (360,Screen.height-50,100,20), "Rifle")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("up_rifle", 3);
			ShowObject("rifle");
		}
		if (GUI.Button (new Rect (470,Screen.height-50,100,20), "Sword")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("up_sword", 3);
			ShowObject("sword");
			ShowObject("shield");
		}
		if (GUI.Button (new Rect (580,Screen.height-50,100,20), "Wand")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("up_wand", 3);
			ShowObject("wand");
		}
		if (GUI.Button (new Rect (690,Screen.height-50,100,20), "Idle")) {
			audio.PlayOneShot(ButtonSound);
			CharacterAnimation("up_idle", 3);
		}
	}


	/// <summary>
	/// AnimaType 1 sets a full-body clip, 2 a lower-body clip and 3 an upper-body clip; any other
	/// value only hides props. Example: Jump then 1 gun first sets Base "jump" and Top "up_idle",
	/// then Top "up_1gun". After Dance, a type 3 call leaves Top empty, because dance and ZombiWalk
	/// take no upper layer.
	/// </summary>
	public virtual void CharacterAnimation(string AnimName, int AnimaType) {
		// Null out all Objects from Characters
		if (AnimaType != 2) {
			HideObjects(Character1);
			HideObjects(Character2);
			HideObjects(Character3);
		}

		if (AnimaType == 1) {	// Regular Animation
			BaseAnimation = AnimName;
			TopAnimation = string.Empty;
		}
		else if (AnimaType == 2) {	// Bottom Animation
			BaseAnimation = AnimName;
			// Going from a full-body clip to a legs-only clip needs an upper layer, so up_idle is
			// supplied and the props are cleared.
			if (TopAnimation == string.Empty) {
				TopAnimation = "up_idle";
				HideObjects(Character1);
				HideObjects(Character2);
				HideObjects(Character3);
			}
		}
		else if (AnimaType == 3) {	// Top Animation
			if ((BaseAnimation != "dance") && (BaseAnimation != "ZombiWalk"))
			TopAnimation = AnimName;
		}
	}


	/// <summary>
	/// Builds absolute paths into the character's biped hierarchy from its scene name. Each of the
	/// six props must exist at its path, because a failed Find gives null and the renderer access
	/// then throws.
	/// </summary>
	public virtual void HideObjects(GameObject CharacterObject) {
		GameObject gun1 = GameObject.Find("/"+CharacterObject.name+"/biped/Spine/Spine1/Spine2/R UpperArm/R Forearm/R Hand/gun1");
		gun1.renderer.enabled = false;
		GameObject gun2 = GameObject.Find("/"+CharacterObject.name+"/biped/Spine/Spine1/Spine2/L UpperArm/L Forearm/L Hand/gun2");
		gun2.renderer.enabled = false;
		
		GameObject rifle = GameObject.Find("/"+CharacterObject.name+"/biped/Spine/Spine1/Spine2/R UpperArm/R Forearm/R Hand/rifle");
		rifle.renderer.enabled = false;
		
		GameObject wand = GameObject.Find("/"+CharacterObject.name+"/biped/Spine/Spine1/Spine2/R UpperArm/R Forearm/R Hand/wand");
		wand.renderer.enabled = false;
		
		GameObject sword = GameObject.Find("/"+CharacterObject.name+"/biped/Spine/Spine1/Spine2/R UpperArm/R Forearm/R Hand/sword");
		sword.renderer.enabled = false;
		GameObject shield = GameObject.Find("/"+CharacterObject.name+"/biped/Spine/Spine1/Spine2/L UpperArm/L Forearm/shield");
		shield.renderer.enabled = false;
	}


	/// <summary>
	/// Props on the right hand, left hand and left forearm sit under different bones, so the name
	/// picks the parent path. Characters are found by the literal names Character1 to Character3,
	/// so the scene objects must carry those names. Any other prop name leaves ObjectPath null, and
	/// the lookup then targets the character root itself.
	/// </summary>
	public virtual void ShowObject(string MyObject) {
		string ObjectPath = null;
		
		if ((MyObject == "gun1") || (MyObject == "rifle") || (MyObject == "sword") || (MyObject == "wand"))
			ObjectPath = "/biped/Spine/Spine1/Spine2/R UpperArm/R Forearm/R Hand/"+MyObject;
		
		else if (MyObject == "gun2")
			ObjectPath = "/biped/Spine/Spine1/Spine2/L UpperArm/L Forearm/L Hand/"+MyObject;
		
		else if (MyObject == "shield") 
			ObjectPath = "/biped/Spine/Spine1/Spine2/L UpperArm/L Forearm/"+MyObject;
		
		
		GameObject Object1 = GameObject.Find("/Character1"+ObjectPath);
		GameObject Object2 = GameObject.Find("/Character2"+ObjectPath);
		GameObject Object3 = GameObject.Find("/Character3"+ObjectPath);
		Object1.renderer.enabled = true;
		Object2.renderer.enabled = true;
		Object3.renderer.enabled = true;
	}


	public virtual void Main() {
	}
}
