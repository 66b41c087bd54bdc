using UnityEngine;

public class Blob : MonoBehaviour {

	public int points = 10;
	public float radius = 1.0f;
	public float colliderSize = 0.5f;
	public float drag = 3.0f;
	public PhysicMaterial physicsMat;
	public Material borderMaterial;
	//These are the three main visual elements of the blob
	public Material rageSplineMat;
	public Color blobColor;
	public Mesh pointMesh;
	private bool isCube = true;
	public GameObject[] pointsGO;
	public GameObject centerTransform;
	
	// Blob physics attributes
	public float springForce = 10.0f;
	public float damperForce = 10.0f;
	public float mass = 1;
	public float pressure = 0.75f;
	private Vector3 velocity;
	
	public GameObject steamPE;
	
	//RageSpline instance
	private IRageSpline rageSpline;
	
	void Start () {
		centerTransform = new GameObject("centerTransform");
		
		// isCube is always true here, so the inspector value of points is replaced by 24.
		if(isCube){
			points = 24;
		}
		pointsGO = new GameObject[points];
		
		// With 24 points, each step is radius/6: indices 0-6 run along the top from x=-r/2 to r/2,
		// 7-12 down the right side, 13-18 along the bottom and 19-23 up the left, so no corner is
		// placed twice.
		for(int i = 0; i < points; i++){
			pointsGO[i] = new GameObject("vertex" + i);
			pointsGO[i].transform.parent = transform;
			pointsGO[i].layer = 8;
			pointsGO[i].tag = "water";
			
			//BlobPoints control the muliplication effect of the object
			BlobPoint script = pointsGO[i].AddComponent("BlobPoint") as BlobPoint;
			script.steamPE = steamPE;
			//Make the parent blob a square
			if(isCube){
				
				//Direction from origin 
				//1 = left, 2 = up, 3 = right, 4 = down
				
				if(i < (points/4) + 1){ //Bottom Left to Top Left, represented by 'o'
					//Lay points out from left to right
					pointsGO[i].transform.localPosition = new Vector3 (-radius/2.0f + i*(radius/(points/4)), radius/2.0f, 0.0f);
				}
				else if (i < ((points/4)+1)*2-1) {  //Top left to Top Right (top-most right point will overlap right-most top point), represented by 'X'
					//Lay points out from top to bottom
					pointsGO[i].transform.localPosition = new Vector3 (radius/2.0f, radius/2.0f - ((i-points/4))*(radius/(points/4)), 0.0f);
				}                   
				else if (i < ((points/4)+1)*3-2) { //Top Right to Bottom Right (right-most bottom point will overlap left-most bottom point), represented by 'A'
					//Lay points out from right to left
					pointsGO[i].transform.localPosition = new Vector3 (radius/2.0f - ((i-2*(points/4)))*(radius/(points/4)), -radius/2.0f, 0.0f);
				}                      
				else if (i < points) { //Bottom Right the Bottom Left, represented by 'l'
					//Lay points out from bottom to top
					pointsGO[i].transform.localPosition = new Vector3 (-radius/2.0f, ((i-3*(points/4)))*(radius/(points/4))-radius/2.0f, 0.0f);
				}
				

			//Make the parent blob a circle
			}
			else {
				pointsGO[i].transform.localPosition = new Vector3 (radius * Mathf.Cos(2 * Mathf.PI / points * i), radius * Mathf.Sin(2 * Mathf.PI / points * i), 0.0f);
			}
			//Add relevant components to point
			pointsGO[i].AddComponent("Rigidbody");
			Rigidbody rigidbodyComp = pointsGO[i].GetComponent("Rigidbody") as Rigidbody;
			rigidbodyComp.mass = mass;
			rigidbodyComp.drag = drag;
			// Freezing Z position and X/Y rotation keeps every point moving in the XY plane.
			rigidbodyComp.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
			// velocity is only read here, so SetVelocity must be called before Start to have any
			// effect.
			rigidbodyComp.velocity = velocity;
			
			pointsGO[i].AddComponent("HingeJoint");
			HingeJoint hingeComp = pointsGO[i].GetComponent("HingeJoint") as HingeJoint;
			// Each joint links to the previous point; point 0 is linked to the last point after
			// the loop, closing the ring.
			if(i > 0){
				hingeComp.connectedBody = pointsGO[i-1].rigidbody;
			}
			hingeComp.axis = new Vector3(0,0,1);
			hingeComp.useSpring = true;
			
			JointSpring newSpring;
 			newSpring = new JointSpring();
 			newSpring.spring = springForce;
 			newSpring.damper = damperForce;
			
			hingeComp.spring = newSpring;
			
			pointsGO[i].AddComponent("MeshRenderer");
			pointsGO[i].renderer.material = borderMaterial;
			
			//Add mesh filter
			pointsGO[i].AddComponent("MeshFilter");
			SphereCollider sphereComp = pointsGO[i].AddComponent("SphereCollider") as SphereCollider;
			
			sphereComp.radius = colliderSize;
			sphereComp.material = physicsMat;
			//Mesh filter for rage spline
			(pointsGO[i].GetComponent("MeshFilter") as MeshFilter).mesh = pointMesh;	
		}
		
		//Attach last element's HingeJoint to first Element
		HingeJoint hingeJointComp2 = pointsGO[0].GetComponent("HingeJoint") as HingeJoint;
		hingeJointComp2.connectedBody = pointsGO[points-1].rigidbody;
		
		//Set main camera's target to first point
		Camera.mainCamera.SendMessage("SetTarget", pointsGO[0]);
		
		GameObject myPlayerGO = GameObject.FindGameObjectWithTag("Player");
		// With 24 points, index points/4 is 6, the top-right corner of the square.
		myPlayerGO.SendMessage("SetBlobTransform",pointsGO[(points/4)].transform);
		
		
		CreateRageSpline();
		
		renderer.material = rageSplineMat;
	}
	
