/*
 * Checks the narration text stack, the story and credits timelines, narration and help-board
 * trigger zones, and the camera and view scripts by loading scenes and stepping simulated time.
 * NarText keeps its line objects in myLines with the newest first, so index 0 is always the latest
 * line, and the tests read those lines' TextMesh text, anchor, height and alpha. Zone tests send
 * enter and leave events between a zone and the Element object. Enter events are followed by a
 * step, but leave events are not, so a leave takes effect on the next step or wait.
 * MainScript.raceMode is switched on around some entries to show that zones stay silent in race
 * mode.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Story text, story screens, credits, help boards and the camera and view scripts (002_part).
public class StoryTests : Scene {
	static NarText Nar(string name) { return Find(name).GetComponent<NarText>(); }
	/// <summary>
	/// Index 0 is the newest line and higher indices are older ones.
	/// </summary>
	static TextMesh Line(NarText nar, int i) { return nar.myLines[i].GetComponent<TextMesh>(); }
	// A play level, run in real seconds (the level speeds time up to 1.2).
	static void Level() { Load("S1L1"); Time.timeScale = 1; }
	// The player comes into (and leaves) the level's zone NAME.
	static void Touch(string zone) { Engine.Touch(Find(zone), Find("Element")); Engine.Step(); }
	/// <summary>
	/// No step follows here, so callers step or wait before checking what the leave did.
	/// </summary>
	static void Leave(string zone) { Engine.Leave(Find(zone), Find("Element")); }
	/// <summary>
	/// Puts the actual vector in the failure message.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, actual.ToString()); }
	/// <summary>
	/// Every GUITexture present counts, so after a zone test any leftover one is a help board still
	/// on screen.
	/// </summary>
	static GUITexture[] Boards() { return System.Array.ConvertAll(Object.FindObjectsOfType(typeof(GUITexture)), o => (GUITexture)o); }

	[Fact]
	public void NarTextStacksAtMostTenLines() {
		// In HEART the first quote line, right-anchored, is at index 1 by 6.1 seconds, behind a
		// newer one.
		Load("HEART");
		NarText nar = Nar("NarText");
		Wait(6.1f);
		TextMesh first = Line(nar, 1), second = Line(nar, 0);
		Assert.Equal("What burns inside", first.text);
		Assert.Equal(TextAnchor.MiddleRight, first.anchor);
		Assert.Same(nar.myFont, first.font);
		Assert.Equal(TextAnchor.MiddleLeft, Line(Nar("NarTextTitle"), 0).anchor);
		Wait(2);
		// Two seconds later the older line has risen to y = 1 and the newest sits at 0.
		Assert.Equal(1f, first.transform.localPosition.y, 3);
		Assert.Equal(0f, second.transform.localPosition.y);
		nar.SetDuration(1);
		// Nine lines on top of the two already shown would make eleven; one step later the oldest
		// line is destroyed and ten remain.
		for (int i = 0; i < 9; i++) nar.AddLine("line " + i);
		Assert.Same(nar.fontMaterial, nar.myLines[0].renderer.sharedMaterial);
		Engine.Step();
		Assert.True(first == null);
		Assert.Equal(10, nar.transform.childCount);
		Wait(3.5f);
		// The nine new lines last one second and are gone after 3.5, while the line added before
		// SetDuration is still there.
		Assert.Equal(1, nar.transform.childCount);
		Assert.True(second != null);
	}

	[Fact]
	public void NarTextItemFadesInMovesUpAndFadesOut() {
		Load("CREDITS");
		Wait(2.1f);
		GameObject line = Nar("NarText").myLines[0];
		// At 2.1 seconds the first credits line is still fading in.
		Assert.InRange(line.renderer.material.color.a, 0f, 0.9f);
		Time.timeScale = 0;
		Wait(0.4f);
		// The fade-in reaches full alpha even with Time.timeScale at 0.
		Assert.Equal(1f, line.renderer.material.color.a);
		Time.timeScale = 1;
		Wait(1);
		Assert.InRange(line.transform.localPosition.y, 0.05f, 0.95f);
		Wait(1);
		// The line rises from 0 to y = 1 over roughly two seconds.
		Assert.Equal(1f, line.transform.localPosition.y, 2);
		Wait(7);
		Assert.InRange(line.renderer.material.color.a, 0.1f, 0.9f);
		Wait(1.2f);
		// It is fading out at about 10 seconds and destroyed by about 11.2.
		Assert.True(line == null);
	}

	[Fact]
	public void StoryScreenShowsTitleQuoteAuthorThenLoadsNext() {
		Load("HEART");
		Wait(0.9f);
		// Times from loading: the title appears between 0.9 and 1.1 seconds, the quote by 6.1 and
		// the author line between 6.1 and 12.1.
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
		// The LOADING text shows between 19.9 and 20.06 seconds, and S2L1 has loaded by 20.26.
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
		// After the second key the video scene is still loaded 21.5 seconds in, and S1L1 by 22.7.
		Assert.Equal("INTRO-VIDEO", Application.loadedLevelName);
		Wait(1.2f);
		Assert.Equal("S1L1", Application.loadedLevelName);
		Load("HEART");
		Engine.Tap("space"); Engine.Step(); Engine.Tap("space"); Wait(0.5f); // two keys load the level once
		Assert.Equal(2, Engine.log.Count(l => l == "Setting leaderboard:S2L1")); // the first from the timeline above
	}

	[Fact]
	public void CreditsRollThenGoToMainMenu() {
		MainScript.playerName = "Ann";
		PlayerPrefs.SetString("currentlevelAnn", "S3L2");
		Load("CREDITS");
		Assert.Equal(1, PlayerPrefs.GetInt("slomo"));
		// Loading CREDITS sets slomo to 1 and clears currentlevel followed by the player's name.
		Assert.Equal("", PlayerPrefs.GetString("currentlevelAnn"));
		Wait(2.1f);
		Assert.Equal("Amazing!", Line(Nar("NarText"), 0).text);
		Assert.Equal(TextAnchor.MiddleCenter, Line(Nar("NarText"), 0).anchor);
		Wait(86.8f);
		// The roll ends between 88.9 and 89.4 seconds, when MainMenu loads; escape skips to it at
		// once.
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
		NarText nar = Nar("NarText");
		MainScript.raceMode = true;
		Touch("Narration");
		Leave("Narration");
		MainScript.raceMode = false;
		// A touch in race mode adds no lines.
		Assert.Equal(0, nar.transform.childCount);
		Touch("Narration");
		Assert.Equal("A warm wind rises.", Line(nar, 0).text);
		Wait(0.9f);
		// The second line arrives between 0.9 and 1.1 seconds after the first.
		Assert.Equal(1, nar.transform.childCount);
		Wait(0.2f);
		Assert.Equal("Let it carry you.", Line(nar, 0).text);
		Leave("Narration");
		Touch("Narration");
		// The default zone tells its lines once, so a second visit adds nothing.
		Assert.Equal(2, nar.transform.childCount);
		// A zone that tells its lines after the player has stayed narTimer seconds, on each visit.
		NarTextTrigger zone = Find("Narration").GetComponent<NarTextTrigger>();
		zone.narTimer = 0.5f; zone.oneShot = false;
		for (int round = 0; round < 2; round++) {
			Leave("Narration");
			Touch("Narration");
			// With narTimer 0.5 the first line appears between 0.48 and 0.52 seconds into the
			// stay, and the second about a second later, on both rounds.
			Wait(0.48f);
			Assert.Equal("Let it carry you.", Line(nar, 0).text);
			Wait(0.04f);
			Assert.Equal("A warm wind rises.", Line(nar, 0).text);
			Wait(1);
			Assert.Equal("Let it carry you.", Line(nar, 0).text);
		}
		// One shot: told on the first stay only.
		zone.oneShot = true;
		Leave("Narration"); Touch("Narration"); Wait(1.6f);
		TextMesh last = Line(nar, 0);
		Leave("Narration"); Touch("Narration"); Wait(0.6f);
		// After a stay of 1.6 seconds in one-shot mode, a further stay of 0.6 seconds adds no new
		// line.
		Assert.Same(last, Line(nar, 0));
	}

	[Fact]
	public void HelpBoardsShowToThePlayerAndFade() {
		Level();
		PopBoardTrigger board = Find("Board").GetComponent<PopBoardTrigger>();
		GameObject rock = new GameObject("Rock");
		rock.AddComponent<SphereCollider>();
		// A collider other than the player entering and leaving leaves the trigger alive.
		Engine.Touch(board.gameObject, rock); Engine.Step(); Engine.Leave(board.gameObject, rock); Engine.Step();
		Assert.True(board != null); // only the player's leaving uses the trigger up
		board.destroy = false;
		MainScript.raceMode = true;
		Touch("Board");
		MainScript.raceMode = false;
		Assert.Empty(Boards());
		Touch("Board");
		GUITexture first = Assert.Single(Boards());
		// The board is a 960 by 960 inset centred on the middle of the screen and starts fully
		// transparent.
		Assert.Equal(new Rect(-480, -480, 960, 960), first.pixelInset);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0), first.transform.position);
		Assert.Equal("popboard", first.texture.name);
		Assert.Equal(0f, first.color.a);
		Touch("Board");
		// Touching again while it is shown makes no second board.
		Assert.Single(Boards());
		Wait(0.3f);
		Assert.InRange(first.color.a, 0.2f, 0.4f);
		Wait(0.3f);
		// The board fades in to alpha 0.5 over 0.6 seconds.
		Assert.Equal(0.5f, first.color.a);
		Leave("Board");
		Touch("Board");
		Engine.Step();
		// Coming back after leaving replaces the old board with a new one.
		Assert.True(first == null);
		GUITexture second = Assert.Single(Boards());
		board.destroy = true;
		Leave("Board");
		Engine.Step();
		// With destroy set, the player's leaving destroys the trigger on the next step.
		Assert.True(board == null);
		Wait(2.9f);
		Assert.InRange(second.color.a, 0.05f, 0.45f);
		Wait(0.7f);
		// The board left behind fades from 0.5 and is gone by 3.6 seconds.
		Assert.Empty(GameObject.FindGameObjectsWithTag("popboard"));

		// Too slow (under speed 3) in its zone: a board until the player goes faster or leaves.
		Rigidbody body = Find("Element").rigidbody;
		body.velocity = new Vector3(2, 0, 0);
		Touch("TooSlow");
		Wait(0.6f);
		// At speed 2, under the limit of 3, the board reaches alpha 0.5 within 0.6 seconds.
		Assert.Equal(0.5f, Assert.Single(Boards()).color.a);
		body.velocity = new Vector3(4, 0, 0);
		Wait(0.6f);
		// At speed 4 it fades away while the player is still in the zone.
		Assert.Empty(Boards());
		Leave("TooSlow"); Touch("TooSlow"); // leaving after the board faded fades nothing
		body.velocity = Vector3.zero;
		Engine.Step();
		// Standing still after coming back shows a board on the next step.
		Assert.Single(Boards());
		Leave("TooSlow");
		Wait(0.6f);
		Assert.Empty(Boards());
		// Any log line containing "no receiver" would mean a message was sent to an object with no
		// method to take it.
		Assert.DoesNotContain(Engine.log, l => l.Contains("no receiver"));
	}

	[Fact]
	public void HelpTriggerPlaysTheHintAfterTheElementEnds() {
		Level();
		// Points the data folder at the Data directory four levels above the test binaries, so the
		// hint is read from real files.
		Application.dataPath = System.AppContext.BaseDirectory + "../../../../Data"; // the hints that ship with the start
		Engine.Tap("Ice");
		Engine.Step();
		Touch("Help");
		Assert.Empty(Boards());
		Leave("Help");
		Wait(1.1f);
		Touch("Help");
		// No board shows while the Ice element is still on; a touch 1.1 seconds after leaving
		// shows one.
		Assert.Single(Boards());
		Touch("Board"); Leave("Help"); // the entry board clears the help board
		Touch("Help");
		Assert.Single(Boards());
		Assert.DoesNotContain(Engine.log, l => l.Contains("no receiver"));
		Engine.Tap("h");
		Engine.Step();
		// Pressing h hides the player's sprite while the hint plays.
		Assert.False(Find("SpriteBody").renderer.enabled);
		Transform replay = Find("Replay").transform;
		int shown = 0;
		for (int f = 0; f < 200; f++) {
			Engine.Step();
			// Only the steps in which the replay is at positive x count, and the sprite must be
			// visible in each of them.
			if (replay.position.x > 0) { shown++; Assert.True(Find("SpriteBody").renderer.enabled); }
		}
		Assert.Equal(25, shown); // a step for each of the 25 recorded
		// When the replay ends it is parked at x = -1000.
		Assert.Equal(-1000f, replay.position.x);
	}

	[Fact]
	public void CameraFollowsLeadingZoomsAndOffsets() {
		// No step yet, so the camera's starting y and z can be read before it moves.
		Engine.LoadLevel("S1L1");
		GameObject cam = Camera.main.gameObject;
		float y0 = cam.transform.position.y, z = cam.transform.position.z;
		Engine.Step();
		Time.timeScale = 1;
		CameraMovement move = cam.GetComponent<CameraMovement>();
		// The GUI camera draws only layer 10, which is the layer of GUI-Energy.
		Assert.Equal(1 << 10, Find("OrthoCamGUI").camera.cullingMask);
		Assert.Equal(10, Find("GUI-Energy").layer);
		GameObject probe = new GameObject("Probe");
		probe.transform.position = new Vector3(50, 20, 0);
		probe.AddComponent<Rigidbody>().velocity = new Vector3(6, 8, 0);
		cam.SendMessage("SetTarget", probe);
		Wait(40);
		// After 40 seconds the camera has settled at (56, 24) for a probe at (50, 20) moving at
		// (6, 8), keeping its own z.
		Near(new Vector3(56, 24, z), cam.transform.position);
		// The hills rise by a quarter of the camera's rise from its starting height, plus 2.
		Near(new Vector3(29, (24 - y0) * 0.25f + 2, 0), Find("Hills").transform.position);
		// The probe's speed of 10 adds 10 / 5 = 2 to a size of 14.
		Assert.Equal(14 + 10 / 5f, cam.camera.orthographicSize, 1);

		Touch("Zoom");
		Wait(0.5f);
		// In the Zoom zone the extra offset is near 2 after half a second and reaches 4 by ten
		// seconds, lifting the camera from 24 to 28.
		Assert.InRange(move.extraOffset.y, 1.8f, 2.2f);
		Wait(9.5f);
		Assert.Equal(4f, move.extraOffset.y, 3);
		Assert.Equal(28f, cam.transform.position.y, 1);
		Assert.InRange(cam.camera.orthographicSize, 18.5f, 20f);
		Leave("Zoom");
		Wait(1.1f);
		// After leaving, the offset falls back to 0 within 1.1 seconds.
		Assert.Equal(0f, move.extraOffset.y, 3);
		float size = cam.camera.orthographicSize;
		cam.SendMessage("CameraZoomForSeconds", new Vector2(30, 1));
		Wait(1);
		Assert.True(cam.camera.orthographicSize > size);
		size = cam.camera.orthographicSize;
		Wait(1);
		// CameraZoomForSeconds makes the size grow during the first second and shrink during the
		// next.
		Assert.True(cam.camera.orthographicSize < size);
	}

	[Fact]
	public void ViewScriptsFollowTheCameraAndTheSun() {
		Level();
		GameObject cam = Camera.main.gameObject, sign = Find("Sign");
		// The camera is stopped and placed by hand so the view scripts respond to a fixed camera.
		cam.GetComponent<CameraMovement>().enabled = false;
		cam.transform.position = new Vector3(595, 0, -10);
		cam.camera.orthographicSize = 10;
		TextMesh name = new GameObject("Name").AddComponent<TextMesh>(), caret = new GameObject("Caret").AddComponent<TextMesh>();
		name.gameObject.AddComponent<MeshRenderer>();
		name.text = "ANN";
		caret.gameObject.AddComponent<Caret>().targetTM = name;
		Engine.Step();
		Camera view = Find("Viewport").camera;
		Assert.Equal(new Rect(460f / 1280, 0.25f, 360f / 1280, 0.5f), view.rect);
		Assert.Equal(0.5f, view.orthographicSize);
		// The shade turns to 180 - 21.8 degrees around z.
		Assert.Equal(180 - 21.8f, Find("Shade").transform.localEulerAngles.z, 1); // the sun up and to the right
		Assert.Equal(Find("Element").transform.position + new Vector3(0, 0, 10), Find("Glow").transform.position);
		// The caret sits at the right edge of the name's bounds and blinks: empty at first, "|" at
		// 0.6 seconds, empty again by 1.1.
		Assert.Equal(name.renderer.bounds.max.x, caret.transform.position.x);
		Assert.Equal("", caret.text);
		Wait(0.6f);
		Assert.Equal("|", caret.text);
		Wait(0.5f);
		Assert.Equal("", caret.text);

		Touch("FontZone");
		Touch("SunZone");
		Engine.Step();
		// Both zones are destroyed after being touched, and the sun zone gives SunShafts the Sun's
		// transform.
		Assert.True(Find("FontZone") == null && Find("SunZone") == null);
		Assert.Same(Find("Sun").transform, cam.GetComponent<SunShafts>().sunTransform);
		cam.transform.position += new Vector3(10, 0, 0);
		Engine.Step();
		// With the camera moved 10 to the right, the sign is at x = 571.
		Assert.Equal(571f, sign.transform.position.x, 3);
		cam.transform.position += new Vector3(30, 0, 0);
		Engine.Step();
		// After the camera moves 30 further, the sign has been destroyed.
		Assert.True(sign == null);
	}
}
