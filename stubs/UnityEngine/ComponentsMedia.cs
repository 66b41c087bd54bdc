// Stand-in for Unity's engine (UnityEngine): components that keep the state scripts set and read (no rendering, physics or sound).
// This file: sound, animation and particles.
using System.Collections.Generic;

namespace UnityEngine {
	// A blank placeholder clip: only its length (seconds) matters here.
	public class AudioClip : Object {
		public float length = 1f;
	}

	// Plays nothing: isPlaying is true from Play or PlayOneShot until Stop, Pause, or the clip's length
	// (in scaled time, Time.time) runs out, unless looping. Play after Pause resumes.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float pitch = 1f;
		float m_Volume = 1f, endTime = -1f, pausedLeft = -1f, oneShotEnd = -1f;
		bool playing;

		void Awake() { if (playOnAwake) Play(); }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return playing && (loop || Time.time < endTime) || Time.time < oneShotEnd; } }
		public void Play() {
			if (clip == null) return;
			endTime = Time.time + (pausedLeft >= 0 ? pausedLeft : clip.length);
			pausedLeft = -1f;
			playing = true;
		}
		public void PlayOneShot(AudioClip clip) { if (clip != null) oneShotEnd = System.Math.Max(oneShotEnd, Time.time + clip.length); }
		public void Stop() { playing = false; pausedLeft = oneShotEnd = -1f; }
		public void Pause() {
			if (playing && (loop || Time.time < endTime)) pausedLeft = System.Math.Max(0, endTime - Time.time);
			playing = false; oneShotEnd = -1f;
		}
	}

	public class AudioLowPassFilter : Behaviour {
		public float cutoffFrequency = 5000f, lowpassResonaceQ = 1f;
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
		internal static void ResetVolume() { volume = 1f; }
	}

	public class AnimationState {
		public string name;
		// Clips are placeholders: the host sets a length where a script waits on it (default 1 s).
		public float length = 1f, weight;
		public bool enabled;
	}

	// Keeps which clips play and at what weight; fades are taken as done at once. Every clip name
	// exists (its state is made on first use).
	public class Animation : Behaviour {
		class Table : Dictionary<string, AnimationState> { public Animation owner; }
		Table states;

		// A clone of the object starts with copies of the original's states, not the same ones.
		Table States() {
			if (states == null || !ReferenceEquals(states.owner, this)) {
				Table t = new Table { owner = this };
				if (states != null) foreach (AnimationState s in states.Values) t[s.name] = new AnimationState { name = s.name, length = s.length, weight = s.weight, enabled = s.enabled };
				states = t;
			}
			return states;
		}
		public AnimationState this[string name] {
			get {
				AnimationState s;
				if (!States().TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}
		public bool IsPlaying(string name) { AnimationState s; return States().TryGetValue(name, out s) && s.enabled; }
		// Plays the clip at full weight and stops all others.
		public void CrossFade(string animation, float fadeLength = 0.3f) {
			AnimationState target = this[animation];
			foreach (AnimationState s in states.Values) { s.enabled = s == target; s.weight = s == target ? 1f : 0f; }
		}
		// Plays the clip at the given weight alongside the others (weight 0 stops it).
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) {
			AnimationState s = this[animation];
			s.weight = targetWeight;
			s.enabled = targetWeight > 0;
		}
	}

	public class ParticleEmitter : Component {
		public bool emit = true;
		public Vector3 localVelocity;
	}

	public class ParticleSystem : Component {
		public bool enableEmission = true;
		bool playing = true;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
