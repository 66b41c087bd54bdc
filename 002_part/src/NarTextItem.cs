/*
 * Controls one text line. It fades in through iTween, waits duration seconds, fades out and then
 * destroys its own object. Each frame it also eases its local y toward the height set by MoveToY.
 */
using UnityEngine;
using System.Collections;

public class NarTextItem : MonoBehaviour {

	public float targetYPos;
	public float moveSpeed = 0.1f;
	public float zDepth = 4.0f;
	public float duration = 4.0f;
	public float fadeOut = 2.0f;
	public float fadeIn= 0.2f;
	
	// Use this for initialization
	void Start () 
	{
		renderer.material.color = new Color(1, 1, 1, 0);
		
		StartCoroutine(FadeOut());
		iTween.ColorTo(gameObject, iTween.Hash("a",1f,"time",fadeIn, "ignoretimescale",true));
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(transform.localPosition.y != targetYPos)
		{
			transform.localPosition = new Vector3(
				0,
				Mathf.Lerp(transform.localPosition.y, targetYPos, moveSpeed),
				zDepth
			);
		}
	}
	
	public void MoveToY(float toY)
	{
		targetYPos = toY;
	}
	
	IEnumerator FadeIn() 
	{
		for(float f = 0; f < 1; f += Time.deltaTime / fadeIn)
		{
			renderer.material.color = new Color(1, 1, 1, f);
			yield return null;
		}
	}
	
	IEnumerator FadeOut()
	{
		
		// With a duration of 0 or less there is no fade-out. The line stays until NarText drops it
		// past slot 9.
		if(duration > 0)
		{
			yield return new WaitForSeconds(duration);
			
			for(float f = 1; f > 0; f -= Time.deltaTime / fadeOut)
			{
				renderer.material.color = new Color(1, 1, 1, f);
				yield return null;
			}
			
			Destroy(gameObject);
		}
		else
		{
			yield return null;
		}
	}
	
}//END class NarTextItem
