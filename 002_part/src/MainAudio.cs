using UnityEngine;

/// <summary>
/// Plays one-shot sound effects on this object's AudioSource in response to named messages, such as
/// GeyserSplash from GeiserStoneDetect.
/// </summary>
public class MainAudio : MonoBehaviour
{
	public AudioClip audioRockCrash;
	public AudioClip audioWaterSplash;
	public AudioClip audioGameOverExpl;
	public AudioClip audioWon;
	public AudioClip audioGeyser;
	public AudioClip audioClick;
	public AudioClip audioPop;
	public AudioClip audioEnergySpark;
	public AudioClip audioFrenzy;
	public AudioClip audioSplash2;
	public AudioClip audioLostSparkImpact;
	
	GameObject narText;
	
	void Start ()
	{
		// These five clips are loaded by resource name at start, replacing whatever was assigned
		// in the inspector.
		audioPop = Resources.Load("pop") as AudioClip;
		audioEnergySpark = Resources.Load("energy-spark") as AudioClip;
		audioFrenzy = Resources.Load("frenzy") as AudioClip;
		audioSplash2 = Resources.Load("splash2") as AudioClip;
		audioLostSparkImpact = Resources.Load("DarkEnergyImpact") as AudioClip;
		// Parenting to the main camera keeps the source with the listener's view.
		transform.parent = Camera.mainCamera.transform;
		audio.volume = 1;
		narText = GameObject.Find("NarText");
	}
	
	void RockCrash()
	{
		SetRandomPitch();
		audio.PlayOneShot(audioRockCrash);
	}
	
	void WaterSplash()
	{
		SetRandomPitch();
		// Skipped entirely while the source already reports playing, so splashes don't stack.
		if (audio.isPlaying==false) audio.PlayOneShot(audioWaterSplash);	
	}
	
	void GeyserSplash()
	{
		SetRandomPitch();
		audio.PlayOneShot(audioGeyser);	
	}
	
	void GameOverExpl()
	{
		SetRandomPitch();
		// In the air state the softer pop clip replaces the explosion.
		if (Element.state != "air")
			audio.PlayOneShot(audioGameOverExpl);
		else
			audio.PlayOneShot(audioPop);	
	}
	
	void Won()
	{
		// Fixed pitch, so this sound never inherits the last random one.
		audio.pitch = 1;
		audio.PlayOneShot(audioWon);	
	}
	
	void Click()
	{
		audio.pitch = 1;
		audio.PlayOneShot(audioClick);	
	}
	
	void Energy()
	{
		SetRandomPitch();
		audio.PlayOneShot(audioEnergySpark);	
	}
	
	void WaterSplash2()
	{
		SetRandomPitch();
		audio.PlayOneShot(audioSplash2);
	}
	
	void Frenzy()
	{
		audio.pitch = 1;
		audio.PlayOneShot(audioFrenzy);
	}
	
	/// <summary>
	/// Range is 0.75 to 1.25: Random.value of 0.2 gives 0.85.
	/// </summary>
	public void SetRandomPitch()
	{
		audio.pitch = 1 + (-0.25f + Random.value/2);
	}
	
	/// <summary>
	/// No pitch is set here, so whatever pitch the last call set still applies.
	/// </summary>
	public void LostSpark()
	{
		audio.PlayOneShot(audioLostSparkImpact);
	}
}
