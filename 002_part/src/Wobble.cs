/*
 * StartWobble sets an amplitude that each physics step shrinks by the wobbleDamp fraction, while
 * the y scale swings around its start value with a sine of time.
 */
using UnityEngine;

public class Wobble : MonoBehaviour {
	public float wobbleAmount = 0.2f;
	public float wobbleDamp = 0.1f;
	public float wobbleSpeed = 10.0f;
	
	private float remainingWobble;
	private Vector3 initScale;
	
	// Use this for initialization
	void Start () {
		initScale = transform.localScale;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// With 0.2 and a damp of 0.1 the amplitude goes 0.18, 0.162 and so on, falling under 0.001
		// after 51 steps; the scale is then left at its last value, not reset.
		if(remainingWobble > 0.001f){
			remainingWobble = Mathf.Lerp(remainingWobble, 0, wobbleDamp);
			float newScale = initScale.y + Mathf.Sin(Time.time * wobbleSpeed) * remainingWobble;
			
			transform.localScale = new Vector3(initScale.x, newScale, initScale.z);
		}
	}
	
	void StartWobble(){
		remainingWobble = wobbleAmount;
	}
	
}
