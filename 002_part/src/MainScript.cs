/*
 * Holds game-wide settings as static fields that other scripts read, and fills ghosts, quality and
 * easyMode from PlayerPrefs and the quality level at start. It also offers a static CameraFade
 * that animates the main camera's brightness. Awake stores the instance so the static call can
 * reach a coroutine through SendMessage, which needs a MainScript in the scene.
 */
using System.Collections;
using UnityEngine;

public class MainScript : MonoBehaviour
{

	public static string playerName = string.Empty;
	public static bool firstStart = true;
	public static bool advancedGraphics = true;
	public static MainScript staticMainScript;
	public static bool music = true;
	public static bool raceMode;
	
	public static string quality = "HIGH";
	
	public static string menuMode = string.Empty;
	public static bool flag;
	public static bool steam = true;
	public static bool showCredits;
	public static bool joystickResetH = true;
	public static bool joystickResetV = true;
	public static bool console;
	public static int joystickType = 0;
	public static bool noChange;
	public static bool ghosts = true;
	public static bool loadingDetails = false;
	public static bool easyMode = false;

	void Awake (){
		staticMainScript = this;
	}

	void Start() {
		
		
		
		if (PlayerPrefs.GetInt("noghosts") == 1) {
			ghosts = false;
		} else { ghosts = true; }
		
		if (QualitySettings.GetQualityLevel() == 0) {
			quality = "LOW";
		} else { quality = "HIGH";}
	
	
		// Any stored difficulty other than "easy" or "normal", including a missing key, is
		// rewritten as "normal".
		if (PlayerPrefs.GetString("difficulty") == "easy"){
			 easyMode = true;
		} else { easyMode = false;
			if (PlayerPrefs.GetString("difficulty") != "normal"){
				PlayerPrefs.SetString("difficulty","normal");
			} 
		}
	}
	
	public static void CameraFade (float to, float time) {
		staticMainScript.SendMessage("CameraFadeNonStatic",new Vector2(to,time));
	}
	
	public IEnumerator ChangeBrightness(float to, float duration) {
		CC_BrightnessContrastGamma myBCG = Camera.mainCamera.GetComponent<CC_BrightnessContrastGamma>();
		float timeHelper = Time.realtimeSinceStartup;
		if (duration > 0){
			while (myBCG.brightness != to){
				float extraTimeHelper = Time.realtimeSinceStartup - timeHelper;
				// The step each frame is the elapsed seconds divided by duration, so it grows over
				// time. With duration 2, one second in, brightness can move 0.5 in a single frame.
				myBCG.brightness = Mathf.MoveTowards(myBCG.brightness,to,extraTimeHelper/duration);
				yield return null;
			}
		} else {
			myBCG.brightness = to;
		}
	}
	
	public void CameraFadeNonStatic (Vector2 info) {
		staticMainScript.StartCoroutine(ChangeBrightness(info.x,info.y));
	}
}
