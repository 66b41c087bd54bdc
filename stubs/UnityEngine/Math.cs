// Stand-in for Unity's engine (UnityEngine): vector, rotation, colour and random math, as the scripts call it.
using System;
using System.Globalization;

namespace UnityEngine {

/// <summary>
/// Vector, quaternion, scalar, colour, rectangle and bounds math as value types and static helpers,
/// with a seedable random source built on System.Random. Quaternion.Euler chains AngleAxis
/// rotations, eulerAngles reads them back through Normalized and Wrap, and Mathf.Repeat serves both
/// that wrapping and LerpAngle.
/// </summary>
public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero { get { return new Vector2(0, 0); } }
	public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
}

// Serializable: SaveLoad writes Vector3 arrays with BinaryFormatter.
[Serializable]
public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }

	public void Set(float nx, float ny, float nz) { x = nx; y = ny; z = nz; }
	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
	public Vector3 normalized { get { float m = magnitude; return m > 1E-05f ? this / m : zero; } }

	internal static Vector3 Cross(Vector3 a, Vector3 b) {
		return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}
	public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
	public static Vector3 ClampMagnitude(Vector3 v, float maxLength) {
		return v.sqrMagnitude > maxLength * maxLength ? v.normalized * maxLength : v;
	}

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	// Unity treats vectors closer than 1e-5 as equal.
	public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
	public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
	public override bool Equals(object o) { return o is Vector3 && x == ((Vector3)o).x && y == ((Vector3)o).y && z == ((Vector3)o).z; }
	public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
	// Unity prints one decimal: "(1.0, 2.5, 0.0)".
	public override string ToString() {
		return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	public static Quaternion operator *(Quaternion l, Quaternion r) {
		return new Quaternion(
			l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y,
			l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
			l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x,
			l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);
	}
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		float xx = q.x * q.x * 2, yy = q.y * q.y * 2, zz = q.z * q.z * 2, xy = q.x * q.y * 2, xz = q.x * q.z * 2, yz = q.y * q.z * 2;
		float wx = q.w * q.x * 2, wy = q.w * q.y * 2, wz = q.w * q.z * 2;
		return new Vector3(
			(1 - yy - zz) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
			(xy + wz) * v.x + (1 - xx - zz) * v.y + (yz - wx) * v.z,
			(xz - wy) * v.x + (yz + wx) * v.y + (1 - xx - yy) * v.z);
	}

	public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
	internal static Quaternion AngleAxis(float angle, Vector3 axis) {
		float h = angle * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
		Vector3 n = axis.normalized;
		return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
	}

	// Unity's order: Z first, then X, then Y (q = qY * qX * qZ).
	public static Quaternion Euler(float ex, float ey, float ez) {
		return AngleAxis(ey, Vector3.up) * AngleAxis(ex, Vector3.right) * AngleAxis(ez, Vector3.forward);
	}
	public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

	// Degrees, each in [0, 360), read back from the rotation matrix of q = qY * qX * qZ.
	public Vector3 eulerAngles {
		get {
			Quaternion q = Normalized(this);
			float r12 = 2 * (q.y * q.z - q.w * q.x);
			float ex, ey, ez;
			if (Math.Abs(r12) < 0.999999f) {
				ex = (float)Math.Asin(-r12);
				ey = (float)Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y));
				ez = (float)Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z));
			} else { // looking straight up or down: z folds into y
				ex = (float)(r12 < 0 ? Math.PI / 2 : -Math.PI / 2);
				ey = (float)Math.Atan2(-2 * (q.x * q.z - q.w * q.y), 1 - 2 * (q.y * q.y + q.z * q.z));
				ez = 0;
			}
			return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
		}
	}
	static float Wrap(float d) { d = Mathf.Repeat(d, 360); return d >= 360 ? 0 : d; }

	static Quaternion Normalized(Quaternion q) {
		float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return m < 1E-06f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}

	// Spherical interpolation along the shorter arc; t is clamped to [0, 1].
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t);
		float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		if (dot < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
		float wa = 1 - t, wb = t;
		if (dot < 0.9995f) {
			double th = Math.Acos(dot), s = Math.Sin(th);
			wa = (float)(Math.Sin((1 - t) * th) / s); wb = (float)(Math.Sin(t * th) / s);
		}
		return Normalized(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
	}

	public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
	// A rotation whose z axis points along forward and whose y axis leans to up; a zero forward gives identity.
	public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
		Vector3 f = forward.normalized;
		// Unity also logs a "Look rotation viewing vector is zero" message before returning
		// identity; this stub returns identity silently.
		if (f.sqrMagnitude == 0) return identity;
		Vector3 r = Vector3.Cross(up, f).normalized;
		if (r.sqrMagnitude == 0) r = Vector3.right;
		Vector3 u = Vector3.Cross(f, r);
		float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
		float tr = m00 + m11 + m22, s;
		if (tr > 0) {
			s = (float)Math.Sqrt(tr + 1) * 2;
			return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4);
		}
		if (m00 > m11 && m00 > m22) {
			s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
			return new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
		}
		if (m11 > m22) {
			s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
			return new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s);
		}
		s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
		return new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s);
	}
}

