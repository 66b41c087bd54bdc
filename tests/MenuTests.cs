/*
 * Tests that drive the main menu scene through key taps, mouse messages and waits, then check the
 * selected entry, texts, PlayerPrefs, the loaded level and Steam state. Selected maps the
 * highlighted entry to its index in buttonsTM, which the tests use to follow moves across the menu
 * bar, the race grid, the options and the quit dialog. Tween waits come before keys because the
 * menu ignores keys while a tween runs. Each test object switches the current folder to the data
 * folder, where the offline player list is stored, and puts it back when disposed.
 */
using System;
using System.IO;
using System.Linq;
using ManagedSteam;
using UnityEngine;
using Xunit;

// The platformer's main menu (MainMenu, Button) in the example's MainMenu scene, with Steam in memory.
public class MenuTests : Scene, IDisposable {
	/// <summary>
	/// The operating system user name, which the welcome text and the "currentlevel" keys use as
	/// the player's name.
	/// </summary>
	static readonly string Me = Environment.UserName;
	/// <summary>
	/// Captured before the constructor changes folder, so Dispose can restore it.
	/// </summary>
	readonly string cwd = Directory.GetCurrentDirectory();

	public MenuTests() {
		Directory.SetCurrentDirectory(Application.dataPath); // the offline player list is saved in the current folder
	}
	public void Dispose() { Directory.SetCurrentDirectory(cwd); }

	static MainMenu Menu { get { return Find("MainMenuScript").GetComponent<MainMenu>(); } }
	/// <summary>
	/// Each key is followed by two fixed steps before the result is read.
	/// </summary>
	static void Key(string key) { Engine.Tap(key); Engine.Step(); Engine.Step(); }
	/// <summary>
	/// Sends OnMouseDown straight to the button, with no pointer position or raycast.
	/// </summary>
	static void Click(string button) { Engine.Deliver(Find(button), "OnMouseDown", null); }
	// Past the title: a key brings the menu bar, whose tween frees the keys.
	static MainMenu Open() { Load("MainMenu"); Key("space"); Wait(1.1f); return Menu; }
	// The entry in the black font, or the race thumb holding the selection image.
	static int Selected(MainMenu m) { return Array.FindIndex(m.buttonsTM, t => t.font == m.blackFont || m.selectedImageGO.transform.parent == t.transform); }

	[Fact]
	public void WelcomeNamesTheSteamPersonaAndContinueNeedsAStoredLevel() {
		Load("MainMenu");
		Assert.Equal("Welcome " + Me + ", press any key to continue...", Menu.anykeyTM.text);
		// With no stored level, the selection opens on entry 1 rather than Continue.
		Assert.Equal(1, Selected(Menu));
		PlayerPrefs.SetString("currentlevel" + Me, "MainMenu");
		Load("MainMenu");
		// A stored level naming the menu itself does not allow Continue.
		Assert.False(Menu.continuePossible);
		PlayerPrefs.SetString("currentlevel" + Me, "S2L3");
		Load("MainMenu");
		Assert.True(Menu.continuePossible);
		Assert.Equal(0, Selected(Menu));
	}

	[Fact]
	public void ThumbsShowTheStarOfTheirFlagOrAreDarkened() {
		PlayerPrefs.SetString("S1L1flag", "gold"); PlayerPrefs.SetString("S1L2flag", "silver"); PlayerPrefs.SetString("S1L3flag", "bronze");
		Load("MainMenu");
		MainMenu m = Menu;
		// The null slot stands for the fourth level, which has no flag.
		Material[] stars = { m.goldStar, m.silverStar, m.bronzeStar, null };
		for (int i = 0; i < 4; i++) {
			GameObject thumb = Find(Scenes.raceLevels[i]);
			Renderer star = thumb.transform.Find("Star(Clone)").renderer;
			Assert.Equal(i < 3, star.enabled);
			if (i < 3) Assert.Same(stars[i], star.sharedMaterial);
			// Flagged thumbs keep red 1; an unflagged one is darkened to 0.03.
			Assert.Equal(i < 3 ? 1f : 0.03f, thumb.renderer.material.color.r);
		}
	}

