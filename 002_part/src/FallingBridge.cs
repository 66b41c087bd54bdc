/*
 * Builds a bridge of length randomly shaped four-point segments as children, each one falling away
 * after the player touches it.
 */
using UnityEngine;

public class FallingBridge : MonoBehaviour
{
	GameObject[] polygonArray;
	GameObject polygonGO;
	public int length = 10;
	public Material bridgeMaterial; 
	public PhysicMaterial myMat;
	
	void Start ()
	{
		Vector2 newVec;
		Vector2 vecHelper = Vector2.zero;
		// Segment i spans x from 2i to 2(i+1) relative to this object.
		for (int i = 0; i < length; i++)
		{
			newVec = new Vector2(Random.value, Random.value);
			polygonGO = new GameObject("polygon");
			polygonGO.transform.parent = transform;
			polygonGO.AddComponent<FallAfterContact>();
			Polygon poly = polygonGO.AddComponent<Polygon>();
			poly.PolygonCollider.Extrude = 10f;
			
			// The top-left uses the previous segment's random x plus 0.1, leaving a small gap
			// after the previous top-right corner.
			poly.Points.Add(new Vector2(transform.position.x + (i * 2) + vecHelper.x + 0.1f, transform.position.y));
			poly.Points.Add(new Vector2(transform.position.x + (i+1) * 2 + newVec.x, transform.position.y+ 0.05f));
			poly.Points.Add(new Vector2(transform.position.x + (i+1) * 2 + newVec.y, transform.position.y -1 - newVec.y));
			// vecHelper holds the previous segment's random pair, so this bottom-left equals the
			// previous bottom-right exactly; for i = 0 it is zero.
			poly.Points.Add(new Vector2(transform.position.x + (i * 2) + vecHelper.y, transform.position.y -1 - vecHelper.y));
			 
			polygonGO.renderer.material = bridgeMaterial;
			
			vecHelper = newVec;
			
			// Relies on a MeshCollider already being on the object after Polygon is added.
			MeshCollider mC = polygonGO.GetComponent<MeshCollider>();
			mC.convex = true;
			mC.smoothSphereCollisions = true;
		}
	}
	
	void Update ()
	{
	}
}
