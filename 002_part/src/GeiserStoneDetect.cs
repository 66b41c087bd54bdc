using UnityEngine;

/// <summary>
/// Launches the player upward after they rest in the trigger for gTime seconds while Element.state
/// is "stone". Entering pauses the particle emission and starts the timer; leaving restores
/// emission and cancels.
/// </summary>
public class GeiserStoneDetect : MonoBehaviour
{
	public ParticleSystem PE;
	public GameObject superPE;
	float gTimer;
	bool onGeiser = false;
	GameObject player;
	GameObject mainAudioGO;
	
	public float gTime = 4; 
	public float gPower = 16;

	void Start ()
	{
		// Player and MainAudio are looked up once here, so both must exist at scene start.
		player = GameObject.FindGameObjectWithTag("Player");
		mainAudioGO = GameObject.Find("MainAudio");
	}
	
	
	void Update ()
	{
		if (onGeiser)
		{
			gTimer += Time.deltaTime;
			if (gTimer >= gTime)
			{
				player.SendMessage("SetVelocity", new Vector3(0, gPower, 0));
				// cameraShake
			    ThinksquirrelSoftware.Utilities.CameraShake.Shake();
				mainAudioGO.SendMessage("GeyserSplash");
				Debug.Log("creating supergeiser" + Time.time);
				GameObject curPE1;
				curPE1 = Instantiate(superPE, transform.position, Quaternion.identity) as GameObject;
				curPE1.transform.localEulerAngles = new Vector3(-90, 0, 0);
				// Clearing onGeiser makes each entry fire at most one burst; emission stays off
				// until exit.
				gTimer = 0;
				onGeiser = false;
				
			}
		}
	}
	
	void OnTriggerEnter(Collider myCol)
	{
		// Any collider entering counts; only the state string is checked.
		if (Element.state == ("stone"))
		{		
			PE.enableEmission = false;
			onGeiser = true;
		}
	}
	
	void OnTriggerExit(Collider myCol)
	{
		PE.enableEmission = true;
		onGeiser = false;
		gTimer = 0;
	}
}
