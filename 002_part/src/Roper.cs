/*
 * Builds a rope as a chain of cube segments from startPosition to endPosition, each with a
 * rigidbody and a hinge to the previous segment, optionally pinned at either end to a rigidbody or
 * to the world. SaveTransforms and LoadTransforms record and restore segment poses by child index,
 * and ClearRope deletes every child.
 */
using UnityEngine;

public class Roper : MonoBehaviour
{
	
	public Vector3 startPosition = new Vector3(0, 0, 0);
	public Vector3 endPosition = new Vector3(8, -5, 0);
	public Rigidbody connectedRigidbodyStart;
	public Rigidbody connectedRigidbodyEnd;
	public bool looseStart;
	public bool looseEnd;
	public float ropeStiffness;
	public float ropeDamper;
	private float Length = 10;
	public int ropeSegments = 4;
	public float weight = 0.2f;
	public float drag = 0.2f;
	public float angularDrag = 0.2f;
	public float ropeWidth = 0.1f;
	public float ropeDepth = 0.1f;
	public Material ropeMaterial;
	private GameObject[] segmentGOS;
	private Vector3 ropeSegmentScale;
	private Vector3 ropeVector;
	
	public Vector3[] newPos;
	public Vector3[] newRot;
	
	//create rope
	public void CreateRope()
	{     
		ClearRope();
		
		Length = Vector3.Distance(startPosition,endPosition);
		ropeVector = endPosition - startPosition;
		// Segments are 10% longer than their share of the length so neighbours overlap. From
		// (0,0,0) to (8,-5,0) the length is 9.43, which over four segments gives 2.36 each, scaled
		// to 2.59.
		ropeSegmentScale = new Vector3(ropeWidth,Length/ropeSegments*1.1f,ropeDepth);
		
		//Create Segments
		segmentGOS = new GameObject[ropeSegments+1];
		for (int i=0 ; i<ropeSegments ; i++){
			
			//create single unit
			segmentGOS[i] = GameObject.CreatePrimitive(PrimitiveType.Cube);
			// This centres segment i in its slice. With the default endpoints the step is
			// (2,-1.25,0), so segment 0 sits at (1,-0.625,0).
			segmentGOS[i].transform.position = startPosition + (ropeVector/ropeSegments)*i + (ropeVector/ropeSegments)/2;
			segmentGOS[i].transform.localScale = ropeSegmentScale;
			segmentGOS[i].transform.parent = transform;
			segmentGOS[i].tag = "rope";
			segmentGOS[i].name = "RopeSegment";
			
			
			//apply material to renderer
			if (ropeMaterial != null){
			segmentGOS[i].renderer.material = ropeMaterial;
			}
			
			float angle;
			if (endPosition.x - startPosition.x > 0 ){
				// This turns the cube's local y axis along the rope. atan(-5/8) is about -32
				// degrees, plus 90 gives 58, which leaves +y pointing back toward startPosition,
				// where the hinge anchor sits.
				angle = Mathf.Atan((endPosition.y - startPosition.y) / (endPosition.x - startPosition.x)) * 180 / Mathf.PI + 90;
			} else {
				angle = Mathf.Atan((endPosition.y - startPosition.y) / (endPosition.x - startPosition.x)) * 180 / Mathf.PI - 90;
			}
			segmentGOS[i].transform.localEulerAngles = new Vector3(0,0,angle);
			
			//get box collider for size
			BoxCollider boxCollider = segmentGOS[i].GetComponent("BoxCollider") as BoxCollider;
			
			//add rigidbody
			Rigidbody rigidbody = segmentGOS[i].AddComponent("Rigidbody") as Rigidbody;
			rigidbody.mass = weight;
			rigidbody.drag = drag;
			rigidbody.angularDrag = angularDrag;
			// Each segment stays in the XY plane and turns only about Z, matching the hinge axis.
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			
			//add hingeJoint
			HingeJoint hingeJoint = segmentGOS[i].AddComponent("HingeJoint") as HingeJoint;
			hingeJoint.anchor = new Vector3 (0,0.5f,0);
			hingeJoint.axis = new Vector3 (0,0,1);
			if (ropeStiffness > 0){
				hingeJoint.useSpring = true;
				JointSpring hingeJointSpring;
				hingeJointSpring = new JointSpring();
				hingeJointSpring.spring = this.ropeStiffness;
				hingeJointSpring.damper = this.ropeDamper;
				hingeJoint.spring = hingeJointSpring;
			}
			
			if (i == 0){
				segmentGOS[i].name = "RopeStart";
				// The first segment never uses the spring. With no start body and looseStart off,
				// its hinge has no connectedBody and holds to a fixed point in the world.
				hingeJoint.useSpring = false;
				if (connectedRigidbodyStart != null && !looseStart){
					hingeJoint.connectedBody = connectedRigidbodyStart;
				} else if (looseStart){
					DestroyImmediate(hingeJoint);
				}
			} else {
				hingeJoint.connectedBody = segmentGOS[i-1].rigidbody;
			}
			
			if (i == ropeSegments -1){
				segmentGOS[i].name = "RopeEnd";
				
				if (!looseEnd){
					hingeJoint = segmentGOS[i].AddComponent("HingeJoint") as HingeJoint;
					hingeJoint.anchor = new Vector3 (0,-0.5f,0);
					hingeJoint.axis = new Vector3 (0,0,1);

					// Without connectedRigidbodyEnd, this second hinge at the segment's far end
					// holds to a fixed point in the world.
					if (connectedRigidbodyEnd != null){
						hingeJoint.connectedBody = connectedRigidbodyEnd;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Saves the positions and angles of this rope's first ropeSegments segments. LoadTransforms
	/// writes them back by index.
	/// </summary>
	public void SaveTransforms()
    {
        newPos = new Vector3[ropeSegments];
        newRot = new Vector3[ropeSegments];
        GameObject[] ropes = new GameObject[ropeSegments];
		
        // This assumes the first ropeSegments children are the segments in creation order, as
        // CreateRope leaves them.
        for (int i=0; i< ropeSegments; i++) ropes[i] = transform.GetChild(i).gameObject;
		
        for (int i=0; i< ropeSegments; i++){
        newPos[i] = ropes[i].transform.position;
		newRot[i] = ropes[i].transform.localEulerAngles;
        }
    }
	
	public void LoadTransforms()
    {
        GameObject[] ropes = new GameObject[ropeSegments];
        for (int i = 0; i < ropeSegments; i++) ropes[i] = transform.GetChild(i).gameObject;

        for (int i = 0; i < ropeSegments; i++){
        // newPos is indexed by the current ropeSegments, so a prior save with at least that many
        // entries is required.
        ropes[i].transform.position = newPos[i];
		ropes[i].transform.localEulerAngles = newRot[i];
        }
    }
	
	//clear rope of all children
	public void ClearRope() {
		while (transform.GetChildCount() > 0){
			Transform theChild = transform.GetChild(0);
			// DestroyImmediate removes the child at once, so the count falls and the loop ends; a
			// deferred Destroy would leave the count unchanged here.
			DestroyImmediate(theChild.gameObject);
		}
	}
}