	[Fact]
	public void AnyKeyBringsTheMenuBarAndKeysWaitForItsTween() {
		Load("MainMenu");
		MainMenu m = Menu;
		Key("space");
		Assert.False(m.anykeyTM.gameObject.activeSelf);
		// Straight after the bar appears, its tween is still running, so this key is ignored.
		Key("right");
		Assert.Equal(1, Selected(m));
		Wait(1);
		// After a second, the bar has settled at y −2 and keys work again.
		Assert.Equal(-2f, m.menuBar.transform.position.y, 3);
		Key("right");
		Assert.Equal(2, Selected(m));
	}

	[Fact]
	public void ArrowsAndMouseSelectTheEntries() {
		MainMenu m = Open();
		Key("left");
		Assert.Equal(1, Selected(m)); // no Continue without a stored level
		for (int i = 0; i < 5; i++) Key("right");
		// Five rights from entry 1 stop at the last entry, 4.
		Assert.Equal(4, Selected(m));
		// The selected entry gets the black material, while the others keep the colour font.
		Assert.Same(m.blackFontMaterial, m.buttonsTM[4].renderer.sharedMaterial);
		Assert.Same(m.colorFont, m.buttonsTM[1].font);
		Engine.Deliver(Find("RaceButton"), "OnMouseEnter", null);
		Assert.Equal(2, Selected(m));
		Click("OptionsButton");
		Assert.Equal(3, Selected(m));
		Wait(0.3f);
		// Entry 22 is the first options entry; while the options tween runs, hovering cannot
		// change it.
		Assert.Equal(22, Selected(m)); // PressedOptions opened the options, whose tween holds the mouse
		Engine.Deliver(Find("QuitButton"), "OnMouseEnter", null);
		Assert.Equal(22, Selected(m));
	}

	[Fact]
	public void NewGameChoosesAStartLevelWithinReachOfTheFlags() {
		PlayerPrefs.SetString("S1L1flag", "gold");
		MainMenu m = Open();
		Key("return");
		for (int i = 0; i < 7; i++) Key("right");
		Assert.Equal("S1L2", m.startingLevelValueTM.text); // four past the one flagged level
		Key("left");
		Assert.Equal("S1L1", m.startingLevelValueTM.text);
		Engine.Tap("return"); Engine.Step(); Engine.Step();
		AudioSource music = Find("MainMusic").audio;
		// Starting stops the menu music and shows the loader before the level loads.
		Assert.False(music.isPlaying);
		Assert.Equal("LOADING: 20 %", m.loaderTM.text);
		Wait(0.1f);
		// Starting from S1L1 loads the intro video.
		Assert.Equal("INTRO-VIDEO", Application.loadedLevelName);
		Load("MainMenu");
		Key("return"); Key("return"); Wait(0.1f);
		// Starting with the default start level loads PREQUEL.
		Assert.Equal("PREQUEL", Application.loadedLevelName);
		foreach (string level in Scenes.raceLevels.Take(15)) PlayerPrefs.SetString(level + "flag", "gold");
		m = Open(); Key("return");
		for (int i = 0; i < 20; i++) m.StartingLevelUp(); // the button beside the start level
		// With 15 levels flagged, stepping up 20 times stops at S4L4, the last level.
		Assert.Equal("S4L4", m.startingLevelValueTM.text);
	}

