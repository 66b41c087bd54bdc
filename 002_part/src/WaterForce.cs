using UnityEngine;

public class WaterForce : MonoBehaviour {
    public float atomForce = 16.0f;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerStay(Collider other)
    {

        if (other.gameObject.tag == "waterp")
        {
            //first make direction vector
            Vector3 direction = other.transform.position - this.transform.position;
            //normalise
            direction = direction.normalized;
            //make x value x/2 and y value 2y
			direction.Set(direction.x/2, direction.y*2, 0);

            // Pushes away from this object, with x halved and y doubled after normalising.
            // Straight up gives 2 × atomForce.
            other.rigidbody.AddForce(direction * atomForce);
        }
    }
}
