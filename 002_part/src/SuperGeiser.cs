using UnityEngine;
using System.Collections;

public class SuperGeiser : MonoBehaviour {
	ParticleSystem myPS;
	// Use this for initialization
	void Start () {
		myPS = gameObject.GetComponent<ParticleSystem>();
		StartCoroutine(PSTimer());
	}
	
	/// <summary>
	/// Emits for one second, then waits six more so the emitted particles can finish before the
	/// object goes.
	/// </summary>
	IEnumerator PSTimer() {
		yield return new WaitForSeconds(1);
		
		myPS.enableEmission = false;
		
		yield return new WaitForSeconds(6);//the particle system is about 6 secs longer then geiser active length
		
		Destroy(gameObject);
		
		yield break;
	}
}
