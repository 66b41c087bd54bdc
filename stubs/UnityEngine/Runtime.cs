// Stand-in for Unity's engine (UnityEngine): the player's loop, coroutines, time, input, GUI, levels, prefs, resources and log.
// Engine is the host side (the player's own part): only the example and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Runs scripts in Unity's player order, one frame per Step: Awake once a Build ends, then
	/// Start, fixed steps with contact messages, Update, coroutines, LateUpdate and OnGUI, then
	/// timed destroys and level loads. Engine's static lists hold the objects, coroutines, loads
	/// and resources that Time, Input, GUI, Application, Resources and Debug read or fill, and
	/// Reset clears them between runs.
	/// </summary>
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static int order, building;
		static string pendingLevel;
		static float fixedAccumulator;
		internal static List<string> levels = new List<string>();
		static List<KeyValuePair<GameObject, GameObject>> contacts = new List<KeyValuePair<GameObject, GameObject>>(), entering = new List<KeyValuePair<GameObject, GameObject>>();
		static GameObject hovered;
		public static List<string> log = new List<string>();
		public static List<string> labels = new List<string>();
		public static bool quit;
		public static Action<string> onLog = Console.WriteLine;

		public static void Reset() {
			objects.Clear(); contacts.Clear(); entering.Clear(); hovered = null; destroyQueue.Clear(); routines.Clear(); loads.Clear(); resources.Clear(); builders.Clear(); levels.Clear(); log.Clear(); labels.Clear();
			quit = false; pendingLevel = null; fixedAccumulator = 0; building = 0;
			Time.Reset(); Input.Reset(); GUI.clicks.Clear(); GUI.pending.Clear(); PlayerPrefs.DeleteAll(); Application.loadedLevelName = "";
			Random.seed = 0; Screen.Reset(); QualitySettings.Reset(); Physics.Reset(); AudioListener.ResetVolume();
		}
		public static void Register(string level, Action builder) { builders[level] = builder; if (!levels.Contains(level)) levels.Add(level); }
		public static void Resource(string name, Object obj) { resources[name] = obj; }
		// Builds objects as a scene holds them: their Awake runs once the whole build is done.
		public static void Build(Action build) {
			building++;
			try { build(); } finally { building--; }
			if (building == 0) foreach (GameObject go in Live().ToList()) foreach (Component c in go.components.ToList()) Awaken(c);
		}
		// Makes an object a prefab: it is neither found nor run, and Instantiate clones it into the scene.
		public static T Prefab<T>(T obj) where T : Object {
			GameObject go = obj is Component ? ((Component)(Object)obj).gameObject : obj as GameObject;
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.prefab = true;
			return obj;
		}
		public static void LoadLevel(string level) {
			foreach (GameObject go in objects.ToList()) if (!go.transform.root.gameObject.keep && !go.prefab) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed || g.prefab);
			routines.RemoveAll(r => !r.owner);
			Application.loadedLevelName = level;
			Action builder;
			if (builders.TryGetValue(level, out builder)) Build(builder);
		}
		internal static void RequestLevel(string level) { pendingLevel = level; }

		public static void Step() {
			Time.BeginFrame();
			Input.BeginFrame();
			GUI.BeginFrame();
			foreach (Component c in Running()) { Awaken(c); if (!c.started && ((Behaviour)c).enabled) { c.started = true; Call(c, Method(c.GetType(), "Start", false), null); } }
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Run("FixedUpdate");
				contacts.RemoveAll(c => !c.Key || !c.Value || !c.Key.activeInHierarchy || !c.Value.activeInHierarchy);
				foreach (KeyValuePair<GameObject, GameObject> c in contacts.ToList()) if (!Jointed(c.Key, c.Value) && !Jointed(c.Value, c.Key)) Contact(c.Key, c.Value, "Stay");
				foreach (KeyValuePair<GameObject, GameObject> c in entering.ToList()) if (c.Key && c.Value) { contacts.Add(c); Contact(c.Key, c.Value, "Enter"); }
				entering.Clear();
				ResumeRoutines(r => r.wait is WaitForFixedUpdate);
			}
			Run("Update");
			ResumeRoutines(r => r.Ready());
			Run("LateUpdate");
			labels.Clear();
			Run("OnGUI");
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToList())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			objects.RemoveAll(g => g.destroyed);
			routines.RemoveAll(r => !r.owner || !r.owner.gameObject.activeInHierarchy);
			Input.EndFrame();
			foreach (AsyncOperation op in loads.ToList()) if (++op.frames >= 5) { loads.Remove(op); RequestLevel(op.level); }
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadLevel(level); }
		}
		public static void Wait(float seconds) { for (int i = 0; i < (int)Math.Round(seconds / 0.02f) && !quit; i++) Step(); }
		public static void Press(string name) { Input.Press(name); }
		public static void Release(string name) { Input.Release(name); }
		public static void Tap(string name) { Input.Press(name); Input.releaseAfterFrame.Add(name.ToLowerInvariant()); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void Type(string text) { Input.typed += text; }
		public static void Click(string label) { GUI.pending.Add(label); }
		// Delivers a physics or mouse message (OnTriggerEnter, OnCollisionEnter, OnMouseDown ...) as the physics engine would.
		public static void Deliver(GameObject to, string message, object arg) { to.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); }

		// Physics as the host plays it: other comes into contact with go (Enter at the next fixed step after the scripts' FixedUpdate,
		// Stay at each fixed step after that) until Leave (Exit).
		// Both get OnTrigger* with the other's collider when either collider is a trigger, else OnCollision* naming the other.
		public static void Touch(GameObject go, GameObject other) { entering.Add(new KeyValuePair<GameObject, GameObject>(go, other)); }
		public static void Leave(GameObject go, GameObject other) {
			entering.RemoveAll(c => c.Key == go && c.Value == other);
			if (contacts.RemoveAll(c => c.Key == go && c.Value == other) > 0 && go && other) Contact(go, other, "Exit");
		}
		static void Contact(GameObject a, GameObject b, string phase) {
			bool trigger = (a.collider && a.collider.isTrigger) || (b.collider && b.collider.isTrigger);
			Deliver(a, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)b.collider : new Collision { collider = b.collider });
			Deliver(b, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? (object)a.collider : new Collision { collider = a.collider });
		}
		// Bodies held by a joint don't collide, as in Unity.
		static bool Jointed(GameObject a, GameObject b) { return a.GetComponents<Joint>().Any(j => j.connectedBody && j.connectedBody.gameObject == b); }
		// The pointer moves onto go and clicks it.
		public static void Mouse(GameObject go) {
			if (hovered && hovered != go) Deliver(hovered, "OnMouseExit", null);
			if (hovered != go) Deliver(go, "OnMouseEnter", null);
			hovered = go;
			Deliver(go, "OnMouseDown", null);
		}

		// The prefs kept on disk between runs, as Unity's player keeps them: a line a key, "KEY<tab>int|float|string<tab>VALUE".
		public static void LoadPrefs(string file) {
			if (!File.Exists(file)) return;
			foreach (string[] f in File.ReadAllLines(file).Select(l => l.Split(new[] { '\t' }, 3)))
				PlayerPrefs.prefs[f[0]] = f[1] == "int" ? int.Parse(f[2], CultureInfo.InvariantCulture) : f[1] == "float" ? (object)float.Parse(f[2], CultureInfo.InvariantCulture) : f[2];
		}
		public static void SavePrefs(string file) {
			File.WriteAllLines(file, PlayerPrefs.prefs.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
		}

		internal static int NextOrder() { return order++; }
		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && !g.prefab); }
		static IEnumerable<Component> Running() {
			return Live().Where(g => g.activeInHierarchy).ToList().SelectMany(g => g.components.ToList()).Where(c => c is Behaviour && c && c.m_GameObject.activeInHierarchy);
		}
		static void Run(string message) {
			foreach (Component c in Running()) {
				if (!c.started || !((Behaviour)c).enabled) continue;
				MethodInfo m = Method(c.GetType(), message, false);
				if (m != null) Call(c, m, null);
			}
		}
		internal static void Awaken(Component c) {
			if (c.awoken || building > 0 || !c || c.m_GameObject.prefab || !c.m_GameObject.activeInHierarchy) return;
			c.awoken = true;
			Call(c, Method(c.GetType(), "Awake", false), null);
		}
		internal static void Call(Component c, MethodInfo m, object arg) {
			if (m == null) return;
			try {
				object[] args = m.GetParameters().Length == 1 ? new object[] { arg ?? DefaultOf(m.GetParameters()[0].ParameterType) } : new object[0];
				IEnumerator e = m.Invoke(c, args) as IEnumerator;
				if (e != null && c is MonoBehaviour) StartRoutine((MonoBehaviour)c, e, m.Name);
			} catch (TargetInvocationException ex) {
				Debug.LogError(ex.InnerException.GetType().Name + ": " + ex.InnerException.Message + "\n" + ex.InnerException.StackTrace);
			}
		}
		static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static MethodInfo Method(Type type, string name, bool withArgument) {
			string key = type.FullName + "." + name + withArgument;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= (withArgument ? 1 : 0));
			return methods[key] = found;
		}
		internal static Type FindType(string name) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		internal static void DestroyNow(Object obj) {
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go == null) {
				obj.destroyed = true;
				Component c = obj as Component;
				if (c != null) c.m_GameObject.components.Remove(c);
				return;
			}
			foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string name) {
			Routine r = new Routine { owner = owner, body = e, name = name };
			r.done = new Coroutine();
			routines.Add(r);
			r.Advance();
			return r.done;
		}
		static void ResumeRoutines(Func<Routine, bool> ready) {
			foreach (Routine r in routines.ToList())
				if (routines.Contains(r) && r.owner && ready(r)) r.Advance();
		}
	}

	internal class Routine {
		public MonoBehaviour owner;
		public IEnumerator body;
		public string name;
		public object wait;
		public int frame;
		public float until;
		public Coroutine done;
		public bool Ready() {
			if (Time.frameCount <= frame || wait is WaitForFixedUpdate) return false;
			if (wait is WaitForSeconds) return Time.time >= until;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			if (wait is Coroutine) return ((Coroutine)wait).finished;
			return true;
		}
		public void Advance() {
			bool more;
			try { more = body.MoveNext(); } catch (Exception ex) { Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace); more = false; }
			if (!more) { Engine.routines.Remove(this); done.finished = true; return; }
			wait = body.Current;
			frame = Time.frameCount;
			if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
			if (wait is IEnumerator) wait = owner.StartCoroutine((IEnumerator)wait);
		}
	}

	public class YieldInstruction { }
	public class Coroutine : YieldInstruction { internal bool finished; }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction {
		internal int frames;
		internal string level;
		public float progress { get { return Math.Min(1f, frames / 5f); } }
		/// <summary>
		/// Unity finishes when the level has loaded; here isDone and a progress of 1 come on the
		/// fifth Step after the request, and that same Step loads the level.
		/// </summary>
		public bool isDone { get { return frames >= 5; } }
	}

	// Makes no request: the game's score server is not rebuilt.
	public class WWW : YieldInstruction {
		public string text = "", error = "No network: requests are not made here";
		public bool isDone = true;
		public WWW(string url) { }
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
	}

	public static class Time {
		public static float time, deltaTime, realtimeSinceStartup, timeScale = 1f, fixedDeltaTime = 0.02f;
		public static int frameCount;
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
		/// <summary>
		/// Unity takes deltaTime and realtimeSinceStartup from the real clock; here each frame
		/// lasts 0.02 seconds, scaled by timeScale for time and deltaTime.
		/// </summary>
		internal static void BeginFrame() { frameCount++; deltaTime = 0.02f * timeScale; time += deltaTime; realtimeSinceStartup += 0.02f; }
	}

	public enum KeyCode { None, Escape, Return, LeftShift, LeftControl, LeftAlt, Space }

	public static class Input {
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), nextDown = new HashSet<string>(), nextUp = new HashSet<string>();
		internal static List<string> releaseAfterFrame = new List<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static string typed = "";
		public static string inputString = "";
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear(); releaseAfterFrame.Clear(); axes.Clear(); typed = inputString = ""; }
		internal static void Press(string name) { name = name.ToLowerInvariant(); held.Add(name); nextDown.Add(name); }
		internal static void Release(string name) { name = name.ToLowerInvariant(); if (held.Remove(name)) nextUp.Add(name); }
		internal static void BeginFrame() {
			down = nextDown; up = nextUp; nextDown = new HashSet<string>(); nextUp = new HashSet<string>();
			// Return and the keypad's Enter put "\n", Backspace "\b", as Unity's inputString holds them.
			inputString = typed + (down.Contains("return") || down.Contains("enter") ? "\n" : "") + (down.Contains("backspace") ? "\b" : ""); typed = "";
		}
		internal static void EndFrame() { foreach (string n in releaseAfterFrame) Release(n); releaseAfterFrame.Clear(); }
		static string Name(KeyCode key) {
			switch (key) {
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.LeftAlt: return "left alt";
				default: return key.ToString().ToLowerInvariant();
			}
		}
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		/// <summary>
		/// Unity smooths GetAxis but not GetAxisRaw, and throws ArgumentException for an axis not
		/// set up; here both return the host's value, or 0 for an unknown axis.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		/// <summary>
		/// Unity throws ArgumentException for an unknown key name; this stub returns false. Buttons
		/// below are read as keys of the same name.
		/// </summary>
		public static bool GetKey(string name) { return held.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(string name) { return up.Contains(name.ToLowerInvariant()); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }
		public static bool GetButton(string buttonName) { return GetKey(buttonName); }
		public static bool GetButtonDown(string buttonName) { return GetKeyDown(buttonName); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
	}

	public static class GUI {
		internal static HashSet<string> clicks = new HashSet<string>(), pending = new HashSet<string>();
		static Dictionary<string, int> drawn = new Dictionary<string, int>();
		internal static void BeginFrame() { clicks = pending; pending = new HashSet<string>(); drawn.Clear(); }
		// The host clicks a button by its text; LABEL#N is the Nth button drawn with that text in a frame.
		public static bool Button(Rect position, string text) {
			int n; drawn[text] = n = (drawn.TryGetValue(text, out n) ? n : 0) + 1;
			return clicks.Contains(n == 1 ? text : text + "#" + n);
		}
		/// <summary>
		/// Unity draws the text at position; this stub ignores position and only records the text
		/// in Engine.labels, which Step clears before each OnGUI pass.
		/// </summary>
		public static void Label(Rect position, string text) { Engine.labels.Add(text); }
	}

	public class GUIUtility {
		internal static string systemCopyBuffer { get; set; }
	}

	public static class Application {
		public static string loadedLevelName = "";
		/// <summary>
		/// Fixed to the current directory here; Unity gives the path of the player's data folder.
		/// </summary>
		public static string dataPath = ".";
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static void LoadLevel(int index) { Engine.RequestLevel(Engine.levels[index]); }
		public static AsyncOperation LoadLevelAsync(string name) {
			AsyncOperation op = new AsyncOperation { level = name };
			Engine.loads.Add(op);
			return op;
		}
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.levels[index]); }
		/// <summary>
		/// Unity closes the player; this stub only sets Engine.quit, which stops Engine.Wait's
		/// loop.
		/// </summary>
		public static void Quit() { Engine.quit = true; }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Held in memory only; Unity's player writes prefs to disk itself, while here the host
		/// loads and saves them through Engine.LoadPrefs and SavePrefs.
		/// </summary>
		internal static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static T Get<T>(string key, T defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public static class Resources {
		/// <summary>
		/// Unity reads assets from Resources folders; this stub returns only objects the host
		/// registered with Engine.Resource, and null otherwise.
		/// </summary>
		public static Object Load(string path) { Object o; return Engine.resources.TryGetValue(path, out o) ? o : null; }
	}

	public static class Debug {
		static void Write(string line) { Engine.log.Add(line); if (Engine.onLog != null) Engine.onLog(line); }
		public static void Log(object message) { Write("" + message); }
		/// <summary>
		/// Unity keeps the text as given and marks the level by log type; this stub prefixes
		/// "Warning: " or "Error: " to the line instead.
		/// </summary>
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
	}
}
