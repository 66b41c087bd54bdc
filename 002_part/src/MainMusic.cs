/*
 * Plays a looping menu clip in the MainMenu scene and, in other scenes, plays the next entry of
 * trackList once, saving its index under the "lastTrack" PlayerPrefs key so the next scene load
 * continues from it. Nothing starts unless MainScript.music is true. A once-per-second coroutine
 * moves to the next track after the current one stops, and FadeOut lowers the volume over real
 * time.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMusic : MonoBehaviour
{

	// Declare component variables
	public AudioClip mainMusic;
	private static float normalVolume = 0.6f;
	public bool music = false;
	public AudioClip[] trackList;
	public String[] trackNames;
	public int lastTrack = 0;
	public String[] musicLevelNames;
	void Start ()
	{
		lastTrack = PlayerPrefs.GetInt("lastTrack");
	if (MainScript.music == true)
		{
			
			if (Application.loadedLevelName == "MainMenu"){
				audio.clip = mainMusic;
				audio.volume = normalVolume;
				audio.Play();
				audio.loop = true;
			} else {
				// The index wraps to 0 after the last track. With four tracks, a stored 3 becomes
				// 0 and a stored 1 becomes 2.
				if (lastTrack < trackList.Length-1){
					lastTrack++;
				} else { lastTrack = 0;}
				//MAIN CAMERA GUI
				GameObject MusicTM = GameObject.Find("MusicTM");
				// This needs a scene object named MusicTM that has a TextMesh, and trackNames must
				// match trackList index for index.
				TextMesh musicTM = MusicTM.GetComponent<TextMesh>();
				musicTM.text = trackNames[lastTrack];
				//END
				audio.clip = trackList[lastTrack];
				PlayerPrefs.SetInt("lastTrack",lastTrack);
				audio.volume = normalVolume;
				audio.Play();
				audio.loop = false;
			}
			
		}
		StartCoroutine(MusicChecker());
	}
	
	void Update (){
	}
	
	

	
   IEnumerator MusicChecker() {
		int setNewTrack = 0;
        for(;;){
		
			if (!audio.isPlaying && Application.loadedLevelName != "MainMenu" && MainScript.music == true && Time.timeScale != 0) {    
				//level music
				for (int i=0; i<musicLevelNames.Length; i++){
				  if (Application.loadedLevelName == musicLevelNames[i]){
					// A track changes only every second time a check finds the source silent in a
					// listed level. That is about two seconds after it stops.
					if (setNewTrack > 0) {
						SetNextTrack();
						setNewTrack = 0;
					} else {
							setNewTrack++;
						}
					}
				}
			}
				
			yield return new WaitForSeconds (1f);
      
        }

    }
	
	void SetNextTrack() {
		//next track
			if (lastTrack < trackList.Length-1){
					lastTrack++;
			} else { lastTrack = 0;}
							
			Debug.Log("setting new track");	
			audio.clip = trackList[lastTrack];
			PlayerPrefs.SetInt("lastTrack",lastTrack);
			audio.volume = normalVolume;
			audio.Play();
			audio.loop = false;
	}
	
	public void StopMusic (){
		audio.Pause();
	}
	
	public void StartMusic (){
		Debug.Log("starting audio");
		audio.Play();
	}
	
	public void FadeOut (){
		StartCoroutine(FadeOutCo());
	}
	
	IEnumerator FadeOutCo (){
		float realTime = Time.realtimeSinceStartup;
		while (audio.volume > 0){
			// Real time keeps the fade running while timeScale is zero. The target is 0.7 minus
			// the elapsed seconds, so it reaches zero after 0.7 seconds and the loop ends.
			audio.volume = Mathf.Min(audio.volume, 0.7f - (Time.realtimeSinceStartup - realTime));
			yield return null;
		}
	}
}