	[Fact]
	public void OfflineNewGameTakesATypedNameAndKeepsThePlayerList() {
		// Steam is off, so a new game asks for a name typed by the player.
		MainScript.steam = false;
		EasySave.save(new[] { "Ann" }, "PlayerList", EasySave.Mode.Overwrite);
		MainMenu m = Open();
		Key("return");
		Key("return"); Wait(0.1f); // an empty name starts nothing
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Engine.Type("Bo b!é"); Engine.Step();
		Key("backspace");
		// One backspace left "Bo ", so the typed text was "Bo b": the "!" and "é" were not taken.
		Assert.Equal("Bo ", m.inputTM.text);
		Engine.Type(new string('x', 30)); Engine.Step();
		// Input is capped at 20 characters: "Bo " plus 17 x's.
		Assert.Equal(20, m.inputTM.text.Length);
		Key("return"); Key("return"); Wait(0.1f); // Enter confirms the name as the button does; the next key starts
		Assert.Equal("PREQUEL", Application.loadedLevelName);
		// The new player starts at AIR, stored under "currentlevel" followed by the name.
		Assert.Equal("AIR", PlayerPrefs.GetString("currentlevelBo xxxxxxxxxxxxxxxxx"));
		Open(); Key("right"); Key("return"); // past CONTINUE, which the new player has
		Engine.Type("Bob"); Engine.Step();
		Click("ConfirmButton");
		Assert.Equal("Bob", PlayerPrefs.GetString("playername"));
		Assert.Equal("AIR", PlayerPrefs.GetString("currentlevelBob"));
		// New names are added after the saved "Ann", in the order they were given.
		Assert.Equal(new[] { "Ann", "Bo xxxxxxxxxxxxxxxxx", "Bob" }, EasySave.loadStringArray("PlayerList"));
		Key("space"); Wait(0.1f);
		Assert.Equal("PREQUEL", Application.loadedLevelName);
		MainScript.playerName = ""; // a new run: only the prefs name Bob
		Load("MainMenu");
		// With the run's name cleared, the welcome uses the name kept in PlayerPrefs.
		Assert.Equal("Welcome Bob, press any key to continue...", Menu.anykeyTM.text);
		Assert.Equal(0, Selected(Menu)); // Bob can continue at AIR
		Click("PlayerButton");
		// The player button steps through the saved list from its start.
		Assert.Equal("Ann", Menu.playerValueTM.text);
		Click("PlayerButton");
		Assert.Equal("Bo xxxxxxxxxxxxxxxxx", Menu.playerValueTM.text);
		Menu.MindTreeWebpage(); // the options' webpage: offline there is no overlay to open
	}

	[Fact]
	public void ContinueLoadsTheStoredLevelOutOfRaceMode() {
		PlayerPrefs.SetString("currentlevel" + Me, "S2L3");
		MainScript.raceMode = true;
		Open();
		Key("return"); Wait(0.1f);
		Assert.Equal("S2L3", Application.loadedLevelName);
		// Continuing clears race mode even when it was set.
		Assert.False(MainScript.raceMode);
	}

	// Race mode from the menu: Race, then the grid's tween (0.2 s to select S1L1, 1.5 s to free the keys).
	static MainMenu OpenRace() { MainMenu m = Open(); Key("right"); Key("return"); Wait(1.8f); return m; }

	[Fact]
	public void RaceGridMovesOverTheLevelsAndOpensDetailsOfFlaggedOnes() {
		PlayerPrefs.SetString("S1L2flag", "gold"); PlayerPrefs.SetFloat("S1L2", 42.5f); PlayerPrefs.SetInt("S1L2lostspark2", 1);
		PlayerPrefs.SetInt("noghosts", 1);
		MainMenu m = OpenRace();
		// Entry 6 is the S1L1 thumb, which the grid opens on.
		Assert.Equal(6, Selected(m));
		Key("down"); Key("right");
		Assert.Equal(11, Selected(m));
		Key("left"); Key("left");
		Assert.Equal(5, Selected(m)); // the back button left of the grid
		Key("right"); Key("up");
		Assert.Equal(6, Selected(m));
		Key("return"); Wait(1);
		// Opening an unflagged level leaves the details' name empty.
		Assert.Equal("", m.detailsLevelNameTM.text); // S1L1 has no flag
		Click("S1L2"); Wait(1); // the thumb's Button sends OpenRaceDetails with its level
		Assert.Equal(new[] { "S1L2", "Your best time: 42.5", "Lost Sparks found: 1/2", "Online Features/Ghosts disabled", "RACE!" },
			new[] { m.detailsLevelNameTM, m.detailsYourTimeTM, m.detailsHiddenSparksTM, m.loadingStageDetailsTM, m.raceTM }.Select(t => t.text));
		Key("escape"); Wait(1);
		// Escape slides the details back out to x 21.22 and leaves the clicked thumb, 7, selected.
		Assert.Equal(21.22f, m.stageDetailsGO.transform.localPosition.x, 3);
		Assert.Equal(7, Selected(m));
		Key("escape"); Wait(1.6f);
		// A second escape leaves the grid with Race, entry 2, selected.
		Assert.Equal(2, Selected(m));
		Key("right");
		Assert.Equal(3, Selected(m)); // back on the menu bar
	}

