// The platformer's main menu: the MainMenuScript object and every object, name, tag and field that MainMenu and its Buttons look up.
using System.Linq;
using UnityEngine;

public static partial class Scenes {
	// The sixteen race levels (thumbs, details); the new-game choice has the prequel and the three tutorials before them.
	public static readonly string[] raceLevels = {
		"S1L1", "S1L2", "S1L3", "S1L4", "S2L1", "S2L2", "S2L3", "S2L4", "S3L1", "S3L2", "S3L3", "S3L4", "S4L1", "S4L2", "S4L3", "S4L4" };

	static void RegisterMenu() {
		Engine.Register("MainMenu", BuildMenu);
	}

	static TextMesh Text(string name, Transform parent, string text) {
		GameObject go = Obj(name, parent);
		Add<MeshRenderer>(go);
		TextMesh tm = Add<TextMesh>(go);
		tm.text = text;
		return tm;
	}

	// A Button that sends call (with parameter) to the menu; a menu button selects its index first.
	static GameObject ButtonObj(MainMenu m, string name, Transform parent, string call, string parameter = null, int index = -1) {
		GameObject go = Obj(name, parent);
		Button b = Add<Button>(go);
		b.targetGO = m.gameObject; b.callFunction = call; b.parameter = parameter;
		b.menuButton = index >= 0; b.buttonIndex = index;
		return go;
	}

	// Menu entry index: a Button object NAMEButton with its TextMesh NAME as child (buttonsTM[index]).
	static GameObject Entry(MainMenu m, int index, string name, Transform parent, string text, string call, string parameter = null) {
		GameObject go = call == null ? Obj(name + "Button", parent) : ButtonObj(m, name + "Button", parent, call, parameter, index);
		m.buttonsTM[index] = Text(name, go.transform, text);
		return go;
	}