public static class Mathf {
	public const float PI = (float)Math.PI;
	public const float Deg2Rad = PI / 180f;
	public const float Rad2Deg = 180f / PI;

	public static float Abs(float f) { return Math.Abs(f); }
	public static float Min(float a, float b) { return Math.Min(a, b); }
	public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Cos(float f) { return (float)Math.Cos(f); }
	public static float Atan(float f) { return (float)Math.Atan(f); }
	public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
	public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	public static float Floor(float f) { return (float)Math.Floor(f); }
	// Halves go to the even neighbour, as Unity's Round does.
	public static float Round(float f) { return (float)Math.Round(f); }
	public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
	public static float Clamp01(float v) { return Clamp(v, 0, 1); }
	/// <summary>
	/// Unity's Repeat also clamps this result to [0, length]; this stub returns the unclamped
	/// difference.
	/// </summary>
	public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }

	public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	// Interpolates along the shorter way round the circle.
	public static float LerpAngle(float a, float b, float t) {
		float d = Repeat(b - a, 360);
		if (d > 180) d -= 360;
		return a + d * Clamp01(t);
	}
	public static float MoveTowards(float current, float target, float maxDelta) {
		if (Math.Abs(target - current) <= maxDelta) return target;
		return current + Math.Sign(target - current) * maxDelta;
	}
	public static float SmoothStep(float from, float to, float t) {
		t = Clamp01(t);
		t = -2f * t * t * t + 3f * t * t;
		return to * t + from * (1 - t);
	}
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color(float r, float g, float b) : this(r, g, b, 1) { }
	public static Color white { get { return new Color(1, 1, 1, 1); } }
	public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
	public static Color Lerp(Color x, Color y, float t) {
		t = Mathf.Clamp01(t);
		return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
	}
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public static bool operator ==(Rect p, Rect q) { return p.x == q.x && p.y == q.y && p.width == q.width && p.height == q.height; }
	public static bool operator !=(Rect p, Rect q) { return !(p == q); }
	public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
	public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
}

public struct Bounds {
	public Vector3 center, extents;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	public Vector3 min { get { return center - extents; } }
	public Vector3 max { get { return center + extents; } }
}

// Seedable: the host sets Random.seed for repeatable runs.
public static class Random {
	static int current = Environment.TickCount;
	static System.Random rng = new System.Random(current);
	public static int seed { get { return current; } set { current = value; rng = new System.Random(value); } }
	public static float value { get { return (float)rng.NextDouble(); } }
	// The upper bound is excluded.
	public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }
	public static Vector3 insideUnitSphere {
		get {
			Vector3 v;
			do v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1); while (v.sqrMagnitude > 1);
			return v;
		}
	}
}

}