	[Fact]
	public void RaceDetailsFetchTheBestTimesAndTheGhostAheadThenRace() {
		PlayerPrefs.SetString("S1L1flag", "gold"); PlayerPrefs.SetFloat("S1L1", 50);
		// Times are given in milliseconds, so 30000 shows as 30.
		SteamHost.AddEntry("S1L1", "Ace", 30000, false, null, null);
		SteamHost.AddEntry("S1L1", "Pal", 40000, true, new byte[] { 1, 2, 3 }, "S1L1.stm");
		SteamHost.AddEntry("S1L1", Me, 50000, false, null, null);
		Directory.CreateDirectory(Application.dataPath + "/replays");
		MainMenu m = OpenRace();
		Key("return"); Wait(1);
		Assert.Equal(new[] { "Global best time: 30", "by: Ace", "Friends's best time: 40", "by: Pal", "Ghost challenge: 40 ", "by: Pal", "RACE!" },
			new[] { m.detailsGlobalTimeTM, m.detailsGlobalTimeNameTM, m.detailsFriendsTimeTM, m.detailsFriendsTimeNameTM, m.detailsGhostTimeTM, m.detailsGhostTimeNameTM, m.raceTM }.Select(t => t.text));
		// The friends' best and the ghost are Pal's 40, and both are kept in PlayerPrefs.
		Assert.Equal(40f, PlayerPrefs.GetFloat("S1L1gtb"));
		Assert.Equal("Pal", PlayerPrefs.GetString("S1L1gtbname"));
		Assert.Equal(40f, PlayerPrefs.GetFloat("S1L1ghost"));
		// The ghost's replay bytes are written under the level's name in lower case.
		Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Application.dataPath + "/replays/s1l1.gho"));
		Key("down"); Key("return");
		// The entry below RACE! opens the level's leaderboard in the overlay.
		Assert.Equal("http://steamcommunity.com/stats/Element4l/leaderboards/S1L1", SteamHost.LastOverlayUrl);
		Key("up"); Key("return"); Wait(0.2f);
		// RACE! loads the level in race mode.
		Assert.Equal("S1L1", Application.loadedLevelName);
		Assert.True(MainScript.raceMode);
	}

	[Fact]
	public void RaceDetailsWithNobodyAheadEndWithoutAGhost() {
		PlayerPrefs.SetString("S1L1flag", "gold"); PlayerPrefs.SetFloat("S1L1", 50);
		MainMenu m = OpenRace();
		Key("return"); Wait(1);
		// With no leaderboard entries there is no ghost.
		Assert.Equal("No ghost available", m.detailsGhostTimeTM.text); // the player has no entry yet
		Key("escape"); Wait(1);
		SteamHost.AddEntry("S1L1", Me, 50000, false, null, null);
		Key("return"); Wait(1);
		// When the player's own entry is the only one, the last ghost shows that time.
		Assert.Equal("Last ghost downloaded: 50", m.detailsGhostTimeTM.text); // the player leads
		Assert.Equal("RACE!", m.raceTM.text);
	}

	// Options from the menu: 0.2 s, then the options' tween (0.5 s delay, 1 s).
	static MainMenu OpenOptions() { MainMenu m = Open(); Key("right"); Key("right"); Key("return"); Wait(1.8f); return m; }

	[Fact]
	public void OptionsToggleGhostsMusicAndEasyModeThenReturn() {
		Load("MainMenu"); // back in the menu after a level: the kept music is the one the entries change
		MainMenu m = OpenOptions();
		Assert.Equal(22, Selected(m));
		Key("up"); Key("return");
		// The entry above the first options entry opens a page in the overlay.
		Assert.Equal("http://musician.example/element4l", SteamHost.LastOverlayUrl);
		Key("up"); Key("up"); Key("right");
		// Right turns the music off and left turns it back on; the mouse on the button turns it
		// off again.
		Assert.Equal("OFF", m.musicValueTM.text);
		Assert.False(Find("MainMusic").audio.isPlaying);
		Key("left");
		Assert.True(Find("MainMusic").audio.isPlaying);
		Engine.Mouse(Find("MusicButton"));
		Assert.False(Find("MainMusic").audio.isPlaying);
		Key("up"); Key("right");
		Assert.Equal("DISABLED", m.ghostValueTM.text);
		// Disabling ghosts stores noghosts = 1.
		Assert.Equal(1, PlayerPrefs.GetInt("noghosts"));
		Key("up"); Key("up"); Key("left");
		Assert.Equal(27, Selected(m));
		Assert.Equal("YES", m.fullscreenValueTM.text);
		// Left on entry 27 sets the difficulty to easy and shows the extra text; right hides the
		// text.
		Assert.Equal("easy", PlayerPrefs.GetString("difficulty"));
		Assert.True(m.extraTextTM.renderer.enabled);
		Key("right");
		Assert.False(m.extraTextTM.renderer.enabled);
		Key("escape"); Wait(1.6f);
		// Escape leaves the options with Options, entry 3, selected.
		Assert.Equal(3, Selected(m));
		Key("return"); Wait(1.8f);
		Key("return"); Wait(1.8f); // Save
		Assert.Equal(2, Selected(m));
		// Saving closes the options, which slide out to x 22, and selects entry 2.
		Assert.Equal(22f, m.optionsGO.transform.position.x, 3);
	}

	[Fact]
	public void CreditsRollUntilAKeyReturnsToTheOptions() {
		MainMenu m = OpenOptions();
		Key("up"); Key("up"); Key("return"); Wait(3.5f);
		string[] lines = Find("NarText").GetComponentsInChildren<TextMesh>().Select(t => t.text).ToArray();
		// After 3.5 s the credits show these two lines.
		Assert.Equal(new[] { "Thanks for playing", "ELEMENT4L" }, lines);
		Key("space"); Wait(1.2f);
		Assert.False(MainScript.showCredits);
		Assert.Equal(22, Selected(m));
		// A key stops the credits and brings the options back to x 0.
		Assert.Equal(0f, m.optionsGO.transform.position.x, 3);
		Wait(5);
		Assert.Empty(Find("NarText").GetComponentsInChildren<TextMesh>()); // its two lines faded, no more came
	}

	[Fact]
	public void QuitDialogSwitchesBetweenYesAndNo() {
		MainMenu m = Open();
		for (int i = 0; i < 3; i++) Key("right");
		Key("return"); Wait(1);
		// The quit dialog opens on 31, and left moves to 32.
		Assert.Equal(31, Selected(m));
		Key("left");
		Assert.Equal(32, Selected(m));
		Key("return"); Wait(1);
		// Choosing 32 closes the dialog without quitting.
		Assert.Equal(4, Selected(m));
		Assert.False(Engine.quit);
		Key("return"); Wait(1); Key("return");
		// Reopening the dialog and taking 31 quits.
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TypingBonusLoadsTheBonusLevelInRaceMode() {
		Open();
		Engine.Type("bonus"); Engine.Step();
		// Typing "bonus" on the open menu loads the bonus level at once.
		Assert.Equal("BlackBonus", Application.loadedLevelName);
		Assert.True(MainScript.raceMode);
	}

	[Fact]
	public void CheatKeysToggleTheConsoleUnlockAllAndDeletePrefs() {
		Load("MainMenu");
		Engine.Press("left shift"); Engine.Press("left ctrl");
		Key("c");
		// Shift+Ctrl+C turns on the Steam console.
		Assert.True(Steamworks.console);
		Engine.Press("left alt");
		Key("u");
		foreach (string level in Scenes.raceLevels) {
			// With Alt also held, U gives every race level a time of 999 and a bronze flag.
			Assert.Equal(999f, PlayerPrefs.GetFloat(level));
			Assert.Equal("bronze", PlayerPrefs.GetString(level + "flag"));
		}
		Key("r");
		// R deletes the stored prefs, including the flags set just before.
		Assert.False(PlayerPrefs.HasKey("S4L4flag"));
	}

	[Fact]
	public void ChallengeIdAsksTheServerAndUploadsTheReplaysFromTheDataFolder() {
		PlayerPrefs.SetFloat("S1L1", 50.5f);
		Load("MainMenu");
		Find("MainMenuScript").SendMessage("GetChallengeID", "S1L1");
		// The challenge request logs the player's stored time for the level.
		Assert.Contains("Time:50.5", Engine.log);
		Assert.Equal(Application.dataPath, EasySave.windowsDataPath);
		// No logged line starts with "Error: ".
		Assert.DoesNotContain(Engine.log, l => l.StartsWith("Error: "));
	}
}
