/*
 * Records the player's path during a run and plays back a previous run and a ghost run beside it.
 * It also records and plays short hint paths. While Element.firstActionPressed is true,
 * FixedUpdate stores one sample every second physics step: x, y, a rotation in the z slot, and the
 * Element.state string. In race mode the same loop moves replayGO and ghostGO through loaded
 * samples at that rate. Save writes the lists to replays/<level>.dat with BinaryFormatter and may
 * upload them through Stats, and Load reads them back. Update keeps two name tags floating above
 * the playback bodies.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


public class SaveReplay : MonoBehaviour {

	/// <summary>
	/// Samples of the current run: position x and y, with the rotation stored in z
	/// (Element.fireRotation instead of eulerAngles.z while the state is fire).
	/// </summary>
	List<Vector3> replayTransform;

	/// <summary>
	/// State string for the entry of replayTransform at the same index; both lists grow together,
	/// which SaveSerializedData relies on when it copies them using one count.
	/// </summary>
	List<string> replayExtra;

	/// <summary>
	/// Own previous run loaded from the .dat file; while it is null, nothing of it is played back.
	/// </summary>
	Vector3[] savedReplayTransform;

	string[] savedReplayExtra;


	/// <summary>
	/// Ghost run loaded from the .gho file, played back on ghostGO with the coloured textures.
	/// </summary>
	Vector3[] savedGhostTransform;

	string[] savedGhostExtra;

	//Stuff for recording hints
	List<Vector3> hintTransform;
	List<string> hintExtra;

	Vector3[] savedHintTransform;
	string[] savedHintExtra;
	/// <summary>
	/// Shared counter: the number of samples taken while recording a hint, and the playback index
	/// while playing one; StartHintRecord and PlayHint both reset it.
	/// </summary>
	int hintTimer;
	bool hintRecording = false;
	bool hintPlaying = false;

	//Others
	public GameObject replayGO;

	public GameObject ghostGO;


	/// <summary>
	/// Playback index into the saved replay and ghost arrays; it advances every second physics
	/// step, matching the recording rate.
	/// </summary>
	int timeCounter;

	/// <summary>
	/// Physics steps counted since the first action; its parity decides whether a step records and
	/// shows an exact sample or shows an interpolated midpoint.
	/// </summary>
	int fixedCounter;

	/// <summary>
	/// Last state whose texture was applied, so a texture is reassigned only when the played-back
	/// state changes.
	/// </summary>
	string lastState = string.Empty;

	string lastStateGhost = string.Empty;
	string lastStateHint = string.Empty;

	public Texture2D AirTexture;
	public Texture2D StoneTexture;
	public Texture2D IceTexture;
	public Texture2D FireTexture;

	public Texture2D AirTextureGrey;
	public Texture2D StoneTextureGrey;
	public Texture2D IceTextureGrey;
	public Texture2D FireTextureGrey;


	public GameObject TextureGO;
	public GameObject TextureGhostGO;


	/// <summary>
	/// Depth given to played-back bodies, because the recorded z component holds a rotation rather
	/// than a position.
	/// </summary>
	public float ZOffset = 2;

	float interpolationHelper = 0;

	/// <summary>
	/// Scratch position shared by replay, ghost and hint playback within one step.
	/// </summary>
	Vector3 currentVector3;
	Vector3 nextVector3;

	/// <summary>
	/// Stays null when Start finds no object tagged steamstats.
	/// </summary>
	Stats steamAPI;

	GameObject replayTMPrefab;
	TextMesh replayTM;
	TextMesh ghostTM;
	



	bool record = true;








	void Start () {

		GameObject prefab = Resources.Load("Replay") as GameObject;
		// The ghost body starts far off-screen and stays out of view until ghost playback moves
		// it.
		ghostGO = Instantiate(prefab, new Vector3(-10000,10000,0), Quaternion.identity) as GameObject;
		TextureGhostGO = ghostGO.transform.FindChild("Texture").gameObject;

		

		// Only the grey textures are loaded here; they mark the own previous run, while ghost and
		// hint playback use the coloured texture fields.
		AirTextureGrey = Resources.Load("air-grey") as Texture2D;
		StoneTextureGrey = Resources.Load("stone-grey") as Texture2D;
		IceTextureGrey = Resources.Load("ice-grey") as Texture2D;
		FireTextureGrey = Resources.Load("fire-grey") as Texture2D;


		//Nametag
		replayTMPrefab = Resources.Load("replayTM") as GameObject;
		GameObject replayTMGO = Instantiate(replayTMPrefab, new Vector3(-10000,0,0), Quaternion.identity) as GameObject;
		replayTM = replayTMGO.GetComponent<TextMesh>();

		// On the ICE and STONE levels the own-run tag shows no text.
		if (Application.loadedLevelName == "ICE" || Application.loadedLevelName == "STONE"){
			replayTM.text = string.Empty;
		}else{
			replayTM.text = "You";
		}


		replayTM.characterSize = 0.6f;


		GameObject ghostTMGO = Instantiate(replayTMPrefab, new Vector3(-10000,0,0), Quaternion.identity) as GameObject;
		ghostTM = ghostTMGO.GetComponent<TextMesh>();
		// The ghost tag shows a name stored per level under the level name followed by gtbname.
		ghostTM.text = PlayerPrefs.GetString(Application.loadedLevelName + "gtbname");
		ghostTM.characterSize = 0.6f;




		if (GameObject.FindGameObjectWithTag("steamstats")!=null){
			steamAPI = GameObject.FindWithTag("steamstats").GetComponent<Stats>();
		}


		// The lists are created here, so recording and SaveSerializedData need Start to have run
		// first.
		replayTransform = new List<Vector3>();
		replayExtra = new List<string>();

		hintTransform = new List<Vector3>();
		hintExtra = new List<string>();

		timeCounter = 0;
	}


	/// <summary>
	/// Clears earlier hint samples; FixedUpdate then adds one sample per physics step until
	/// StopHintRecord.
	/// </summary>
	void StartHintRecord(){

		Debug.Log("Starting record");

		hintTimer = 0;
		hintTransform.Clear();
		hintExtra.Clear();

		hintRecording = true;


	}

	void StopHintRecord(){

		Debug.Log("Stopping record, saving...");

		hintRecording = false;

		// Copies exactly hintTimer samples; FixedUpdate adds one entry to each list whenever it
		// increments hintTimer, so both lists hold that many.
		Vector3[] tempArray = new Vector3[hintTimer];
		string[] tempArray2 = new string[hintTimer];

		for (int i = 0; i < hintTimer; i++)
		{
			tempArray[i] = hintTransform[i];	
			tempArray2[i] = hintExtra[i];	
		}

		EasySave.windowsDataPath = Application.dataPath;
		EasySave.osxDataPath = Application.dataPath;
		// Both files go to hints/ under Application.dataPath and are overwritten on every save;
		// the .rpl file holds positions and the .ext file holds states.
		EasySave.save(tempArray,"hints/myReplay.rpl", EasySave.Mode.Overwrite);
		EasySave.save(tempArray2,"hints/myReplay.ext", EasySave.Mode.Overwrite);





	}


	/// <summary>
	/// Loads hints/&lt;hintName&gt;.rpl and .ext and restarts playback at the first sample;
	/// FixedUpdate then shows one sample per physics step, but only outside race mode.
	/// </summary>
	public void PlayHint (string hintName){
		Debug.Log("Loading Hint");
		hintTimer = 0;

		EasySave.windowsDataPath = Application.dataPath;
		EasySave.osxDataPath = Application.dataPath;

		savedHintTransform = EasySave.loadVector3Array("hints/" + hintName + ".rpl");
		savedHintExtra = EasySave.loadStringArray("hints/" + hintName + ".ext");

       
        hintPlaying = true;






	}


	void Update () {



		// During about the first 100 physics steps the tags snap to 5 units above their bodies.
		// After that, each frame moves them 60% of the remaining distance, so a tag 10 units away
		// ends 4 units away.
		if (fixedCounter > 100){


			replayTM.transform.position = Vector3.Lerp(replayTM.transform.position,replayGO.transform.position + new Vector3(0,5,0),0.6f);
			ghostTM.transform.position = Vector3.Lerp(ghostTM.transform.position,ghostGO.transform.position + new Vector3(0,5,0),0.6f);
		} else {
			replayTM.transform.position = replayGO.transform.position + new Vector3(0,5,0);
			ghostTM.transform.position = ghostGO.transform.position + new Vector3(0,5,0);
		}


	}

	void FixedUpdate () {





		// Nothing in FixedUpdate runs until the player's first action, including the counters, so
		// each recorded timeline starts at that action.
		if (Element.firstActionPressed){
			

			interpolationHelper = 0;

			// Samples are taken on even steps only, and none are taken past step 500000, which
			// caps a recording at 250000 samples.
			if (fixedCounter%2==0 && fixedCounter < 500000){

				if (Element.state != "fire"){
					
					replayTransform.Add(new Vector3(transform.position.x,transform.position.y,transform.eulerAngles.z));
				} else {
					replayTransform.Add(new Vector3(transform.position.x,transform.position.y,Element.fireRotation));
				}

				replayExtra.Add(Element.state);
			}









			if (MainScript.flag && MainScript.raceMode){
				//Playing back current replay
				if (savedReplayTransform!=null){



					

					// Playback needs a following sample to interpolate toward, so it stops one
					// sample early: with 10 samples, the last exact sample shown is index 8.
					if (savedReplayTransform.Length!=0 && savedReplayTransform.Length > timeCounter+1){

						// Even steps show the sample itself, and odd steps show the midpoint
						// toward the next sample; samples (0,0) and (2,4) give (1,2). The rotation
						// is taken from the current sample without interpolation.
						if (fixedCounter%2==0){
							currentVector3 = new Vector3(savedReplayTransform[timeCounter].x, savedReplayTransform[timeCounter].y, ZOffset);
						
						} else {
							Vector3 v3help = savedReplayTransform[timeCounter] + (savedReplayTransform[timeCounter+1] - savedReplayTransform[timeCounter])/2;
						
							currentVector3 = new Vector3(v3help.x, v3help.y, ZOffset);
						}







						replayGO.transform.position = currentVector3;






						replayGO.transform.eulerAngles = new Vector3(0,0,savedReplayTransform[timeCounter].z);



						// An unknown state string leaves the current texture unchanged, but
						// lastState still takes its value.
						if (lastState != savedReplayExtra[timeCounter]){


                        switch (savedReplayExtra[timeCounter])
                        {
                            case ("air"):
                                TextureGO.renderer.material.mainTexture = AirTextureGrey;
                                break;
                            case ("fire"):
                                TextureGO.renderer.material.mainTexture = FireTextureGrey;
                                break;
                            case ("stone"):
                                TextureGO.renderer.material.mainTexture = StoneTextureGrey;
                                break;
                            case ("ice"):
                                TextureGO.renderer.material.mainTexture = IceTextureGrey;
                                break;
                        }
				
						lastState = savedReplayExtra[timeCounter];





						}
					}else{
						//no replay, hide element object
						if (TextureGO.renderer.enabled){
						TextureGO.renderer.enabled = false;
					}
					}

				}
			
			
			//Playing back ghost
			if (MainScript.ghosts){

				// Ghost playback sits inside the race-mode block, so it runs only when
				// MainScript.flag and raceMode are also set; it shares timeCounter and the
				// midpoint scheme with the own replay.
				if (savedGhostTransform!=null){

					if (savedGhostTransform.Length!=0 && savedGhostTransform.Length > timeCounter+1){

						if (fixedCounter%2==0){
							currentVector3 = new Vector3(savedGhostTransform[timeCounter].x, savedGhostTransform[timeCounter].y, ZOffset);
							
						} else {
							Vector3 v3help = savedGhostTransform[timeCounter] + (savedGhostTransform[timeCounter+1] - savedGhostTransform[timeCounter])/2;
							
							currentVector3 = new Vector3(v3help.x, v3help.y, ZOffset);
						}
						ghostGO.transform.position = currentVector3;
						
						
						ghostGO.transform.eulerAngles = new Vector3(0,0,savedGhostTransform[timeCounter].z);
						





						if (lastStateGhost != savedGhostExtra[timeCounter]){
							switch (savedGhostExtra[timeCounter]){
							case ("air"):
								TextureGhostGO.renderer.material.mainTexture = AirTexture;
								break;
							case ("fire"):
								TextureGhostGO.renderer.material.mainTexture = FireTexture;
								break;
							case ("stone"):
								TextureGhostGO.renderer.material.mainTexture = StoneTexture;
								break;
							case ("ice"):
								TextureGhostGO.renderer.material.mainTexture = IceTexture;
								break;
							}
							
							lastStateGhost = savedGhostExtra[timeCounter];
						}

					}else{
						//no ghost replay, hide element object
						if (TextureGhostGO.renderer.enabled){
						TextureGhostGO.renderer.enabled = false;
					}
					}
				}
			}
		}
			// The counter moves before the parity test below. After an even step shows sample n,
			// fixedCounter is odd, so timeCounter holds. The following odd step draws the
			// midpoint, and only then does timeCounter move to n+1.
			fixedCounter ++;


		// Hint playback moves replayGO one sample per physics step without interpolation and shows
		// the coloured textures.
		if (hintPlaying && !MainScript.raceMode) {
            if (hintTimer < savedHintTransform.Length)
            {
                currentVector3 = new Vector3(savedHintTransform[hintTimer].x, savedHintTransform[hintTimer].y, ZOffset);
                replayGO.transform.position = currentVector3;

                replayGO.transform.eulerAngles = new Vector3(0, 0, savedHintTransform[hintTimer].z);



                if (lastStateHint != savedHintExtra[hintTimer])
                {

                    switch (savedHintExtra[hintTimer])
                    {
                        case ("air"):
                            TextureGO.renderer.material.mainTexture = AirTexture;
                            break;
                        case ("fire"):
                            TextureGO.renderer.material.mainTexture = FireTexture;
                            break;
                        case ("stone"):
                            TextureGO.renderer.material.mainTexture = StoneTexture;
                            break;
                        case ("ice"):
                            TextureGO.renderer.material.mainTexture = IceTexture;
                            break;
                    }

                    lastStateHint = savedHintExtra[hintTimer];
                }


                hintTimer++;
            }
            else
            {
                // When the hint ends, the body is parked off-screen.
                hintPlaying = false;
                replayGO.transform.position = new Vector3(-1000, -1000, 0);
            }
        }


        if (fixedCounter % 2 == 0)
        {
            timeCounter++;
        }



        // Hint recording samples every physics step, twice the rate of run recording.
        if (hintRecording)
        {
            if (Element.state != "fire")
            {

                hintTransform.Add(new Vector3(transform.position.x, transform.position.y, transform.eulerAngles.z));
            }
            else
            {
                hintTransform.Add(new Vector3(transform.position.x, transform.position.y, Element.fireRotation));
            }

            hintExtra.Add(Element.state);
            hintTimer++;
        }
	}
}


	public void Save(bool upload){




		SaveSerializedData(upload);
		
	}

	/// <summary>
	/// The own run is always reloaded; the ghost is loaded only when MainScript.ghosts is set.
	/// </summary>
	public void Load(){





		LoadSerializedData();

		if (MainScript.ghosts){
			LoadSerializedDataFromSteam();
		}
			
	}




	public void SaveSerializedData(bool upload){



		Vector3[] ReplayArray = new Vector3[replayTransform.Count];
		string[] ReplayExtraArray = new string[replayExtra.Count];

		for (int i = 0; i < replayTransform.Count; i++)
		{

			ReplayArray[i] = replayTransform[i];	
			ReplayExtraArray[i] = replayExtra[i];	

		}


		ReplayData replayData = new ReplayData(ReplayArray,ReplayExtraArray);




		// The replays folder under Application.dataPath is created on the first save.
		if (!Directory.Exists (Application.dataPath + "/replays")) {
			Directory.CreateDirectory (Application.dataPath + "/replays");
		}



		// FileMode.Create replaces any earlier file for this level, so only the latest saved run
		// is kept.
		Stream stream = File.Open(Application.dataPath + "/replays/"+Application.loadedLevelName + ".dat", FileMode.Create);
		BinaryFormatter bformatter = new BinaryFormatter();
		bformatter.Serialize(stream, replayData);
		stream.Close();

		Debug.Log("Replay saved to disk: " + Application.dataPath + "/replays/"+Application.loadedLevelName + ".dat");







		if (MainScript.ghosts){
		if (upload){

			// An upload needs ghosts on, upload true and a run under 100000 physics steps; the
			// cloud file name ends in .stm rather than .dat.
			if (File.Exists (Application.dataPath + "/replays/"+Application.loadedLevelName + ".dat") && fixedCounter < 100000) {
				Debug.Log("Uploading to Cloud");
				steamAPI.UploadToCloud (Application.loadedLevelName + ".stm", System.IO.File.ReadAllBytes (Application.dataPath + "/replays/" + Application.loadedLevelName + ".dat"));
			} else {

				Debug.Log("replay path invalid");

			}
			
		}else{
			Debug.Log("Not uploading ghost");
		}
		}

	}

	public void UploadGhostToSteam(){

		
	}

	public void LoadSerializedData(){


		// When the replays folder is missing, the arrays keep whatever they held; when only the
		// file is missing, they are cleared, which turns playback off.
		if (Directory.Exists (Application.dataPath + "/replays")) {

					if (File.Exists (Application.dataPath + "/replays/"+Application.loadedLevelName + ".dat")) {

						ReplayData replayData;
						using (Stream stream = File.Open(Application.dataPath + "/replays/"+Application.loadedLevelName + ".dat", FileMode.Open)) {
						BinaryFormatter bformatter = new BinaryFormatter();

						replayData = bformatter.Deserialize (stream) as ReplayData;
						stream.Close();
						}
						savedReplayTransform = replayData.GetReplayTransform ();
						savedReplayExtra = replayData.GetReplayExtra ();


					} else {
						savedReplayTransform = null;
						savedReplayExtra = null;
					}
				
		}

	}



	public void LoadSerializedDataFromSteam(){
		if (Directory.Exists (Application.dataPath + "/replays")) {


			// The ghost file name uses the lowercased level name with a .gho extension, unlike the
			// .dat file.
			if (File.Exists (Application.dataPath + "/replays/"+Application.loadedLevelName.ToLower() + ".gho")) {
				
				ReplayData replayData;
				using (Stream stream = File.Open(Application.dataPath + "/replays/"+Application.loadedLevelName.ToLower() + ".gho", FileMode.Open)) {
				BinaryFormatter bformatter = new BinaryFormatter();
				replayData = bformatter.Deserialize (stream) as ReplayData;
				stream.Close();
				}
				savedGhostTransform = replayData.GetReplayTransform ();
				savedGhostExtra = replayData.GetReplayExtra ();


			} else {
				savedGhostTransform = null;
				savedGhostExtra = null;
			}
		}




		
	}

}
