/*
 * Runs the main-menu scene as a state machine kept in a static state field: 0 waits for any key, 1
 * is the main bar, 2 is name entry, 3 is ready to start, 4 is the race grid, 5 is credits, 6 is
 * options, 7 is quit confirmation, 8 is race details and 9 is start-level choice. Update polls
 * keyboard and joystick for the current state and calls the Pressed, Load and Back methods, which
 * set the state and slide panels with iTween. Many of them clear mouseFree until an iTween
 * onComplete calls SetMouseFree, and the handlers for states 1, 2 and 4 to 8 ignore input while it
 * is false. The highlight is an index into buttonsTM that SelectButton moves. Progress comes from
 * PlayerPrefs keys built from level names, and the race details panel fills in as
 * ReceivedHighScore, ReceivedGhostData, ReplayDownloaded and EmptyReplay are called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
	public TextMesh anykeyTM;
	public GameObject menuBar;	
	public GameObject textPivot;
	public GameObject inputGO;
	public GameObject confirmGO;
	public GameObject continueGO;
	public TextMesh inputTM;
	public GameObject RaceModeGO;
	/// <summary>
	/// Brightness component on the main camera; Start sets it to -100 before fading to 0, and
	/// ChangeBrightness eases it toward a target.
	/// </summary>
	CC_BrightnessContrastGamma myBCG;
	GameObject mainAudioGO;
	/// <summary>
	/// Set by PressedConfirm; the next key press seen in Update clears it and starts the PREQUEL
	/// load, so the game starts once.
	/// </summary>
	bool readyToStart;
	
	public GameObject plane3D;
	public Material goldStar,silverStar,bronzeStar;
	
	public GameObject narTextGO;
	
	public GameObject creditsGO,optionsGO,controlsGO;
	
	//loading vars
	public GameObject loaderGO;
	public TextMesh loaderTM;
	public TextMesh loadingTM;
	/// <summary>
	/// Index into buttonsTM of the highlighted entry: 0 to 4 are the main bar, 5 is the race-grid
	/// back button, 6 to 21 are the race thumbs, 22 to 27 are options, 30 is credits, 31 and 32 are
	/// quit and back, and 40 to 42 are the race-details buttons.
	/// </summary>
	int selectedButton;
	
	public GameObject videoGO,controlsHelpGO;
	public GameObject mainMusicGO;
	
	public GameObject quitGO;
	/// <summary>
	/// Static gate for menu input: it is cleared when a panel starts sliding and set again by
	/// SetMouseFree when the slide's onComplete fires, so a key press cannot act on a panel that is
	/// still moving.
	/// </summary>
	public static bool mouseFree = true;
	public GameObject stageDetailsGO,loadingStageDetailsGO;
	public TextMesh resolutionValueTM,fullscreenValueTM,musicValueTM,qualityValueTM,soundValueTM;
	public TextMesh playerValueTM,ghostValueTM;
	public TextMesh startingLevelSelectTM,startingLevelValueTM;
	public TextMesh extraTextTM;
	public TextMesh raceTM;
	public TextMesh[] buttonsTM;
	public Font blackFont,colorFont;
	public Material blackFontMaterial,colorFontMaterial;
	public GameObject selectedImageGO;
	
	/// <summary>
	/// Filled by GetResolutions from Screen.resolutions; ChangeResolution cycles
	/// selectedResolutionID through it.
	/// </summary>
	Resolution[] resolutions;
	/// <summary>
	/// Index of the entry matching the current screen size; it is only written when a match exists.
	/// </summary>
	int currentResolutionID;
	/// <summary>
	/// Index shown on the resolution label; it starts equal to currentResolutionID and wraps to 0
	/// after the last entry.
	/// </summary>
	int selectedResolutionID;
	/// <summary>
	/// Known player names: loaded from the saved PlayerList offline, or holding just the Steam
	/// name; ChangePlayer cycles through it and PressedConfirm appends new names.
	/// </summary>
	List<string> players;
	
	//startup vars
	public bool continuePossible;
	
	//race vars
	int raceLine = 1;
	public TextMesh detailsLevelNameTM,detailsGhostTimeTM,detailsGhostTimeNameTM,detailsYourTimeTM,detailsFriendsTimeTM,detailsGlobalTimeTM,detailsHiddenSparksTM,detailsGlobalTimeNameTM,detailsFriendsTimeNameTM, loadingStageDetailsTM;
	public string[] detailsLevelNames;
	/// <summary>
	/// Per-level arrays indexed by a level's position in detailsLevelNames; their size of 16
	/// matches the 16 race thumbs, buttons 6 to 21.
	/// </summary>
	float[] detailsGhostTimes = new float[16];
	float[] detailsYourTimes = new float[16];
	float[] detailsFriendTimes = new float[16];
	string[] detailsFriendTimesNames = new string[16];
	float[] detailsGlobalTimes = new float[16];
	string[] detailsGlobalTimesNames = new string[16];
	int[] detailsHiddenSparks = new int[16];
	public GameObject detailsThumbGO;
	public Material[] levelMats;
	/// <summary>
	/// Level key of the open race-details panel; the ghost callbacks use it to build PlayerPrefs
	/// keys such as the level name plus "ghost".
	/// </summary>
	public string currentLevelSelected = string.Empty;
	/// <summary>
	/// Button to reselect when race details close; OpenRaceDetails sets it to the level's index
	/// plus 6, so index 0 maps to button 6.
	/// </summary>
	public int lastSelectedRace = 6;
	
	//blur
	public GameObject blurCamera;
	BlurEffect cameraBlur;
	
	//level select
	public string[] levelNames;
	/// <summary>
	/// Index into levelNames for the start-level choice; index 0 starts the PREQUEL scene.
	/// </summary>
	int levelNameSelected;
	/// <summary>
	/// Count of flagged levels from levelNames index 4 on, worked out in Start; the choice can
	/// reach index maxLevelSelected + 4, and never more than 19.
	/// </summary>
	int maxLevelSelected;
	
	//secret string
	private string secretString = string.Empty;
	/// <summary>
	/// Characters allowed in a typed player name: ASCII letters, digits, space, underscore, hyphen
	/// and '@'; anything else typed in state 2 is dropped.
	/// </summary>
	private HashSet<char> validChars = new HashSet<char>()
    {
        'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't', 'u', 'v', 'w', 'x', 'y','z',
        'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z',
        ' ', '_', '-', '1', '2', '3', '4', '5', '6', '7', '8', '9', '0','@'
    };
	
	//steamstats
	Stats steamAPI;
	/// <summary>
	/// Phase of the two-step score download: 0 means the next ReceivedHighScore carries the global
	/// best, and 1 means it carries the friends' best, after which it returns to 0.
	/// </summary>
	public int receivedHighScores;
	/// <summary>
	/// False while race stats are loading; StartRacePressed refuses to start until a completion
	/// path sets it back to true, and CheckGhostDownloadProgress stops looping once it is true.
	/// </summary>
	public bool raceStatsDownloaded = true;
	/// <summary>
	/// Set to 10 when race details open and raised to 10 or 20 as scores arrive.
	/// </summary>
	float inetCountdown = 4.0f;
	/// <summary>
	/// Set when a leaderboard request starts, and cleared by each path that ends loading.
	/// </summary>
	bool inetCheck;
	
	//state
	static int state;

	/// <summary>
	/// Sets up the scene in order: Steam name, persistent music, blur, fade-in, continue
	/// availability, initial highlight, player list, stars, then either the any-key screen or a
	/// direct jump into a menu state. Because state is static, it keeps its value across scene
	/// loads, which is why only the first start sets it to 0 here.
	/// </summary>
	void Start ()
	{
		//audio
		AudioListener.volume = 1f;

        // With Steam, the player name comes from the Stats component on the object tagged
        // steamstats, which later code reaches through steamAPI.
        if (MainScript.steam)
        {
            steamAPI = GameObject.FindGameObjectWithTag("steamstats").GetComponent<Stats>();
	
	        MainScript.playerName = steamAPI.GetUserName();
            Debug.Log("Got Username:" + MainScript.playerName);
        }
		
		//music
		if(GameObject.Find("MainMusic") == null)
		{
			// On the first menu load this scene's music object is renamed, tagged and kept alive
			// across scene loads; on later loads a persistent copy already exists, so this one is
			// destroyed and the kept one is re-run through its Start message.
			mainMusicGO.name = "MainMusic";
			DontDestroyOnLoad(mainMusicGO);
			mainMusicGO.tag = "mainmusic";
		}
		else
		{
			Destroy(mainMusicGO);
			mainMusicGO = GameObject.FindGameObjectWithTag("mainmusic");
			GameObject.FindGameObjectWithTag("mainmusic").SendMessage("Start");
		}
		
		// The blur component is fetched only at HIGH quality, and every later use of cameraBlur is
		// behind the same check.
		if(MainScript.quality == "HIGH")
		{
			// Blur starts off and is turned on only while race details are open.
			cameraBlur = blurCamera.GetComponent<BlurEffect>();
			cameraBlur.enabled = false;
		}
		
		mouseFree = true;
		
		Screen.showCursor = false;
		mainAudioGO = GameObject.Find("MainAudio");
		narTextGO = GameObject.Find("NarText");
		// The camera starts fully dark at brightness -100, and MainScript.CameraFade(0,2) brings
		// it back to 0.
		myBCG = Camera.mainCamera.GetComponent<CC_BrightnessContrastGamma>();
		myBCG.brightness = -100f;
		MainScript.CameraFade(0,2);
		
		
		//the offline version's player, whose level continue shows
		if(MainScript.steam == false && PlayerPrefs.GetString("playername") != string.Empty)
			MainScript.playerName = PlayerPrefs.GetString("playername");
		//if there is a value in continue, show the continue button
		if(PlayerPrefs.GetString("currentlevel" + MainScript.playerName) == "MainMenu" || PlayerPrefs.GetString("currentlevel" + MainScript.playerName) == string.Empty)
		{
			// Continue needs a saved level other than "MainMenu" under the key "currentlevel" plus
			// the player name; for the name Ann that key is "currentlevelAnn".
			continuePossible = false;
		}
		else
		{
			continuePossible = true;
		}
		
		Debug.Log("continuePossible:" + continuePossible + " currentlevel:" + PlayerPrefs.GetString("currentlevel" + MainScript.playerName));
		
		// Offline, the initial highlight depends on whether a player name was stored; with Steam
		// it depends only on continuePossible.
		if(MainScript.steam == false)
		{
			//check if there are players registered
			if(PlayerPrefs.GetString("playername") == string.Empty)
			{
				Debug.Log("no user found");
				// With no stored name, New Game (button 1) is highlighted, because SelectButton(0)
				// does nothing offline without a name.
				SelectButton(1);
			}
			else
			{
				anykeyTM.text = "Welcome " + MainScript.playerName + ", press any key to continue...";
				Debug.Log("Playername: " + PlayerPrefs.GetString("playername"));
				//selected button = 0
				if(continuePossible == true)
				{
					// When continue is possible the continue button is pulled 1.5 units forward on
					// z, as well as being highlighted.
					continueGO.transform.localPosition += new Vector3(0,0,-1.5f);
					SelectButton(0);
				}
				else
				{
					SelectButton(1);
				}
			}
		}
		else
		{
			Debug.Log("steamworksconnection: " + Steamworks.steamConnection);
			
			// A null name means the Steam lookup gave nothing back, so an error prompt replaces
			// the welcome text.
			if(MainScript.playerName == null)
			{
				anykeyTM.text = "Error contacting steam, press any key to continue...";
			}
			else
			{
				anykeyTM.text = "Welcome " + MainScript.playerName + ", press any key to continue...";
			}
			//selected button = 0
			if(continuePossible == true)
			{
				continueGO.transform.localPosition += new Vector3(0,0,-1.5f);
				SelectButton(0);
			}
			else
			{
				SelectButton(1);
			}
		}
		
		
		//check users for offline version
		if(MainScript.steam == false)
		{
			//for making savegames compatible with web and windows
			EasySave.windowsDataPath = string.Empty;
			// Both EasySave paths are emptied before the player list is read; PressedConfirm does
			// the same before saving it.
			EasySave.osxDataPath = string.Empty;
			players = new List<string>();
			string[] mySavedPlayers;
			//load playernames
			mySavedPlayers = EasySave.loadStringArray("PlayerList");
			
			//check if a playerlist is available
			if(mySavedPlayers !=null){
				// Each saved name is copied into players in stored order, which is the order
				// ChangePlayer cycles through.
				for(int i = 0; i< mySavedPlayers.Length;i++)
				{
					Debug.Log("user found: " + mySavedPlayers[i]);
					players.Add(mySavedPlayers[i]);
				}
			}
		
			// The player label is filled only when at least one saved name exists; otherwise it
			// keeps its scene text.
			if(players.Count > 0)
			{
				playerValueTM.text = MainScript.playerName;
			}
		}
		else
		{
			//username got from steam
			players = new List<string>();
			players.Add(MainScript.playerName);
			playerValueTM.text = MainScript.playerName;
		}
		
		// Stars are built from the stored flags before any menu is shown.
		CreateStars();
			
		
		//show animation or not
		if(MainScript.firstStart == false){
			
			// On a return to the menu the any-key screen is skipped: the cursor is shown and
			// credits, race mode or the main bar opens at once.
			Screen.showCursor = true;
			
			// MainScript.showCredits set from another scene reopens the credits here.
			if(MainScript.showCredits == true)
			{
				PressedCredits();
			}
			//instantRaceMode
			if(MainScript.menuMode == "racemode"){
				// The request is cleared before it is handled, so the next menu load opens the
				// main bar instead of the race grid again.
				MainScript.menuMode = string.Empty;
				InstantRaceMode();
			}
			else
				ChangeToState(1);
		}
		else
		{
			// First start stays in state 0 until a key is pressed, and firstStart is cleared so
			// later loads skip this screen.
			state = 0;
			MainScript.firstStart = false;
		}
		
		//get the current progress from playerprefs
		StartCoroutine(StagesInfoDelayed());
		
		// Counts levels from index 4 on that carry a gold, silver or bronze flag; with three
		// flagged levels maxLevelSelected is 3, so the start-level choice can reach index 7.
		for(int i = 4;i<levelNames.Length;i++)
		{
			//max level available is the one that has a flag
			string str = PlayerPrefs.GetString((levelNames[i]) + "flag");
			
			//next level is the one without a flag
			if(str == "silver" || str == "gold" || str == "bronze"){
				maxLevelSelected++;
			}
		}
		
		Debug.Log("Maximum level: " + maxLevelSelected);
		
		//internet connection checker
		StartCoroutine(InetChecker());
		
		//set the new game starting level selection
		SetNewGameLastPlayedLevel();
	}
	
	/// <summary>
	/// Refreshes the per-level caches: the best time is the float stored under the level name,
	/// which is 0 when none is stored, and the hidden-spark count is how many of the keys ending
	/// "lostspark1" and "lostspark2" hold 1.
	/// </summary>
	public void GetStagesInfo()
	{
		for(int i = 0; i<detailsLevelNames.Length; i++)
		{
			// Writes into the 16-slot arrays by detailsLevelNames index, so that list must hold no
			// more than 16 names.
			detailsYourTimes[i] = PlayerPrefs.GetFloat(detailsLevelNames[i]);
			int myHiddenSparks = 0;
			//get hidden sparks info
			for(int j = 1;j<=2;j++)
			{
				// For example, if "S1L1lostspark2" is 1 and "S1L1lostspark1" is unset, S1L1 counts
				// 1 of 2.
				if(PlayerPrefs.GetInt(detailsLevelNames[i]+ "lostspark" + j) == 1)
				{
					myHiddenSparks++;
				}
			}
			detailsHiddenSparks[i] = myHiddenSparks;
		}
	}
	
	/// <summary>
	/// Runs GetStagesInfo one second after Start rather than inside it.
	/// </summary>
	public IEnumerator StagesInfoDelayed()
	{
		yield return new WaitForSeconds(1f);
		GetStagesInfo();
	}
	
	/// <summary>
	/// Moves the highlight. Button 0 needs a stored name or Steam. Buttons below 6 or above 21 swap
	/// to the black font and material. Race thumbs 6 to 21 react only in state 4, where the
	/// selection image is parented to the thumb's text and the thumb is pulled 1 unit forward. In
	/// any other state, indices 6 to 21 change nothing.
	/// </summary>
	public void SelectButton(int button)
	{
		//action for pressed hud names
		if(button == 0){
			// When this check fails, the previous highlight and selectedButton stay unchanged.
			if(PlayerPrefs.GetString("playername") != string.Empty || MainScript.steam == true)
			{
				ResetButtons();
				selectedButton = button;
				buttonsTM[button].renderer.material = blackFontMaterial;
				buttonsTM[button].font = blackFont;
			}
		}
		else if(button < 6 || button > 21)
		{
			// Every entry is reset first, so only one text mesh shows the black font at a time.
			ResetButtons();
			selectedButton = button;
			buttonsTM[button].renderer.material = blackFontMaterial;
			buttonsTM[button].font = blackFont;
			// The back button of the race grid also parks the selection image at x = 20, the
			// position used elsewhere to take it off the thumbs.
			if(button == 5)
			{
				selectedImageGO.transform.position = new Vector3(20,0,0);
			}
		}
		else if(button >= 6 && state == 4)
		{
			// Thumbs keep their color font; the selection image placed on the thumb at local z = 1
			// marks the choice instead.
			ResetButtons();
			selectedImageGO.transform.parent = buttonsTM[button].transform;
			selectedImageGO.transform.localPosition = new Vector3(0,0,1);
			// ResetButtons puts every thumb back to z = 0 first, so this -1 offset does not build
			// up over repeated moves.
			buttonsTM[button].transform.parent.localPosition += new Vector3(0,0,-1);
			selectedButton = button;
		}
	}
	
	/// <summary>
	/// Returns every entry in buttonsTM to the color font and material; for entries whose parent is
	/// tagged levelthumb, it also zeroes the parent's local z and keeps x and y.
	/// </summary>
	public void ResetButtons()
	{
		//reset rest of titles
		foreach( TextMesh child in buttonsTM)
		{
			child.renderer.material = colorFontMaterial;
			child.font = colorFont;
			
			//apply changes to thumbs if necessary
			if(child.transform.parent.tag == "levelthumb")
			{
				// Only z is reset, so thumb layout in x and y is left as placed in the scene.
				child.transform.parent.localPosition = new Vector3(child.transform.parent.localPosition.x,child.transform.parent.localPosition.y,0);
			}
		}
	}
	
	/// <summary>
	/// Parks the selection image at x = 20, the same spot SelectButton uses for the back button.
	/// </summary>
	public void BackgroundTrigger()
	{
		//disable image
		selectedImageGO.transform.position = new Vector3(20,0,0);
	}
	
	/// <summary>
	/// For each object tagged levelthumb, creates a star quad offset from it and picks gold, silver
	/// or bronze from the PlayerPrefs value under the thumb's name plus "flag". Without a flag, the
	/// star is hidden and the thumb is darkened.
	/// </summary>
	public void CreateStars()
	{
		// Fixed world offset of each star from its thumb's position.
		Vector3 StarOffset = new Vector3(-1.2f,-0.5f,-0.5f);
		GameObject[] myThumbs = GameObject.FindGameObjectsWithTag("levelthumb");	
		
		for(int i = 0;i<myThumbs.Length;i++)
		{
			//create a star depending on the story progress

			string flag = PlayerPrefs.GetString((myThumbs[i].name) + "flag");
			// A new star is created on every call, so repeated calls stack stars on the thumbs.
			GameObject go = Instantiate(plane3D,myThumbs[i].transform.position + StarOffset, Quaternion.identity) as GameObject;
			// The thumb is reset to white first, so only unflagged thumbs end up dark.
			myThumbs[i].renderer.material.color = new Color(1,1,1,1);
			//set material accordingly and add blackbg to star
			if(flag == "gold")
			{
				go.renderer.material = goldStar;
			}
			else if(flag == "silver")
			{
				go.renderer.material = silverStar;
			}
			else if(flag == "bronze")
			{
				go.renderer.material = bronzeStar;
			}
			else
			{
				//add disableStar
				go.renderer.enabled = false;
				
				//disable thumb
				myThumbs[i].renderer.material.color = new Color(0.03f,0.03f,0.03f,1);
			}
			
			// Scale is set before parenting; assigning Transform.parent keeps world scale, so the
			// star stays 0.5 by 0.5 in world space whatever the thumb's scale.
			go.transform.localScale = new Vector3(0.5f,0.5f,1);
			// Parenting makes the star move with its thumb when SelectButton pulls the thumb
			// forward.
			go.transform.parent = myThumbs[i].transform;
		}
	}
	
	/// <summary>
	/// Eases camera brightness to a target; each frame's step is the elapsed time divided by
	/// duration, so motion starts at zero and speeds up. With duration 2, after one second each
	/// frame moves brightness by 0.5.
	/// </summary>
	public IEnumerator ChangeBrightness(float to, float duration)
	{
		float timeHelper = 0;
		
		// The loop ends on exact equality, which MoveTowards reaches once the step covers the
		// remaining gap.
		while(myBCG.brightness != to)
		{
			// On the first frame timeHelper is 0, so brightness does not move until the next
			// frame.
			myBCG.brightness = Mathf.MoveTowards(myBCG.brightness, to, timeHelper/duration);
			timeHelper +=Time.deltaTime;
			yield return null;
		}
	}
	
	/// <summary>
	/// Rolls the credits as timed lines sent to the narrator object. Every send and every wait is
	/// guarded by MainScript.showCredits, so once LoadEndCredits clears that flag nothing more is
	/// added. LoadCredits starts it by name so that StopCoroutine("Credits") can stop it.
	/// </summary>
	public IEnumerator Credits()
	{
		// Gives the credits panel two seconds to slide in before the first line.
		yield return new WaitForSeconds(2f);
		//print credits with sound through the narrator
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Thanks for playing");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(1f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","ELEMENT4L");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(5f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine"," ");
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","A GAME BY");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(1f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Alex Morgan");
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","@SampleHandle");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(5f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine"," ");
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","MUSIC BY");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(1f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Jordan Lake - Night Forest");
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","musician.example");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(5f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine"," ");
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","ADDITIONAL GRAPHICS BY");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(1f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Robin Hale");
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","www.artist.example");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(5f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine"," ");
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","COPYWRITERS");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(1f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Sam Carter - Lee Brooks");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(5f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine"," ");
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","THANKS TO");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Kim & Lou");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2F);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","My friends & family");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2F);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Pat \"Nimbus\" Novak");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Chris Dale - Sample Games");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Drew Parker - Valve");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Our beta-testers");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","The indie game community");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","The unity community");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","You");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Freesound.org:");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","user01 - user02 - user03");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","user04 - user05 - user06");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","user07 - user08 - user09");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","user10 - user11 - user12");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","user13 - user14");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(5f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine"," ");
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","IN MEMORY OF");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(2f);
		}
		if(MainScript.showCredits == true)
		{
			narTextGO.SendMessage("AddLine","Lola Morgan - 2012");
		}
		if(MainScript.showCredits == true)
		{
			yield return new WaitForSeconds(5f);
		}
		if(MainScript.showCredits == true)
		{
			// Reaching the end of the list closes the credits the same way a key press does.
			EndCredits();
		}
	}
	
	
	/// <summary>
	/// Polls input once per frame. Each state block checks state separately, so a block that
	/// changes state can let a later block in the same frame see the new state.
	/// </summary>
	void Update ()
	{
		//joystick controls
		if(Input.GetAxisRaw("Horizontal") == 0)
		{
			// A joystick axis must return to 0 before it can move the highlight again, so holding
			// a stick moves one step instead of one step per frame.
			MainScript.joystickResetH = true;
		}
		
		if(Input.GetAxisRaw("Vertical") == 0)
		{
			MainScript.joystickResetV = true;
		}
		
		//state 0 - push button in the beginning
		if(state == 0)
		{
			// The first key press leaves the title prompt; ChangeToState slides the bar in, and
			// mouseFree stays false until that slide completes.
			if(Input.anyKeyDown)
			{
				mainAudioGO.SendMessage("Click");
				
				ChangeToState(1);
				Screen.showCursor = true;
				mouseFree = false;
			}
		}
		//main menu
		if(state == 1 && mouseFree == true)
		{
			//keyboard
			if(Input.GetKeyDown("left") || (Input.GetAxisRaw("Horizontal") == -1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				// Left stops at button 1 when there is no continue and at button 0 otherwise.
				if(continuePossible == false)
				{
					if(selectedButton > 1)
					{
						SelectButton(selectedButton-1);
					}
					else if(selectedButton > 5)
					{
						SelectButton(3);
					}
				}
				else
				{
					if(selectedButton > 0)
					{
						SelectButton(selectedButton-1);
					}
					else if(selectedButton > 5)
					{
						SelectButton(3);
					}
				}
			}
			if(Input.GetKeyDown("right") || (Input.GetAxisRaw("Horizontal") == 1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				// Right goes up to button 4, the quit entry.
				if(selectedButton < 4)
				{
					
					SelectButton(selectedButton+1);
				}
				else if(selectedButton > 5)
				{
					SelectButton(3);
				}
			}
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Select"))
			{
                if (mouseFree)
                {
                    // Return or Select activates the highlighted main-bar entry: 0 continue, 1 new
                    // game, 2 race mode, 3 options, 4 quit.
                    switch (selectedButton)
                    {
                        case 0:
                            PressedContinue();
                            break;
                        case 1:
                            StartCoroutine(PressedNewGame());
                            break;
                        case 2:
                            PressedRaceMode();
                            break;
                        case 3:
                            PressedOptions();
                            break;
                        case 4:
                            Quit();
                            break;
                    }
                }
			}
			
			// Typed characters build a short buffer: 'b' restarts it and other characters are
			// appended up to 20 in length. Typing "xbonus" gives "x", then "b", then "bonus",
			// which turns on race mode and loads the BlackBonus scene.
			foreach (char c in Input.inputString)
			{
				if(c == "b"[0])
				{
					secretString = "b";
				}
				else
				{
					if(secretString.Length < 20)
					{
						secretString += c;
					}
				}
				if(secretString == "bonus")
				{
					MainScript.raceMode = true;
					Application.LoadLevel("BlackBonus");
				}
			}
		}
		//options menu
		if(state == 6  && mouseFree == true)
		{
			// Escape leaves options; Return acts on key release here, while the other menus act on
			// key press.
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Escape"))
			{
				BackFromOptions();
			}
			// Enter on 22 returns to the main bar, on 23 opens the web page through steamAPI, and
			// on 24 opens the credits.
			if(Input.GetKeyUp(KeyCode.Return) || Input.GetButtonDown("Select"))
			{
				switch(selectedButton)
				{
					case 22:
						SaveOptions();
						break;
					case 23:
						MindTreeWebpage();
						break;
					case 24:
						PressedCredits();
						break;
				}
			}
			// Up raises the index and down lowers it, which keeps the options selection within 22
			// to 27.
			if((Input.GetKeyDown("up") || (Input.GetAxisRaw("Vertical") == -1 && MainScript.joystickResetV)))
			{
				MainScript.joystickResetV = false;
				if(selectedButton < 27)
				{
					SelectButton(selectedButton+1);
				}
			}
			else if(Input.GetKeyDown("down")|| (Input.GetAxisRaw("Vertical") == 1 && MainScript.joystickResetV))
			{
				MainScript.joystickResetV = false;
				if(selectedButton > 22)
				{
					SelectButton(selectedButton-1);
				}
			}
			else if(Input.GetKeyUp("right")|| (Input.GetAxisRaw("Horizontal") == 1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				// Left and right both toggle the setting under the highlight: 26 for ghosts, 25
				// for music and 27 for difficulty, whose YES/NO value is shown on
				// fullscreenValueTM.
				if(selectedButton == 26)
				{
					if(MainScript.ghosts == true)
					{
						MainScript.ghosts = false;
						// The "noghosts" preference is stored inverted: 1 means ghosts are off.
						PlayerPrefs.SetInt("noghosts",1);
						ghostValueTM.text = "DISABLED";
					}
					else
					{
						MainScript.ghosts = true;
						ghostValueTM.text = "ENABLED";
						PlayerPrefs.SetInt("noghosts",0);
					}
				}
				else if(selectedButton == 25)
				{
					MainScript.music = !MainScript.music;
					
					if(MainScript.music == true)
					{
						musicValueTM.text = "ON";
						GameObject.FindGameObjectWithTag("mainmusic").SendMessage("StartMusic");
					}
					else
					{
						musicValueTM.text = "OFF";
						GameObject.FindGameObjectWithTag("mainmusic").SendMessage("StopMusic");
					}
				}
				else if(selectedButton == 27)
				{
					// Easy mode is saved as the "difficulty" string and also shows extraTextTM.
					MainScript.easyMode = !MainScript.easyMode;	
					if(MainScript.easyMode == true)
						{
							fullscreenValueTM.text = "YES";
							PlayerPrefs.SetString("difficulty","easy");
							extraTextTM.renderer.enabled = true;
						}
					else
						{
							fullscreenValueTM.text = "NO";
							PlayerPrefs.SetString("difficulty","normal");
							extraTextTM.renderer.enabled = false;
						}
				}
			}
			else if(Input.GetKeyUp("left") || (Input.GetAxisRaw("Horizontal") == -1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				if(selectedButton == 26)
				{
					if(MainScript.ghosts == true)
					{
						MainScript.ghosts = false;
						PlayerPrefs.SetInt("noghosts",1);
						ghostValueTM.text = "DISABLED";
					}
					else
					{ 
						MainScript.ghosts = true;
						PlayerPrefs.SetInt("noghosts",0);
						ghostValueTM.text = "ENABLED";
					}
				}
				else if(selectedButton == 25)
				{
					MainScript.music = !MainScript.music;
					
					if(MainScript.music == true)
					{
						musicValueTM.text = "ON";
						GameObject.FindGameObjectWithTag("mainmusic").SendMessage("StartMusic");
					}
					else
					{
						musicValueTM.text = "OFF";					
						GameObject.FindGameObjectWithTag("mainmusic").SendMessage("StopMusic");
					}
				}
				else if(selectedButton == 27)
				{
					MainScript.easyMode = !MainScript.easyMode;	
					if(MainScript.easyMode == true)
						{
							fullscreenValueTM.text = "YES";
							PlayerPrefs.SetString("difficulty","easy");
							extraTextTM.renderer.enabled = true;
						}
					else
						{
							fullscreenValueTM.text = "NO";
							PlayerPrefs.SetString("difficulty","normal");
							extraTextTM.renderer.enabled = false;
						}
				}
			}
		}
		//racemode
		if(state == 4  && mouseFree == true)
		{
			//keyboard
			if(Input.GetKeyDown("right") || (Input.GetAxisRaw("Horizontal") == 1 && MainScript.joystickResetH))
			{
				// The race grid has four rows of four: row r runs from button 4r + 2 to 4r + 5, so
				// the rows are 6 to 9, 10 to 13, 14 to 17 and 18 to 21. raceLine tracks the
				// current row and is forced back to 1 when it is out of range.
				MainScript.joystickResetH = false;
				//checking the line -ugly hax but it works
				if(raceLine == 0 || raceLine > 4)
				{
					raceLine = 1;
				}
				// From the back button, right enters the first thumb of the current row; for
				// example, with raceLine 3 it goes to 14.
				if(selectedButton == 5)
				{
					SelectButton(raceLine*4+2);
				}
				else
				{
					// The last thumb of each row does not wrap to the next row.
					if(selectedButton == 21 || selectedButton == 17 || selectedButton == 13 || selectedButton == 9)
					{}
					else
					{
						SelectButton(selectedButton+1);
					}
				}
			}
			else if(Input.GetKeyDown("left") || (Input.GetAxisRaw("Horizontal") == -1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				//checking the line -ugly hax but it works
				if(raceLine == 0 || raceLine > 4)
				{
					raceLine = 1;
				}
				// Left from the first thumb of any row goes to the back button and parks the
				// selection image.
				if(selectedButton == 6 || selectedButton == 10 || selectedButton == 14 || selectedButton == 18)
				{
					SelectButton(5);
					selectedImageGO.transform.position = new Vector3(20,0,0);
				}
				else
				{
					if(selectedButton == 5)
					{}
					else
					{
						SelectButton(selectedButton-1);
					}
				}
			}
			else if(Input.GetKeyDown("down") || (Input.GetAxisRaw("Vertical") == 1 && MainScript.joystickResetV))
			{
				MainScript.joystickResetV = false;
				//checking the line -ugly hax but it works
				if(raceLine == 0 || raceLine > 4)
				{
					raceLine = 1;
				}
				// Down moves one row by adding 4 while the index is below 18; for example, 11 goes
				// to 15 and raceLine rises by one.
				if(selectedButton == 5){}
				else if(selectedButton < 18)
				{
					// The back button is skipped here, so down from 5 does nothing.
					SelectButton(selectedButton+4);
					raceLine++;
				}
			}
			else if(Input.GetKeyDown("up") || (Input.GetAxisRaw("Vertical") == -1 && MainScript.joystickResetV))
			{
				MainScript.joystickResetV = false;
				//checking the line -ugly hax but it works
				if(raceLine == 0 || raceLine > 4)
				{
					raceLine = 1;
				}
				if(selectedButton != 5)
				{
					// Up subtracts 4 only from rows below the first; for example, 10 goes to 6 and
					// raceLine falls by one.
					if(selectedButton > 9)
					{
						SelectButton(selectedButton-4);
						raceLine--;
					}
				}
			}
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Select"))
			{
				// The pressed button is remembered before acting, so CloseRaceDetails can restore
				// it; OpenRaceDetails then overwrites it from the level index.
				lastSelectedRace = selectedButton;
				switch(selectedButton)
				{
					case 5:
						BackFromRace();
						SelectButton(2);
						break;
					// Buttons 6 to 21 map to level keys row by row: 6 + 4(s - 1) + (l - 1) opens
					// "SsLl", so 11 opens S2L2.
					case 6:
						OpenRaceDetails("S1L1");
						break;
					case 7:
						OpenRaceDetails("S1L2");
						break;
					case 8:
						OpenRaceDetails("S1L3");
						break;
					case 9:
						OpenRaceDetails("S1L4");
						break;
					case 10:
						OpenRaceDetails("S2L1");
						break;
					case 11:
						OpenRaceDetails("S2L2");
						break;
					case 12:
						OpenRaceDetails("S2L3");
						break;
					case 13:
						OpenRaceDetails("S2L4");
						break;
					case 14:
						OpenRaceDetails("S3L1");
						break;
					case 15:
						OpenRaceDetails("S3L2");
						break;
					case 16:
						OpenRaceDetails("S3L3");
						break;
					case 17:
						OpenRaceDetails("S3L4");
						break;
					case 18:
						OpenRaceDetails("S4L1");
						break;
					case 19:
						OpenRaceDetails("S4L2");
						break;
					case 20:
						OpenRaceDetails("S4L3");
						break;
					case 21:
						OpenRaceDetails("S4L4");
						break;
					
				}
			}
			
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Escape"))
			{
				BackFromRace();
				SelectButton(2);
			}
		}
		//ready to start screen push any button to start game
		if(readyToStart && Input.anyKeyDown ){
			// Cleared before starting the load, so a second key in the same frame cannot start
			// another.
			readyToStart = false;
			StartCoroutine(StartGameDelayed("PREQUEL"));
		}
		
		//cheats
		if(Input.GetKey(KeyCode.LeftShift))
		{
			// Left Shift with Left Control and C toggles the Steamworks console flag.
			if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown("c"))
			{
				Steamworks.console = !Steamworks.console;
			}
			
			//delete userdata
			if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
			{
				// Left Shift, Control, Alt and R wipe every PlayerPrefs key, including progress,
				// settings and player names.
				if(Input.GetKeyDown("r"))
				{
					PlayerPrefs.DeleteAll();
					Debug.Log("All local userdata deleted");
				}
				//unlock all levels cheat
				if(Input.GetKeyDown("u"))
				{
					// Left Shift, Control, Alt and U store a time of 999 and a bronze flag for all
					// 16 levels. That passes the flag checks in OpenRaceDetails and LoadRace and
					// lights every star on the next CreateStars call.
					Debug.Log("All levels unlocked");
					PlayerPrefs.SetFloat("S1L1",999);
					PlayerPrefs.SetFloat("S1L2",999);
					PlayerPrefs.SetFloat("S1L3",999);
					PlayerPrefs.SetFloat("S1L4",999);
					PlayerPrefs.SetFloat("S2L1",999);
					PlayerPrefs.SetFloat("S2L2",999);
					PlayerPrefs.SetFloat("S2L3",999);
					PlayerPrefs.SetFloat("S2L4",999);
					PlayerPrefs.SetFloat("S3L1",999);
					PlayerPrefs.SetFloat("S3L2",999);
					PlayerPrefs.SetFloat("S3L3",999);
					PlayerPrefs.SetFloat("S3L4",999);
					PlayerPrefs.SetFloat("S4L1",999);
					PlayerPrefs.SetFloat("S4L2",999);
					PlayerPrefs.SetFloat("S4L3",999);
					PlayerPrefs.SetFloat("S4L4",999);
					PlayerPrefs.SetString("S1L1flag","bronze");
					PlayerPrefs.SetString("S1L2flag","bronze");
					PlayerPrefs.SetString("S1L3flag","bronze");
					PlayerPrefs.SetString("S1L4flag","bronze");
					PlayerPrefs.SetString("S2L1flag","bronze");
					PlayerPrefs.SetString("S2L2flag","bronze");
					PlayerPrefs.SetString("S2L3flag","bronze");
					PlayerPrefs.SetString("S2L4flag","bronze");
					PlayerPrefs.SetString("S3L1flag","bronze");
					PlayerPrefs.SetString("S3L2flag","bronze");
					PlayerPrefs.SetString("S3L3flag","bronze");
					PlayerPrefs.SetString("S3L4flag","bronze");
					PlayerPrefs.SetString("S4L1flag","bronze");
					PlayerPrefs.SetString("S4L2flag","bronze");
					PlayerPrefs.SetString("S4L3flag","bronze");
					PlayerPrefs.SetString("S4L4flag","bronze");
				}
			}
		}
		//new game input
		if(state == 2  && mouseFree == true)
		{
			//back to main menu using esc
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Escape"))
			{
				// Escape from name entry restores the main bar layout without saving the typed
				// text.
				state = 1;
				iTween.MoveTo(inputGO,iTween.Hash("x",-1,"time",1,"islocal",true,"easetype",iTween.EaseType.easeInOutQuad));
				iTween.MoveTo(confirmGO,iTween.Hash("x",0.52f,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeInQuad));
				iTween.MoveTo(textPivot,iTween.Hash("x",0,"time",1,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
				//main menu sound
				mainAudioGO.SendMessage("Click");
			}
			else if(MainScript.steam == false)
			{
	        	// Reads typed characters into inputTM: backspace drops the last character, Enter
	        	// or Return confirms, and any character from validChars is added while the text is
	        	// shorter than 20.
	        	foreach (char c in Input.inputString)
	   			{
					// The length check keeps backspace on empty text from calling Substring with a
					// negative length.
					if (c == "\b"[0])
					{
						if (inputTM.text.Length != 0)
							inputTM.text = inputTM.text.Substring(0, inputTM.text.Length - 1);
					}
					else
					{
						// Enter with empty text or a single space is ignored, so no blank name is
						// saved.
						if (c == "\n"[0] || c == "\r"[0])
						{
							// PressedConfirm sets state 3 inside this loop, so later characters in
							// the same frame are still typed into the field, but the confirm
							// button slide below is skipped.
							if(inputTM.text != string.Empty && inputTM.text != " ")
							{
								Debug.Log("User entered his name: " + inputTM.text);
								PressedConfirm();
							}
						}
						else if(inputTM.text.Length < 20 && validChars.Contains(c))
				            inputTM.text += c;
					}
				}
				// The confirm button slides in while the text is not blank, and back out
				// otherwise.
				if(state == 2 && inputTM.text.Length > 0 && inputTM.text != " ")
				{
					iTween.MoveTo(confirmGO,iTween.Hash("x",0.38f,"time",1,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
				}
				else
				{
					iTween.MoveTo(confirmGO,iTween.Hash("x",0.52f,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeInQuad));
				}
			}
		}
		//credits
		if(state == 5  && mouseFree == true)
		{
			// Credits keep button 30 highlighted each frame, and any key ends them early.
			SelectButton(30);
			if(Input.anyKeyDown)
			{
				EndCredits();
			}
		}
		//quit
		if(state == 7  && mouseFree == true)
		{
			// Either direction toggles between 31 and 32, since there are only two choices.
			if(Input.GetKeyDown("left") || Input.GetKeyDown("right") || (Input.GetAxisRaw("Horizontal") == -1 && MainScript.joystickResetH) || (Input.GetAxisRaw("Horizontal") == 1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				if(selectedButton == 31)
				{
					SelectButton(32);
				}
				else
				{
					SelectButton(31);
				}
			}
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Escape"))
			{
				BackFromQuit();
			}
			
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Select"))
			{
				// Return on 31 exits the application and on 32 goes back to the main bar.
				if(selectedButton == 31)
				{
					Application.Quit();
				}
				else if(selectedButton == 32)
				{
					BackFromQuit();
				}
			}
		}
		//state 8 details of race
		if(state == 8 && mouseFree == true)
		{
			if((Input.GetKeyDown("down") || (Input.GetAxisRaw("Vertical") == 1 && MainScript.joystickResetV)))
			{
				MainScript.joystickResetV = false;
				// The details buttons run from 40 to 42 with no wrap: down goes to a higher index
				// and up to a lower one.
				if(selectedButton < 42)
				{
					SelectButton(selectedButton+1);
				}
			}
			else if(Input.GetKeyDown("up") ||(Input.GetAxisRaw("Vertical") == -1 && MainScript.joystickResetV))
			{
				MainScript.joystickResetV = false;
				if(selectedButton > 40)
				{
					SelectButton(selectedButton-1);
				}
			}
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Escape"))
			{
				CloseRaceDetails();
			}
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Select"))
			{
				// 40 starts the race, 41 shows the Steam leaderboard overlay when steamAPI exists,
				// and 42 closes the panel.
				if(selectedButton == 40){
					StartRacePressed();
				}
				else if(selectedButton == 41){
					
					if(steamAPI != null)
						steamAPI.ShowLeaderBoardOverlay(currentLevelSelected);
				}
				else if(selectedButton == 42){
					CloseRaceDetails();
				}
			}
		}
		
		//state 9; level selection after "new game"
		if(state == 9)
		{
			//keyboard
			if(Input.GetKeyDown("right") || (Input.GetAxisRaw("Horizontal") == 1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				// The start level rises only while it is below both maxLevelSelected + 4 and 19;
				// with maxLevelSelected 3 the highest index reachable is 7, and the first five
				// entries are always open.
				if(levelNameSelected < maxLevelSelected + 4)
				{
					Debug.Log("max level selected:" + maxLevelSelected);
					if(levelNameSelected < 19)
					{
						levelNameSelected++;
					}
				}
				
				// The label is rewritten even when the index did not change.
				startingLevelValueTM.text = levelNames[levelNameSelected];
			}
			else if(Input.GetKeyDown("left") || (Input.GetAxisRaw("Horizontal") == -1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				if(levelNameSelected >0)
				{
					levelNameSelected--;
				}
				startingLevelValueTM.text = levelNames[levelNameSelected];
			}
			else if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Escape"))
			{
				state = 1;
				iTween.MoveTo(startingLevelSelectTM.gameObject,iTween.Hash("x",-1,"time",1,"islocal",true,"easetype",iTween.EaseType.easeInOutQuad));
				iTween.MoveTo(startingLevelValueTM.gameObject,iTween.Hash("x",0.57f,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeInQuad));
				iTween.MoveTo(textPivot,iTween.Hash("x",0,"time",1,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
				//main menu sound
				mainAudioGO.SendMessage("Click");
			}
			else if(Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Select"))
			{
				// Index 0 loads PREQUEL; other names go through LoadLevel, which in state 9 swaps
				// the first level of a stage for that stage's opening scene.
				if(levelNameSelected == 0)
				{
					StartCoroutine(LoadLevel("PREQUEL"));
				}
				else
				{
					StartCoroutine(LoadLevel(levelNames[levelNameSelected]));
				}
			}
		}
	}
	
	/// <summary>
	/// Scans levelNames for the level saved under "currentlevel" plus the player name and, on a
	/// match, selects it in the start-level choice. With no match, levelNameSelected and the label
	/// keep their values.
	/// </summary>
	void SetNewGameLastPlayedLevel()
	{
		if(PlayerPrefs.GetString("currentlevel" + MainScript.playerName) != string.Empty || PlayerPrefs.GetString("currentlevel" + MainScript.playerName) != "MainMenu")
		{
			// If the same name appears twice, the last matching index wins.
			for(int i = 0;i<levelNames.Length;i++)
			{
				if(PlayerPrefs.GetString("currentlevel" + MainScript.playerName) == levelNames[i])
				{
					levelNameSelected = i;
					startingLevelValueTM.text = levelNames[levelNameSelected];
				}
			}
		}
	}
	
	/// <summary>
	/// Only state 1 is handled: the prompt is hidden and the bar slides to y = -2. state changes at
	/// once, but input waits for SetMouseFree when the slide ends.
	/// </summary>
	void ChangeToState(int myState)
	{
		if(myState == 1)
		{
			anykeyTM.gameObject.active = false;
			// onCompleteTarget points the callback at this object, where SetMouseFree is defined.
			iTween.MoveTo(menuBar,iTween.Hash("y",-2f,"time",1,"easetype",iTween.EaseType.easeOutQuad,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
			state = 1;
		}
	}
	
	/// <summary>
	/// Takes a name from outside this class and slides the confirm button in; unlike
	/// PressedConfirm, it does not save the name or change state.
	/// </summary>
	public void OnSubmit(string myName)
	{
		Debug.Log("Got Name: " + myName);
		MainScript.playerName = myName;
		
		iTween.MoveTo(confirmGO,iTween.Hash("x",0.38f,"time",1,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
	}
	//some unity bug makes sure the inputfield is only visible after returning to the main menu a second time. this is a hax around it.
	public IEnumerator PressedNewGame()
	{
		// Waits one frame before acting.
		yield return 0;
		if(MainScript.steam == false)
		{
			mainAudioGO.SendMessage("Click");
			Debug.Log("starting new game");
			iTween.MoveTo(textPivot,iTween.Hash("x",1f,"time",1,"islocal",true,"easetype",iTween.EaseType.easeInOutQuad));
			iTween.MoveTo(inputGO,iTween.Hash("x",-0.3f,"time",1.5f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
			state = 2;
		}
		else
		{
			ChooseStartLevel();
		}
	}
	
	/// <summary>
	/// Starts loading levelNames[levelNameSelected] through LoadLevel; the remapping to a stage's
	/// opening scene only applies while state is 9.
	/// </summary>
	public void LoadCustomLevel(string myLevel)
	{
		StartCoroutine(LoadLevel(levelNames[levelNameSelected]));
	}
	
	/// <summary>
	/// Opens the start-level choice: it preselects the saved level, sets state 9 and slides the
	/// selector in, with the value label arriving 0.8 s later.
	/// </summary>
	public void ChooseStartLevel()
	{
		mainAudioGO.SendMessage("Click");
		SetNewGameLastPlayedLevel();
		state = 9;
		iTween.MoveTo(textPivot,iTween.Hash("x",1f,"time",1,"islocal",true,"easetype",iTween.EaseType.easeInOutQuad));	
		iTween.MoveTo(startingLevelSelectTM.gameObject,iTween.Hash("x",-0.3422445f,"time",1.5f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
		// State 9 input does not check mouseFree, so the choice works while this slide is still
		// running.
		iTween.MoveTo(startingLevelValueTM.gameObject,iTween.Hash("x",0.31f,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad,"delay",0.8f));
	}
	
	/// <summary>
	/// Returns from the race grid to the main bar; the bar's slide re-enables input when it ends.
	/// </summary>
	public void BackFromRace()
	{
		// Input is blocked first, so the Return that triggered this cannot also act in state 1.
		mouseFree = false;
		state = 1;
		mainAudioGO.SendMessage("Click");
		iTween.MoveTo(RaceModeGO,iTween.Hash("x",24,"time",1,"easetype",iTween.EaseType.easeInQuad));
		iTween.MoveTo(menuBar,iTween.Hash("y",-2f,"time",1,"delay",0.5f,"easetype",iTween.EaseType.easeOutQuad,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
	}
	
	/// <summary>
	/// Finishes new-game setup: offline it stores the typed name and adds it to the saved list; in
	/// both cases it points the save at "AIR", stores the active player name and arms readyToStart,
	/// so the next key press loads PREQUEL.
	/// </summary>
	public void PressedConfirm()
	{
		// State 3 has no handler in Update; only readyToStart reacts to keys from here.
		state = 3;
		
		mainAudioGO.SendMessage("Click");
		//playername
		if(MainScript.steam == false)
		{
			// The typed text becomes the active player name before any key that depends on it is
			// written.
			MainScript.playerName = inputTM.text;
			iTween.MoveTo(inputGO,iTween.Hash("x",-1,"time",1,"islocal",true,"easetype",iTween.EaseType.easeInOutQuad));
			iTween.MoveTo(confirmGO,iTween.Hash("x",0.52f,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeInQuad));
			iTween.MoveTo(menuBar,iTween.Hash("y",-5,"time",1,"delay",0.5f,"easetype",iTween.EaseType.easeInQuad));
			iTween.MoveTo(controlsGO,iTween.Hash("x",0,"time",1,"easetype",iTween.EaseType.easeOutQuad,"delay",0.5f));
		
			//keep the playerlist compatible with web and windows
			EasySave.windowsDataPath = string.Empty;
			EasySave.osxDataPath = string.Empty;	
			
			GameObject music = GameObject.Find("MainMusic");
			
			bool mustBeSaved = true;
			
			// Names are compared exactly, case included, so "ann" and "Ann" are stored as two
			// players.
			foreach(string playerStr in players)
			{
				if(playerStr == MainScript.playerName)
				{
					mustBeSaved = false;
				}
			}
			// When the name is new, the whole list is copied into an array and written over the
			// saved PlayerList.
			if(mustBeSaved == true)
			{
				players.Add(MainScript.playerName);
				string[] mayTheSaveBegin = new string[players.Count];
				
				for(int i = 0; i< players.Count;i++)
				{
					mayTheSaveBegin[i] = players[i];
				}
				
				// Overwrite mode replaces the saved list with the array built from players.
				EasySave.save(mayTheSaveBegin, "PlayerList",EasySave.Mode.Overwrite);
			}
		}
		else
		{
			// With Steam the name is already known, so the start-level selector slides away
			// instead of the name input.
			iTween.MoveTo(startingLevelSelectTM.gameObject,iTween.Hash("x",-1,"time",1,"islocal",true,"easetype",iTween.EaseType.easeInOutQuad));
			iTween.MoveTo(startingLevelValueTM.gameObject,iTween.Hash("x",0.57f,"time",0.5f,"islocal",true,"easetype",iTween.EaseType.easeInQuad));
			iTween.MoveTo(menuBar,iTween.Hash("y",-5,"time",1,"delay",0.5f,"easetype",iTween.EaseType.easeInQuad));
			iTween.MoveTo(controlsGO,iTween.Hash("x",0,"time",1,"easetype",iTween.EaseType.easeOutQuad,"delay",0.5f));
		}
		
		// Storing "AIR" as the current level makes Continue available on the next menu load.
		PlayerPrefs.SetString("currentlevel" + MainScript.playerName,"AIR");
		PlayerPrefs.SetString("playername",MainScript.playerName);
		
		Debug.Log("Starting Game");
		MainScript.raceMode = false;
		// From here on, Update starts the game on the next key press.
		readyToStart = true;
	}
	
	/// <summary>
	/// Hands the level to LoadLevel and finishes after one frame.
	/// </summary>
	public IEnumerator StartGameDelayed(string myLevel)
	{
		StartCoroutine(LoadLevel(myLevel));
		yield return 0;
	}
	
	/// <summary>
	/// Loads the level saved under "currentlevel" plus the player name; it does nothing when
	/// continue is unavailable.
	/// </summary>
	public void PressedContinue()
	{
		if(continuePossible == true){
			controlsHelpGO.SetActiveRecursively(false);
			// The controls panel is shifted 22 units left in world space before the load begins.
			controlsGO.transform.position -= new Vector3(22,0,0);
			mainAudioGO.SendMessage("Click");
			MainScript.raceMode = false;
			StartCoroutine(StartGameDelayed(PlayerPrefs.GetString("currentlevel" + MainScript.playerName)));
		}
	}
	
	/// <summary>
	/// Highlights the first race thumb 0.2 s later; SelectButton only accepts 6 in state 4, which
	/// PressedRaceMode sets before starting this.
	/// </summary>
	public IEnumerator PressedRaceHelper()
	{
		yield return new WaitForSeconds(0.2f);
		SelectButton(6);
	}
	
	/// <summary>
	/// Opens the race grid: the bar slides out, and the grid slides in after 0.5 s and re-enables
	/// input when it arrives.
	/// </summary>
	public void PressedRaceMode()
	{
		mouseFree = false;
		state = 4;
		StartCoroutine(PressedRaceHelper());
		mainAudioGO.SendMessage("Click");
		iTween.MoveTo(menuBar,iTween.Hash("y",-5,"time",1,"easetype",iTween.EaseType.easeInQuad));
		// x = 2.8 is the shown position of the grid; BackFromRace sends it to x = 24.
		iTween.MoveTo(RaceModeGO,iTween.Hash("x",2.8f,"time",1,"easetype",iTween.EaseType.easeOutQuad,"delay",0.5f,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
	}
	
	/// <summary>
	/// Shows the race grid at once with no slide, for returning straight into race mode from
	/// another scene.
	/// </summary>
	public void InstantRaceMode()
	{
		anykeyTM.gameObject.active = false;
		state = 4;
		SelectButton(6);
		// mouseFree is not cleared here, so Start's earlier setting leaves input live immediately.
		RaceModeGO.transform.position = new Vector3(2.8f,RaceModeGO.transform.position.y,RaceModeGO.transform.position.z);
	}
	
	/// <summary>
	/// Defers LoadCredits through LoadFunctionDelayed, which clicks, waits 0.2 s and sends the
	/// method name to this object.
	/// </summary>
	public void PressedCredits()
	{
        StartCoroutine(LoadFunctionDelayed("LoadCredits"));
	}
	
	/// <summary>
	/// Enters credits: state 5, the options panel slides left, the bar slides out, and the roll
	/// starts.
	/// </summary>
	public void LoadCredits()
	{
		mouseFree = false;
		state = 5;
		SelectButton(30);
		iTween.MoveTo(optionsGO,iTween.Hash("x",-16,"time",1,"easetype",iTween.EaseType.easeOutQuad));
		iTween.MoveTo(menuBar,iTween.Hash("y",-5,"time",1,"easetype",iTween.EaseType.easeInQuad,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
		MainScript.showCredits = true;
		// Started by name so LoadEndCredits can stop it with StopCoroutine("Credits").
		StartCoroutine("Credits");
		// Also reads the screen resolutions.
		GetResolutions();
	}
	
	public void EndCredits()
	{
		StartCoroutine(LoadFunctionDelayed("LoadEndCredits"));
	}
		
	/// <summary>
	/// Leaving credits returns to options in state 6 with button 22 highlighted, not to the main
	/// bar.
	/// </summary>
	public void LoadEndCredits()
	{
		mouseFree = false;
		iTween.MoveTo(optionsGO,iTween.Hash("x",0,"time",1,"easetype",iTween.EaseType.easeOutQuad,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
		// Stops the roll; clearing showCredits below also makes any guarded step skip its output.
		StopCoroutine("Credits");
		// state switches at once, while input waits for the options slide to finish.
		state = 6;
		SelectButton(22);
		MainScript.showCredits = false;
	}
	public void PressedOptions()
	{
		StartCoroutine(LoadFunctionDelayed("LoadOptions"));
	}
	
	/// <summary>
	/// Opens options and refreshes the music, difficulty and ghost labels from the MainScript
	/// flags; the bar slides out while the panel slides in after 0.5 s.
	/// </summary>
	public void LoadOptions()
	{
		mouseFree = false;
		state = 6;
		iTween.MoveTo(optionsGO,iTween.Hash("x",0,"time",1,"easetype",iTween.EaseType.easeOutQuad,"delay",0.5f,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
		iTween.MoveTo(menuBar,iTween.Hash("y",-5,"time",1,"easetype",iTween.EaseType.easeInQuad));
		SelectButton(22);
		//music
		if(MainScript.music == true)
		{
			musicValueTM.text = "ON";
		}
		else
		{
			musicValueTM.text = "OFF";
		}
		//difficulty
		if(MainScript.easyMode == true)
		{
			// The difficulty value is shown on fullscreenValueTM, the same mesh the difficulty
			// toggles write to.
			fullscreenValueTM.text = "YES";
		}
		else
		{
			fullscreenValueTM.text = "NO";
		}
		//use ghosts
		if(MainScript.ghosts == true)
		{
			ghostValueTM.text = "ENABLED";
		}
		else
		{
			ghostValueTM.text = "DISABLED";
		}
	}
	
	/// <summary>
	/// Shows the current screen size and looks up its index in Screen.resolutions.
	/// </summary>
	public void GetResolutions()
	{
		resolutions = Screen.resolutions;
		resolutionValueTM.text = Screen.width.ToString() + " x " + Screen.height.ToString();
		for(int i = 0;i<resolutions.Length;i++)
		{
			// The first exact width and height match wins; with no match, both IDs keep their
			// earlier values.
			if(resolutions[i].width == Screen.width && resolutions[i].height == Screen.height)
			{
				currentResolutionID = i;
				selectedResolutionID = i;
				break;
			}
		}
	}
	
	/// <summary>
	/// Leaves options for the main bar with Race Mode (2) highlighted, while BackFromOptions
	/// highlights Options (3).
	/// </summary>
	public void LoadSaveOptions()
	{
		mouseFree = false;
		//go back to main menu
		iTween.MoveTo(optionsGO,iTween.Hash("x",22,"time",1,"easetype",iTween.EaseType.easeOutQuad,"delay",0.5f));
		iTween.MoveTo(menuBar,iTween.Hash("y",-2f,"time",1,"delay",0.5f,"easetype",iTween.EaseType.easeOutQuad,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
		// The settings themselves were stored as they were toggled; this only closes the panel.
		SelectButton(2);
		state = 1;
	}
	
	/// <summary>
	/// Escape path out of options: the same slides as LoadSaveOptions, but input is re-enabled by
	/// the panel's slide instead of the bar's.
	/// </summary>
	public void BackFromOptions()
	{
		mouseFree = false;
		mainAudioGO.SendMessage("Click");
		iTween.MoveTo(optionsGO,iTween.Hash("x",22,"time",1,"easetype",iTween.EaseType.easeOutQuad,"delay",0.5f,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
		iTween.MoveTo(menuBar,iTween.Hash("y",-2f,"time",1,"delay",0.5f,"easetype",iTween.EaseType.easeOutQuad));
		SelectButton(3);
		state = 1;
	}
	
	/// <summary>
	/// Defers LoadSaveOptions by 0.2 s through LoadFunctionDelayed.
	/// </summary>
	public void SaveOptions()
	{
		StartCoroutine(LoadFunctionDelayed("LoadSaveOptions"));
	}
	
	/// <summary>
	/// Plays the click, waits 0.2 s, then calls the named method by SendMessage on this GameObject,
	/// so the name must match a method on one of its components.
	/// </summary>
	public IEnumerator LoadFunctionDelayed(string myFunction)
	{
		mainAudioGO.SendMessage("Click");
		yield return new WaitForSeconds(0.2f);
		SendMessage(myFunction);
	}
	
	/// <summary>
	/// Blocked while race stats are still loading.
	/// </summary>
	public void StartRacePressed()
	{
		if(raceStatsDownloaded)
		{
			LoadRace(currentLevelSelected);
		}
	}
	
	/// <summary>
	/// Starts a race only for a level with a stored flag; the flag is written by finishing the
	/// level or by the unlock shortcut.
	/// </summary>
	public void LoadRace(string level)
	{
		if(PlayerPrefs.GetString(level + "flag") != string.Empty)
		{
			mainAudioGO.SendMessage("Click");
			MainScript.raceMode = true;
			StartCoroutine(StartRaceDelayed(level));
		}
	}
	
	/// <summary>
	/// Starts a fade to -100 over 0.5 s, waits 0.1 s, then loads the scene asynchronously.
	/// </summary>
	public IEnumerator StartRaceDelayed(string myLevel)
	{
		MainScript.CameraFade(-100, 0.5f);
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(AsyncLoader(myLevel));
	}
	
	/// <summary>
	/// Opens the quit confirmation: the menu text slides left, the quit panel slides in, and button
	/// 31 is highlighted.
	/// </summary>
	public void Quit()
	{
		mouseFree = false;
		mainAudioGO.SendMessage("Click");
		iTween.MoveTo(textPivot,iTween.Hash("x",-1f,"time",0.8f,"islocal",true,"easetype",iTween.EaseType.easeInOutQuad));
		iTween.MoveTo(quitGO,iTween.Hash("x",0,"time",1f,"easetype",iTween.EaseType.easeOutQuad,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
		//set button to no
		SelectButton(31);
		// state is set right away, but input waits for the quit panel's slide.
		state = 7;
	}
	
	/// <summary>
	/// Closes the quit panel and returns to state 1 with the Quit entry (4) highlighted again.
	/// </summary>
	public void BackFromQuit()
	{
		mouseFree = false;
		mainAudioGO.SendMessage("Click");
		iTween.MoveTo(textPivot,iTween.Hash("x",0,"time",1f,"islocal",true,"easetype",iTween.EaseType.easeInOutQuad,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
		iTween.MoveTo(quitGO,iTween.Hash("x",1,"islocal",true,"time",0.8f,"easetype",iTween.EaseType.easeOutQuad));
		state = 1;
		//reset button position
		SelectButton(4);
	}
	
	/// <summary>
	/// Exits the application directly, without the confirmation flow.
	/// </summary>
	public void QuitYes()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Loads a story level: music is told to fade, then the async loader takes over.
	/// </summary>
	public IEnumerator LoadLevel(string level)
	{
		mainAudioGO.SendMessage("Click");
		
		// In state 9 the first level of each stage is replaced by that stage's opening scene; for
		// example, "S2L1" loads "HEART". Other names pass through unchanged.
		if(state == 9)
		{
			switch (level)
			{
				case "S1L1": level = "INTRO-VIDEO";
					break;
				case "S2L1": level = "HEART";
					break;
				case "S3L1": level = "MIND";
					break;
				case "S4L1": level = "WILLPOWER";
					break;
			}
		}
		// Story loads always clear race mode.
		MainScript.raceMode = false;
		//FadeOut
		GameObject.FindGameObjectWithTag("mainmusic").SendMessage("FadeOut");
		StartCoroutine(AsyncLoader(level));
		yield return null;
	}
	
	public IEnumerator AsyncLoader(string level)
	{
		// The loader sends StopMusic right after LoadLevel's FadeOut message.
		GameObject.FindGameObjectWithTag("mainmusic").SendMessage("StopMusic");
		loaderGO.SetActiveRecursively(true);
		AsyncOperation async = Application.LoadLevelAsync(level);
		while(! async.isDone)
		{
			// Progress is rounded up to a whole percent, so 0.451 shows as 46 %.
			loaderTM.text = "LOADING: " + Mathf.CeilToInt(async.progress*100) + " %";
			yield return null;
		}
	}
	
	/// <summary>
	/// Toggles the quality string between HIGH and LOW; any other value becomes HIGH. Start reads
	/// it only once, when it decides whether to fetch the blur.
	/// </summary>
	public void ChangeQuality()
	{
		if(MainScript.quality == "HIGH")
		{
			MainScript.quality = "LOW";
		}
		else
		{
			MainScript.quality = "HIGH";
		}
		
		qualityValueTM.text = MainScript.quality;
	}
	
	/// <summary>
	/// Moves to the next entry in resolutions, wrapping after the last; with five entries, index 4
	/// goes to 0.
	/// </summary>
	public void ChangeResolution()
	{
		if(selectedResolutionID < resolutions.Length-1)
		{
			selectedResolutionID++;
		}
		else
		{
			selectedResolutionID = 0;
		}
		// Only the label changes here; Screen.SetResolution is not called with this entry.
		resolutionValueTM.text = resolutions[selectedResolutionID].width.ToString() + " x " + resolutions[selectedResolutionID].height.ToString();
	}
	
	/// <summary>
	/// Flips the label between FULLSCREEN and WINDOWED and inverts Screen.fullScreen at the current
	/// size; the label is flipped without reading the actual screen mode.
	/// </summary>
	public void ChangeFullscreen()
	{
		if(fullscreenValueTM.text == "FULLSCREEN")
		{
			fullscreenValueTM.text = "WINDOWED";
		}
		else
		{
			fullscreenValueTM.text = "FULLSCREEN";
		}
		// Keeps the current width and height and changes only the fullscreen flag.
		Screen.SetResolution(Screen.width,Screen.height,!Screen.fullScreen);
	}
	
	/// <summary>
	/// Toggles easy mode, saves it as the "difficulty" string and shows extraTextTM only in easy
	/// mode.
	/// </summary>
	public void ChangeDifficulty()
	{
		MainScript.easyMode = !MainScript.easyMode;	
		if(MainScript.easyMode == true)
		{
			fullscreenValueTM.text = "YES";
			PlayerPrefs.SetString("difficulty","easy");
			extraTextTM.renderer.enabled = true;
		}
		else
		{
			fullscreenValueTM.text = "NO";
			PlayerPrefs.SetString("difficulty","normal");
			extraTextTM.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Uses mainMusicGO, which Start points at the persistent music object, so this reaches the
	/// same player as the tag lookups in Update.
	/// </summary>
	public void ChangeMusic()
	{
		MainScript.music = !MainScript.music;
		
		if(MainScript.music == true)
		{
			musicValueTM.text = "ON";
			mainMusicGO.SendMessage("StartMusic");
		}
		else
		{
			musicValueTM.text = "OFF";
			mainMusicGO.SendMessage("StopMusic");
		}
	}
	
	/// <summary>
	/// Toggles ghosts and stores the inverted "noghosts" preference, where 1 means off.
	/// </summary>
	public void ChangeGhosts()
	{
		MainScript.ghosts = !MainScript.ghosts;
		if(MainScript.ghosts == true)
		{
			ghostValueTM.text = "ENABLED";
			PlayerPrefs.SetInt("noghosts",0);
		}
		else
		{
			ghostValueTM.text = "DISABLED";
			PlayerPrefs.SetInt("noghosts",1);
		}
	}
	
	/// <summary>
	/// Switches to the next saved player, wrapping from the last to the first, and stores the
	/// choice as "playername"; it needs at least two players.
	/// </summary>
	public void ChangePlayer()
	{
		if(players.Count > 1)
		{
			// If the active name is not in the list, nothing changes.
			for(int i = 0; i<players.Count;i++)
			{
				if(players[i] == MainScript.playerName)
				{
					if(i < players.Count-1)
					{
						MainScript.playerName = players[i+1];
					}
					else
					{
						MainScript.playerName = players[0];
					}
					playerValueTM.text = MainScript.playerName;
					PlayerPrefs.SetString("playername",MainScript.playerName);
					break;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Asks the score server for a challenge ID for the stored best time on a level, then uploads
	/// the level's .rpl and .ext replay files under that ID.
	/// </summary>
	public IEnumerator GetChallengeID(string level)
	{
		// The check value is an MD5 of the player name, a fixed string and the stored time, sent
		// along with them.
		string myMD5 = EasySave.stringToMD5(MainScript.playerName + "CHECK_SALT_PLACEHOLDER" + PlayerPrefs.GetFloat(level));
		
		Debug.Log("Time:" + PlayerPrefs.GetFloat(level));
		
		// Name and level are URL-escaped; the time is appended as the float's default string form.
		WWW getCID = new WWW("http://scores.example/elemental/hiscore/GetChallengeID.php?leader=" + WWW.EscapeURL(MainScript.playerName) + "&level=" + WWW.EscapeURL(level) + "&time=" + PlayerPrefs.GetFloat(level) + "&check=" + myMD5);
		
		// Polls the request once per frame until it finishes.
		while(getCID.isDone == false)
		{
			yield return null;
		}
		
		Debug.Log(getCID.text);
		
		string CID = getCID.text;
		
		//fix the replay files in the windows version also
		EasySave.windowsDataPath = Application.dataPath;
		// The replay files are read relative to Application.dataPath.
		EasySave.osxDataPath = Application.dataPath;
		//no challenge id came back: nothing to upload under
		if(getCID.error != null)
			yield break;
		// The upload runs only when the request returned no error; its response text is used as
		// the file name on the server.
		StartCoroutine(EasySave.uploadFileToWeb("replays/" + level + ".rpl",CID + ".rpl"));
		StartCoroutine(EasySave.uploadFileToWeb("replays/" + level + ".ext",CID + ".ext"));
	}
	
	/// <summary>
	/// iTween onComplete target: re-enables menu input after a slide.
	/// </summary>
	public void SetMouseFree()
	{
		mouseFree = true;
	}
	
	//callfunctions from highscore class
	public void ReceivedHighScore(string level,string username,float score)
	{
		// Any score arriving counts as a working Steam connection.
		Steamworks.steamConnection = true;
		
		Debug.Log("ReceivedHighScore " + receivedHighScores + " - " + level + " - " + username + " - " + score);
		
		// In phase 0 the score is the global best: it is stored and shown, then the Stats
		// component is switched to friends and asked for the same leaderboard, and the phase moves
		// to 1.
		if(receivedHighScores == 0)
		{	
			loadingStageDetailsTM.text = "Receiving highscores";
			
			//inet connection established
			inetCountdown = 10f;
			
			for(int i = 0; i<detailsLevelNames.Length; i++)
				{
					if(detailsLevelNames[i] == level){
						// Scores are divided by 1000 before they are stored or shown, so 83250
						// becomes 83.25.
						detailsGlobalTimes[i] = (score / 1000);
						detailsGlobalTimesNames[i] = username;
						if(detailsGlobalTimeTM != null)
						{
							if(username != string.Empty)
							{
								detailsGlobalTimeTM.text = "Global best time: " + (score / 1000);
								
								if(username != MainScript.playerName)
								{
									detailsGlobalTimeNameTM.text = "by: " + username;
								}
								else
								{
									detailsGlobalTimeNameTM.text = "by: You... great!";
								}
							}
							else
							{
								detailsGlobalTimeTM.text = string.Empty;
								detailsGlobalTimeNameTM.text = string.Empty;
							}
						}
						
						// Switching globalLeaderboards off before SetLeaderBoard makes the
						// follow-up request target the friends board.
						steamAPI.globalLeaderboards = false;
						steamAPI.SetLeaderBoard(level);
						
						// The phase only advances when the level matches an entry in
						// detailsLevelNames.
						receivedHighScores++;
					}
				}
		}
		else
		{
			// In phase 1 the score is the friends' best: it is shown, the Stats component is
			// switched back to global, and the phase resets to 0.
			for(int i = 0; i<detailsLevelNames.Length; i++)
				{
					//inet connection established
					inetCountdown = 20f;
					if(detailsLevelNames[i] == level){
						// Friend times use the same divide by 1000 as global times.
						detailsFriendTimes[i] = (score / 1000);
						detailsFriendTimesNames[i] = username;
						if(detailsFriendsTimeTM != null)
						{
							if(username != string.Empty)
							{
								detailsFriendsTimeTM.text = "Friends's best time: " + (score / 1000);
								
								if(username != MainScript.playerName)
								{
									detailsFriendsTimeNameTM.text = "by: " + username;
								}
								else
								{
									detailsFriendsTimeNameTM.text = "by: You";
								}
							}
							else
							{
								detailsFriendsTimeTM.text = string.Empty;
								detailsFriendsTimeNameTM.text = string.Empty;
							}
						}
						
						// Restoring global mode and phase 0 readies the next OpenRaceDetails
						// request.
						steamAPI.globalLeaderboards = true;
						receivedHighScores = 0;
						
						//time limit for download ghosts
						if(PlayerPrefs.GetFloat(level) < 600)
						{
							// A ghost is requested only when the stored best time is below 600 s;
							// a level with no time reads as 0 and qualifies, while the unlock
							// shortcut's 999 does not.
							steamAPI.getGhost = true;
							steamAPI.SetLeaderBoard(level);
							loadingStageDetailsTM.text = "Receiving Ghost";
						}
						else
						{
							// Without a ghost request, loading is finished at once through
							// ReplayDownloaded(true).
							detailsGhostTimeTM.text = "Objective: Finish in less than 10 minutes";
							ReplayDownloaded(true);
						}
					}
				}
		}
	}
	
	/// <summary>
	/// Handles the fetched ghost's score: it is compared with the player's stored best, the ghost's
	/// time is stored under the level key plus "ghost", and download progress starts showing.
	/// </summary>
	public void ReceivedGhostData(string level,string username,float score)
	{
		//update leaderboards
		float myTime = PlayerPrefs.GetFloat(currentLevelSelected);
		// Divided by 1000 to match stored times, so 61500 compares as 61.5.
		float otherTime = (score / 1000);
		
		Debug.Log(myTime + " and " + otherTime);
		//do not compare ghost to your own time
		if(myTime == otherTime)
		{
			// An exact match with the player's own time is taken to mean the ghost is their own
			// run.
			detailsGhostTimeTM.text = "You are the current leader!";
			detailsGhostTimeNameTM.text = string.Empty;
		}
		else
		{
			detailsGhostTimeTM.text = "Ghost challenge: " + (score / 1000) + " ";
			
			
			// Another player's ghost time and name are stored under the level key plus "gtb" and
			// "gtbname".
			PlayerPrefs.SetFloat(currentLevelSelected + "gtb",otherTime);
			PlayerPrefs.SetString(currentLevelSelected + "gtbname",username);
			detailsGhostTimeNameTM.text = "by: " + username;
		}
							
		// Stored in every case; ReplayDownloaded and EmptyReplay read it back.
		PlayerPrefs.SetFloat(currentLevelSelected +"ghost",(score / 1000));
		// The monitor keeps running until the download reports complete or loading ends.
		StartCoroutine(CheckGhostDownloadProgress());
		
	}
	 /// <summary>
	 /// Shows ghost download progress each frame, using GetDownloadProgress from the Stats
	 /// component.
	 /// </summary>
	 IEnumerator CheckGhostDownloadProgress()
	{
		float progress = 0f;
		// Stops when progress reaches 1 or when any completion path sets raceStatsDownloaded.
		while(progress < 1 && raceStatsDownloaded == false)
		{
			yield return null;
			// A reading of 0.374 shows as "Downloading ghost: 37%".
			progress = steamAPI.GetDownloadProgress();
			if(progress > 0)
			{
				loadingStageDetailsTM.text = "Downloading ghost: " + Mathf.Round(progress * 100) + "%";
			}
			else
			{
				loadingStageDetailsTM.text = "Starting ghost download";
			}
		}
	}
	
	/// <summary>
	/// Opens the details panel for a flagged level: input is locked, the loader is shown, the
	/// level's index is found, a leaderboard request starts when ghosts are on, the labels are
	/// filled, and state becomes 8.
	/// </summary>
	public void OpenRaceDetails(string myLevelName)
	{
		// Levels without a flag do not open.
		if(PlayerPrefs.GetString(myLevelName + "flag") != string.Empty)
		{
			// From here, race start is blocked until a completion path sets raceStatsDownloaded
			// again.
			MainScript.loadingDetails = true;
			loadingStageDetailsTM.text = "Loading";
			loadingStageDetailsGO.SetActiveRecursively(true);
			
			raceStatsDownloaded = false;
			raceTM.text = "Please wait...";
			mainAudioGO.SendMessage("Click");
			mouseFree = false;
			// Highlights the start button, 40, so Return starts the race once stats arrive.
			SelectButton(40);
			
			//get stuff from steam
			currentLevelSelected = myLevelName;
			
			Debug.Log("opening race details for: " + myLevelName);
			
			int levelID = 0;
			
				// An unknown level name leaves levelID at 0 and lastSelectedRace unchanged.
				for(int i = 0;i<detailsLevelNames.Length;i++)
				{
					if(myLevelName == detailsLevelNames[i])
					{
						levelID = i;
						// Index 0 maps back to button 6, the first thumb.
						lastSelectedRace = i+6;
					}
				}
				Debug.Log("lastselectedRace = " + lastSelectedRace);
			//only connect if ghosts are on
			if(MainScript.ghosts == true)
			{
				
				//checks
				if(steamAPI != null)
				{
					// This request gets the global score, which ReceivedHighScore handles in phase
					// 0.
					steamAPI.SetLeaderBoard(detailsLevelNames[levelID]);
					
					inetCheck = true;
					inetCountdown = 10.0f;
					// With no Steam connection, loading ends here and the race can start without
					// online data.
					if(Steamworks.steamConnection == false)
					{
						raceTM.text = "RACE!";
						raceStatsDownloaded = true;
						inetCheck = false;
						loadingStageDetailsTM.text = "Connection problem";
						MainScript.loadingDetails = false;
					}
					
				}
			}
			
			// The labels are filled from the cached arrays, and online fields show placeholders
			// until the callbacks replace them.
			detailsLevelNameTM.text = detailsLevelNames[levelID];
			detailsYourTimeTM.text = "Your best time: " + detailsYourTimes[levelID];
			detailsGlobalTimeTM.text = "Global best time: ...refreshing...";
			detailsGlobalTimeNameTM.text = "by: ...refreshing...";
			detailsFriendsTimeTM.text = "Friend's best time: ...refreshing...";
			detailsFriendsTimeNameTM.text = "by: ...refreshing...";
			detailsHiddenSparksTM.text = "Lost Sparks found: " + detailsHiddenSparks[levelID] + "/2";
			// levelMats is indexed like detailsLevelNames, so the two must be kept in the same
			// order.
			detailsThumbGO.renderer.material = levelMats[levelID];
			detailsGhostTimeTM.text = "...checking stats...";
			detailsGhostTimeNameTM.text = "by: ...checking stats...";
			
			//load details animation
			iTween.MoveTo(stageDetailsGO,iTween.Hash("x",0,"islocal",true,"time",0.8f,"easetype",iTween.EaseType.easeOutQuad,"onComplete","SetMouseFree","onCompleteTarget",gameObject));
			// State 8 applies at once, while input waits for the panel's slide.
			state = 8;
			
			//blur the camera
			if(MainScript.quality == "HIGH")
			{
				// Blur only at HIGH quality, where Start fetched cameraBlur.
				cameraBlur.enabled = true;
			}
			
			//ghosts off
			if(MainScript.ghosts == false)
			{
				// With ghosts off no request was made, so loading ends here.
				loadingStageDetailsTM.text = "Online Features/Ghosts disabled";
				raceTM.text = "RACE!";
				raceStatsDownloaded = true;
				inetCheck = false;
				MainScript.loadingDetails = false;
			}
		}
	}
	
	/// <summary>
	/// Started from Start; it yields once and ends.
	/// </summary>
	public IEnumerator InetChecker()
	{
		yield return null;
	}
	
	/// <summary>
	/// Closes race details, returns to the race grid in state 4 and reselects the remembered thumb.
	/// </summary>
	public void CloseRaceDetails()
	{
		// Setting this also ends the progress loop in CheckGhostDownloadProgress.
		raceStatsDownloaded = true;
		mainAudioGO.SendMessage("Click");
		mouseFree = false;

		iTween.MoveTo(stageDetailsGO,iTween.Hash("x",21.22f,"islocal",true,"time",0.8f,"easetype",iTween.EaseType.easeOutQuad,"onComplete","SetMouseFree","onCompleteTarget",gameObject));

		state = 4;
		
		//blur the camera
		if(MainScript.quality == "HIGH")
		{
			cameraBlur.enabled = false;
		}
		
		Debug.Log("Closing race details with button selected: " + lastSelectedRace);
		
		// The restore works because state is already 4, which SelectButton needs for thumbs.
		SelectButton(lastSelectedRace);

		//reset steamworks message
		MainScript.loadingDetails = false;
	}
	
	/// <summary>
	/// Ends loading with a connection message and lets the race start without online data.
	/// </summary>
	public void ConnectionProblem()
	{
		//connection lost
		loadingStageDetailsTM.text = "Connection problem";
		raceTM.text = "RACE!";
		raceStatsDownloaded = true;
		inetCheck = false;
		MainScript.loadingDetails = false;
	}
	
	/// <summary>
	/// Same rule as right in state 9: the index rises while it is below both maxLevelSelected + 4
	/// and 19.
	/// </summary>
	public void StartingLevelUp()
	{
		if(levelNameSelected < maxLevelSelected + 4)
		{
			Debug.Log("max level selected:" + maxLevelSelected);
			if(levelNameSelected < 19)
			{
				levelNameSelected++;
			}
		}
		
		startingLevelValueTM.text = levelNames[levelNameSelected];
	}
	/// <summary>
	/// Same as left in state 9: the index stops at 0.
	/// </summary>
	public void StartingLevelDown()
	{
		if(levelNameSelected >0)
		{
			levelNameSelected--;
		}
		startingLevelValueTM.text = levelNames[levelNameSelected];
	}
	
	/// <summary>
	/// Ends race-detail loading; when val is false and a ghost time is stored, the ghost label
	/// shows that time.
	/// </summary>
	public void ReplayDownloaded(bool val)
	{
		//only show the ghost when no problems occured
		if(val == false && PlayerPrefs.GetFloat(currentLevelSelected + "ghost") != 0)
		{
			// The time shown is the one ReceivedGhostData stored for this level.
			detailsGhostTimeTM.text = "Last ghost downloaded: " + PlayerPrefs.GetFloat(currentLevelSelected + "ghost");
		}
		
		//remove online stuff
		loadingStageDetailsGO.SetActiveRecursively(false);
		// Every path through here frees the race button and clears the loading flags.
		raceTM.text = "RACE!";
		raceStatsDownloaded = true;
		inetCheck = false;
		MainScript.loadingDetails = false;
	}
	
	//steam setempty
	public void EmptyReplay()
	{
		// Shows the last stored ghost time, or says none exists, then ends loading the same way
		// ReplayDownloaded does.
		if(PlayerPrefs.GetFloat(currentLevelSelected + "ghost") != 0)
		{
			detailsGhostTimeTM.text = "Last ghost downloaded: " + PlayerPrefs.GetFloat(currentLevelSelected + "ghost");
		}
		else
		{
			detailsGhostTimeTM.text = "No ghost available";
		}
		
		//remove online stuff
		loadingStageDetailsGO.SetActiveRecursively(false);
		raceTM.text = "RACE!";
		raceStatsDownloaded = true;
		inetCheck = false;
		MainScript.loadingDetails = false;
	}
		
	/// <summary>
	/// Opens a web page through the Steam overlay; with no steamAPI it does nothing.
	/// </summary>
	public void MindTreeWebpage()
	{
		if(steamAPI != null)
			steamAPI.ShowWebpage("http://musician.example/element4l");
	}
}
