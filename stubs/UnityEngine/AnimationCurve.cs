// Stand-in for the Unity engine: AnimationCurve and Keyframe; Evaluate is linear between keys, clamped at the ends.
using System;

namespace UnityEngine {
[Serializable]
public struct Keyframe {
	public float time, value;

	public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

[Serializable]
public class AnimationCurve {
	Keyframe[] k;

	public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

	public Keyframe[] keys {
		get => (Keyframe[])k.Clone();
		set { k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Array.Sort(k, (p, q) => p.time.CompareTo(q.time)); }
	}

	public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));

	public float Evaluate(float t) {
		if (k.Length == 0) return 0f;
		if (t <= k[0].time) return k[0].value;
		for (int i = 1; i < k.Length; i++) {
			if (t < k[i].time) {
				Keyframe a = k[i - 1], b = k[i];
				// Unity instead follows key tangents, which Keyframe(time, value) sets to zero, so
				// such curves ease there.
				return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
			}
		}
		return k[k.Length - 1].value;
	}
}
}
