// Story screens (NarLevels: a title, quote lines and an author, then the next level) and the credits roll.
using UnityEngine;

public static partial class Scenes {
	static void RegisterStory() {
		Story("PREQUEL", "AIR", true, "PREQUEL", "- the first spark", "Air, fire, ice and stone", "once were one small spark.", "Wake them, one by one.");
		Story("intro", "INTRO-VIDEO", false, "THE JOURNEY", "- the spark", "The elements are awake.", "Now the long road begins.");
		Story("HEART", "S2L1", true, "HEART", "- the second stage", "What burns inside", "lights the way ahead.");
		Story("MIND", "S3L1", true, "MIND", "- the third stage", "Still water runs deep;", "a still mind runs deeper.");
		Story("WILLPOWER", "S4L1", true, "WILLPOWER", "- the last stage", "Stone is patient.", "Be harder than stone.");
		Engine.Register("INTRO-VIDEO", BuildIntroVideo);
		Engine.Register("CREDITS", BuildCredits);
		Engine.Resource("popboard", new Texture2D { name = "popboard" }); // a help board's default picture
	}

	// A story screen: the three NarText columns, an optional loader (hidden until loading) and NarLevels.
	static void Story(string level, string next, bool loader, string title, string author, params string[] quote) {
		Engine.Register(level, () => StoryScreen(next, loader, title, author, quote));
	}
	static NarLevels StoryScreen(string next, bool loader, string title, string author, string[] quote) {
		NarLines("NarTextTitle", new Vector3(-8, 5, 0), false, 0);
		NarLines("NarText", new Vector3(8, 0, 0), true, 0);
		NarLines("NarTextExtra", new Vector3(8, -6, 0), true, 0);
		NarLevels nar = Add<NarLevels>(Obj("Story"));
		nar.title = title; nar.author = author; nar.quote = quote; nar.nextLevel = next;
		if (loader) {
			nar.loaderGO = Obj("Loader");
			Add<TextMesh>(Obj("TM-LOADING", nar.loaderGO.transform));
			nar.loaderGO.active = false;
		}
		return nar;
	}

	// A column of text lines that fade in and out (duration 0: they stay).
	static NarText NarLines(string name, Vector3 position, bool alignRight, float duration) {
		NarText nar = Add<NarText>(Obj(name));
		nar.transform.position = position;
		nar.myFont = new Font(); nar.fontMaterial = new Material();
		nar.alignRight = alignRight; nar.duration = duration;
		return nar;
	}

	// The intro video: the words over the film don't skip; the film's sound (played on awake) leads on to S1L1 (a key skips it).
	static void BuildIntroVideo() {
		StoryScreen("S1L1", false, "ELEMENT4L", "", new string[] { "Four elements.", "One spark." }).videoText = true;
		GameObject video = Obj("Video");
		Add<MeshRenderer>(video);
		Add<MovieScript>(video).myMov = new MovieTexture();
		AudioSource sound = Add<AudioSource>(Obj("Sound"));
		sound.clip = new AudioClip { length = 22f };
		BrandingTimer timer = Add<BrandingTimer>(Obj("Timer"));
		timer.level = "S1L1"; timer.videoGO = video;
	}

	static void BuildCredits() {
		NarText nar = NarLines("NarText", Vector3.zero, true, 8f);
		Add<Credits>(Obj("Credits")).narTextGO = nar.gameObject;
	}
}
