/*
 * Cycles a fire geyser. After firstStartDelay, emission runs for geiserDuration and then stops for
 * timeInBetween, and the cycle repeats on Update's timer. The fireTrigger hitbox starts one local
 * height below origPosition. It rises with a sine ease at the start of each cycle and sinks with a
 * cosine ease hitBoxDelay seconds after emission stops.
 */
using UnityEngine;
using System.Collections;

public class TriggerFireGeisers : MonoBehaviour {
	
	public ParticleSystem fireGeiser;
	public GameObject fireTrigger;
	private float timer;
	private bool inRange;
	public float hitBoxSpeed;
	public float hitBoxDelay;
	public float hitBoxLerp;
	public float geiserDuration;
	public float timeInBetween;
	
	public float firstStartDelay;
	
	public Vector3 origPosition;
	
	/// <summary>
	/// Only the first StartIt waits for firstStartDelay; StartDelayed clears the flag before
	/// waiting.
	/// </summary>
	private bool firstStart = true;
	
	// Use this for initialization
	void Start () {
		origPosition = fireTrigger.transform.position;
		// The hitbox starts hidden, lowered by its own height.
		fireTrigger.transform.position+=new Vector3(0,-fireTrigger.transform.localScale.y,0);
		fireGeiser.enableEmission = false;
		
		StartIt();
	}
	
	// Update is called once per frame
	void Update () {
		if(inRange){
			timer+=Time.deltaTime;
			// With geiserDuration 3 and timeInBetween 2, emission is on from 0 to 3 seconds and
			// off from 3 to 5, and the timer resets after 5. The off branch runs once per cycle
			// because it requires emission to be on.
			if(timer<geiserDuration && fireGeiser.enableEmission==false){
				fireGeiser.enableEmission = true;
			} else if(timer>geiserDuration && timer < geiserDuration+timeInBetween && fireGeiser.enableEmission){
				fireGeiser.enableEmission = false;
				Vector3 tempDownPosition = origPosition+new Vector3(0,-fireTrigger.transform.localScale.y);
				StartCoroutine(SinHitBox(false));
			} else if(timer>geiserDuration+timeInBetween){
				timer = 0;
				// After the reset, the next frame has the timer below geiserDuration with emission
				// off, so emission restarts alongside the rising hitbox.
				StartCoroutine(SinHitBox(true));
			}
		}
	}
	
	void StartIt(){
		if(firstStart){
			StartCoroutine(StartDelayed());
		} else {
			inRange = true;
			timer = 0;
			StartCoroutine(SinHitBox(true));
		}
}
	IEnumerator StartDelayed(){
		Debug.Log("GO");
		firstStart = false;
		yield return new WaitForSeconds(firstStartDelay);
		inRange = true;
		timer = 0;
		StartCoroutine(SinHitBox(true));
	}
	
	
	/// <summary>
	/// After the delay, it moves the hitbox toward myPos each frame for hitBoxLerp seconds, using a
	/// doubled SmoothStep of elapsed time as the lerp factor.
	/// </summary>
	IEnumerator StartHitBox(Vector3 myPos, float delay) {
		yield return new WaitForSeconds(delay);
		float i = 0;
		while(i < hitBoxLerp){
			i+=Time.deltaTime;
			fireTrigger.transform.position = Vector3.Lerp(fireTrigger.transform.position,myPos, Mathf.SmoothStep(0,1,Mathf.SmoothStep(0, 1, i/hitBoxLerp)) );
			yield return null;
		}
	}
	
	IEnumerator SinHitBox(bool up){
		float val = 0;
		
		if(!up){
				yield return new WaitForSeconds(hitBoxDelay);
		}
		// The loop ends when sin(val/hitBoxLerp) reaches 0.998, at about 1.51 times hitBoxLerp
		// seconds. Rising, the offset shrinks from the full height to nearly 0; sinking, it grows
		// from 0 to about 0.94 of the height.
		while( Mathf.Sin(val/hitBoxLerp)<0.998f ){
			if(up){
				fireTrigger.transform.position = new Vector3(origPosition.x,origPosition.y-fireTrigger.transform.localScale.y*(1-Mathf.Sin(val/hitBoxLerp)),origPosition.z);
			} else {
				fireTrigger.transform.position = new Vector3(origPosition.x,origPosition.y-fireTrigger.transform.localScale.y*(1-Mathf.Cos(val/hitBoxLerp)),origPosition.z);
			}
			val+=Time.deltaTime;
			yield return null;
		}
	}
	
	
}
