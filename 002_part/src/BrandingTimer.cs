using UnityEngine;

//Script loads the given level once the logo sound has finished playing (after at least 2 seconds).
//Any key pressed after inputResponse seconds will also load it

public class BrandingTimer : MonoBehaviour {
	private float timer;
	public float changeTime = 1.0f;
	public string level = string.Empty;
	public GameObject videoGO;
	public float inputResponse = 1.0f;//So you don't skip logo ;)
	private AudioSource mySoundGO;
	
	void Start () {
		timer = 0;
		Screen.showCursor = false;
		mySoundGO = GameObject.Find("Sound").GetComponent<AudioSource>();
	}

	void Update () {
		// Keys are ignored for the first inputResponse seconds.
		if(Input.anyKeyDown && timer > inputResponse){
			videoGO.SendMessage("Stop");
			Application.LoadLevel(level);
		}
		timer += Time.deltaTime;
		// Waits at least 2 seconds even if the sound has already ended or never started.
		if(timer > 2.0f && !mySoundGO.isPlaying){
			Application.LoadLevel(level);
		}
	}
}
