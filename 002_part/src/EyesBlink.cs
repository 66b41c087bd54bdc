using UnityEngine;

/// <summary>
/// Swaps between open and closed eye textures at random intervals to imitate blinking.
/// </summary>
public class EyesBlink : MonoBehaviour
{
//	blink frequency in second
	public float blinkFrequency = 1;
	
	// duration in seconds how lang the eyes stays closed
	public float blinkDuration = 0.1f;
	
	// textures
	public Texture2D eyesTex;
	public Texture2D eyesTex_Blink;
	
	// private
	private float timeHelper = 0;
	private float nextBlink = 0;
	private bool blink = false;
	
	
	/// <summary>
	/// Resetting first guarantees the open texture and a fresh random wait before the first blink.
	/// </summary>
	void Start () 
	{
		SetBlink();
		transform.localPosition = new Vector3(0, 0, -0.01f);
	}
	
	
	void Update () 
	{
		if (timeHelper > nextBlink && blink == false)
			Blink();
		else
			if (timeHelper > nextBlink)
				SetBlink();				
		
		timeHelper += Time.deltaTime;
	}

	/// <summary>
	/// Restarts the cycle: the wait is random in [0, blinkFrequency), e.g. 0.4 with the default 1.
	/// </summary>
	void SetBlink()
	{
		timeHelper = 0;
		blink = false;
		nextBlink = (Random.value) * blinkFrequency;
		renderer.material.mainTexture = eyesTex;
	}
	
	/// <summary>
	/// Extends the same deadline so the eyes stay shut for blinkDuration; the next expiry reopens
	/// them via SetBlink.
	/// </summary>
	void Blink()
	{
		blink = true;
		renderer.material.mainTexture = eyesTex_Blink;
		nextBlink += blinkDuration;
	}
}
