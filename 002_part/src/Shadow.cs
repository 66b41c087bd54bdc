using UnityEngine;

public class Shadow : MonoBehaviour {





	public GameObject sunGO;

	public float offset;

	// Use this for initialization
	void Start () {



	
	}
	
	// Update is called once per frame
	void Update () {


		Vector3 direction = transform.position - sunGO.transform.position;

		// Converts radians to degrees with y negated. For example, direction (0,-1) gives 90.
		float theta = 360/(2*Mathf.PI)  * Mathf.Atan2(-direction.y, direction.x); //rearranged this to solve for theta;
		
		transform.localEulerAngles = new Vector3(0,0,theta+offset);
		
		Debug.Log(theta);









	
	}
}