	static void BuildMenu() {
		// Kept from Boot; built here only when the menu is started on its own.
		if (GameObject.FindGameObjectWithTag("steamstats") == null) {
			GameObject steam = Obj("Steam", null, "steamstats");
			Add<Steamworks>(steam);
			Add<Stats>(steam);
		}
		GameObject cam = FadeCamera();
		Add<BlurEffect>(cam);
		MainMenu m = Add<MainMenu>(Obj("MainMenuScript"));
		m.blurCamera = cam;
		m.buttonsTM = new TextMesh[43];

		GameObject audio = Obj("MainAudio");
		Add<AudioSource>(audio).playOnAwake = false;
		Add<MainAudio>(audio).audioClick = new AudioClip { length = 0.2f };
		NarText nar = Add<NarText>(Obj("NarText"));
		nar.fontMaterial = new Material(); nar.myFont = new Font();
		m.mainMusicGO = Obj("MenuMusic");
		Add<AudioSource>(m.mainMusicGO);
		MainMusic music = Add<MainMusic>(m.mainMusicGO);
		music.mainMusic = new AudioClip { length = 120f };
		music.trackList = new[] { new AudioClip { length = 120f }, new AudioClip { length = 120f }, new AudioClip { length = 120f } };
		music.trackNames = new[] { "Track 1", "Track 2", "Track 3" };
		music.musicLevelNames = raceLevels;

		m.blackFont = new Font { name = "black" }; m.colorFont = new Font { name = "color" };
		m.blackFontMaterial = new Material { name = "black" }; m.colorFontMaterial = new Material { name = "color" };
		m.goldStar = new Material { name = "gold" }; m.silverStar = new Material { name = "silver" }; m.bronzeStar = new Material { name = "bronze" };
		m.plane3D = Engine.Prefab(Obj("Star"));
		Add<MeshRenderer>(m.plane3D);
		m.selectedImageGO = Obj("SelectedImage");
		m.selectedImageGO.transform.position = new Vector3(20, 0, 0);
		m.anykeyTM = Text("AnyKey", null, "press any key to continue...");

		// The menu bar (moves in to y -2): the five entries, the name input and the start-level choice.
		m.menuBar = Obj("MenuBar");
		m.menuBar.transform.position = new Vector3(0, -5, 0);
		m.textPivot = Obj("TextPivot", m.menuBar.transform);
		string[] main = { "Continue", "NewGame", "Race", "Options", "Quit" };
		string[] labels = { "CONTINUE", "NEW GAME", "RACE", "OPTIONS", "QUIT" };
		string[] calls = { "PressedContinue", "PressedNewGame", "PressedRaceMode", "PressedOptions", "Quit" };
		for (int i = 0; i < 5; i++) Entry(m, i, main[i], m.textPivot.transform, labels[i], calls[i]).transform.localPosition = new Vector3(i - 2, 0, 0);
		m.continueGO = m.buttonsTM[0].transform.parent.gameObject;
		m.inputGO = Obj("NameInput", m.menuBar.transform);
		m.inputGO.transform.localPosition = new Vector3(-1, 0, 0);
		m.inputTM = Text("Name", m.inputGO.transform, "");
		m.confirmGO = ButtonObj(m, "ConfirmButton", m.menuBar.transform, "PressedConfirm");
		m.confirmGO.transform.localPosition = new Vector3(0.52f, 0, 0);
		Text("Confirm", m.confirmGO.transform, "CONFIRM");
		m.startingLevelSelectTM = Text("StartingLevel", m.menuBar.transform, "STARTING LEVEL:");
		m.startingLevelValueTM = Text("StartingLevelValue", m.menuBar.transform, "PREQUEL");
		m.levelNames = new string[20];
		new[] { "PREQUEL", "AIR", "ICE", "STONE" }.CopyTo(m.levelNames, 0);
		raceLevels.CopyTo(m.levelNames, 4);
		m.controlsGO = Obj("Controls");
		m.controlsGO.transform.position = new Vector3(22, 0, 0);
		m.controlsHelpGO = Text("ControlsHelp", m.controlsGO.transform, "press any key to start").gameObject;

		// Race mode: back (5) and the 4 × 4 level thumbs (6-21), each tagged levelthumb and named by its level.
		m.RaceModeGO = Obj("RaceMode");
		m.RaceModeGO.transform.position = new Vector3(24, 0, 0);
		Entry(m, 5, "RaceBack", m.RaceModeGO.transform, "BACK", "BackFromRace");
		m.detailsLevelNames = raceLevels;
		m.levelMats = new Material[16];
		for (int i = 0; i < 16; i++) {
			GameObject thumb = ButtonObj(m, raceLevels[i], m.RaceModeGO.transform, "OpenRaceDetails", raceLevels[i], i + 6);
			thumb.tag = "levelthumb";
			thumb.transform.localPosition = new Vector3(i % 4 * 2, -(i / 4) * 1.2f, 0);
			Add<MeshRenderer>(thumb);
			m.buttonsTM[i + 6] = Text(raceLevels[i] + "Title", thumb.transform, raceLevels[i]);
			m.levelMats[i] = new Material { name = raceLevels[i] };
		}

		// Race details (40 RACE, 41 leaderboard, 42 back) with the loading line.
		m.stageDetailsGO = Obj("StageDetails");
		Transform d = m.stageDetailsGO.transform;
		d.localPosition = new Vector3(21.22f, 0, 0);
		Entry(m, 40, "RaceStart", d, "RACE!", "StartRacePressed");
		m.raceTM = m.buttonsTM[40];
		Entry(m, 41, "Leaderboard", d, "LEADERBOARD", null);
		Entry(m, 42, "DetailsBack", d, "BACK", "CloseRaceDetails");
		m.detailsLevelNameTM = Text("DetailsLevel", d, ""); m.detailsYourTimeTM = Text("DetailsYourTime", d, "");
		m.detailsGlobalTimeTM = Text("DetailsGlobalTime", d, ""); m.detailsGlobalTimeNameTM = Text("DetailsGlobalName", d, "");
		m.detailsFriendsTimeTM = Text("DetailsFriendsTime", d, ""); m.detailsFriendsTimeNameTM = Text("DetailsFriendsName", d, "");
		m.detailsGhostTimeTM = Text("DetailsGhostTime", d, ""); m.detailsGhostTimeNameTM = Text("DetailsGhostName", d, "");
		m.detailsHiddenSparksTM = Text("DetailsSparks", d, "");
		m.detailsThumbGO = Obj("DetailsThumb", d);
		Add<MeshRenderer>(m.detailsThumbGO);
		m.loadingStageDetailsGO = Obj("LoadingDetails", d);
		m.loadingStageDetailsTM = Text("LoadingDetailsText", m.loadingStageDetailsGO.transform, "");
		m.loadingStageDetailsGO.SetActiveRecursively(false);

		// Options (22 save, 23 web page, 24 credits, 25 music, 26 ghosts, 27 easy mode, 28 player) with their values.
		m.optionsGO = Obj("Options");
		Transform o = m.optionsGO.transform;
		o.position = new Vector3(22, 0, 0);
		string[] opts = { "Save", "Webpage", "CreditsEntry", "Music", "Ghosts", "EasyMode", "Player" };
		string[] optLabels = { "SAVE", "WEB PAGE", "CREDITS", "MUSIC", "GHOSTS", "EASY MODE", "PLAYER" };
		string[] optCalls = { "SaveOptions", "MindTreeWebpage", "PressedCredits", "ChangeMusic", "ChangeGhosts", "ChangeDifficulty", "ChangePlayer" };
		for (int i = 0; i < 7; i++) Entry(m, 22 + i, opts[i], o, optLabels[i], optCalls[i]);
		m.musicValueTM = Text("MusicValue", o, ""); m.ghostValueTM = Text("GhostsValue", o, "");
		m.fullscreenValueTM = Text("EasyModeValue", o, ""); m.playerValueTM = Text("PlayerValue", o, "");
		m.extraTextTM = Text("EasyModeText", o, "");
		m.extraTextTM.renderer.enabled = false;
		m.resolutionValueTM = Text("ResolutionValue", o, "");
		m.creditsGO = Obj("Credits");
		Entry(m, 30, "CreditsBack", m.creditsGO.transform, "", "EndCredits");

		// The quit dialog: 31 yes, 32 no.
		m.quitGO = Obj("QuitDialog");
		m.quitGO.transform.localPosition = new Vector3(1, 0, 0);
		Text("QuitQuestion", m.quitGO.transform, "QUIT?");
		Entry(m, 31, "QuitYes", m.quitGO.transform, "YES", "QuitYes");
		Entry(m, 32, "QuitNo", m.quitGO.transform, "NO", "BackFromQuit");
		GameObject spare = Obj("Spare");
		for (int i = 0; i < 43; i++) if (m.buttonsTM[i] == null) m.buttonsTM[i] = Text("Spare" + i, spare.transform, "");

		m.loaderGO = Obj("Loader");
		m.loaderTM = Text("LoaderText", m.loaderGO.transform, "");
		m.loadingTM = Text("LoadingText", m.loaderGO.transform, "");
		m.loaderGO.SetActiveRecursively(false);
		// What the player sees of the selection: the entry in the black font, else the race thumb holding the selection image.
		Add<View>(cam).show = () => "selected " + (m.buttonsTM.FirstOrDefault(t => t.font == m.blackFont) ?? m.selectedImageGO.transform.parent.GetComponent<TextMesh>()).text;
	}
}
