using UnityEngine;
using Xunit;

// Story text, story screens, credits, help boards and the camera and view scripts (002_part).
public class StoryTests : Scene {
	static NarText Nar(string name) { return Find(name).GetComponent<NarText>(); }
	static TextMesh Line(NarText nar, int i) { return nar.myLines[i].GetComponent<TextMesh>(); }
	// A play level, run in real seconds (the level speeds time up to 1.2).
	static void Level() { Load("S1L1"); Time.timeScale = 1; }
	// A trigger zone with the script under test; the player's touches are delivered to it.
	static T Zone<T>() where T : Component { GameObject go = new GameObject(typeof(T).Name); go.AddComponent<BoxCollider>().isTrigger = true; return go.AddComponent<T>(); }
	static void Touch(Component zone, string message) { Engine.Deliver(zone.gameObject, message, Find("Element").collider); }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, actual.ToString()); }
	static GUITexture[] Boards() { return System.Array.ConvertAll(Object.FindObjectsOfType(typeof(GUITexture)), o => (GUITexture)o); }

	[Fact]
	public void NarTextStacksAtMostTenLines() {
		Load("HEART");
		NarText nar = Nar("NarText");
		Wait(6.1f);
		TextMesh first = Line(nar, 1), second = Line(nar, 0);
		Assert.Equal("What burns inside", first.text);
		Assert.Equal(TextAnchor.MiddleRight, first.anchor);
		Assert.Same(nar.myFont, first.font);
		Assert.Equal(TextAnchor.MiddleLeft, Line(Nar("NarTextTitle"), 0).anchor);
		Wait(2);
		Assert.Equal(1f, first.transform.localPosition.y, 3);
		Assert.Equal(0f, second.transform.localPosition.y);
		nar.SetDuration(1);
		for (int i = 0; i < 9; i++) nar.AddLine("line " + i);
		Assert.Same(nar.fontMaterial, nar.myLines[0].renderer.sharedMaterial);
		Engine.Step();
		Assert.True(first == null);
		Assert.Equal(10, nar.transform.childCount);
		Wait(3.5f);
		Assert.Equal(1, nar.transform.childCount);
		Assert.True(second != null);
	}

	[Fact]
	public void NarTextItemFadesInMovesUpAndFadesOut() {
		Load("CREDITS");
		Wait(2.1f);
		GameObject line = Nar("NarText").myLines[0];
		Assert.InRange(line.renderer.material.color.a, 0f, 0.9f);
		Time.timeScale = 0;
		Wait(0.4f);
		Assert.Equal(1f, line.renderer.material.color.a);
		Time.timeScale = 1;
		Wait(1);
		Assert.InRange(line.transform.localPosition.y, 0.05f, 0.95f);
		Wait(1);
		Assert.Equal(1f, line.transform.localPosition.y, 2);
		Wait(7);
		Assert.InRange(line.renderer.material.color.a, 0.1f, 0.9f);
		Wait(1.2f);
		Assert.True(line == null);
	}

	[Fact]
	public void StoryScreenShowsTitleQuoteAuthorThenLoadsNext() {
		Load("HEART");
		Wait(0.9f);
		Assert.Equal(0, Find("NarTextTitle").transform.childCount);
		Wait(0.2f);
		Assert.Equal("HEART", Line(Nar("NarTextTitle"), 0).text);
		Assert.Equal(0, Find("NarText").transform.childCount);
		Wait(5);
		Assert.Equal("lights the way ahead.", Line(Nar("NarText"), 0).text);
		Assert.Equal(0, Find("NarTextExtra").transform.childCount);
		Wait(6);
		Assert.Equal("- the second stage", Line(Nar("NarTextExtra"), 0).text);
		Wait(7.8f);
		Assert.Null(Find("TM-LOADING"));
		Wait(0.16f);
		Assert.Matches("^LOADING: [0-9]+ %$", Find("TM-LOADING").GetComponent<TextMesh>().text);
		Assert.Equal("HEART", Application.loadedLevelName);
		Wait(0.2f);
		Assert.Equal("S2L1", Application.loadedLevelName);

		Time.timeScale = 1; // the level sped time up
		Load("intro");
		Engine.Tap("space");
		Engine.Step();
		Assert.Equal("INTRO-VIDEO", Application.loadedLevelName);
		Wait(0.5f);
		Engine.Tap("space");
		Wait(21);
		Assert.Equal("INTRO-VIDEO", Application.loadedLevelName);
		Wait(1.2f);
		Assert.Equal("S1L1", Application.loadedLevelName);
	}

	[Fact]
	public void CreditsRollThenGoToMainMenu() {
		MainScript.playerName = "Ann";
		PlayerPrefs.SetString("currentlevelAnn", "S3L2");
		Load("CREDITS");
		Assert.Equal(1, PlayerPrefs.GetInt("slomo"));
		Assert.Equal("", PlayerPrefs.GetString("currentlevelAnn"));
		Wait(2.1f);
		Assert.Equal("Amazing!", Line(Nar("NarText"), 0).text);
		Assert.Equal(TextAnchor.MiddleCenter, Line(Nar("NarText"), 0).anchor);
		Wait(86.8f);
		Assert.Equal("CREDITS", Application.loadedLevelName);
		Wait(0.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Load("CREDITS");
		Engine.Tap("escape");
		Engine.Step();
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void NarTextTriggerTellsItsLinesToThePlayer() {
		Level();
		NarText nar = new GameObject("NarText").AddComponent<NarText>();
		NarTextTrigger once = Zone<NarTextTrigger>(), stay = Zone<NarTextTrigger>();
		once.lines = new[] { "one", "two" };
		stay.lines = new[] { "wait" }; stay.narTimer = 0.5f; stay.oneShot = false;
		Engine.Step();
		MainScript.raceMode = true;
		Touch(once, "OnTriggerEnter");
		MainScript.raceMode = false;
		Assert.Equal(0, nar.transform.childCount);
		Touch(once, "OnTriggerEnter");
		Assert.Equal("one", Line(nar, 0).text);
		Wait(0.9f);
		Assert.Equal(1, nar.transform.childCount);
		Wait(0.2f);
		Assert.Equal("two", Line(nar, 0).text);
		Touch(once, "OnTriggerExit");
		Touch(once, "OnTriggerEnter");
		for (int round = 0; round < 2; round++) {
			Touch(stay, "OnTriggerEnter");
			for (int i = 0; i < 20; i++) { Touch(stay, "OnTriggerStay"); Engine.Step(); }
			Assert.Equal(2 + round, nar.transform.childCount);
			for (int i = 0; i < 10; i++) { Touch(stay, "OnTriggerStay"); Engine.Step(); }
			Assert.Equal(3 + round, nar.transform.childCount);
			Assert.Equal("wait", Line(nar, 0).text);
			Touch(stay, "OnTriggerExit");
		}
	}

	[Fact]
	public void HelpBoardIsSizedFromTheScreenAndFades() {
		Level();
		PopBoardTrigger zone = Zone<PopBoardTrigger>();
		zone.posY = 0.25f; zone.size = 0.5f; zone.aspect = 2; zone.duration = 1; zone.fadeOutTime = 0.5f;
		Engine.Step();
		Touch(zone, "OnTriggerEnter");
		GUITexture board = Boards()[0];
		Assert.Equal(new Rect(-240, -120, 480, 240), board.pixelInset);
		Assert.Equal(new Vector3(0.5f, 0.25f, 0), board.transform.position);
		Assert.Equal("popboard", board.texture.name);
		Assert.Equal(0f, board.color.a);
		Wait(0.3f);
		Assert.InRange(board.color.a, 0.2f, 0.4f);
		Wait(0.3f);
		Assert.Equal(0.5f, board.color.a);
		Wait(1.2f);
		Assert.InRange(board.color.a, 0.05f, 0.45f);
		Wait(0.4f);
		Assert.Empty(GameObject.FindGameObjectsWithTag("popboard"));
	}

	[Fact]
	public void BoardTriggersShowBoardsToThePlayer() {
		Level();
		PopBoardTrigger keep = Zone<PopBoardTrigger>(), once = Zone<PopBoardTrigger>();
		keep.destroy = false;
		TooSlowTrigger slow = Zone<TooSlowTrigger>();
		slow.speedTrigger = 2;
		Engine.Step();
		Touch(keep, "OnTriggerEnter");
		Touch(keep, "OnTriggerEnter");
		GUITexture first = Assert.Single(Boards());
		Touch(once, "OnTriggerEnter");
		Engine.Step();
		Assert.True(first == null);
		Assert.Single(Boards());
		Touch(once, "OnTriggerExit");
		Touch(keep, "OnTriggerExit");
		Engine.Step();
		Assert.True(once == null);
		GUITexture second = Boards()[0];
		MainScript.raceMode = true;
		Touch(keep, "OnTriggerEnter");
		MainScript.raceMode = false;
		Assert.Single(Boards());
		Touch(keep, "OnTriggerEnter");
		Engine.Step();
		Assert.True(second == null);
		Assert.Single(Boards());

		Wait(3.6f);
		Assert.Empty(Boards());
		Rigidbody body = Find("Element").rigidbody;
		body.velocity = new Vector3(1, 0, 0);
		Touch(slow, "OnTriggerStay");
		Touch(slow, "OnTriggerStay");
		Wait(3);
		Assert.Equal(0.5f, Boards()[0].color.a);
		Assert.Single(Boards());
		body.velocity = new Vector3(3, 0, 0);
		Touch(slow, "OnTriggerStay");
		Wait(0.6f);
		Assert.Empty(Boards());
		body.velocity = Vector3.zero;
		Touch(slow, "OnTriggerStay");
		Assert.Single(Boards());
		Touch(slow, "OnTriggerExit");
		Wait(0.6f);
		Assert.Empty(Boards());
	}

	[Fact]
	public void HelpTriggerPlaysTheHintAfterTheElementEnds() {
		string hints = System.IO.Path.Combine(Application.dataPath, "hints");
		System.IO.Directory.CreateDirectory(hints);
		System.IO.File.WriteAllLines(hints + "/jump.rpl", System.Linq.Enumerable.Repeat("5,6,0", 50));
		System.IO.File.WriteAllLines(hints + "/jump.ext", System.Linq.Enumerable.Repeat("air", 50));
		Level();
		PopBoardHelpTrigger help = Zone<PopBoardHelpTrigger>();
		help.replayName = "jump";
		Engine.Tap("Ice");
		Engine.Step();
		Touch(help, "OnTriggerEnter");
		Assert.Empty(Boards());
		Touch(help, "OnTriggerExit");
		Wait(1.1f);
		Touch(help, "OnTriggerEnter");
		Assert.Single(Boards());
		Engine.Tap("h");
		Engine.Step();
		Assert.False(Find("SpriteBody").renderer.enabled);
		Wait(2.1f);
		Assert.True(Find("SpriteBody").renderer.enabled);
		Assert.Contains("Loading Hint", Engine.log);
		Assert.Equal(new Vector3(5, 6), new Vector3(Find("Replay").transform.position.x, Find("Replay").transform.position.y));
	}

	[Fact]
	public void CameraFollowsLeadingZoomsAndOffsets() {
		Engine.LoadLevel("S1L1");
		GameObject cam = Camera.main.gameObject;
		float y0 = cam.transform.position.y, z = cam.transform.position.z;
		Engine.Step();
		Time.timeScale = 1;
		CameraMovement move = cam.GetComponent<CameraMovement>();
		Assert.Equal(1 << 10, Find("OrthoCamGUI").camera.cullingMask);
		Assert.Equal(10, Find("GUI-Energy").layer);
		GameObject probe = new GameObject("Probe");
		probe.transform.position = new Vector3(50, 20, 0);
		probe.AddComponent<Rigidbody>().velocity = new Vector3(6, 8, 0);
		GameObject hills = new GameObject("Hills");
		move.pLayer = new[] { hills };
		move.pLayerRate = new[] { 0.5f }; move.pLayerRateY = new[] { 0.25f }; move.pLayerOffset = new[] { 1f }; move.pLayerOffsetY = new[] { 2f };
		cam.SendMessage("SetTarget", probe);
		Wait(40);
		Near(new Vector3(56, 24, z), cam.transform.position);
		Near(new Vector3(29, (24 - y0) * 0.25f + 2, 0), hills.transform.position);
		Assert.Equal(14 + 10 / 5f, cam.camera.orthographicSize, 1);

		CameraZoom zone = Zone<CameraZoom>();
		zone.zoom = 20; zone.offset = new Vector3(0, 4, 1);
		Touch(zone, "OnTriggerEnter");
		Wait(0.5f);
		Assert.InRange(move.extraOffset.y, 1.8f, 2.2f);
		Wait(9.5f);
		Assert.Equal(4f, move.extraOffset.y, 3);
		Assert.Equal(28f, cam.transform.position.y, 1);
		Assert.InRange(cam.camera.orthographicSize, 18.5f, 20f);
		Touch(zone, "OnTriggerExit");
		Wait(1.1f);
		Assert.Equal(0f, move.extraOffset.y, 3);
		float size = cam.camera.orthographicSize;
		cam.SendMessage("CameraZoomForSeconds", new Vector2(30, 1));
		Wait(1);
		Assert.True(cam.camera.orthographicSize > size);
		size = cam.camera.orthographicSize;
		Wait(1);
		Assert.True(cam.camera.orthographicSize < size);
	}

	[Fact]
	public void ViewScriptsFollowTheCameraAndTheSun() {
		Level();
		GameObject cam = Camera.main.gameObject;
		cam.GetComponent<CameraMovement>().enabled = false;
		Camera source = new GameObject("Source").AddComponent<Camera>();
		source.orthographic = true; source.orthographicSize = 10;
		UIViewport view = new GameObject("View").AddComponent<UIViewport>();
		view.sourceCamera = source; view.fullSize = 4;
		(view.topLeft = new GameObject("TL").transform).position = new Vector3(-10, 5, 0);
		(view.bottomRight = new GameObject("BR").transform).position = new Vector3(10, -5, 0);
		GameObject sign = new GameObject("Sign"), sun = new GameObject("Sun"), shade = new GameObject("Shade");
		sign.transform.position = new Vector3(5, 3, 0);
		FontTrigger font = Zone<FontTrigger>();
		font.frontTarget = sign;
		sun.transform.position = new Vector3(0, 10, 0);
		shade.transform.position = new Vector3(10, 0, 0);
		Shadow shadow = shade.AddComponent<Shadow>();
		shadow.sunGO = sun; shadow.offset = 5;
		FollowNoRotation follow = new GameObject("Follow").AddComponent<FollowNoRotation>();
		follow.target = sun.transform;
		follow.transform.eulerAngles = new Vector3(0, 0, 30);
		ChangeSunShafts shafts = Zone<ChangeSunShafts>();
		shafts.tag = "trigger"; shafts.sunGO = sun;
		TextMesh name = new GameObject("Name").AddComponent<TextMesh>(), caret = new GameObject("Caret").AddComponent<TextMesh>();
		name.gameObject.AddComponent<MeshRenderer>();
		name.text = "ANN";
		caret.gameObject.AddComponent<Caret>().targetTM = name;
		Engine.Step();
		Assert.Equal(new Rect(280f / 1280, 0.25f, 720f / 1280, 0.5f), view.camera.rect);
		Assert.Equal(2f, view.camera.orthographicSize);
		Assert.Equal(50f, shade.transform.localEulerAngles.z, 3);
		Assert.Equal(new Vector3(0, 10, 10), follow.transform.position);
		Assert.Equal(30f, follow.transform.eulerAngles.z, 3);
		Assert.Equal(name.renderer.bounds.max.x, caret.transform.position.x);
		Assert.Equal("", caret.text);
		Wait(0.6f);
		Assert.Equal("|", caret.text);
		Wait(0.5f);
		Assert.Equal("", caret.text);

		Touch(font, "OnTriggerEnter");
		Engine.Deliver(Find("Element"), "OnTriggerEnter", shafts.collider);
		Engine.Step();
		Assert.True(font == null && shafts == null);
		Assert.Same(sun.transform, cam.GetComponent<SunShafts>().sunTransform);
		cam.transform.position += new Vector3(10, 0, 0);
		Engine.Step();
		Assert.Equal(-9f, sign.transform.position.x, 3);
		cam.transform.position += new Vector3(30, 0, 0);
		Engine.Step();
		Assert.True(sign == null);
	}
}
