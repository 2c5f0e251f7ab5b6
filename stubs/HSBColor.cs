// Stand-in for HSBColor (the Unify community wiki's hue/saturation/brightness colour helper): written from its caller in src/ (TouchDestroyEnemy).
using UnityEngine;

public struct HSBColor {
	public float h, s, b, a;   // all 0..1

	public HSBColor(float h, float s, float b, float a) {
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor(Color c) {
		float max = System.Math.Max(c.r, System.Math.Max(c.g, c.b));
		float d = max - System.Math.Min(c.r, System.Math.Min(c.g, c.b));
		HSBColor o = new HSBColor(0f, max > 0f ? d / max : 0f, max, c.a);
		if (d > 0f) {
			if (max == c.r) o.h = (c.g - c.b) / d;
			else if (max == c.g) o.h = (c.b - c.r) / d + 2f;
			else o.h = (c.r - c.g) / d + 4f;
			o.h /= 6f;
			if (o.h < 0f) o.h += 1f;
		}
		return o;
	}

	public static Color ToColor(HSBColor c) {
		float v = c.b, h = (c.h - (float)System.Math.Floor(c.h)) * 6f;
		int i = (int)h;
		float f = h - i, p = v * (1f - c.s), q = v * (1f - c.s * f), t = v * (1f - c.s * (1f - f));
		switch (i) {
			case 0: return new Color(v, t, p, c.a);
			case 1: return new Color(q, v, p, c.a);
			case 2: return new Color(p, v, t, c.a);
			case 3: return new Color(p, q, v, c.a);
			case 4: return new Color(t, p, v, c.a);
			default: return new Color(v, p, q, c.a);
		}
	}

	// hue the short way round; a grey or black end takes the other end's hue
	public static HSBColor Lerp(HSBColor x, HSBColor y, float t) {
		t = System.Math.Clamp(t, 0f, 1f);
		float h1 = x.h, h2 = y.h;
		if (x.s == 0f || x.b == 0f) h1 = h2;
		else if (y.s == 0f || y.b == 0f) h2 = h1;
		float d = h2 - h1;
		if (d > 0.5f) d -= 1f;
		else if (d < -0.5f) d += 1f;
		float h = h1 + d * t;
		h -= (float)System.Math.Floor(h);
		return new HSBColor(h, x.s + (y.s - x.s) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
	}
}
