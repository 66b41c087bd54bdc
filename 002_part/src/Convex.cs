using UnityEngine;

public class Convex : MonoBehaviour {

	// Use this for initialization
	void Start () {
		MeshCollider collider=gameObject.GetComponent<MeshCollider>();
		// Needs a MeshCollider on this object, otherwise this fails at start.
		collider.convex=true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
