/*
 * Moves an enemy forward while turning it toward Player. Each hit by a projectile adds a point and
 * moves the enemy to a random spawn point.
 */
using UnityEngine;

[System.Serializable]
public class Skeleton_Script : MonoBehaviour {

		public Transform Player;
		private int NbrSpawnPoint = 12;
		private float MoveSpeed = 0.3f;
		private float RotationSpeed = 0.5f;


		public virtual void Update() {
			transform.position = transform.position + (transform.forward) * MoveSpeed * Time.deltaTime;
			Vector3 TargetPosition = Player.position;
			

			Quaternion rotationX = transform.rotation; rotationX.x = 0; transform.rotation = rotationX;

			Quaternion rotationZ = transform.rotation; rotationZ.z = 0; transform.rotation = rotationZ;


			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (TargetPosition - transform.position), RotationSpeed*Time.deltaTime);
		}


		public virtual void OnCollisionEnter(Collision collision) {
			if(collision.gameObject.tag == "projectile") {
				Character_Script.score += 1;

				// Random.Range with ints excludes the upper bound, so this picks 1 to 12.
				// SpawPoint1 to SpawPoint12 must all exist under SpawnPoints.
				int SpawnNumber = Random.Range(1, NbrSpawnPoint+1);
				GameObject Spawn = GameObject.Find("/SpawnPoints/SpawPoint"+SpawnNumber);

				transform.position = Spawn.transform.position;
				transform.rotation = Spawn.transform.rotation;
			}
		}


	public virtual void Main() {
	}
}
