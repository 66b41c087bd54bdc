using UnityEngine;

// The platformer's boot chain: Boot → branding → preloader → MainMenu.
public static partial class Scenes {
	static void RegisterBoot() {
		Engine.Register("Boot", BuildBoot);
		Engine.Register("branding", BuildBranding);
		Engine.Register("preloader", BuildPreloader);
	}

	// The main camera of a scene that fades: MainScript (CameraFade runs on it) and the brightness effect it moves.
	static GameObject FadeCamera() {
		GameObject cam = Obj("Main Camera", null, "MainCamera");
		Add<Camera>(cam);
		Add<MainScript>(cam);
		Add<CC_BrightnessContrastGamma>(cam);
		return cam;
	}

	static void BuildBoot() {
		FadeCamera();
		Add<Starter>(Obj("Starter"));
		GameObject steam = Obj("Steam", null, "steamstats");
		Add<Steamworks>(steam);
		Add<Stats>(steam);
	}

	static void BuildBranding() {
		GameObject video = Obj("Video");
		Add<MeshRenderer>(video);
		Add<MovieScript>(video).myMov = new MovieTexture();
		Add<AudioSource>(Obj("Sound")).clip = new AudioClip { length = 3f };
		BrandingTimer timer = Add<BrandingTimer>(Obj("Branding"));
		timer.level = "preloader";
		timer.videoGO = video;
	}

	static void BuildPreloader() {
		FadeCamera();
		Preloader preloader = Add<Preloader>(Obj("Preloader"));
		preloader.preLoadBar = Obj("PreloadBar", preloader.transform);
		preloader.levelToPreload = "MainMenu";
	}
}
