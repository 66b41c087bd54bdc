/*
 * Drives a player character that switches between element forms in a physics level locked to one
 * plane, and runs the level's pause menu, respawns and end-of-level results. Start wires scene
 * objects, audio sources and the HUD ring meshes, then picks the first form through SwitchTo.
 * Update reads form-switch, menu, slow-motion and continue input, and FixedUpdate applies each
 * form's lift, recharges energy and redraws the rings. Trigger and collision callbacks decide
 * deaths through GameOver, which starts the Reset coroutine to respawn, while EndReached awards a
 * flag and GameComplete starts EndText to show results and store times in PlayerPrefs. The static
 * state string is read and written by nearly every method, and SwitchTo's branches depend on its
 * value before they overwrite it.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;


public class Element : MonoBehaviour
{
	
	/// <summary>
	/// Gates input, the run timer, ElementAction and OnTriggerStay. GameOver and GameComplete clear
	/// it, and Reset sets it again after respawning.
	/// </summary>
	public bool	alive = true;
	/// <summary>
	/// Last sprite angle in degrees, computed each frame in Update while in fire form. Being
	/// static, it is shared by every instance and readable through the class name.
	/// </summary>
	public static float fireRotation = 0;
	protected float characterSpeed = 5f;
	protected float characterForce = 5000f;
	
	public Transform spawnPoint;
	public GameObject spriteBody;
	public GameObject spriteEyes;
	/// <summary>
	/// Energy on a 0 to 100 scale. Each switch to air, fire or stone costs energyNeed (40) unless
	/// frenzy is on, and ice costs nothing. FixedUpdate adds energyReloadSpeed per physics step
	/// while below 100. For example, at 20 energy it takes (40 - 20) / 0.175, about 115 steps,
	/// before another paid switch becomes possible.
	/// </summary>
	protected float energy = 100;
	protected float energyNeed = 40;
	/// <summary>
	/// Start raises this to 0.22 in easy mode outside race mode, which shortens the 20-to-40 refill
	/// above to about 91 steps.
	/// </summary>
	protected float energyReloadSpeed = 0.175f;
	
	public GameObject GUIEnergy;
	public Material GUIEnergyRed;
	public Material GUIEnergyGreen;
	
	/// <summary>
	/// When true, every paid switch fires ElementAction immediately. Nothing in this class sets it
	/// to false.
	/// </summary>
	protected bool onePress = true;
	/// <summary>
	/// Upward force added every FixedUpdate: 0.5 for air, 0.1 for fire, 0 for the other forms.
	/// </summary>
	protected float antiGravity = 0.0f;
	/// <summary>
	/// Seconds since the last SwitchTo call. The collision handlers ignore air and fire contacts
	/// during the first 0.04 s after a change.
	/// </summary>
	protected float changeDuration = 0;
	
	/// <summary>
	/// Tracks the stone sprite's tint. Heat contacts push red up and green and blue down, and
	/// FixedUpdate drifts it back while the red channel is above 0.5.
	/// </summary>
	protected Color spriteColor = new Color(0.5f, 0.5f, 0.5f, .5f);
	
	public GUIText infoText;
	public Material airMaterial;
	public Material fireMaterial;
	public Material iceMaterial;
	public Material stoneMaterial;
	public Material characterMaterial;
	
	public Material icePartMat;
	public Material stonePartMat;
	
	public Texture2D stoneTex;
	public Texture2D airTex;
	public Texture2D iceTex;
	public Texture2D fireTex;
	public Texture2D charTex;
	
	public float fadeOutSpeed = 2f;
	
	public GameObject GUIStone;
	public GameObject GUIAir;
	public GameObject GUIFire;
	public GameObject GUIIce;
	public float GUIElementAlpha = 0.1f;
	
	public Mesh stoneMesh;
	public Mesh airMesh;
	public Mesh fireMesh;
	public Mesh iceMesh;
	public Mesh characterMesh;
	
	public PhysicMaterial		airPMaterial;
	public PhysicMaterial		firePMaterial;
	public PhysicMaterial		icePMaterial;
	public PhysicMaterial		stonePMaterial;
	public PhysicMaterial		waterPMaterial;
	public PhysicMaterial		characterPMaterial;
	
	protected Vector3 sparkPosition;
	
	public GameObject splashPE;
	public GameObject fireSplatGO;
	public GameObject airSplashPE;
	public ParticleEmitter firePE;
	public ParticleEmitter sparkPE;
	public ParticleEmitter stonePE;
	public GameObject DustLPE;
	public GameObject DustRPE;
	public GameObject changePE;
	public GameObject changePEDark;
	public GameObject waterParticle;
	
	public GameObject elementLF;
	public GameObject blobGO;
	
	public GameObject extras;
	
	public AudioClip audioRockSoft;
	public AudioClip audioRockHard;
	public AudioClip audioIceSlide;
	public AudioClip audioWater;
	public AudioClip audioFireForm;
	public AudioClip audioFire;
	public AudioClip audioAirForm;
	public AudioClip audioIceForm;
	public AudioClip audioIceCrash;
	public AudioClip audioNoEnergy;
	
	protected bool audioMute = false;
	/// <summary>
	/// Seconds since the last stone impact sound. OnCollisionEnter plays a new one only after 0.1 s
	/// have passed, then resets this to 0.
	/// </summary>
	protected float audioMuteHelper = 0;
	protected AudioSource ASStone;
	protected AudioSource ASIce;
	protected AudioSource ASFire;
	protected AudioSource ASMain;
	protected AudioSource ASWater;
	/// <summary>
	/// Start expects at least five AudioSource components on this object, in the order stone, ice,
	/// fire, main, water.
	/// </summary>
	protected AudioSource[] aSources;
	
	protected GameObject currentBlob;
	protected Transform blobTransform;
	
	public GameObject mainAudioGO;
	
	/// <summary>
	/// Set true on entering and false on leaving a trigger tagged "geiser".
	/// </summary>
	protected bool onGeiser = false;
	/// <summary>
	/// True between entering and leaving a "levelwater" trigger. OnTriggerEnter skips its splash
	/// and slowdown when this is already set.
	/// </summary>
	protected bool inWater = false;
	
	public Transform startPosition;
	
	public ParticleSystem waterBreath;
	
	/// <summary>
	/// Deaths in this level. EndReached and EndText map 0 to gold, 1 to 3 to silver and more than 3
	/// to bronze.
	/// </summary>
	protected int elementsLost = 0;
	
	/// <summary>
	/// Scaled seconds counted while alive and unpaused after the first switch input. It is shown in
	/// race mode and used as the score.
	/// </summary>
	protected float timer = 0;
	
	/// <summary>
	/// Set by GameComplete. Blocks the shift+R restart shortcut after the level is won.
	/// </summary>
	protected bool finished = false;
	/// <summary>
	/// Set by EndText partway through the results. Update then treats arrows, space, enter or the
	/// Stone button as continue.
	/// </summary>
	protected bool readyForNextLevel = false;
	public string nextLevelName;
	
	protected GameObject guiMenuGO;
	
	public GameObject FlagGO;
	public Texture2D goldFlag;
	public Texture2D silverFlag;
	public Texture2D bronzeFlag;
	
	public GameObject musicGO;
	
	/// <summary>
	/// Start replaces whatever array is assigned here with three entries: 0 is resume or skip, 1 is
	/// restart, 2 is main menu. These indexes match selectedButton and the buttonIndex values set
	/// in MakeMenuButtonsReactToMouse.
	/// </summary>
	public TextMesh[] menuTM;
	public int selectedButton;
	public Font blackFont;
	public Font colorFont;
	public Material colorFontMaterial;
	public Material blackFontMaterial;
	
	public bool tutorial = false;
	public bool prologue = false;
	protected int tutorialState = 0;
	public Texture[] tutorialTexture;
	
	protected GameObject narTextTutorialGO;
	protected int tutorialEnergy = 0;
	
	/// <summary>
	/// Once SetHelp sets this, every later Reset sends PlayHint with currentHelpFile. Being static
	/// and never cleared in this class, it also survives scene loads.
	/// </summary>
	public static bool helpWanted;
	
	/// <summary>
	/// Hinge joint of the rope that fire form last attached to. Detach destroys it, and SwitchTo
	/// calls Detach on every paid switch.
	/// </summary>
	protected HingeJoint myHJ;
	
	protected GameObject ropeAnchorGO;
	/// <summary>
	/// Prevents attaching to a second rope until Detach runs.
	/// </summary>
	protected bool attached;
	
	/// <summary>
	/// The advanced* prefabs are loaded only when advanced graphics are on and stay null otherwise.
	/// This is why Start checks advancedFire before creating advancedFireGO.
	/// </summary>
	protected GameObject advancedIce;
	protected GameObject advancedAir;
	protected GameObject advancedFire;
	protected GameObject advancedFireGO;
	protected GameObject advancedStone;
	protected GameObject advancedStoneGO;
	
	protected GameObject steamPE;
	
	/// <summary>
	/// CreateCircleMesh builds four rings. This one shows energy, the flash ring pulses when energy
	/// becomes usable, the fat ring pulses on a refused switch, and the slo ring shows slow-motion
	/// power.
	/// </summary>
	protected GameObject circleMeshGO;
	protected BuildCircleMesh circleMeshScript;
	
	protected GameObject circleMeshFlashGO;
	protected BuildCircleMesh circleMeshFlashScript;
	
	protected GameObject circleMeshFatGO;
	protected BuildCircleMesh circleMeshFatScript;
	
	protected GameObject circleMeshSloGO;
	protected BuildCircleMesh circleMeshSloScript;
	
	protected string levelName;

	//low pass filter for water
	protected AudioLowPassFilter cLPF;
	
	protected string currentHelpFile = string.Empty;

	protected TextMesh timerTM;
	
	/// <summary>
	/// Counts down in Update while frenzy is on, and StopFrenzy runs once it reaches zero. During
	/// frenzy, switches cost no energy.
	/// </summary>
	public float frenzyTimer = 0f;
	public bool frenzy;
	protected GameObject frenzyLens;
	
	//FPS text
	protected GameObject FPSHUD;
	
	/// <summary>
	/// True for 0.05 s after each paid switch (see ChangeTimer). Suppresses water splash effects
	/// during that window.
	/// </summary>
	protected bool changeTimer;
	
	//slow motion power-up stuff
	protected float slowMotionPower = 1.0f;
	/// <summary>
	/// Slow-motion power runs from 0 to 1. It drains at 1/slowMotionEnergy per scaled second while
	/// held and refills at 1/slowMotionPowerupTime when released. With a time scale of 0.6, a full
	/// bar lasts 2 scaled seconds, about 3.3 real seconds, and refills in 10 scaled seconds.
	/// </summary>
	protected float slowMotionEnergy = 2.0f;
	protected float slowMotionPowerupTime = 10.0f;
	
	/// <summary>
	/// Every AudioSource collected by FindASses or lazily by SlowDownSounds. Their pitches are
	/// halved and doubled together.
	/// </summary>
	protected AudioSource[] ASses;

	protected bool slowMotion;
	/// <summary>
	/// Latched once power runs out while the button is still held, so slow motion cannot restart
	/// until the button is released.
	/// </summary>
	protected bool slowMotionHelper = false;
	/// <summary>
	/// True only when PlayerPrefs "slomo" is 1. Every slow-motion branch in Update requires it.
	/// </summary>
	protected bool slowMotionPossible = false;
	
	//motion blur effect for slow motion
	protected MotionBlur myMB;

	/// <summary>
	/// Set after restart or main menu is chosen, so paused-menu input is ignored while the new
	/// scene loads.
	/// </summary>
	protected bool definiteButtonPressed;
	/// <summary>
	/// The timer starts counting only after the first switch input. Start clears this for each
	/// level.
	/// </summary>
	public static bool firstActionPressed = false;
	
	protected Stats steamAPI;
	
	/// <summary>
	/// Paid switches in this level, excluding re-selecting ice while already ice. ACH_elementalist
	/// requires 30 or fewer.
	/// </summary>
	protected int switches = 0;
	
	/// <summary>
	/// Sixteen level names. ACH_treasurehunter checks two lost sparks per level, so 32 is the full
	/// set.
	/// </summary>
	string[] levels = new string[]{"S1L1","S1L2","S1L3","S1L4",
									"S2L1","S2L2","S2L3","S2L4",
									"S3L1","S3L2","S3L3","S3L4",
									"S4L1","S4L2","S4L3","S4L4"};
	
	//Loader stuff
	protected GameObject loaderGO;
	/// <summary>
	/// Set in EndText when the race time beats the stored ghost time. It makes continue return to
	/// the race menu instead of retrying.
	/// </summary>
	protected bool ghostBeaten = false;
	
	/// <summary>
	/// Strings compared across the class include "air", "fire", "ice", "stone", "blob",
	/// "character", "none" and "water". Start and SwitchTo's blob exit set values that match no
	/// form, so the next switch rebuilds the collider.
	/// </summary>
	public static string state = "air";
	
	private static float gravity = -15f;
	
	/// <summary>
	/// Clears all highlights first so only one entry shows the black font. button must be 0, 1 or 2
	/// to index menuTM.
	/// </summary>
	public void SelectButton(int button)
	{
		ResetButtons();
		selectedButton = button;
		menuTM[button].renderer.material = blackFontMaterial;
		menuTM[button].font = blackFont;
	}
	
	public void ResetButtons()
	{
		foreach(TextMesh myMenuTM in menuTM)
		{
			myMenuTM.renderer.material = colorFontMaterial;
			myMenuTM.font = colorFont;
		}
	}
	
	/// <summary>
	/// Kills the element through GameOver. The Reset it starts then plays the hint named here.
	/// </summary>
	public void SetHelp(string helpFile)
	{
		helpWanted = true;
		currentHelpFile = helpFile;
		GameOver();
	}
	
	/// <summary>
	/// Collects sources after a one-second delay, so sources created in that second are included.
	/// Sources created later are not, because SlowDownSounds refills the cache only when it is
	/// null.
	/// </summary>
	protected IEnumerator FindASses()
	{
		yield return new WaitForSeconds(1.0f);
		ASses = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
	}
	
	/// <summary>
	/// In the AIR, STONE and ICE scenes the first slot is the skip button, elsewhere it is resume.
	/// Indexes 0 to 2 match menuTM, so mouse and keyboard selection agree.
	/// </summary>
	protected void MakeMenuButtonsReactToMouse()
	{
		GameObject tempGO;
		if(Application.loadedLevelName == "AIR" ||
		   Application.loadedLevelName == "STONE" ||
		   Application.loadedLevelName == "ICE")
		     tempGO = GameObject.Find("SkipButton");
		else
			tempGO = GameObject.Find("ResumeButton");
		
		Button tempB = tempGO.GetComponent<Button>();
		tempB.buttonIndex = 0;
		tempB.menuButton = true;
		
		tempGO = GameObject.Find("RestartButton");
		tempB = tempGO.GetComponent<Button>();
		tempB.buttonIndex = 1;
		tempB.menuButton = true;
		
		tempGO = GameObject.Find("MMButton");
		tempB = tempGO.GetComponent<Button>();
		tempB.buttonIndex = 2;
		tempB.menuButton = true;
	}
	
	protected void Start()
	{
		//if difficulty easy increase energy reload speed
		
		if(MainScript.easyMode && !MainScript.raceMode)
			energyReloadSpeed = .22f;
		
		// steamAPI stays null when no object has the "steamstats" tag. The ACH methods and
		// EndText's online-score line check for that case.
		if(GameObject.FindGameObjectWithTag("steamstats") != null)
		{
			steamAPI = GameObject.FindGameObjectWithTag("steamstats").GetComponent<Stats>();
			steamAPI.SetLeaderBoard(Application.loadedLevelName);
		}
		
		// The loading overlay is parented to the camera and kept inactive until AsyncLoader turns
		// it on.
		GameObject loaderGOPrefab = Resources.Load("loaderGOLevels") as GameObject;
		loaderGO = Instantiate(loaderGOPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		loaderGO.transform.parent = Camera.main.transform;
		loaderGO.transform.localPosition = new Vector3(-2.5f, -10f, 1.2f);
		loaderGO.SetActiveRecursively(false);

		AudioListener.volume = 1;
		
		// Removes any older music object, then restarts the current one by sending it Start.
		Destroy(GameObject.FindGameObjectWithTag("mainmusicold"));
		
		GameObject myMusic = GameObject.FindGameObjectWithTag("mainmusic");
		
		if(myMusic != null)
			myMusic.SendMessage("Start");
		
		switches = 0;
		firstActionPressed = false;
		// 1.2 is the normal playing speed throughout the class. The pause menu sets 0, slow motion
		// sets 0.6, and resume, restart and slow-motion end restore 1.2.
		Time.timeScale = 1.2f;
		levelName = Application.loadedLevelName;
		
		
		//slomotion?
		if(PlayerPrefs.GetInt("slomo") == 1)
		{
			// FindASses fills the source cache in the background. SlowDownSounds can also fill it
			// if slow motion starts sooner.
			slowMotionPossible = true;
			StartCoroutine(FindASses());
		}
		
		Camera bgCamera = GameObject.Find("BackgroundCamera").GetComponent<Camera>();
		// A culling mask of 0 makes the background camera render no layers.
		bgCamera.cullingMask = 0;
		
		//get Camera single Low pass Filter
		cLPF = Camera.mainCamera.gameObject.AddComponent<AudioLowPassFilter>();
		// A cutoff of 22000 Hz leaves audible sound unfiltered. OnTriggerEnter drops it to 750 Hz
		// underwater, and OnTriggerExit and Reset restore it.
		cLPF.cutoffFrequency = 22000.0f;
		cLPF.lowpassResonaceQ = 1.0f;
		
		if(MainScript.advancedGraphics)
		{
			advancedIce = Resources.Load("IceCubeMesh") as GameObject;
			advancedAir = Resources.Load("AirMesh") as GameObject;
			advancedFire = Resources.Load("Fire") as GameObject;
			advancedStone = Resources.Load("rock3D") as GameObject;
		}
		
		FPSHUD = (GameObject)Instantiate(Resources.Load("FPSHUD"), new Vector3(.95f, .02f, 0), Quaternion.identity);
		FPSHUD.active = false;
		
		frenzyLens =(GameObject)Instantiate(Resources.Load("FrenzyLens"));
		frenzyLens.transform.parent = transform;
		frenzyLens.transform.localPosition = new Vector3(0, 0, -1);
		frenzyLens.active = false;
		
		//preload textures
		airTex =  Resources.Load("Air") as Texture2D;
		
		SunShafts mySunshafts = Camera.main.GetComponent<SunShafts>();
		mySunshafts.sunShaftBlurRadius = 1.6f;
		mySunshafts.sunShaftIntensity = 1.6f;
		
		GameObject go = (GameObject)Instantiate(Resources.Load("Timer"));
		go.transform.parent = Camera.main.transform;
		go.transform.localPosition = new Vector3(25, 12, 4);
		timerTM = go.GetComponent<TextMesh>();
		timerTM.text = string.Empty;
		
		audioIceCrash = Resources.Load("rock-hard-filter") as AudioClip;
		audioNoEnergy = Resources.Load("noenergy") as AudioClip;
		
		steamPE = Resources.Load("SteamPE") as GameObject;
		
		// Must run before FixedUpdate and FlashEnergy, which read the ring objects every step. It
		// also hides the flat GUI energy bar and its background.
		CreateCircleMesh();
		MainScript.firstStart = false;
		
		narTextTutorialGO = GameObject.Find("NarTextTutorial");
		
		// Filled here, before SelectButton(0) further down, which indexes into it.
		menuTM = new TextMesh[3];
		
		if(tutorial || prologue)
			menuTM[0] = GameObject.Find("SKIP").GetComponent<TextMesh>();
		else
			menuTM[0] = GameObject.Find("RESUME").GetComponent<TextMesh>();
		
		menuTM[1] = GameObject.Find("RESTART").GetComponent<TextMesh>();
		menuTM[2] = GameObject.Find("MAIN MENU").GetComponent<TextMesh>();
		
		Screen.showCursor = false;
		
		mainAudioGO = GameObject.Find("MainAudio");
		
		MainScript.CameraFade(-100f, 0f);
		
		guiMenuGO = GameObject.Find("GUIMENU");
		
		Physics.IgnoreLayerCollision(8, 9, true);//Colsphere - items(mainly energies to make highscores work)
		Physics.IgnoreLayerCollision(8, 13, true);//Colsphere - header (glitches as well)
		Physics.IgnoreLayerCollision(11, 11, true);//firepart - firepart
		Physics.IgnoreLayerCollision(8, 8, true);//colsphere - colsphere
		
		Physics.IgnoreLayerCollision(14, 15, true);//fireresettrigger - firepart
		Physics.IgnoreLayerCollision(17, 18, true);//slimecol/watercol - firepart
		alive = true;
		finished = false;
		
		inWater = false;
		waterBreath.Stop();
		
		elementsLost = 0;
		
		// Component order decides the roles: index 0 stone, 1 ice, 2 fire, 3 main, 4 water.
		aSources = GetComponents<AudioSource>();
		ASStone = aSources[0];
		ASIce = aSources[1];
		ASFire = aSources[2];
		ASMain = aSources[3];
		ASWater = aSources[4];
		
		// Clearing the state makes the first SwitchTo treat the character as having no form, so it
		// always creates a collider.
		state = string.Empty;
		
		// AIR and ICE start as air and every other scene starts as stone. Reset repeats the same
		// choice.
		if(levelName == "AIR")
			SwitchTo("air");
		else if(levelName == "ICE")
			SwitchTo("air");
		else
			SwitchTo("stone");
		
		
		// The opening switch spent 40 energy (100 to 60), so energy is refilled here.
		energy = 100;
		
		if(energy >= energyNeed)
			GUIEnergy.renderer.material = GUIEnergyGreen;
		else
			GUIEnergy.renderer.material = GUIEnergyRed;
		
		ResetGUIElements();
		GUIStone.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));
		
		spriteBody.renderer.enabled = true;
		spriteEyes.renderer.enabled = true;
		rigidbody.isKinematic = false;
		
		Instantiate(extras, Vector3.zero, Quaternion.identity);
		
		if(startPosition != null)
			transform.position = startPosition.position;
		
		MainScript.CameraFade(0f, 1f);
		
		if(!tutorial)
		{
			iTween.MoveTo(musicGO, iTween.Hash("y", 13, "time", 1, "islocal", true, "easetype", iTween.EaseType.easeOutQuad, "delay", 2));
			iTween.MoveTo(musicGO, iTween.Hash("y", 18, "time", 1, "islocal", true, "easetype", iTween.EaseType.easeInQuad, "delay", 5));
		}
		
		// Any stored medal means the level was finished before. MainScript.flag is set and Load is
		// sent to this object. EndText later uses the flag to decide whether to overwrite the
		// stored time.
		string endFlag = PlayerPrefs.GetString(Application.loadedLevelName + "flag");
		
		if(endFlag != "silver" && endFlag != "gold" && endFlag != "bronze")
			MainScript.flag = false;
		else
		{
			MainScript.flag = true;
			gameObject.SendMessage("Load");
		}

		// Highlights the first menu entry so the paused menu opens with a selection.
		SelectButton(0);
		
		if(tutorial)
			StartCoroutine(SetTutorialState(1, 3));
		
		if(advancedFire != null)
		{
			// The fire particle object is created once and stays as a child. SwitchTo and
			// ResetElement only toggle its emission.
			advancedFireGO = (GameObject)Instantiate(advancedFire, transform.position, Quaternion.identity);
			advancedFireGO.transform.parent = transform;
			advancedFireGO.transform.localPosition = new Vector3(0, 0, 5f);
			advancedFireGO.SendMessage("Emit", false);
		}
		
		// Stores this scene as the player's continue point. Race mode leaves the stored point
		// alone.
		if(!MainScript.raceMode)
			PlayerPrefs.SetString("currentlevel" + MainScript.playerName, Application.loadedLevelName);
		
		MakeMenuButtonsReactToMouse();
		StartCoroutine(FlashEnergy());
		
		// Must run after the scene's lost-soul objects exist, which they do by Start.
		CheckOutLostSouls();
	}
	
	/// <summary>
	/// Removes lost-soul pickups already collected in an earlier run. Each object's sparkID (1 or
	/// 2) is matched against the PlayerPrefs key level + "lostspark" + id being 1. Every object
	/// tagged "lostsoul" needs a BigEnergy component.
	/// </summary>
	public void CheckOutLostSouls()
	{
	    GameObject[] gos = GameObject.FindGameObjectsWithTag("lostsoul");
		
	    for(int i = 0; i < gos.Length; i++)
		{
	    	BigEnergy myBigE = gos[i].GetComponent<BigEnergy>();
	    	
			if(myBigE.sparkID == 1 && PlayerPrefs.GetInt(Application.loadedLevelName+"lostspark1") == 1)
				Destroy(gos[i]);
			else if(myBigE.sparkID == 2 && PlayerPrefs.GetInt(Application.loadedLevelName+"lostspark2") == 1)
				Destroy(gos[i]);
		}
	}
	
	/// <summary>
	/// Builds four ring meshes as children of the character at fixed z offsets. The energy ring has
	/// inner radius 4 and width 0.9. The flash ring starts 0.3 further in and is wider, so it
	/// overlaps the energy ring. The fat ring sits at 2.58. The slow-motion ring uses 360 elements
	/// at radius 5. Update keeps all four unrotated.
	/// </summary>
	public void CreateCircleMesh()
	{
		// the opaque gui mesh
		GameObject myGUIBack = GameObject.Find("GUI-EnergyBack");
		myGUIBack.renderer.enabled = false;
		GUIEnergy.renderer.enabled = false;
		circleMeshGO = new GameObject("circleGO");
		circleMeshGO.transform.parent = transform;
		circleMeshGO.transform.localPosition = new Vector3(0, 0, -11.5f);
		circleMeshScript = circleMeshGO.AddComponent<BuildCircleMesh>();
		circleMeshScript.elements = 180;
		circleMeshScript.innerRadius = 4f;
		circleMeshScript.circleWidth = 0.9f;
		circleMeshGO.renderer.material = Resources.Load("circleMeshMat") as Material;
		
		circleMeshFlashGO = new GameObject("circleFlashGO");
		circleMeshFlashGO.transform.parent = transform;
		circleMeshFlashGO.transform.localPosition = new Vector3(0, 0, -11.5f);
		circleMeshFlashScript = circleMeshFlashGO.AddComponent<BuildCircleMesh>();
		circleMeshFlashScript.elements = 180;
		circleMeshFlashScript.innerRadius = 4 - 0.2f - 0.1f;
		circleMeshFlashScript.circleWidth = 1.4f;
		circleMeshFlashGO.renderer.material = Resources.Load("circleMeshMatFlash") as Material;
		circleMeshFatGO = new GameObject("circleFatGO");
		circleMeshFatGO.transform.parent = transform;
		circleMeshFatGO.transform.localPosition = new Vector3(0, 0, -11f);
		circleMeshFatScript = circleMeshFatGO.AddComponent<BuildCircleMesh>();
		circleMeshFatScript.count = 100;
		circleMeshFatScript.innerRadius = 2.58f;
		circleMeshFatScript.circleWidth = 0.6f;
		circleMeshFatGO.renderer.material = Resources.Load("circleMeshMatFat") as Material;
		
		// slowmotion mesh
		circleMeshSloGO = new GameObject("circleSloGO");
		circleMeshSloGO.transform.parent = transform;
		circleMeshSloGO.transform.localPosition = new Vector3(0, 0, -10.5f);
		circleMeshSloScript = circleMeshSloGO.AddComponent<BuildCircleMesh>();
		circleMeshSloScript.elements = 360;
		circleMeshSloScript.innerRadius = 5f;
		circleMeshSloScript.circleWidth = 0.9f;
		circleMeshSloGO.renderer.material = Resources.Load("circleMeshMatSlo") as Material;		
		
	}

	public IEnumerator SetTutorialState(int ts, float delay)
	{
		yield return new WaitForSeconds( delay);
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		// make sure that after dead zone input is possible again
		if(Input.GetAxisRaw("Horizontal") == 0)
			MainScript.joystickResetH = true;
		
		// Together with the horizontal check above, an axis that reads exactly 0 re-arms its reset
		// flag. Each axis-driven action clears the flag, so holding a stick triggers only once.
		if(Input.GetAxisRaw("Vertical") == 0)
			MainScript.joystickResetV = true;
		
		if(Input.GetKey(KeyCode.LeftShift))
		{
			// Developer shortcuts held with left shift: with Ctrl, C toggles Steamworks.console,
			// and R restarts the scene unless the level is finished.
			if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown("c"))
				Steamworks.console = !Steamworks.console;
			
			if(Input.GetKeyDown("r") && !finished)
				RestartButton();
		}
		
		if(frenzy)
		{
			// Counts down in scaled time. The first frame at or below zero calls StopFrenzy.
			if(frenzyTimer > 0)
				frenzyTimer -= Time.deltaTime;
			else
				StopFrenzy();
		}
		
		if(MainScript.raceMode && firstActionPressed)
		{
			// Shows the time to three decimals. For example, 12.34567 × 1000 rounds to 12346,
			// giving 12.346.
			timerTM.text = (Mathf.Round(timer * 1000) / 1000).ToString();
		}
		
		// Menu navigation works only while paused (time scale 0) and before restart or main menu
		// is chosen. Right from entry 2 wraps to 0, and left from 0 wraps to 2.
		if(Time.timeScale == 0 && !definiteButtonPressed)
		{

			if (Input.GetKeyDown("right") || (Input.GetAxisRaw("Horizontal") == 1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				if(selectedButton < 2)
					SelectButton(selectedButton + 1);
				else
					SelectButton(0);
			}
			else if (Input.GetKeyDown("left") || (Input.GetAxisRaw("Horizontal") == -1 && MainScript.joystickResetH))
			{
				MainScript.joystickResetH = false;
				if(selectedButton > 0)
					SelectButton(selectedButton - 1);
				else
					SelectButton(2);
			}
			
			if(Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Select"))
			{

				switch (selectedButton)
				{
				case 0:
					// Entry 0 means skip in tutorial and prologue scenes and resume elsewhere.
					// Resume does not set definiteButtonPressed, so the menu stays usable
					// afterwards.
					if(tutorial || prologue)
						SkipButton();
					else
						StartCoroutine(ResumeButton());
					break;

				case 1:
					RestartButton();
					definiteButtonPressed = true;
					break;

				case 2:
					MainMenuButton();
					definiteButtonPressed = true;
					break;
				}
			}
		}
		
		
		
		if(Input.GetKey(KeyCode.LeftShift))
		{
			
			if(Input.GetKeyDown("m"))
			{
				// Any volume other than exactly 1 counts as muted, so a value of 0.5 becomes 1.
				if(musicGO.audio.volume == 1)
					musicGO.audio.volume = 0;
				else
					musicGO.audio.volume = 1;
			}
			
			if(Input.GetKeyDown("f"))
				FPSHUD.active = !FPSHUD.active;
		}
		
		if(readyForNextLevel)
		{
			// Continue is ignored while paused. A beaten ghost returns to the race menu. Otherwise
			// story mode loads the stored continue level, which EndText has set to nextLevelName,
			// and race mode reloads this scene.
			if(Input.GetKeyDown("left") || Input.GetKeyDown("right") || Input.GetKeyDown("up") ||
			   Input.GetKeyDown("down") || Input.GetKeyDown("space") || Input.GetKeyDown(KeyCode.Return) ||
			   Input.GetButtonDown("Stone"))
			{
				if(Time.timeScale != 0f)
				{
					if(ghostBeaten)
					{
						MainScript.menuMode = "racemode";
						MainMenuButton();
					}
					else
					{
						mainAudioGO.SendMessage("Click");
						if(!MainScript.raceMode)
							StartCoroutine(StartGameDelayed(PlayerPrefs.GetString("currentlevel"+MainScript.playerName)));
						else if(MainScript.raceMode)
							StartCoroutine(StartGameDelayed(Application.loadedLevelName));
					}
				}
			}
			
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Escape"))
			{
				// Escape exits finished races to the race menu.
				if(MainScript.raceMode)
				{
					MainScript.menuMode = "racemode";
					MainMenuButton();
				}
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Escape"))
		{
			mainAudioGO.SendMessage("Click");
			// When race results are showing, this branch does nothing beyond the click, leaving
			// the exit to the block above instead of opening the pause menu.
			if(readyForNextLevel && MainScript.raceMode)
			{
				
			}
			else if(Time.timeScale == 0f)
			{
				StartCoroutine(ResumeButton());
			}
			else
			{
				ShowMenu();
			}
		}

		// Gameplay input, timer and form visuals run only while alive and unpaused.
		if(alive && Time.timeScale > 0f)
		{
			if(firstActionPressed)
				timer += Time.deltaTime;
			
			// Tutorial scenes and MainScript.noChange block switching. Fire is refused in AIR, ICE
			// and STONE, ice in AIR, and stone in AIR and ICE. Air is always allowed.
			if(!tutorial && !MainScript.noChange)
			{
				
				// Stick mapping: right is fire, left is ice, down is air, up is stone. Each stick
				// action is blocked until its axis returns to 0.
				if(Input.GetAxisRaw("Horizontal") == 1 && MainScript.joystickResetH)
				{
					if(levelName != "AIR" && levelName != "ICE" && levelName != "STONE")
					{
						SwitchTo("fire");
						firstActionPressed = true;
						MainScript.joystickResetH = false;
					}
				}
				
				if(Input.GetAxisRaw("Horizontal") == -1 && MainScript.joystickResetH)
				{
					if(levelName != "AIR")
					{
						SwitchTo ("ice");
						firstActionPressed = true;
						MainScript.joystickResetH = false;
					}
				}
				
				if(Input.GetAxisRaw("Vertical") == -1 && MainScript.joystickResetV)
				{
					SwitchTo ("air");
					firstActionPressed = true;
					MainScript.joystickResetV = false;
				}
				
				if(Input.GetAxisRaw("Vertical") == 1 && MainScript.joystickResetV)
				{
					if(levelName != "AIR" && levelName != "ICE")
					{
						SwitchTo ("stone");
						firstActionPressed = true;
						MainScript.joystickResetV = false;
					}
				}
				
				if (Input.GetButtonDown("Air"))
				{
					SwitchTo("air");
					firstActionPressed = true;
				}
				else if (Input.GetButtonDown("Fire"))
				{
					// The button paths set firstActionPressed even when the scene refuses the
					// form, which starts the timer anyway.
					if(levelName != "AIR" && levelName != "ICE" && levelName != "STONE")
						SwitchTo("fire");

					firstActionPressed = true;
				}
				else if (Input.GetButtonDown("Ice"))
				{
					if(levelName != "AIR")
						SwitchTo ("ice");
					firstActionPressed = true;
				}
				else if (Input.GetButtonDown("Stone"))
				{
					if(levelName != "AIR" && levelName != "ICE")
						SwitchTo ("stone");
					firstActionPressed = true;
				}
			}

			// Retry kills the element rather than reloading. Reset then respawns it after two
			// seconds.
			if(Input.GetKeyDown("r") || Input.GetButtonDown("Retry"))
			{
				GameOver();
			}
			
				// Held with power left and not latched, power drains and slow motion starts. Held
				// with power empty (or already latched), it latches and ends slow motion.
				// Released, it unlatches, ends slow motion and refills toward 1.
				if((Input.GetKey(KeyCode.Space) || Input.GetButton("Special")) && slowMotionPower > 0 && !slowMotionHelper && slowMotionPossible)
			{
				slowMotionPower-= Time.deltaTime / slowMotionEnergy;
				if(!slowMotion)
				{
					SlowMotion(true);
				}
			}
			else if((Input.GetKey(KeyCode.Space) || Input.GetButton("Special")) && slowMotionPossible)
			{
				
				slowMotionHelper = true;
				if(slowMotion)
				{
					SlowMotion(false);
				}
			}
				//released: slowmotion ends, rise slowmotion-power-up
				else if(slowMotionPossible)
				{
					slowMotionHelper = false;
					if(slowMotion)
						SlowMotion(false);
					if(slowMotionPower < 1.0f)
						slowMotionPower += Time.deltaTime / slowMotionPowerupTime;
				}
			
			if(state == "air")
			{
				// The air sprite stays upright. Fire below turns the sprite to face its velocity.
				spriteBody.transform.rotation = Quaternion.identity;
			}
			else if(state == "fire")
			{
				
				// Atan of y/x only covers -90 to 90 degrees, so the sign of x chooses between +90
				// and +270. Velocity (3, 3) gives 45 + 90 = 135, and (-3, 3) gives -45 + 270 =
				// 225.
				float fRotation = Vector2ToAngle(new Vector2(rigidbody.velocity.x, rigidbody.velocity.y)) * Mathf.Rad2Deg;
				
				float rotate;
				
				if(rigidbody.velocity.x > 0)
					rotate = fRotation + 90;
				else
					rotate = fRotation + 270f;
				
				spriteBody.transform.eulerAngles = new Vector3(0, 0, rotate);
				fireRotation = rotate;
			}
			// Both counters grow only while alive and unpaused, so changeDuration does not advance
			// during the pause menu.
			changeDuration+= Time.deltaTime;
			audioMuteHelper += Time.deltaTime;
			
			// The rings are children of a body that can rotate, so they are reset to world-aligned
			// every frame.
			circleMeshGO.transform.rotation = Quaternion.identity;
			circleMeshFatGO.transform.rotation = Quaternion.identity;
			circleMeshFlashGO.transform.rotation = Quaternion.identity;
			circleMeshSloGO.transform.rotation = Quaternion.identity;
		
		}
	}
	
	
	/// <summary>
	/// Dims all four element icons to GUIElementAlpha. SwitchTo then brightens the chosen icon to
	/// 0.5.
	/// </summary>
	public void ResetGUIElements()
	{
		GUIAir.renderer.material.SetColor("_TintColor", new Color(GUIElementAlpha, GUIElementAlpha, GUIElementAlpha));
		GUIStone.renderer.material.SetColor("_TintColor", new Color(GUIElementAlpha, GUIElementAlpha, GUIElementAlpha));
		GUIIce.renderer.material.SetColor("_TintColor", new Color(GUIElementAlpha, GUIElementAlpha, GUIElementAlpha));
		GUIFire.renderer.material.SetColor("_TintColor", new Color(GUIElementAlpha, GUIElementAlpha, GUIElementAlpha));
	}
	
	/// <summary>
	/// Returns radians in -π/2 to π/2 only. The caller restores the direction from the sign of x.
	/// </summary>
	private float Vector2ToAngle(Vector2 myVector2)
	{
		return Mathf.Atan(myVector2.y / myVector2.x);
	}
	
	/// <summary>
	/// Leaves blob form first if needed. Then, if the switch is affordable, it pays energy, swaps
	/// mesh, collider, material, mass and drag for the new form and plays its sound. A refused
	/// switch plays the no-energy feedback instead. The "character" type is handled after all
	/// energy checks and costs nothing.
	/// </summary>
	public void SwitchTo (string type)
	{
		if(state == "blob")
		{

			// Leaving the blob restores its velocity and camera target, lifts the element 1.1
			// above the blob and sets z to 0.2. The state becomes "none" so the chosen form
			// rebuilds its collider.
			rigidbody.velocity = blobTransform.gameObject.rigidbody.velocity;
			Camera.mainCamera.SendMessage("SetTarget", gameObject);
			currentBlob.SendMessage("DestroyBlob");
			transform.position += new Vector3 (0, 1.1f, 0);
			transform.position = new Vector3 (transform.position.x, transform.position.y, 0.2f);
			state = "none";
			ShowElement();
			ASWater.Stop();
			
		}
	
		
		// Reset even when the switch is refused, so a failed attempt also restarts the 0.04 s
		// grace window in the collision handlers.
		changeDuration = 0;
		// Ice is allowed at any energy. Other forms need energy strictly above 40, so at 45 a
		// switch to air leaves 5.
		if(energy > energyNeed || type == "ice")
		{
			// Re-selecting ice while already ice skips the counters, wave rings and lens flash,
			// and the ice branch below also does nothing in that case.
			if(!(state == "ice" && type == "ice"))
			{
				switches ++;
				// totalswitches persists across sessions. ACH_schizophrenic fires at 10000.
				PlayerPrefs.SetInt("totalswitches", PlayerPrefs.GetInt("totalswitches") + 1);
				ACH_schizophrenic();
				
				// The two wave-ring effects appear only at HIGH quality. They are placed behind
				// the character at z +10 and +8.
				if(MainScript.quality == "HIGH")
				{
					GameObject waveRing = 
						(GameObject)(Instantiate(
						changePE, transform.position + new Vector3(0, 0, 10), 
						Quaternion.identity));
					
					GameObject waveRingDark = 
						(GameObject)(Instantiate(
						changePEDark, transform.position + new Vector3(0, 0, 8), 
						Quaternion.identity));
				}
				elementLF.SendMessage("Flash", 0.4f);
			}
			StartCoroutine(ChangeTimer());
			
			// Any paid switch lets go of a rope.
			Detach();
			
			// Leaving ice fades the slide sound. Any other switch not going to fire fades the fire
			// loop.
			if(type != "ice" && state == "ice")
			{
				StartCoroutine(FadeOut(ASIce));
			}
			else if(type != "fire")
				StartCoroutine(FadeOut(ASFire));
			
			ResetGUIElements();
			
			// Air is light (mass 0.2, drag 0.2). Air, fire and character share a sphere collider,
			// so the collider is rebuilt only when coming from ice, stone or no form.
			if(type == "air")
			{
				ResetElement();
				ResetConstraints();
				
				GameObject splatGO = (GameObject)(Instantiate(airSplashPE, transform.position + new Vector3 (0,0,2), Quaternion.identity));
				
				spriteColor = new Color(.5f, .5f, .5f, .5f);
				spriteBody.renderer.material.SetColor("_TintColor", spriteColor);
				
				if(state == "blob")
					transform.position += new Vector3(0, 0.2f, 0);
				else
					transform.position += new Vector3 (0, 0.1f, 0);
				
				antiGravity = 0.5f;
				
				if(!MainScript.advancedGraphics)
				{
					spriteBody.renderer.material.mainTexture = airTex;
				}
				else
				{
					spriteBody.renderer.material.mainTexture = airTex;
				
					// The 3D air mesh is parented under the SpriteBody child. ResetElement finds
					// and destroys it through its "advancedmesh" tag.
					GameObject go = (GameObject)Instantiate(advancedAir, transform.position, Quaternion.identity);
					Transform mySB = transform.FindChild("SpriteBody");
					go.transform.parent = mySB;
					go.transform.localScale = new Vector3(.59f, .595f, 1);
					go.transform.localScale *= 1.2f;
					go.transform.localPosition += new Vector3(0, 0, -2f);
				}
				
				infoText.text = "air";
				renderer.material = airMaterial;
				ChangeMesh(airMesh);
				rigidbody.mass = 0.2f;
				rigidbody.drag = 0.2f;
				rigidbody.angularDrag = 0.6f;
				if(state != "fire" && state != "character" && state != "air")
					ChangeCollider("sphere", airPMaterial);
				state = "air";
				if(onePress)
					ElementAction();
				
				// Frenzy makes switches free. Otherwise the cost is taken after ElementAction has
				// already pushed the body.
				if(!frenzy)
					energy -= energyNeed;
				
				GUIAir.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));
				
				// Pitch varies randomly between 0.9 and 1.1.
				ASMain.pitch = 0.9f + Random.value / 5;
				
				
				ASMain.PlayOneShot(audioAirForm);
				
			}
			else if(type == "fire")
			{
				
				// Fire is light with high angular drag. Under advanced graphics the flat sprite is
				// hidden and the attached particle object emits instead.
				ResetElement();
				ResetConstraints();
				
				spriteColor = new Color(.5f, .5f, .5f, .5f);
				spriteBody.renderer.material.SetColor("_TintColor", spriteColor);
				
				transform.position += new Vector3(0, 0.1f, 0);
				
				antiGravity = 0.1f;
				if(!MainScript.advancedGraphics)
				{
					spriteBody.renderer.material.mainTexture = fireTex;
				}
				else
				{
					spriteBody.renderer.material.mainTexture = fireTex;
					spriteBody.renderer.enabled = false;
					
					advancedFireGO.SendMessage("Emit", true);
				}
					
				infoText.text = "fire";
				rigidbody.mass = 0.3f;
				rigidbody.drag = 0.3f;
				rigidbody.angularDrag = 2;
				renderer.material = fireMaterial;
				
				ChangeMesh(fireMesh);

				if(state != "air" && state != "character" && state != "fire")
					ChangeCollider("sphere", firePMaterial);
				
				state = "fire";
				firePE.emit = true;
				if(onePress)
					ElementAction();
				
				if(!frenzy)
					energy -= energyNeed;
				GUIFire.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));
				
				// Starts the looping fire sound at 0.4 volume and layers the one-shot ignition
				// sound on top. SwitchTo and GameOver fade it with FadeOut.
				ASFire.clip = audioFire;
				ASFire.loop = true;
				ASFire.Play();
				ASFire.PlayOneShot(audioFireForm);
				ASFire.volume = .4f;
				
			}
			else if(type == "ice")
			{
				// Ice uses a box collider plus four small corner spheres and mass 2. It pays no
				// energy and calls no ElementAction.
				if(state != "ice")
				{
					
					ResetElement();
					ResetConstraints();
					
					spriteColor = new Color(.5f, .5f, .5f, .5f);
					spriteBody.renderer.material.SetColor("_TintColor", spriteColor);
					spriteBody.transform.localRotation = Quaternion.identity;
					
					antiGravity = 0f;
					infoText.text = "ice";
					rigidbody.mass = 2;
					rigidbody.drag = 0.01f;
					rigidbody.angularDrag = 0.6f;
					renderer.material = iceMaterial;
					
					
					
					if(state !="ice")
					{
						ChangeMesh(iceMesh);
						
						// CreateSmoothSquareColliders also lifts the body by 0.4 so the new
						// spheres do not start inside the ground.
						ChangeCollider("box", icePMaterial);
						CreateSmoothSquareColliders(icePMaterial);
		
						state = "ice";
					}
					
					if(!MainScript.advancedGraphics)
					{
						spriteBody.renderer.material.mainTexture = iceTex;
					}
					else
					{
						spriteBody.renderer.enabled = false;
	
						GameObject go = (GameObject)Instantiate(advancedIce, transform.position, Quaternion.identity);
						go.transform.parent = transform;
						go.transform.localScale = new Vector3(1.4f, 1.26f, 1.2f);
					}
					
					GUIIce.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));
					
					ASMain.pitch = 0.9f + Random.value / 5;
					ASMain.PlayOneShot(audioIceForm);

				}
			}
			else if(type == "stone")
			{
				// Stone is the heaviest form (mass 5). The collider is replaced only when coming
				// from another form, and MakeConvex always needs a MeshCollider to be present.
				ResetElement();
				ResetConstraints();
				
				antiGravity = 0f;
				spriteBody.renderer.material.mainTexture = stoneTex;
				spriteBody.transform.localRotation = Quaternion.identity;
				infoText.text = "stone";
				rigidbody.mass = 5;
				rigidbody.drag = 0.01f;
				rigidbody.angularDrag = 0.1f;
				renderer.material = stoneMaterial;
				
				ChangeMesh(stoneMesh);

				if (state != "stone")
					ChangeCollider("mesh", stonePMaterial);
				
				MakeConvex();	
				
				state = "stone";
				if(onePress)
					ElementAction();
				
				if(!frenzy)
					energy -= energyNeed;
				
				GUIStone.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));
			}
		}
		else if(energy < energyNeed)
		{
				// Refused switch: plays the no-energy sound and sets the fat ring's alpha to 0.8.
				// FixedUpdate then fades it by 0.04 per step, which takes 20 steps.
				ASMain.PlayOneShot(audioNoEnergy);
				
			
			Color tempC = circleMeshFatGO.renderer.material.GetColor("_TintColor");
			circleMeshFatGO.renderer.material.SetColor("_TintColor", new Color(tempC.r,tempC.g, tempC.b, .8f));
		}
		
		
		// Character form ignores energy and freezes all rotation rather than only X and Y.
		if(type == "character")
		{
			ResetElement();
			
			antiGravity = 0;
			spriteBody.renderer.material.mainTexture = charTex;
			spriteBody.transform.localRotation = Quaternion.identity;
			infoText.text = "character";
			rigidbody.mass = 2;
			rigidbody.drag = 0.05f;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			renderer.material = characterMaterial;
			ChangeMesh(characterMesh);
			if(state != "air" && state != "fire" && state != "character")
				ChangeCollider("sphere", characterPMaterial);
			state = "character";
		}
	}
	
	public void ResetConstraints()
	{
		// Freezes z position and rotation about X and Y, keeping movement in the plane while
		// allowing spin about Z.
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
	}
	
	public void CreateSmoothSquareColliders(PhysicMaterial PMat)
	{
		// Old corner spheres are removed first so repeated calls do not stack them.
		DeleteSmoothSquareColliders();
		
		transform.position += new Vector3(0, .4f, 0);
		
		// Four invisible spheres of scale 0.25 at (±0.5, ±0.5) round off the box's corners. They
		// use layer 8, which Start set to ignore layers 8, 9 and 13.
		for(int i = 0; i < 4; i++)
		{
			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			go.transform.parent = transform;
			go.transform.localScale = new Vector3(.25f, .25f, .25f);
			go.collider.material = PMat;
			go.tag = "colsphere";
			go.renderer.enabled = false;
			go.layer = 8;
			
			switch(i)
			{
				case 0:
				go.transform.localPosition = new Vector3(.5f, .5f, 0);
				break;
				
				case 1:
				go.transform.localPosition = new Vector3(.5f, -.5f, 0);
				break;
				
				case 2:
				go.transform.localPosition = new Vector3(-.5f, .5f, 0);
				break;
				
				case 3:
				go.transform.localPosition = new Vector3(-.5f, -.5f, 0);
				break;
			}
		}
	}
	
	public void DeleteSmoothSquareColliders()
	{
		// Searches the whole scene by tag, so every object tagged "colsphere" is destroyed, not
		// only this object's children.
		GameObject[] gos = GameObject.FindGameObjectsWithTag("colsphere");
		for(int i = 0; i < gos.Length; i++)
			Destroy(gos[i]);
	}
	
	public void ChangeMesh(Mesh myMesh)
	{
		MeshFilter  myMeshFilter = gameObject.GetComponent("MeshFilter") as MeshFilter;
		myMeshFilter.mesh = myMesh;
	}
	
	public void MakeConvex()
	{
		MeshCollider tempMeshCollider = gameObject.GetComponent("MeshCollider") as MeshCollider;
		tempMeshCollider.convex = true;
	}
	
	public void ChangeCollider(string colType, PhysicMaterial myPMat)
	{
		// Destroy takes effect at the end of the frame, so the new collider is added while the old
		// one still exists. An unknown colType leaves the object with no collider once the frame
		// ends.
		Destroy(gameObject.collider);
		switch (colType)
		{
		case "box":
			BoxCollider boxCollider = gameObject.AddComponent("BoxCollider") as BoxCollider;
			boxCollider.material = myPMat;
			break;
		case "sphere":
			SphereCollider sphereCollider = gameObject.AddComponent("SphereCollider") as SphereCollider;
			sphereCollider.material = myPMat;
			break;
		case "mesh":
			MeshCollider meshCollider = gameObject.AddComponent("MeshCollider") as MeshCollider;
			meshCollider.material = myPMat;
			break;
		}
	}
	
	public void ResetElement()
	{
		// Leaving water removes all water particles, lifts the body by 0.5 and resets the box
		// collider's size to 1.
		if(state == "water")
		{
			DeleteWater();
			 transform.position += new Vector3(0, 0.5f, 0);
			BoxCollider tempBC = gameObject.GetComponent("BoxCollider") as BoxCollider;
			tempBC.size = new Vector3(1,1,1);
		}
		
		
		// Clears everything form-specific: rotation, corner spheres, fire emission, water flags,
		// the advanced fire particles and the 3D mesh. The sprite is made visible again
		// afterwards.
		transform.rotation = Quaternion.identity;
		DeleteSmoothSquareColliders();
		firePE.emit = false;
		inWater = false;
		waterBreath.Stop();
		
		
		if(advancedFireGO != null)
			advancedFireGO.SendMessage("Emit", false);
		
		// FindGameObjectWithTag returns a single object, so each call removes at most one advanced
		// mesh.
		GameObject go = GameObject.FindGameObjectWithTag("advancedmesh");
		Destroy(go);
		
		spriteBody.renderer.enabled = true;
	}
	
	void CreateWater()
	{
		// Spawns 20 water particles at random points within one unit of the body, each inheriting
		// the body's velocity.
		for(int i = 0; i < 20; i++)
		{
			Vector3 randV = Random.insideUnitSphere;
			
			GameObject go = (GameObject)(Instantiate(waterParticle, transform.position + randV, Quaternion.identity));
			go.rigidbody.velocity = rigidbody.velocity;
		}
	}
	
	void DeleteWater()
	{
		// Destroys every object tagged "water" in the scene.
		GameObject[] go = GameObject.FindGameObjectsWithTag("water");
		
		for(int i = 0; i < go.Length; i++)
			Destroy(go[i]);
	}
	
	public void ElementAction()
	{
		if(alive)
		{
			// Air gets an instant 7.6 upward velocity change and a wobble. Fire adds (6, 2) to its
			// velocity. Stone halves its horizontal speed and adds -10 vertically, so velocity (8,
			// 3) becomes (4, -7).
			switch(state)
			{
			case "air":
				rigidbody.AddForce(new Vector3(0f, 7.6f, 0f), ForceMode.VelocityChange);
				spriteBody.SendMessage("StartWobble");
				break;
			case "fire":
				rigidbody.velocity += new Vector3(6f, 2f, 0f);
				break;
			case "stone":
				float velLastFrame = rigidbody.velocity.x;
				rigidbody.velocity += new Vector3(-velLastFrame / 2f, -10f, 0f);
				break;
			}
		}
	}

	public void CreateBlob()
	{
		// Called when ice touches heat. The 3D ice mesh is removed and the slide sound faded.
		GameObject go = GameObject.FindGameObjectWithTag("advancedmesh");
		Destroy(go);
		
		StartCoroutine(FadeOut(ASIce));
		
		// The blob spawns 2 units behind on z and takes the current velocity. FixedUpdate and
		// SwitchTo then read blobTransform, which must be supplied through SetBlobTransform before
		// the next physics step.
		currentBlob = (GameObject)(Instantiate(blobGO, transform.position + new Vector3 (0,0,2), Quaternion.identity));
		currentBlob.SendMessage("SetVelocity", rigidbody.velocity);
		
		state = "blob";
		HideElement();
		
		ASWater.clip = audioWater;
		ASWater.loop = true;
		ASWater.Play();
		ASWater.volume = 1f;
		
	}

	public void DestroyBlob()
	{

		// Unlike SwitchTo's blob exit, this neither restores velocity nor shows the sprite, and it
		// leaves the state at "none".
		Camera.mainCamera.SendMessage("SetTarget", gameObject);
		currentBlob.SendMessage("DestroyBlob");
		ASWater.Stop();
		state = "none";
	}
	
	void FixedUpdate ()
	{
		if(state == "blob")
		{
			// Pins the blob at z = 2 every step.
			currentBlob.transform.position = new Vector3(currentBlob.transform.position.x, currentBlob.transform.position.y, 2);
		}
		
		// A constant upward force that partly offsets gravity for air and fire.
		rigidbody.AddForce(new Vector3(0, antiGravity, 0));
		
		if(energy < 100)
		{
			float lastE = energy;
			// Recharge may overshoot slightly (99.9 becomes 100.075). Crossing energyNeed, for
			// example 39.9 to 40.075, triggers a FlashEnergy pulse.
			energy += energyReloadSpeed;
			
			if(energy >= energyNeed && lastE < energyNeed)
				StartCoroutine(FlashEnergy());
		}
		
		// Speeds above 65 are cut to 60. Speeds between 60 and 65 are left alone.
		if(rigidbody.velocity.magnitude > 65)
			rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, 60);
		
		// Bar width is energy / 20, so 100 energy gives 5 units.
		GUIEnergy.transform.localScale = new Vector3(energy / 20, 0.4f, 0.4f);
		if(energy < energyNeed)
		{
			circleMeshGO.renderer.material.color = new Color(0.8f, 0, 0, 0.6f);
			GUIEnergy.renderer.material = GUIEnergyRed;
		}
		else
		{
			GUIEnergy.renderer.material = GUIEnergyGreen;
			circleMeshGO.renderer.material.color = new Color(1, 1, 1, 0.2f);
		}
		
		// Arc angle is energy × 3.6 degrees: 100 gives 360 and 40 gives 144.
		circleMeshScript.endAngle = energy * 3.6f;
		
		Color tempColor = circleMeshGO.renderer.material.color;
		// The colour chosen above is kept but its alpha is replaced. It runs from 0.4 when empty
		// to 0 when full, so 50 energy gives 0.2.
		circleMeshGO.renderer.material.color = Color.Lerp(new Color(	tempColor.r,										
																		tempColor.g,								
																		tempColor.b, 
																		.4f), 
															
															new Color(	tempColor.r, 
																		tempColor.g, 
																		tempColor.b, 
																		0f), 
															energy / 100f);
		
		
		circleMeshFatScript.endAngle = energy * 3.6f;
		Color cColor = circleMeshFatGO.renderer.material.GetColor("_TintColor");
		
		// The refused-switch pulse fades by 0.04 alpha per step until it reaches 0.
		if(cColor.a > 0)
			circleMeshFatGO.renderer.material.SetColor("_TintColor", new Color(	cColor.r,
																				cColor.g,
																				cColor.b,	
																				cColor.a - 0.04f));
		
		//same for slowmotion
		tempColor = circleMeshSloGO.renderer.material.color;
		// A full slow-motion bar makes the ring invisible, and it becomes more visible as power
		// drains.
		circleMeshSloGO.renderer.material.color = Color.Lerp(new Color(	tempColor.r,										
																		tempColor.g,								
																		tempColor.b, 
																		.4f), 
															
															new Color(	tempColor.r, 
																		tempColor.g, 
																		tempColor.b, 
																		0f), 
															slowMotionPower);
		
		
		circleMeshSloScript.endAngle = slowMotionPower * 360;
		
		// While in blob form, the hidden body follows the blob.
		if(state == "blob")
			transform.position = blobTransform.position;
			
		// Stone cools by 0.001 per channel per step until red is back to 0.5. A tint of r 0.6
		// takes 100 steps.
		if(spriteColor.r > .5f)
		{
			Color newSpriteColor = spriteColor + new Color(-.001f, .001f, .001f, 0);
			spriteBody.renderer.material.SetColor("_TintColor", newSpriteColor);
			spriteColor = newSpriteColor;
		}
		waterBreath.transform.position = transform.position + new Vector3(0, 0, 2);
	}

	private void GameOver()
	{
		// These cleanups run on every call. The death itself below happens only once while alive.
		if(slowMotionPossible)
		{
			SlowMotion(false);
			slowMotionPower = 1.0f;
		}
		
		StopFrenzy();		
		GameObject go = GameObject.FindGameObjectWithTag("advancedmesh");
		Destroy(go);
		
		if(advancedFireGO != null)
			advancedFireGO.SendMessage("Emit", false);

		if(alive)
		{
			// Each counted death lowers the flag tier that EndReached awards.
			elementsLost++;
		
			alive = false;
			
			mainAudioGO.SendMessage("GameOverExpl");
			
			if(state == "fire")
			{
				// totalfire persists across sessions. ACH_pyromaniac checks for 1000.
				PlayerPrefs.SetInt("totalfire", PlayerPrefs.GetInt("totalfire") + 1);
				ACH_pyromaniac();
				
				// The splash is produced by constructing FireSplash, and the reference is not
				// kept.
				FireSplash firesplashscript = 
					new FireSplash(fireSplatGO, 20, transform.position + new Vector3(0, 0, 2), rigidbody.velocity, true);
				StartCoroutine(FadeOut(ASFire));
				firePE.emit = false;
			}
			Camera.mainCamera.SendMessage("FlashSpeed", 5.0F);
			Camera.mainCamera.SendMessage("Flash", 2);
			
			elementLF.SendMessage("Flash", 1f);
			
			// Freezes the body during Reset's two-second wait.
			rigidbody.isKinematic = true;
			
			spriteBody.renderer.enabled = false;
			spriteEyes.renderer.enabled = false;
			// Started by name, so StopCoroutine("Reset") can cancel it.
			StartCoroutine("Reset");
		}
		if(tutorial && tutorialState == 2)
		{
			StartCoroutine(SetTutorialState(3, 0.5f));
		}
	}
	
	private void GameComplete()
	{
		// Runs only once, while alive. In AIR and ICE the element stays visible and dynamic
		// because EndReached has just switched it into the next form.
		if(alive)
		{
			if(slowMotionPossible)
			{
				SlowMotion(false);
				slowMotionPower = 1.0f;
			}
			
			
			stonePE.emit = false;
			
			if(advancedFireGO != null)
				advancedFireGO.SendMessage("Emit", false);
			
			if(levelName != "AIR" && levelName != "ICE")
			{
				GameObject go = GameObject.FindGameObjectWithTag("advancedmesh");
				Destroy(go);
			
			rigidbody.isKinematic = true;
			
			spriteBody.renderer.enabled = false;
			spriteEyes.renderer.enabled = false;
			
			if(state == "fire")
			{

				StartCoroutine(FadeOut(ASFire));
				firePE.emit = false;
			}
			}
			// Stops input and the timer. finished also blocks the shift+R restart.
			alive = false;
			
			StartCoroutine(EndText());
			
			elementLF.SendMessage("Flash", 1f);
			Debug.Log("Stage Complete");
			
			mainAudioGO.SendMessage("Won");
			
			finished = true;
			
			ACH_elementalist();
		}
	}
	
	public IEnumerator Reset()
	{
		// Waits 2 scaled seconds, about 1.67 real seconds at the normal 1.2 speed, before
		// respawning.
		Camera.main.SendMessage("EndZoom");
		
		yield return new WaitForSeconds(2);
		
		if(slowMotionPossible)
			SlowMotion(false);
		
		if(levelName == "S4L4")
		{
			GameObject myGO = GameObject.Find("Shaker");
			AudioSource myAS = myGO.GetComponent<AudioSource>();
			myAS.Stop();
		}
		
		if(helpWanted)
			gameObject.SendMessage("PlayHint", currentHelpFile);
		
		cLPF.cutoffFrequency = 22000.0f;
		cLPF.lowpassResonaceQ = 1.0f;
		
		DeleteExtras();
		// The one-frame wait lets the destroyed extras actually disappear. Otherwise CreateExtras
		// would still find the old "extras" object and skip creating a fresh one.
		yield return 0;
		transform.position = spawnPoint.position;
		rigidbody.isKinematic = false;
		
		alive = true;
		spriteBody.renderer.enabled = true;
		spriteEyes.renderer.enabled = true;
		
		// Energy is filled before SwitchTo so the switch is affordable, and again after it so the
		// respawn starts full.
		energy = 100;
		if(levelName == "AIR")
			SwitchTo("air");
		else if(levelName == "ICE")
			SwitchTo("air");
		else
			SwitchTo("stone");
		
		//just destroy everything with the tag destroy in the leveleditor
		GameObject[] gos = GameObject.FindGameObjectsWithTag("destroy");
		
		foreach(GameObject go in gos)
		{
			Destroy(go);
		}
		
		CreateExtras();
		
		energy = 100;
		StartCoroutine(FlashEnergy());
	}
	
	void OnTriggerEnter(Collider myCol)
	{
		//gameover
		if(myCol.tag == "gameover")
		{
			GameOver();
		}
		
		//ice-blob trigger
		if(myCol.tag == "levelwater")
		{
			// On entering water, stone or ice faster than 5 plays a splash sound, and a vertical
			// speed above 6 spawns a splash effect at the water's surface. Neither happens within
			// 0.05 s of a switch.
			if(!inWater)
			{
				if(state == "stone" || state == "ice")
					if(rigidbody.velocity.magnitude > 5 && !changeTimer)
						mainAudioGO.SendMessage("WaterSplash");
				
				if(Mathf.Abs(rigidbody.velocity.y) > 6 && !changeTimer)
				{
					Vector3 ExplPos = myCol.ClosestPointOnBounds(transform.position + new Vector3(0, 1, 0));
					
					GameObject go = 
						(GameObject)(Instantiate(splashPE, ExplPos, Quaternion.identity));
					
					go.transform.eulerAngles = new Vector3(-90, 0, 0);
				}
				
				// Below 30 horizontal speed the body is slowed by 1.3 and spun. Faster bodies
				// skim: velocity (35, -10) becomes (29.17, 6.25) and the body bounces up.
				if(rigidbody.velocity.x < 30)
				{
					if (!inWater)
					{
						rigidbody.velocity = new Vector3(rigidbody.velocity.x / 1.3f, rigidbody.velocity.y / 1.3f, 0);

						//make the bubbles stay in the negative area
						rigidbody.AddTorque((new Vector3(0, 0, -1 - rigidbody.velocity.x / 5)), ForceMode.Impulse);
					}
					waterBreath.Play();
					inWater = true;
				}
				else
				{
				 	rigidbody.velocity = new Vector3(rigidbody.velocity.x / 1.2f, -rigidbody.velocity.y / 1.6f, 0);
					 rigidbody.AddTorque((new Vector3(0, 0, -5 - rigidbody.velocity.x / 10)), ForceMode.Impulse);
					waterBreath.Play();
					inWater = true;
				}
				
				// Muffles all audio while submerged. OnTriggerExit and Reset restore it.
				cLPF.cutoffFrequency = 750;
				cLPF.lowpassResonaceQ = 1.3f;
			}
		}
		//energy gain
		else if(myCol.tag == "energy")
		{
			// Refills energy. The pickup is hidden for 5 scaled seconds and then re-enabled if it
			// still exists.
			energy = 100f;
			Camera.mainCamera.SendMessage("FlashSpeed", 1f);
			Camera.mainCamera.SendMessage("Flash", 1.3f);
			
			StartCoroutine(DisableFor(myCol.gameObject, 5f));
			
			mainAudioGO.SendMessage("Energy");
		}
		else if(myCol.tag == "antienergy")
		{
			// Drains energy to 0 and consumes the pickup.
			energy = 0f;
			Destroy(myCol.gameObject);
		}
		else if(myCol.tag == "slime")
		{
			Instantiate(steamPE, transform.position, Quaternion.identity);
			GameOver();
		}
		//firesplatgenerator
		else if(myCol.gameObject.tag == "trigger")
		{
			// Triggers of this tag are told to fire through their own TriggerIt handler.
			myCol.gameObject.SendMessage("TriggerIt");
		}
		
		if(myCol.tag == "rumble" && levelName == "S4L4")
		{
			// Only in S4L4, a "rumble" trigger starts the shaker sound. Reset stops it.
			GameObject myGO = GameObject.Find("Shaker");
			AudioSource myAS = myGO.GetComponent<AudioSource>();
			myAS.Play();
		}
		
		// This chain is separate from the one above, so a tag can match both. Heat kills ice, air
		// and water. Ice or water kills fire.
		if(myCol.tag == "heat" || myCol.tag == "firegeiser")
		{
			if(state == "ice" || state == "air" || state == "water")
				GameOver();
		}
		else if(myCol.tag == "ice" || myCol.tag == "water")
		{
			if(state == "fire")
				GameOver();
		}
		else if(myCol.tag == "geiser")
			onGeiser = true;
		
		else if(myCol.tag == "end")
		{
			EndReached();
		}
	}
	
	//this is outsourced, because somehow the EndReached did not get called on "end" sometimes
	public void EndReached()
	{
		
		// Leaves blob form first. Tutorial scenes then move on a form (AIR to ice, ICE to stone),
		// while STONE explodes the element.
		if(state == "blob")
		{
			DestroyBlob();
		}
		
		iTween.RotateBy(GameObject.Find("END"), iTween.Hash("z", .5f, "easetype", iTween.EaseType.easeOutElastic, "time", 3));
		
		Camera.mainCamera.SendMessage("FlashSpeed", 5.0F);
		Camera.mainCamera.SendMessage("Flash", 4);
		
		if(levelName == "AIR")
		{
			SwitchTo("ice");
		}
		else if(levelName == "ICE")
		{
			SwitchTo("stone");
		}
		else if(levelName == "STONE")
		{	
			//Explode Element
			
			mainAudioGO.SendMessage("GameOverExpl");
			FireSplash firesplashscript = 
					new FireSplash(fireSplatGO, 20, transform.position + new Vector3(0, 0, 2), rigidbody.velocity, false);
		}
		
		// Removes the energy pickup under the END object so it cannot be collected after
		// finishing.
		Destroy(GameObject.Find("END").transform.FindChild("Energy Big").gameObject);	
		
		// GameComplete starts EndText, which runs up to its first yield right away. Keep this call
		// before the flag writes below so EndText sees the flag from before this finish.
		GameComplete();
		
		
		string endFlag = PlayerPrefs.GetString(Application.loadedLevelName + "flag");
		
		FlagGO.renderer.material.mainTextureOffset = new Vector2(0,0);
		FlagGO.renderer.material.mainTextureScale = new Vector2(1,1);
		
		// The stored flag only ever upgrades. A stored silver with 5 deaths shows bronze now but
		// keeps silver saved.
		if(elementsLost > 3)
		{
			FlagGO.renderer.material.mainTexture = bronzeFlag;
			
			if(endFlag == string.Empty)
				PlayerPrefs.SetString(Application.loadedLevelName + "flag", "bronze");
		}
		else if(elementsLost > 0)
		{
			FlagGO.renderer.material.mainTexture = silverFlag;
			
			if(endFlag == string.Empty || endFlag == "bronze")
				PlayerPrefs.SetString(Application.loadedLevelName + "flag", "silver");
		}
		else if(elementsLost == 0)
		{
			FlagGO.renderer.material.mainTexture = goldFlag;
			
			if(endFlag == string.Empty || endFlag == "bronze" || endFlag == "silver")
				PlayerPrefs.SetString(Application.loadedLevelName + "flag", "gold");
		}
	}
	
	IEnumerator EndText()
	{
		GameObject endTextGO =  GameObject.Find("EndText");
		// The score is truncated to milliseconds: 12.3459 becomes 12.345.
		float myScore = Mathf.Floor(timer * 1000f)/1000f;
		
		// An MD5 of the player name, a fixed string and the score, sent with the score upload as
		// check.
		string check = EasySave.stringToMD5(MainScript.playerName + "SCORE_SALT_PLACEHOLDER" + myScore);
		//the flag is written when the end is reached, so it is read before the first wait
		bool firstFinish = PlayerPrefs.GetString(Application.loadedLevelName + "flag") == string.Empty;
		
		if(MainScript.raceMode)
		{
			endTextGO.SendMessage("AddLine", "RACE COMPLETED");
			
			//Steamed
			if(MainScript.steam)
			{
				// Scores are submitted as whole milliseconds.
				steamAPI.SetScore((int)Mathf.Floor(timer * 1000f));
				yield return new WaitForSeconds(.5f);
			}
			
			//local Highscore recording
			if(timer < PlayerPrefs.GetFloat(Application.loadedLevelName) ||
				PlayerPrefs.GetFloat(Application.loadedLevelName) == 0)
			{
				// The stored best is replaced when faster, and a stored 0 counts as no time yet.
				PlayerPrefs.SetFloat(Application.loadedLevelName, ((Mathf.Floor(timer * 1000f)) / 1000f));
			}
			
			// The ghost time sits under level + "gtb". When none is stored, it reads 0, no time is
			// below it, and no ghost line appears.
			if(timer < PlayerPrefs.GetFloat(Application.loadedLevelName + "gtb"))
			{
				endTextGO.SendMessage("AddLine", "Ghost by " + PlayerPrefs.GetString(Application.loadedLevelName + "gtbname") + " beaten!");
				ghostBeaten = true;
			}
			
			
			else if(PlayerPrefs.GetFloat(Application.loadedLevelName + "gtb") != 0)
				endTextGO.SendMessage("AddLine", "Ghost time to beat:" + PlayerPrefs.GetFloat(Application.loadedLevelName + "gtb"));
			
			if(MainScript.steam)
			{
				steamAPI.GetHighScore();
			}
			
			yield return new WaitForSeconds(3f);
			// Continue input is accepted from here on, while the remaining lines keep appearing.
			readyForNextLevel = true;
			
			
			endTextGO.SendMessage("AddLine", "Elements lost: " + elementsLost);
			yield return new WaitForSeconds(3f);
			
			//lostsparkline
			int lsFound = 0;
			// Counts lost sparks 1 and 2 for this level.
			for(int i = 1; i<3;i++)
			{
				if(PlayerPrefs.GetInt(Application.loadedLevelName+"lostspark"+i) == 1)
					lsFound++;
			}
			
			endTextGO.SendMessage("AddLine", "Lost sparks recovered: " + lsFound + " / 2");
			yield return new WaitForSeconds(3f);
			
			if(elementsLost > 3)
				endTextGO.SendMessage("AddLine", "Bronze Flag Awarded");
			else if(elementsLost > 0)
				endTextGO.SendMessage("AddLine", "Silver Flag Awarded");
			else if(elementsLost == 0)
			{
				endTextGO.SendMessage("AddLine", "Gold Flag Awarded");
				ACH_goldmedalist();
			}
			
			yield return new WaitForSeconds(1f);
			
			endTextGO.SendMessage("AddLine", "Time: " + Mathf.Floor(timer * 1000f)/1000f);
			
			if(timer < 60)
				ACH_60seconds();
			
			yield return new WaitForSeconds(3f);
			endTextGO.SendMessage("AddLine", "Your Best Time: " + PlayerPrefs.GetFloat(Application.loadedLevelName));
			
			yield return new WaitForSeconds(3f);
			// The online best is in milliseconds. A value of 0, which also covers having no stats
			// object, is reported as a connection problem.
			float onlineHighScore = steamAPI != null ? steamAPI.currentLevelHighScore : 0; 
			
			if((onlineHighScore / 1000f) == 0)
			{
				endTextGO.SendMessage("AddLine", "Connection problem");
				yield return new WaitForSeconds(3f);
			}
			else
			{
				endTextGO.SendMessage("AddLine", "Best Online Time: " + onlineHighScore / 1000f);
			
				yield return new WaitForSeconds(3f);
				endTextGO.SendMessage("AddLine", "By: " + steamAPI.currentLevelHighScoreName);
			
				yield return new WaitForSeconds(3f);
			}
				
			endTextGO.SendMessage("SetDuration", 120);
			
			if(ghostBeaten)
			{
				endTextGO.SendMessage("AddLine", "Press enter to continue");
			}
			else
				endTextGO.SendMessage("AddLine", "Press enter to retry, ESC to exit");
		}
		else if(levelName != "STONE" && levelName != "AIR" && levelName != "ICE")
		{	
			// With a stats object, scores are submitted only outside easy mode. Otherwise the
			// score goes to the HTTP score endpoint.
			if(MainScript.steam)
			{
				if(!MainScript.easyMode)
				{
					steamAPI.SetScore((int)Mathf.Floor(timer * 1000f));
					yield return new WaitForSeconds(.5f);
				}
			}
			else
			{
				WWW setWWW = new WWW(	"http://highscores.example/elemental/hiscore/SetScore.php" +
					"?username=" + WWW.EscapeURL(MainScript.playerName) + "&level=" + WWW.EscapeURL(Application.loadedLevelName) + "&score=" + myScore +
						"&check=" + WWW.EscapeURL(check));
				
				// Polls until the request finishes or 3 scaled seconds pass, then carries on
				// either way.
				float timeOut = 0f;
				
				while(!setWWW.isDone && timeOut < 3f)
				{
					timeOut+= Time.deltaTime;
					yield return null;
				}
			}
			
			// If the level had never been finished before this run, the time is stored outright.
			// Otherwise it is stored only when faster.
			if(!MainScript.flag)
			{
				PlayerPrefs.SetFloat(Application.loadedLevelName, ((Mathf.Floor(timer * 1000f)) / 1000f));	
			}
			else if(timer < PlayerPrefs.GetFloat(Application.loadedLevelName) ||
				PlayerPrefs.GetFloat(Application.loadedLevelName) == 0)
			{
				PlayerPrefs.SetFloat(Application.loadedLevelName, ((Mathf.Floor(timer * 1000f)) / 1000f));
				
			}
			
			// The next level becomes the player's continue point, which the continue input in
			// Update loads.
			PlayerPrefs.SetString("currentlevel" + MainScript.playerName, nextLevelName);
			
			endTextGO.SendMessage("AddLine", "SOULPART FOUND");
			
			if(firstFinish)
			{
				yield return new WaitForSeconds(3);
				endTextGO.SendMessage("AddLine", "Racemode unlocked");
			}
			
			yield return new WaitForSeconds(3f);
			
			endTextGO.SendMessage("AddLine", "Elements lost: " + elementsLost);
			
			yield return new WaitForSeconds(3f);
			
			int lsFound = 0;
			for(int i = 1; i<3;i++)
			{
				if(PlayerPrefs.GetInt(Application.loadedLevelName+"lostspark"+i) == 1)
					lsFound++;
			}
			
			endTextGO.SendMessage("AddLine", "Lost sparks recovered: " + lsFound + " / 2");
			
			yield return new WaitForSeconds(3f);
			
			if(elementsLost > 3)
				endTextGO.SendMessage("AddLine", "Bronze Flag Awarded");
			else if(elementsLost > 0)
				endTextGO.SendMessage("AddLine", "Silver Flag Awarded");
			else if(elementsLost == 0)
			{
				endTextGO.SendMessage("AddLine", "Gold Flag Awarded");
				ACH_goldmedalist();
			}
			
			yield return new WaitForSeconds(3f);
			
			endTextGO.SendMessage("SetDuration", 120);
			endTextGO.SendMessage("AddLine", "Time: " + Mathf.Floor(timer * 1000f)/1000f);
			
			if(timer < 60)
				ACH_60seconds();
			
			readyForNextLevel = true;
			
			yield return new WaitForSeconds(3f);
			endTextGO.SendMessage("AddLine", "Press enter to continue");
		}
		else
		{
			// Tutorial scenes only announce the unlocked element and set the continue point, with
			// no time or flag.
			if(levelName == "AIR")
				endTextGO.SendMessage("AddLine", "ICE ELEMENT UNLOCKED");
			else if(levelName == "ICE")
				endTextGO.SendMessage("AddLine", "STONE ELEMENT UNLOCKED");
			else if(levelName == "STONE")
				endTextGO.SendMessage("AddLine", "FIRE ELEMENT UNLOCKED");
			
			PlayerPrefs.SetString("currentlevel" + MainScript.playerName, nextLevelName);
			
			yield return new WaitForSeconds(3f);
			
			endTextGO.SendMessage("SetDuration", 120);
			readyForNextLevel = true;
			endTextGO.SendMessage("AddLine", "Press enter to continue");
		}
	}
	
	void OnTriggerExit(Collider myCol)
	{
		// On leaving water, a splash appears when vertical speed exceeds 6 outside the switch
		// window. Ice gets back the drag that OnTriggerStay changed. The low-pass filter is lifted
		// even when inWater was not set.
		if(myCol.gameObject.tag == "levelwater")
		{
			if(inWater)
			{
				if(Mathf.Abs(rigidbody.velocity.y) > 6 && !changeTimer)
				{
					Vector3 ExplPos = myCol.ClosestPointOnBounds(transform.position + new Vector3(0, 1, 0));
					
					GameObject go = 
						(GameObject)(Instantiate(splashPE, ExplPos, Quaternion.identity));
					
					go.transform.eulerAngles = new Vector3(-90, 0, 0);
				}
				waterBreath.Stop();
				inWater = false;
				if(state == "ice")
					rigidbody.drag = 0.01f;
			}
			cLPF.cutoffFrequency = 22000.0f;
			cLPF.lowpassResonaceQ = 1.0f;
		}
		
		else if(myCol.gameObject.tag == "geiser")
			onGeiser = false;
	}
	
	void OnTriggerStay(Collider myCol)
	{
		if(alive)
		{
			if(myCol.gameObject.tag == "levelwater")
			{
				inWater = true;
				
				// Per-step buoyancy: air gets 5 up, stone 12 and ice 4.5. Fire and water die in
				// water. Ice drag is speed / 50, so 10 units per second gives 0.2.
				switch (state)
				{
				case "air":
					rigidbody.AddForce(new Vector3(0, 5f, 0));
					break;
				case "fire":
					GameOver();
					break;
				case "stone":
					rigidbody.AddForce(new Vector3(0, 12f, 0));
					break;
				case "ice":
					rigidbody.AddForce(new Vector3(0, 4.5f, 0));
					rigidbody.drag = rigidbody.velocity.magnitude / 50;
					break;
				case "water":
					GameOver();
					break;
				}
			}
			// Hot air lifts only the air form.
			if(myCol.gameObject.tag == "airheat" && state == "air")
					rigidbody.AddForce(new Vector3(0f, 1.7f, 0f));
		}
	}
	
	void OnCollisionStay(Collision collision)
	{
		// The particle emitters move to the last contact point, 4 units toward the camera.
		foreach (ContactPoint contact in collision.contacts)
		{
			sparkPosition = contact.point;
			sparkPE.transform.position = sparkPosition + new Vector3(0, 0, 4);
			stonePE.transform.position = sparkPosition + new Vector3(0, 0, 4);
		}
		// Above speed 2, ice throws sparks and stone throws dust unless the surface is tagged
		// "noparticles". Slower contact stops both.
		if(rigidbody.velocity.magnitude > 2 && collision.gameObject.tag != "noparticles")
		{
			if(state == "ice")
				sparkPE.emit = true;
			else if(state == "stone")
				stonePE.emit = true;
		}
		else
		{
			sparkPE.emit = false;
			stonePE.emit = false;
		}
		
		if(state == "ice" && collision.gameObject.tag != "noparticles")
		{
			if(!ASIce.isPlaying)
				ASIce.Play();
			
			// Pitch rises from 1 to 1.5 and volume from 0 to 1 as speed goes from 0 to 20. At
			// speed 10 that gives pitch 1.25 and volume 0.5, and pitch is halved in slow motion.
			ASIce.pitch = 1 + Mathf.Clamp01(rigidbody.velocity.magnitude / 20) / 2;
			ASIce.volume = Mathf.Clamp01(rigidbody.velocity.magnitude / 20);
			
			if(slowMotion)
				ASIce.pitch = ASIce.pitch / 2;
		}
		
		// After the 0.04 s grace window, fire dies on any sustained non-heat contact and air dies
		// on any contact.
		if(state == "fire" && changeDuration > 0.04f && collision.gameObject.tag != "heat")
		{
			GameOver();
		}
		
		if(state == "air" && changeDuration > 0.04f)
		{
			GameOver();
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		

		
		if(state == "air" || state == "fire")
		{
			// Air and fire die on impact above speed 2 after the grace window. The exceptions are
			// fire hitting heat, and fire hitting a rope, which attaches by setting that rope's
			// HingeJoint connectedBody to this body.
			if(rigidbody.velocity.magnitude > 2 && changeDuration > 0.04f)
			{
				if(collision.collider.tag == "heat" && state == "fire")
				{
					
				}
				else if(state == "fire" && collision.collider.tag == "rope")
				{
					if(!attached)
					{
						myHJ = collision.gameObject.GetComponent<HingeJoint>();
					
					
						myHJ.connectedBody = rigidbody;
						attached = true;
					}
				}
				else
					GameOver();
			}
		}
		// Heat kills air, melts ice into a blob with steam, and heats stone.
		if(collision.gameObject.tag == "heat")
		{
			if(state == "air")
			{
				GameOver();
			}
			else if(state == "ice")
			{
				Instantiate(steamPE, transform.position, Quaternion.identity);
				CreateBlob();
			}
			else if(state == "stone")
			{
				if(spriteColor.r < 1f)
				{
					// The shown tint rises by 0.05 but the stored spriteColor only by 0.025. The
					// next FixedUpdate cooling step sets the material back to the smaller stored
					// value.
					spriteColor = spriteBody.renderer.material.GetColor("_TintColor");
					spriteBody.renderer.material.SetColor("_TintColor", spriteColor + new Color(.05f, -.05f, -.05f, 0));
					spriteColor += new Color(.025f, -.025f, -.025f, 0);	
				}
			}
		}
		else if(collision.gameObject.tag == "slime" || collision.gameObject.tag == "slimerock")
		{
			Instantiate(steamPE, transform.position, Quaternion.identity);
			GameOver();
		}
		else if(collision.gameObject.tag == "ice")
		{
			if(state == "fire")
				GameOver();
		}
		
		
		// Stone impact strength drives effects: above 14 both dust plumes spawn at the last
		// contact point, above 8 the hard sound plays, and above 3 the soft sound plays.
		float impactForceSum = collision.impactForceSum.magnitude;
		
		if(state == "stone" && impactForceSum > 8)
		{	
			
			if(impactForceSum > 14)
			{
				Vector3 contactPoint = Vector3.zero;
				
				foreach (ContactPoint contact in collision.contacts)
				{
					contactPoint = contact.point;
				}
				
				contactPoint+= new Vector3(0, 0, 5);
				
				GameObject go = 
						(GameObject)(Instantiate(DustRPE, contactPoint, Quaternion.identity));
				
				go.transform.eulerAngles = new Vector3(-30, -90, -180);
				
				GameObject go2 = 
						(GameObject)(Instantiate(DustLPE, contactPoint, Quaternion.identity));
				
				go2.transform.eulerAngles = new Vector3(-30, 90, 0);
			}

			if(audioMuteHelper > 0.1f)
			{
			ASStone.PlayOneShot(audioRockHard);
			ASStone.pitch = 0.9f + (Random.value - .7f) / 2;
			// Volume is the impact clamped to 5–20, divided by 20, so 10 gives 0.5 and 4 gives
			// 0.25. Pitch varies between 0.55 and 1.05.
			ASStone.volume = Mathf.Clamp(impactForceSum, 5, 20) / 20;
			audioMuteHelper = 0;
			}
		}
		else if(state == "stone" && impactForceSum > 3)
		{
			
			if(audioMuteHelper > 0.1f)
			{
			ASStone.PlayOneShot(audioRockSoft);
			ASStone.pitch = 0.9f + (Random.value - .7f) / 2;
			ASStone.volume = Mathf.Clamp(impactForceSum, 5, 20) / 20;
			audioMuteHelper = 0;
			}
		
		}
		else if(state == "ice")
		{
			// Starts the looping slide sound. OnCollisionStay then adjusts its pitch and volume
			// with speed.
			ASIce.clip = audioIceSlide;
			ASIce.Play();
			ASIce.loop = true;
		}
	}
	
	void OnCollisionExit(Collision collision)
	{
		// Stops both particle emitters and fades the ice slide when contact ends.
		sparkPE.emit = false;
		stonePE.emit = false;
		if(state == "ice")
			StartCoroutine(FadeOut(ASIce));
	}
	
	public void DeleteExtras()
	{
		// Removes one "extras" object and the first "slimerock" found.
		GameObject extrasGO = GameObject.FindGameObjectWithTag("extras");
		Destroy(extrasGO);
		
		GameObject tempGO = GameObject.FindGameObjectWithTag("slimerock");
		Destroy(tempGO);
	}
	
	public void CreateExtras()
	{
		
		
		// Creates the extras only when none exist, so repeated calls do not duplicate them.
		if(GameObject.FindGameObjectWithTag("extras") == null)
		{
			GameObject extrasGO = (GameObject)(Instantiate(extras, Vector3.zero, Quaternion.identity));
		}
	}
	
	
	public IEnumerator FadeOut(AudioSource myAS)
	{
		
		// Each frame moves volume toward 0 by deltaTime × fadeOutSpeed. With speed 2, a volume of
		// 1 drops below 0.1 after about 1.15 scaled seconds, then snaps to 0 and stops. At time
		// scale 0 it does not progress.
		while(myAS.volume > 0.1f)
		{			
			myAS.volume = Mathf.Lerp(myAS.volume, 0, Time.deltaTime * fadeOutSpeed);
			yield return 0;
		}
		myAS.volume = 0;
		myAS.Stop();
	}
	
	public void SetSpawnPoint(Transform myTR)
	{
		spawnPoint = myTR;
	}
	
	public void SetBlobTransform(Transform myTR)
	{
		blobTransform = myTR;
	}
	
	public void HideElement()
	{
		spriteEyes.renderer.enabled = false;
		spriteBody.renderer.enabled = false;
		// The collider is destroyed here. The next SwitchTo from state "none" builds a new one.
		Destroy(collider);
		DeleteSmoothSquareColliders();
	}
	
	public void ShowElement(){
		spriteEyes.renderer.enabled = true;
		spriteBody.renderer.enabled = true;
	}
	
	public void SetVelocity(Vector3 myVel){
		rigidbody.velocity = myVel;
	}
	
	public IEnumerator StartGameDelayed(string myLevel)
	{
		// Fades the camera and music, waits one frame, then loads the scene.
		MainScript.CameraFade(-100f, 0.1f);
		
		GameObject.FindGameObjectWithTag("mainmusic").SendMessage("FadeOut");
		yield return 0;
		StartCoroutine(AsyncLoader(myLevel));
	}
	
	public IEnumerator StartGameDelayedRT(string myLevel, float delay)
	{
		MainScript.CameraFade(-100f, 0.8f);
		
		GameObject.FindGameObjectWithTag("mainmusic").SendMessage("FadeOut");
		
		yield return 0;
		
		// The time scale is global and carries over into the loaded scene, so it is restored here
		// because this is often reached from the paused menu.
		Time.timeScale = 1.2f;
		StartCoroutine(AsyncLoader(myLevel));
	}
	
	public void MainMenuButton()
	{
		mainAudioGO.SendMessage("Click");
		
		AudioListener.volume = 1;
		StartCoroutine(StartGameDelayedRT("MainMenu", 0.5f));
	}
	
	public IEnumerator ResumeButton()
	{
		Screen.showCursor = false;
		mainAudioGO.SendMessage("Click");
		
		// WaitForSeconds does not advance at time scale 0, so the 0.1 s wait is measured in real
		// time.
		float realTime = Time.realtimeSinceStartup;
		
		while(realTime + 0.1f> Time.realtimeSinceStartup)
		{
			yield return 0;
		}
		
		if(GameObject.Find("MainMusic") != null && MainScript.music)
			GameObject.Find("MainMusic").SendMessage("StartMusic");
		
		Time.timeScale = 1.2f;
		// The menu slides up to y 18 while ignoring the time scale.
		iTween.MoveTo(guiMenuGO, iTween.Hash(
				"y", 18,
			 	"time", 1,
			 	"islocal", true,
			 	"easetype",iTween.EaseType.easeInOutQuad,
			 	"ignoretimescale", true));
		
		AudioListener.volume = 1;
	}
	
	public void RestartButton()
	{
		mainAudioGO.SendMessage("Click");
		
		AudioListener.volume = 1;
		// Reloads the current scene rather than respawning in place.
		StartCoroutine(StartGameDelayedRT(Application.loadedLevelName, 1f));
	}
	
	public void SkipButton()
	{
		mainAudioGO.SendMessage("Click");
		
		AudioListener.volume = 1;
		Time.timeScale = 1.2f;
		
		// Leaves the tutorial by loading the "intro" scene.
		StartCoroutine(StartGameDelayedRT("intro", 0.5f));
	}
	
	public void CreateRopeAnchor()
	{
		// A small, very light cube with no gravity, welded to the character by a FixedJoint and
		// given a RopeAnchor component.
		ropeAnchorGO = GameObject.CreatePrimitive(PrimitiveType.Cube);
		ropeAnchorGO.transform.parent = gameObject.transform;
		ropeAnchorGO.transform.localPosition = new Vector3(0, 0, 0);
		ropeAnchorGO.transform.localScale = new Vector3(.2f, .2f, 1);
		
		Rigidbody RB = ropeAnchorGO.AddComponent<Rigidbody>();
		RB.mass = .001f;
		RB.angularDrag = 0f;
		RB.useGravity = false;
		RB.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		
		FixedJoint FJ = ropeAnchorGO.AddComponent<FixedJoint>();
		FJ.connectedBody = rigidbody;
		
		ropeAnchorGO.AddComponent<RopeAnchor>();	
	}
	
	public void Detach()
	{
		// Only a connected rope hinge is removed, and attached is cleared so the next rope can be
		// grabbed.
		if(myHJ != null)
		{
			Destroy(myHJ);
			attached = false;
			Debug.Log("destroying hingejoint");
		}
		
	}
	
	public IEnumerator SendInfo()
	{
		// Sends the player name, level, time truncated to hundredths and the current x/y position,
		// then waits for the request to finish.
		WWW setWWW = new WWW("http://highscores.example/elemental/hiscore/SetInfo.php" +
		"?username=" + WWW.EscapeURL(MainScript.playerName) + "&level=" + WWW.EscapeURL(Application.loadedLevelName) + "&score=" + Mathf.Floor(timer*100f)/100f +
				"&x=" + transform.position.x + "&y=" + transform.position.y);
		
		yield return setWWW;
		
	}
	
	public IEnumerator DisableFor(GameObject go, float time)
	{
		// Re-enables the object only if it still exists after the scaled wait, since a destroyed
		// Unity object compares equal to null.
		go.SetActiveRecursively(false);
		yield return new WaitForSeconds(time);
		
		if(go != null)
			go.SetActiveRecursively(true);
	}
	
	public void SetFrenzy(float time)
	{
		// The lens moves to z -5 while frenzy is on, and StopFrenzy moves it back to z 1 without
		// deactivating it.
		frenzyLens.active = true;
		frenzyLens.transform.localPosition = new Vector3(0, 0, -5);
		frenzy = true;
		frenzyTimer = time;
		mainAudioGO.SendMessage("Frenzy");
	}
	
	public void StopFrenzy()
	{
		frenzyLens.transform.localPosition = new Vector3(0, 0, 1);
		frenzy = false;
	}
	
	IEnumerator SetFrenzyCo(float time)
	{
		// A fixed-duration form of SetFrenzy that waits out time directly instead of using
		// frenzyTimer.
		frenzyLens.active = true;
		frenzyLens.transform.localPosition = new Vector3(0, 0, -5);
		frenzy = true;
		yield return new WaitForSeconds(time);
		frenzyLens.transform.localPosition = new Vector3(0, 0, 1);
		frenzy = false;
	}
	
	public void SetEnergy(float myValue)
	{
		energy = myValue;
	}
	
	IEnumerator ChangeTimer()
	{
		// Opens the 0.05 s window in which water splash effects are suppressed after a switch.
		changeTimer = true;
		yield return new WaitForSeconds(.05f);
		changeTimer = false;
	}
	
	void SlowDownSounds()
	{
		// Halves pitch on every cached source. SpeedUpSounds doubles it, restoring the originals
		// for sources present in both calls.
		if(ASses == null)
			ASses = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

		for(int i = 0; i < ASses.Length; i++)
		{
			if(ASses[i] != null)
				ASses[i].pitch = ASses[i].pitch / 2;
		}
	}
	
	void SpeedUpSounds()
	{

		// Runs only after SlowDownSounds, because slowMotion is true only once that call has
		// filled the cache.
		for(int i = 0; i < ASses.Length; i++)
		{
			if(ASses[i] != null)
				ASses[i].pitch = ASses[i].pitch * 2;
		}
	}
	
	void SlowMotion(bool val)
	{
		// The slowMotion flag keeps repeated calls from halving or doubling pitches twice. A time
		// scale of 0.6 is half the normal 1.2, matching the halved pitch.
		if(val && !slowMotion)
		{
			Time.timeScale = 0.6f;
			SlowDownSounds();
			
			slowMotion = true;
		}
		else if(!val && slowMotion)
		{
			Time.timeScale = 1.2f;
			SpeedUpSounds();
			slowMotion = false;
		}
	}
	
	private	void ACH_SearchHasBegun()
	{
	}
	
	private void ACH_goldmedalist()
	{
		// "OK" in PlayerPrefs marks the achievement done locally. The remote award is sent only
		// when a stats object exists.
		if(PlayerPrefs.GetString("ACH_goldmedalist")!= "OK")
		{
			if(steamAPI != null)
				steamAPI.SetAchievement("ACH_goldmedalist");
			PlayerPrefs.SetString("ACH_goldmedalist", "OK");
		}
	}
	
	private void ACH_60seconds()
	{
		if(PlayerPrefs.GetString("ACH_60seconds") != "OK")
		{
			if(steamAPI != null)
				steamAPI.SetAchievement("ACH_60seconds");
			PlayerPrefs.SetString("ACH_60seconds", "OK");
		}
	}
	
	private void ACH_elementalist()
	{
		// Awarded for finishing a numbered level with 30 or fewer paid switches.
		if(PlayerPrefs.GetString("ACH_elementalist") != "OK" && 
			switches <= 30 && 
			Application.loadedLevelName != "AIR" && 
			Application.loadedLevelName != "STONE" && 
			Application.loadedLevelName != "ICE")
		{
			if(steamAPI != null)
				steamAPI.SetAchievement("ACH_elementalist");
			PlayerPrefs.SetString("ACH_elementalist", "OK");
		}
	}
	
	private void ACH_schizophrenic()
	{
		if(PlayerPrefs.GetString("ACH_schizophrenic") != "OK" && 
			PlayerPrefs.GetInt("totalswitches") >= 10000)
		{
			if(steamAPI != null)
				steamAPI.SetAchievement("ACH_schizophrenic");
			PlayerPrefs.SetString("ACH_schizophrenic", "OK");
		}
	}
	
	private void ACH_pyromaniac()
	{
		if(PlayerPrefs.GetString("ACH_pyromaniac") != "OK")
		{
			Debug.Log("total explosions: " + PlayerPrefs.GetInt("totalfire"));
			// Awarded once 1000 fire deaths are stored across sessions.
			if(PlayerPrefs.GetInt("totalfire") >= 1000)
			{
				if(steamAPI != null)
					steamAPI.SetAchievement("ACH_pyromaniac");
				PlayerPrefs.SetString("ACH_pyromaniac", "OK");
			}
		}
	}
	
	public void ACH_treasurehunter()
	{
		if(PlayerPrefs.GetString("ACH_treasurehunter") != "OK")
		{
			int lostSparks = 0;
			// Counts sparks 1 and 2 in each of the 16 levels. All 32 award the achievement and add
			// the bonus hint to the end text.
			for(int i = 0; i < levels.Length; i++)
			{
				for(int j = 1; j < 3; j ++)
				{
					if(PlayerPrefs.GetInt(levels[i] + "lostspark" + j) == 1)
						lostSparks++;
				}
			}
			
			Debug.Log("Lost sparks found: " + lostSparks);
			
			if(lostSparks >= 32)
			{
				if(steamAPI != null)
					steamAPI.SetAchievement("ACH_treasurehunter");
				PlayerPrefs.SetString("ACH_treasurehunter", "OK");
				
				GameObject endTextGO = GameObject.Find("EndText");
				
				endTextGO.SendMessage("AddLine", "ALL LOST SPARKS FOUND");
				endTextGO.SendMessage("AddLine", "HINT: TYPE \"bonus\" @ MAINMENU");
			}
		}
	}
	
	public IEnumerator FadeOutSound()
	{
		// Master volume falls linearly from 0.5 to 0 over half a real second while paused, and
		// stops early if the game resumes.
		float realTime = Time.realtimeSinceStartup;
		
		while(AudioListener.volume > 0 && Time.timeScale == 0)
		{
			AudioListener.volume = realTime + .5f - Time.realtimeSinceStartup;
			yield return 0;
		}
	}
	
	public void ShowMenu()
	{
		// Pauses, fades audio, stops music, shows the cursor and slides the menu to y 12 while
		// ignoring the time scale.
		Time.timeScale = 0;
		StartCoroutine(FadeOutSound());
		
		if(GameObject.Find("MainMusic") != null)
			GameObject.Find("MainMusic").SendMessage("StopMusic");
		
		Screen.showCursor = true;
		iTween.MoveTo(guiMenuGO, iTween.Hash(
				"y", 12,
			 	"time", 1,
			 	"islocal", true,
			 	"easetype",iTween.EaseType.easeInOutQuad,
			 	"ignoretimescale", true));
			iTween.MoveTo(musicGO, iTween.Hash(
				"y", 18,
			 	"time", 1,
				"islocal", true,
				"easetype",iTween.EaseType.easeInQuad,
				"ignoretimescale", true));
	}
	public void ScoreUploaded(bool newHigh)
	{
		// A new best sends Save with true. Otherwise Save with false runs only when this run beats
		// the stored local time.
		if(newHigh)
		{
			Debug.Log("new highscore, uploading ghost to steam");
			gameObject.SendMessage("Save", true);
		}
		else
		{
			Debug.Log("saving highscore, not uploading ghost to steam");
			//same save procedure as in allways...
			if(timer < PlayerPrefs.GetFloat(Application.loadedLevelName) ||
				PlayerPrefs.GetFloat(Application.loadedLevelName) == 0)
			{
				Debug.Log("Faster Ghost, saving...");
				PlayerPrefs.SetFloat(Application.loadedLevelName, Mathf.Floor(timer * 1000f)/1000f);
				
				gameObject.SendMessage("Save", false);
			}
		}
	}
	
	public void ScoreNotUploaded()
	{
		Debug.Log("Problem uploading Score");
		Debug.Log("current score: " + PlayerPrefs.GetFloat(Application.loadedLevelName));
		//check if highest score
		if(timer < PlayerPrefs.GetFloat(Application.loadedLevelName) || 
			timer == PlayerPrefs.GetFloat(Application.loadedLevelName) ||
		(PlayerPrefs.GetFloat(Application.loadedLevelName) <= 0f) || (PlayerPrefs.GetFloat(Application.loadedLevelName) >= 100000000))
		{
			Debug.Log("Faster Ghost, saving...");
			PlayerPrefs.SetFloat(Application.loadedLevelName, Mathf.Floor(timer * 1000f)/1000f);
			
			gameObject.SendMessage("Save", false);
		}
		else
			Debug.Log("Slower Ghost, not saving...");
	}
	
	public IEnumerator FlashEnergy()
	{
		// The flash starts at alpha 0.4 and drops 0.04 per frame, lasting 10 frames while tracking
		// the current energy arc.
		circleMeshFlashGO.renderer.material.color = new Color(1f, 1f, 1f, .4f);
		
		while(circleMeshFlashGO.renderer.material.color.a > 0)
		{
			Color tempC = circleMeshFlashGO.renderer.material.color;
			circleMeshFlashGO.renderer.material.color = new Color(tempC.r, tempC.g, tempC.b, tempC.a - .04f);

			circleMeshFlashScript.endAngle = energy * 3.6f;
			
			yield return 0;
		}
	}
	
	public IEnumerator AsyncLoader(string level)
	{
		// With the loader overlay, progress is shown as a percentage, so 0.42 shows 42 %. Without
		// it the scene loads synchronously.
		if(loaderGO != null)
		{
			loaderGO.SetActiveRecursively(true);
			
			TextMesh myTM = GameObject.Find("TM-LOADING").GetComponent<TextMesh>();
			
			AsyncOperation async = Application.LoadLevelAsync(level);
           
			while(!async.isDone)
			{
				Debug.Log(async.progress);
				myTM.text = "LOADING: " + Mathf.CeilToInt(async.progress * 100) + " %";
				yield return null;
			}
		}
		else
			Application.LoadLevel(level);
	}
}
