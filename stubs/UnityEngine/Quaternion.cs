// Stand-in for the Unity engine: Quaternion, rotations with Unity's conventions (degrees, Euler order z, x, y).
using System;

namespace UnityEngine {
public struct Quaternion {
	public float x, y, z, w;

	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		axis = axis.normalized;
		if (axis.sqrMagnitude == 0f) return identity;
		float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
	}

	// Rotates z degrees around z, then x around x, then y around y.
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

	public Vector3 eulerAngles {
		get {
			// Rotation matrix elements of Ry * Rx * Rz.
			float m12 = 2f * (y * z - w * x), sx = Mathf.Clamp(-m12, -1f, 1f);
			float ex = (float)Math.Asin(sx), ey, ez;
			if (Math.Abs(sx) < 0.99999f) {
				ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
				ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
			} else {
				ey = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
				ez = 0f;
			}
			return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
		}
		set { this = Euler(value); }
	}

	static float Wrap(float a) {
		a %= 360f;
		if (a < 0f) a += 360f;
		return a >= 359.9999f ? 0f : a + 0f; // + 0f turns -0 into 0
	}

	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
		Vector3 fz = forward.normalized;
		// A zero forward vector silently yields identity here, while Unity also returns identity
		// but logs that the look rotation viewing vector is zero.
		if (fz.sqrMagnitude == 0f) return identity;
		Vector3 rx = Vector3.Cross(upwards, fz);
		if (rx.sqrMagnitude < 1e-10f) rx = Vector3.Cross(Vector3.Dot(fz, upwards) > 0f ? Vector3.back : Vector3.forward, fz);
		if (rx.sqrMagnitude < 1e-10f) rx = Vector3.Cross(Vector3.up, fz);
		rx = rx.normalized;
		Vector3 uy = Vector3.Cross(fz, rx);
		return FromAxes(rx, uy, fz);
	}

	// The rotation whose matrix has the columns r, u, f.
	static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f) {
		float tr = r.x + u.y + f.z;
		Quaternion q;
		if (tr > 0f) {
			float s = (float)Math.Sqrt(tr + 1f) * 2f;
			q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
		} else if (r.x > u.y && r.x > f.z) {
			float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
			q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
		} else if (u.y > f.z) {
			float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
			q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
		} else {
			float s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
			q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
		}
		return Normalize(q);
	}

	static Quaternion Normalize(Quaternion q) {
		float m = (float)Math.Sqrt(Dot(q, q));
		return m < 1e-8f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}

	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

	public static float Angle(Quaternion a, Quaternion b) {
		float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
		return d > 0.999999f ? 0f : (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
	}

	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t);
		float d = Dot(a, b);
		if (d < 0f) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
		float ka, kb;
		if (d > 0.9995f) { ka = 1f - t; kb = t; }
		else {
			double th = Math.Acos(d), s = Math.Sin(th);
			ka = (float)(Math.Sin((1 - t) * th) / s); kb = (float)(Math.Sin(t * th) / s);
		}
		return Normalize(new Quaternion(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb));
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v) {
		// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
		Vector3 u = new Vector3(q.x, q.y, q.z), t = 2f * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
}
}
