/*
 * Drives the boot scenes and shared audio through a simulated engine and checks scene changes,
 * screen brightness, prefs-driven settings, menu and level music, one-shot sounds and rolling
 * sounds. Scene changes are pinned by putting an assertion on each side of a short wait. Static
 * state such as MainScript flags, PlayerPrefs, Time.timeScale and Element.state is set before a
 * load so the scene starts from it. Small scenes are built in code with Engine.Build and then
 * stepped so their components start before anything is asserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The boot chain (Starter → branding → preloader → MainMenu) and the boot screens, settings, fades, music and sounds.
public class BootTests : Scene {
	static string Level { get { return Application.loadedLevelName; } }
	/// <summary>
	/// The fades move this value: the preloader starts at -100 and fades in to 0.
	/// </summary>
	static float Brightness() { return Camera.main.GetComponent<CC_BrightnessContrastGamma>().brightness; }
	static AudioClip Clip(float length) { return new AudioClip { length = length }; }

	[Fact]
	public void BootRunsThroughBrandingAndThePreloaderToTheMenu() {
		// Boot switches to branding between 0.46 s and 0.52 s, branding to preloader between 3.42
		// s and 3.62 s, and preloader to MainMenu between 13.52 s and 13.82 s.
		Load("Boot");
		Wait(0.46f);
		Assert.Equal("Boot", Level);
		Wait(0.06f);
		Assert.Equal("branding", Level);
		Wait(2.9f); // the logo sound (3 s) still plays
		Assert.Equal("branding", Level);
		Wait(0.2f);
		Assert.Equal("preloader", Level);
		Assert.NotNull(GameObject.FindWithTag("steamstats").GetComponent<Stats>().stats); // Steam kept across the loads
		Wait(9.9f);
		Assert.Equal("preloader", Level);
		Wait(0.3f);
		Assert.Equal("MainMenu", Level);
		Engine.Step();
		string welcome = "Welcome " + Environment.UserName + ", press any key to continue...";
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)), t => ((TextMesh)t).text == welcome);
		// A SendMessage that finds no method logs "has no receiver", so this catches any message
		// in the boot chain that reaches no listener.
		Assert.DoesNotContain(Engine.log, l => l.Contains("has no receiver"));
	}

	[Fact]
	public void BrandingHidesTheCursorAndTakesAKeyOnlyAfterInputResponse() {
		// The space tapped at load is ignored and the scene is still there after 0.9 s, but a
		// space at 1.1 s leaves within one step and stops the movie.
		Load("branding");
		Assert.False(Screen.showCursor);
		MovieTexture movie = Find("Video").GetComponent<MovieScript>().myMov;
		Engine.Tap("space");
		Wait(0.9f);
		Assert.Equal("branding", Level);
		Assert.True(movie.isPlaying);
		Wait(0.2f);
		Engine.Tap("space");
		Engine.Step();
		Assert.Equal("preloader", Level);
		Assert.False(movie.isPlaying);
	}

	[Fact]
	public void BrandingWaitsTwoSecondsWhenTheSoundIsShorter() {
		Load("branding");
		// With the logo sound stopped only the 2 s minimum is left, so the scene changes between
		// 1.9 s and 2.1 s.
		Find("Sound").GetComponent<AudioSource>().Stop();
		Wait(1.9f);
		Assert.Equal("branding", Level);
		Wait(0.2f);
		Assert.Equal("preloader", Level);
	}

	[Fact]
	public void PreloaderFadesInAndOnAKeyFadesOutAndLoadsWithItsBar() {
		Load("preloader");
		Assert.Equal(-100f, Brightness());
		Time.timeScale = 0; // the fade runs on real time
		Wait(3f);
		Assert.Equal(0f, Brightness());
		Time.timeScale = 1;
		// Return starts the fade-out and the load; the loop steps until the scene changes, for at
		// most ten steps, and records the bar's x scale after each step.
		Engine.Tap("return");
		Transform bar = Find("PreloadBar").transform;
		CC_BrightnessContrastGamma screen = Camera.main.GetComponent<CC_BrightnessContrastGamma>();
		List<double> scales = new List<double>();
		for (int i = 0; i < 10 && Level == "preloader"; i++) {
			if (i == 1) Engine.Tap("return"); // a second key loads nothing more
			Engine.Step();
			scales.Add(Math.Round(bar.localScale.x, 3));
		}
		Assert.Equal("MainMenu", Level);
		// The bar grows by 2 per step, and MainMenu has arrived after the fifth recorded step.
		Assert.Equal(new double[] { 0, 2, 4, 6, 8 }, scales);
		Assert.True(screen.brightness < 0);
		Assert.Single(Engine.log, "Loading level");
	}

	[Fact]
	public void SettingsComeFromPrefsAndQualityInEachScene() {
		// Each load reads the settings again: noghosts 1 turns ghosts off and 2 turns them on,
		// quality level 0 shows as LOW and 2 as HIGH, and difficulty "easy" sets easyMode.
		PlayerPrefs.SetInt("noghosts", 1);
		QualitySettings.SetQualityLevel(0);
		PlayerPrefs.SetString("difficulty", "easy");
		Load("Boot");
		Assert.False(MainScript.ghosts);
		Assert.Equal("LOW", MainScript.quality);
		Assert.True(MainScript.easyMode);
		PlayerPrefs.SetInt("noghosts", 2);
		QualitySettings.SetQualityLevel(2);
		PlayerPrefs.SetString("difficulty", "hard");
		Load("preloader");
		Assert.True(MainScript.ghosts);
		Assert.Equal("HIGH", MainScript.quality);
		Assert.False(MainScript.easyMode);
	}

	[Fact]
	public void CameraFadeMovesBrightnessWhilePausedAndAtOnceForZeroTime() {
		Load("Boot");
		// With the time scale at 0 the fade still moves, so halfway through the 1 s fade the
		// brightness is somewhere between -59 and -1, and it reaches -60 by 2 s.
		Time.timeScale = 0;
		MainScript.CameraFade(-60, 1);
		Wait(0.5f);
		Assert.InRange(Brightness(), -59f, -1f);
		Wait(1.5f);
		Assert.Equal(-60f, Brightness());
		// A zero duration sets the brightness inside the call, without any wait.
		MainScript.CameraFade(20, 0);
		Assert.Equal(20f, Brightness());
	}

	[Fact]
	public void MenuThemeLoopsAtSixTenths() {
		MainMusic music = MenuMusic();
		Assert.Same(music.mainMusic, music.audio.clip);
		Assert.True(music.audio.isPlaying && music.audio.loop);
		Assert.Equal(0.6f, music.audio.volume);
	}

	static MainMusic MenuMusic() {
		Load("MainMenu");
		return Find("MainMusic").GetComponent<MainMusic>();
	}

	// A MainMusic as a level holds it, with three 1.5 s tracks, playing in "cave".
	static MainMusic LevelMusic() {
		MainMusic music = null;
		Engine.Build(() => {
			Scenes.Add<TextMesh>(Scenes.Obj("MusicTM"));
			GameObject go = Scenes.Obj("MainMusic", null, "mainmusic");
			Scenes.Add<AudioSource>(go);
			music = Scenes.Add<MainMusic>(go);
			music.mainMusic = Clip(60);
			music.trackList = new[] { Clip(1.5f), Clip(1.5f), Clip(1.5f) };
			music.trackNames = new[] { "one", "two", "three" };
			music.musicLevelNames = new[] { "cave" };
		});
		return music;
	}

	[Fact]
	public void LevelMusicPlaysTheNextTrackAndMovesOnAfterItEnds() {
		// lastTrack 2 is the last index of the three tracks, so the next track wraps round to
		// index 0, and 0 is stored back.
		PlayerPrefs.SetInt("lastTrack", 2);
		Engine.LoadLevel("cave");
		MainMusic music = LevelMusic();
		AudioSource audio = music.audio;
		Engine.Step();
		Assert.Equal(0, PlayerPrefs.GetInt("lastTrack"));
		Assert.Same(music.trackList[0], audio.clip);
		Assert.Equal("one", Find("MusicTM").GetComponent<TextMesh>().text);
		Assert.True(audio.isPlaying && !audio.loop);
		Wait(2.4f); // ended at 1.5 s; the check at 2 s only counts
		Assert.False(audio.isPlaying);
		// Nothing changes across 3 s with the time scale at 0, so the track checks run on scaled
		// time.
		Time.timeScale = 0;
		Wait(3f);
		Assert.Same(music.trackList[0], audio.clip);
		Time.timeScale = 1;
		Wait(1f); // the second check
		Assert.Same(music.trackList[1], audio.clip);
		Assert.True(audio.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("lastTrack"));
		music.SendMessage("StopMusic");
		Assert.False(audio.isPlaying);
		music.SendMessage("StartMusic");
		Assert.True(audio.isPlaying);
		music.SendMessage("FadeOut");
		Wait(0.4f);
		Assert.Equal(0.3f, audio.volume, 2); // from 0.6 to nothing in 0.7 s
		Wait(0.4f);
		Assert.Equal(0f, audio.volume);
	}

	[Fact]
	public void NoMusicPlaysWithMusicOff() {
		// The flag is static and set before either load, so the menu theme and a cave level both
		// start silent and stay silent.
		MainScript.music = false;
		Assert.False(MenuMusic().audio.isPlaying);
		Engine.LoadLevel("cave");
		AudioSource audio = LevelMusic().audio;
		Wait(3f);
		Assert.False(audio.isPlaying);
	}

	[Fact]
	public void MainAudioPlaysEachSoundOnTheMainCamera() {
		// The named resource clips are 0.5 s for pop and 1 s for the rest; the GameOverExpl
		// timings below depend on these lengths.
		foreach (string r in new[] { "pop", "energy-spark", "frenzy", "splash2", "DarkEnergyImpact" }) Engine.Resource(r, Clip(r == "pop" ? 0.5f : 1));
		GameObject go = null;
		Engine.Build(() => {
			Scenes.Add<Camera>(Scenes.Obj("Main Camera", null, "MainCamera"));
			go = Scenes.Obj("MainAudio", null, "mainaudio");
			Scenes.Add<AudioSource>(go);
			MainAudio a = Scenes.Add<MainAudio>(go);
			a.audioRockCrash = a.audioWon = a.audioGeyser = a.audioClick = Clip(1);
			a.audioWaterSplash = Clip(3);
			a.audioGameOverExpl = Clip(2);
		});
		Engine.Step();
		AudioSource audio = go.GetComponent<AudioSource>();
		Assert.Same(Camera.main.transform, go.transform.parent);
		// The pitch is set to 2 before each message so the check can tell a reset from an
		// untouched pitch: Won, Click and Frenzy reset it to 1, LostSpark leaves it at 2, and the
		// rest draw a pitch from 0.75 to 1.25.
		foreach (string sound in "RockCrash WaterSplash GeyserSplash GameOverExpl Won Click Energy WaterSplash2 Frenzy LostSpark".Split(' ')) {
			audio.Stop();
			audio.pitch = 2;
			go.SendMessage(sound);
			Assert.True(audio.isPlaying, sound);
			if (sound == "Won" || sound == "Click" || sound == "Frenzy") Assert.Equal(1f, audio.pitch);
			else if (sound == "LostSpark") Assert.Equal(2f, audio.pitch);
			else Assert.InRange(audio.pitch, 0.75f, 1.25f);
		}
		audio.Stop();
		go.SendMessage("RockCrash");
		go.SendMessage("WaterSplash"); // not while the crash plays
		Wait(1.1f);
		Assert.False(audio.isPlaying);
		// GameOverExpl depends on Element.state: as fire it is still playing after 1 s, while as
		// air it plays the 0.5 s pop, which is over by 0.6 s.
		Element.state = "fire";
		go.SendMessage("GameOverExpl");
		Wait(1f);
		Assert.True(audio.isPlaying);
		audio.Stop();
		Element.state = "air";
		go.SendMessage("GameOverExpl"); // the pop
		Wait(0.6f);
		Assert.False(audio.isPlaying);
		// A hundred draws should come close to both ends of the range, so the lowest must be at
		// most 0.8 and the highest at least 1.2.
		List<float> pitches = Enumerable.Range(0, 100).Select(i => { go.SendMessage("RockCrash"); return audio.pitch; }).ToList();
		Assert.InRange(pitches.Min(), 0.75f, 0.8f);
		Assert.InRange(pitches.Max(), 1.2f, 1.25f);
	}

	[Fact]
	public void RollingSoundsFollowTheSpeed() {
		AudioSource rails = null, rock = null;
		Engine.Build(() => { rails = Roller<RailsAudio>(20); rock = Roller<RockAudio>(3); });
		Engine.Step();
		Assert.Equal(1.5f, rails.pitch, 3);
		Assert.Equal(1f, rails.volume, 3);
		Assert.Equal(1.3f, rock.pitch, 3);
		Assert.Equal(1f, rock.volume, 3);
		rails.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Engine.Step();
		Assert.Equal(0.5f, rails.pitch, 3);
		Assert.Equal(0f, rails.volume);
	}

	/// <summary>
	/// Builds an object named after T with a rigidbody, the sound component and an AudioSource, and
	/// returns the source; it is called inside Engine.Build.
	/// </summary>
	static AudioSource Roller<T>(float speed) where T : Component {
		GameObject go = Scenes.Obj(typeof(T).Name);
		// The velocity (0.6s, -0.8s, 0) has a length of exactly s, because 0.36 + 0.64 = 1, so the
		// speed the sound reads equals the argument: for example 20 gives (12, -16, 0).
		Scenes.Add<Rigidbody>(go).velocity = new Vector3(speed * 0.6f, -speed * 0.8f, 0);
		Scenes.Add<T>(go);
		return Scenes.Add<AudioSource>(go);
	}
}
