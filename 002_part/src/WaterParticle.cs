/*
 * Collects every object tagged "waterp" into waterPs at start, and again whenever the Y key is
 * pressed, and logs how many were found.
 */
using UnityEngine;

public class WaterParticle : MonoBehaviour {
	private GameObject[] waterPs;
	public float atomForce = 4;
	
	void Start () {
		GetOtherWaterParticles();
	}
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown("y")){
			GetOtherWaterParticles();
		}
	}
	
	void GetOtherWaterParticles()
	{
		Debug.Log("Getting waterparticles");
		waterPs  = GameObject.FindGameObjectsWithTag("waterp");
		Debug.Log(waterPs.Length+" found");
	}
}
