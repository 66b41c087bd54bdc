// Stand-in for the iTween tweening asset: MoveTo, RotateBy and ColorTo run as a component on the target that eases the object over `time` after `delay`, then sends `onComplete`.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeOutElastic }
	enum Kind { Move, Rotate, Color }

	Kind kind;
	Hashtable args;
	bool realTime, local, begun;
	float startTime, delay, time;
	int ease = -1;
	Vector3 from;
	Quaternion fromRot;
	Color fromColor, toColor;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color); }

	static void Launch(GameObject target, Hashtable args, Kind kind) {
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		t.realTime = t.Flag("ignoretimescale");
		t.local = t.Flag("islocal");
		t.time = t.Num("time", 1);
		t.delay = t.Num("delay", 0);
		if (t.args["easetype"] is EaseType) t.ease = (int)(EaseType)t.args["easetype"];
		t.startTime = t.Now();
	}

	bool Flag(string key) { return args[key] is bool && (bool)args[key]; }
	float Num(string key, float dflt) { return args.Contains(key) ? Convert.ToSingle(args[key], CultureInfo.InvariantCulture) : dflt; }
	float Now() { return realTime ? Time.realtimeSinceStartup : Time.time; }
	static float L(float a, float b, float e) { return a + (b - a) * e; }

	float Ease(float t) {
		// An unset ease type gives linear motion in this stub, unlike iTween, whose default ease
		// is easeOutExpo.
		switch ((EaseType)ease) {
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2 - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
			case EaseType.easeOutElastic: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t) * Mathf.Cos(t * 3 * Mathf.PI);
			default: return t;
		}
	}

	// Start values are taken when the delay is over, so a later tween starts where an earlier one ended.
	void Begin() {
		begun = true;
		if (kind == Kind.Move) from = local ? transform.localPosition : transform.position;
		else if (kind == Kind.Rotate) fromRot = transform.localRotation;
		else {
			fromColor = renderer.material.color;
			Color c = args["color"] is Color ? (Color)args["color"] : fromColor;
			toColor = new Color(Num("r", c.r), Num("g", c.g), Num("b", c.b), Num("a", c.a));
		}
	}

	void Apply(float e) {
		if (kind == Kind.Move) {
			Vector3 p = local ? transform.localPosition : transform.position;
			// Only x, y and z keys move the object here. A "position" argument is ignored, unlike
			// iTween's MoveTo, which moves to it.
			if (args.Contains("x")) p.x = L(from.x, Num("x", 0), e);
			if (args.Contains("y")) p.y = L(from.y, Num("y", 0), e);
			if (args.Contains("z")) p.z = L(from.z, Num("z", 0), e);
			if (local) transform.localPosition = p; else transform.position = p;
		} else if (kind == Kind.Rotate) {
			// Amounts are whole turns: 1 is 360 degrees, about the object's own axes.
			transform.localRotation = fromRot * Quaternion.Euler(Num("x", 0) * 360 * e, Num("y", 0) * 360 * e, Num("z", 0) * 360 * e);
		} else {
			renderer.material.color = new Color(L(fromColor.r, toColor.r, e), L(fromColor.g, toColor.g, e), L(fromColor.b, toColor.b, e), L(fromColor.a, toColor.a, e));
		}
	}

	void Update() {
		float elapsed = Now() - startTime - delay;
		if (elapsed < 0) return;
		if (!begun) Begin();
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		Apply(Ease(t));
		if (t < 1) return;
		Destroy(this);
		string msg = args["oncomplete"] as string;
		if (msg == null) return;
		GameObject target = args["oncompletetarget"] as GameObject;
		if (target == null) target = gameObject;
		if (args.Contains("oncompleteparams")) target.SendMessage(msg, args["oncompleteparams"]);
		else target.SendMessage(msg);
	}
}
