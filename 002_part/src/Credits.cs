/*
 * Credits scene: a coroutine sends one line at a time to narTextGO through SendMessage("AddLine"),
 * pausing between lines, and then loads MainMenu. Pressing Escape goes there at any moment. Start
 * also writes two PlayerPrefs entries before the roll begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Credits : MonoBehaviour {
	
	public GameObject narTextGO;
	
	// Use this for initialization
	void Start () {
		// The coroutine starts at once, but its first line appears only after a two-second wait.
		StartCoroutine(StartCredits());
		// Stores the slomo flag as 1, which matches the unlock announced in the text below.
		PlayerPrefs.SetInt("slomo", 1);
		// Overwrites this player's current-level entry with an empty string. Its key is
		// "currentlevel" followed by MainScript.playerName.
		PlayerPrefs.SetString("currentlevel" + MainScript.playerName, "");
	}
		
	// Update is called once per frame
	void Update () {
		// Loading MainMenu unloads this scene, and the running credits coroutine ends with it.
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.LoadLevel("MainMenu");
		}
	}
	
	/// <summary>
	/// The pauses add up to 89 seconds. The opening three lines take 8. Six headed sections take a
	/// 1-plus-5 pair each, 36 in all. Fifteen 2-second steps run through the thanks list, 30 in
	/// all. Then come 5, 2 and 8 before MainMenu loads.
	/// </summary>
	private IEnumerator StartCredits () {
		yield return new WaitForSeconds (2);
		// AddLine goes to whichever components on narTextGO define that method. With no receiver,
		// SendMessage logs an error.
		narTextGO.SendMessage("AddLine", "Amazing!");
		yield return new WaitForSeconds (1);
		narTextGO.SendMessage("AddLine", "Only a good gamer would get this far!");
		yield return new WaitForSeconds (5);
		// A line holding one space is sent before each section as a blank separator.
		narTextGO.SendMessage("AddLine", " ");
		narTextGO.SendMessage("AddLine", "You've just unlocked the SloMo powerup");
		yield return new WaitForSeconds (1);
		narTextGO.SendMessage("AddLine", "Pressing space bar will trigger it in your next game");
		yield return new WaitForSeconds (5);
		narTextGO.SendMessage("AddLine", " ");
		narTextGO.SendMessage("AddLine", "Thanks for playing");
		yield return new WaitForSeconds (1);
		narTextGO.SendMessage("AddLine", "ELEMENT4L");
		yield return new WaitForSeconds (5);
		narTextGO.SendMessage("AddLine", " ");
		narTextGO.SendMessage("AddLine", "A GAME BY");
		yield return new WaitForSeconds (1);
		narTextGO.SendMessage("AddLine", "Alex Sample");
		narTextGO.SendMessage("AddLine", "@SampleStudio");
		yield return new WaitForSeconds (5);
		narTextGO.SendMessage("AddLine", " ");
		narTextGO.SendMessage("AddLine", "MUSIC BY");
		yield return new WaitForSeconds (1);
		narTextGO.SendMessage("AddLine", "Jordan Doe - Mind Tree"); 
		narTextGO.SendMessage("AddLine", "jordandoe.example");
		yield return new WaitForSeconds (5);
		narTextGO.SendMessage("AddLine", " ");
		narTextGO.SendMessage("AddLine", "ADDITIONAL GRAPHICS BY");
		yield return new WaitForSeconds (1);
		narTextGO.SendMessage("AddLine", "Robin Roe");
		narTextGO.SendMessage("AddLine", "www.robinroe.example");
		yield return new WaitForSeconds (5);
		narTextGO.SendMessage("AddLine", " ");
		narTextGO.SendMessage("AddLine", "COPYWRITERS");
		yield return new WaitForSeconds (1);
		narTextGO.SendMessage("AddLine", "Casey Poe - Morgan Moe");
		yield return new WaitForSeconds (5);
		narTextGO.SendMessage("AddLine", " ");
		narTextGO.SendMessage("AddLine", "THANKS TO");
		// From here on, the thanks entries appear evenly, one every two seconds.
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "Taylor & Riley");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "My friends & family");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "Sam \"Player1\" Smith");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "Chris Lee - Example Games");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "Pat Kim - Valve");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "Our beta-testers");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "The indie game community");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "The unity community");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "You");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "Freesound.org:");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "user01 - user02 - user03");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "user04 - user05 - user06");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "user07 - user08 - user09");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "user10 - user11 - user12");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "user13 - user14");
		yield return new WaitForSeconds (5);
		narTextGO.SendMessage("AddLine", " ");
		narTextGO.SendMessage("AddLine", "IN MEMORY OF");
		yield return new WaitForSeconds (2);
		narTextGO.SendMessage("AddLine", "Kit Sample - 2012");
		// The last line stays on screen for eight seconds before the menu loads.
		yield return new WaitForSeconds (8);
		Application.LoadLevel("MainMenu");
	}
}
