/*
 * Spawns a burst of copies of a prefab scattered randomly around a point, all moving with half the
 * given velocity.
 */
using UnityEngine;

public class FireSplash : MonoBehaviour
{
	static int particles = 10;
	
	public FireSplash(GameObject fs, int numberOfParticles, Vector3 position,  Vector3 velocity, bool destroy)
	{
		Debug.Log("velocity given:" + velocity);
		// The static count is overwritten on every call and shared by all instances.
		particles = numberOfParticles;
		for (int i = 0; i < particles; i++)
		{
			GameObject firePs;
			Vector3 insideSphere = Random.insideUnitSphere;
			firePs = Instantiate(fs, position + insideSphere ,Quaternion.identity) as GameObject;

			firePs.rigidbody.velocity = velocity/2;
			// Copies are told DontDestroy only when destroy is false.
			if (!destroy)
				firePs.SendMessage("DontDestroy");
		}
	}
}
