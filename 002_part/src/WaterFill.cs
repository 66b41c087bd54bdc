/*
 * Raises waterGO up to yFill above its start position while the player is in the trigger, and
 * lowers it back after they leave. Motion is applied per physics step with a rate that ramps by
 * 0.00025 each step toward plus or minus maxFillRate.
 */
using UnityEngine;





public class WaterFill : MonoBehaviour {

    public GameObject waterGO;
    public float yFill;
    private float fillRate;
    private bool fill = false;
    private Vector3 origPos;
    public float maxFillRate = 0.2f;
    // Use this for initialization
    void Start () {
        origPos = waterGO.transform.position;
    }

    // Update is called once per frame
    void FixedUpdate () {

        if(fill)
        {
            // The bound is checked before moving, so the water can pass the target by up to one
            // step.
            if (waterGO.transform.position.y <= (origPos.y + yFill))
            {
                // Going from 0 to 0.2 takes 800 steps, about 16 seconds at Unity's default 0.02 s
                // fixed step.
                if (fillRate <= maxFillRate)
                {
                    fillRate += 0.00025f;
                }
                waterGO.transform.position += new Vector3(0, fillRate, 0);
            }
        }
        else
        {
            if (waterGO.transform.position.y >= origPos.y)
            {
                if (fillRate >= -maxFillRate)
                {
                    fillRate -= 0.00025f;
                }
                waterGO.transform.position += new Vector3(0, fillRate, 0);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            fill = true;
            // The rate is reset only when filling starts; on exit a positive rate winds down
            // first, so the water keeps rising briefly before it sinks.
            fillRate = 0;
            Debug.Log("start filling");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            fill = false;
            Debug.Log("stop filling");
        }
    }
}
