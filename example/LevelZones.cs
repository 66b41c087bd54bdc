// The looks, help boards, narration zones and camera zones each play level holds, each at its own place (x 500–600).
using System.Globalization;
using UnityEngine;

public static partial class Scenes {
	static void LevelZones(string level, GameObject el, GameObject cam) {
		// Looks: hills coloured by the mood, shape groups drawn back to front, materials in order, a bubble's moving shine,
		// a crystal, a shadow cast from the sun, an extra sphere drawn to the player, water particles, a rolling rock and a rail cart.
		colourSett0r mood = Add<colourSett0r>(Placed(Obj("Mood"), 500, 0));
		mood.rageSplines = new GameObject[3];
		for (int i = 0; i < 3; i++) mood.rageSplines[i] = Add<RageSpline>(Obj("Hill" + i, mood.transform)).gameObject;
		mood.moodColor = new Color(0.1f, 0.2f, 0.3f); mood.secondaryColor = Color.white; mood.colorDifference = 0.1f;
		zSorting z = Add<zSorting>(Placed(Obj("ZSort"), 505, 0));
		z.rageSplineMaterial = new Material { name = "rageSplineMaterial" };
		z.zRageSplineGroup = new[] { Obj("Far", z.transform), Obj("Near", z.transform) };
		foreach (GameObject group in z.zRageSplineGroup) { Drawn("Shape", group.transform); Drawn("Shape", group.transform); }
		GameObject bubble = Placed(Drawn("Bubble", null), 515, 0), crystal = Placed(Drawn("Crystal", null), 520, 0);
		Add<BubbleReflection>(bubble);
		Add<MeshCollider>(crystal);
		Add<Convex>(crystal);
		RenderOrder order = Add<RenderOrder>(Placed(Obj("Order"), 510, 0));
		order.materialOrder1 = new[] { mood.rageSplines[0].renderer.sharedMaterial, bubble.renderer.sharedMaterial };
		order.materialOrder2 = new Material[0];
		order.materialOrder3 = new[] { crystal.renderer.sharedMaterial };
		GameObject sun = Placed(Obj("Sun"), 600, 30);
		Shadow shadow = Add<Shadow>(Placed(Drawn("Shade", null), 525, 0));
		shadow.sunGO = sun;
		GameObject extra = Placed(Obj("Extra"), 530, 4);
		Add<Rigidbody>(extra);
		Add<ExtraSphere>(extra).mother = el;
		Add<WaterParticle>(Placed(Obj("Drop1", null, "waterp"), 535, 0));
		Placed(Obj("Drop2", null, "waterp"), 536, 0);
		GameObject rock = Placed(Obj("Rock"), 540, 0), rails = Placed(Obj("Cart"), 545, 0);
		Add<Rigidbody>(rock); Add<AudioSource>(rock); Add<RockAudio>(rock);
		Add<Rigidbody>(rails); Add<AudioSource>(rails); Add<RailsAudio>(rails);

		// Help boards: one shown on entry, one that offers the hint (key h) after a first visit, one shown while the player is slow.
		Add<PopBoardTrigger>(TouchTarget("Board", null, 550, 0));
		Add<PopBoardHelpTrigger>(TouchTarget("Help", null, 555, 0)).replayName = "jump";
		Add<TooSlowTrigger>(TouchTarget("TooSlow", null, 560, 0)).speedTrigger = 3;

		// Narration: a zone that tells its lines in the level's NarText.
		NarLines("NarText", new Vector3(0, 8, 0), true, 4f).transform.parent = cam.transform;
		Add<NarTextTrigger>(TouchTarget("Narration", null, 565, 0)).lines = new[] { "A warm wind rises.", "Let it carry you." };

		// Camera zones and view scripts: a zoom, a new sun for the sun shafts, a front sign that moves with the camera,
		// a viewport camera showing a part of the world, a glow that follows the player.
		CameraZoom zoom = Add<CameraZoom>(TouchTarget("Zoom", null, 570, 0));
		zoom.zoom = 20; zoom.offset = new Vector3(0, 4, 1);
		Add<ChangeSunShafts>(TouchTarget("SunZone", "trigger", 575, 0)).sunGO = sun;
		Add<FontTrigger>(TouchTarget("FontZone", null, 580, 0)).frontTarget = Placed(Drawn("Sign", null), 585, 0);
		UIViewport view = Add<UIViewport>(Placed(Obj("Viewport"), 590, 0));
		view.topLeft = Placed(Obj("TopLeft", view.transform), 590, 5).transform;
		view.bottomRight = Placed(Obj("BottomRight", view.transform), 600, -5).transform;
		Add<FollowNoRotation>(Obj("Glow")).target = el.transform;
	}

	static int Whole(float value) { return (int)System.Math.Round(value); }
	// What these zones change that only pictures show: the camera's zoom and offset, the sun, the sign, the help boards' fade.
	static string ZonesView() {
		Camera cam = Camera.main;
		CameraMovement move = cam.GetComponent<CameraMovement>();
		SunShafts shafts = cam.GetComponent<SunShafts>();
		GameObject sign = GameObject.Find("Sign");
		string view = "zoom " + Whole(cam.orthographicSize) + " offset " + Whole(move.extraOffset.x) + "," + Whole(move.extraOffset.y) +
			" sun " + (shafts.sunTransform ? shafts.sunTransform.name : "none") + " sign " + (sign ? Whole(sign.transform.position.x).ToString() : "gone");
		foreach (GameObject board in GameObject.FindGameObjectsWithTag("popboard"))
			if (board.GetComponent<GUITexture>()) view += " board " + board.GetComponent<GUITexture>().color.a.ToString("0.0", CultureInfo.InvariantCulture);
		return view;
	}
}
