using UnityEngine;

[System.Serializable]
public class Projectile_Script : MonoBehaviour {

	public GameObject Ragdoll;
	public int ImpactForce = 1000;
	public int UpForce;
	public float MoveSpeed = 10;
	public int ProjectileRange = 20;
	private Vector3 InitialPosition;


	public virtual void Start() {
		// Range is measured from spawn point, not along the path travelled.
		InitialPosition = transform.position;
	}


	public virtual void Update() {
		transform.position = transform.position + transform.forward * MoveSpeed * Time.deltaTime;
		
		float distance = Vector3.Distance(InitialPosition, transform.position);
		// With MoveSpeed 10 and range 20 a miss lives about 2 seconds.
		if(distance > ProjectileRange)
			Destroy(gameObject);
	}


	public virtual void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag == "skeleton") {
			GameObject RagdollObject = (GameObject) Instantiate(Ragdoll, collision.gameObject.transform.position, collision.gameObject.transform.rotation);
			// Name uses the score; the score is raised by the skeleton's own collision handler, so
			// two ragdolls can share a name, and the body is taken from this ragdoll itself.
			RagdollObject.name = "Rag"+Character_Script.score;
			Vector3 ApplyForce = (ImpactForce * transform.forward) + new Vector3(0, UpForce, 0);
			// The force goes to the "biped" child, which must exist under the ragdoll's root.
			GameObject RagdollBody = RagdollObject.transform.Find("biped").gameObject;
			RagdollBody.rigidbody.AddForce (ApplyForce);
			
			Destroy(gameObject);
		}
	}


	public virtual void Main() {
	}
}