	void CreateRageSpline(){
		rageSpline = gameObject.AddComponent(typeof(RageSpline)) as IRageSpline;
		rageSpline.ClearPoints();
		for(int i = 0; i < points; i++){
			Vector3 newPoint = pointsGO[i].transform.position;
			rageSpline.AddPointWorldSpace(i, newPoint, newPoint, newPoint, 0, true);
		}
		rageSpline.SetVertexCount(points);
		rageSpline.SetFill(RageSpline.Fill.Solid);
		rageSpline.SetFillColor1(blobColor);
		//The following is for soft shadow generation, also works as antialiasing 
		//of the border of the blob
		rageSpline.SetAntialiasingWidth(0.05f);
		rageSpline.RefreshMesh();
	}
	
	void FixedUpdate() {
		// Find mean center of the blob
		Vector3 center = new Vector3(0, 0, 0);
		for (int i=0; i<pointsGO.Length; i++)
			center += pointsGO[i].transform.position;
		// pointsGO always holds 24 entries, so the divisor is never zero.
		center /= pointsGO.Length;
		
		centerTransform.transform.position = center;
		
		for (int i=0; i<pointsGO.Length; i++) {
			Vector3 direction = pointsGO[i].transform.position - center;
			direction = direction.normalized;
			// Each point is pulled toward the mean center with the same force, pressure, however
			// far away it is; a point exactly at the center gets a zero direction and no force.
			pointsGO[i].rigidbody.AddForce(-direction*pressure);
		}
		// The spline copies the rigidbody positions every physics step, so the drawn outline
		// follows the points.
		for(int j = 0; j < points; j++){
			Vector3 newPoint = pointsGO[j].transform.position;
			rageSpline.SetPointWorldSpace(j, newPoint, Vector3.zero, Vector3.zero, 0, true);
		}
		rageSpline.RefreshMesh();
	}
	
	public void SetVelocity(Vector3 speed){
		velocity = speed;
	}
	
	public void DestroyBlob(){
		for (int i=0; i<points; i++) {
			Destroy(pointsGO[i]);
		}
		Destroy(centerTransform);
		Destroy(gameObject);
	}
}
