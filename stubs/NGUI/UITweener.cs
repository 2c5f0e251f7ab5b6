// Stand-in for NGUI (Tasharen's UI library): UITweener and the tweens the scripts use (TweenPosition, TweenRotation, TweenColor, TweenVolume); written from their callers in src/.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	// set by the scene: callWhenFinished is sent to eventReceiver when a play ends
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor = 0f;
	float mDir = 1f;

	// an enabled tween plays: the factor moves over scaled time in the played direction
	protected void Update() {
		float dt = Time.deltaTime;
		mFactor += (duration > 0f ? dt / duration : 1f) * mDir;
		bool finished = false;
		if (style == Style.Loop) {
			mFactor -= (float)System.Math.Floor(mFactor);
		}
		else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDir = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDir = 1f; }
		}
		else if (mDir > 0f ? mFactor >= 1f : mFactor <= 0f) {
			mFactor = mDir > 0f ? 1f : 0f;
			finished = true;
		}
		OnUpdate(mFactor);
		if (finished) {
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished);
		}
	}

	public void Play(bool forward) {
		mDir = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	// back to the start of the current direction (0 after a forward play, 1 after a reverse one) and applied
	public void ResetToBeginning() {
		mFactor = mDir > 0f ? 0f : 1f;
		OnUpdate(mFactor);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenRotation : UITweener {
	public Vector3 from, to;   // euler angles

	protected override void OnUpdate(float factor) { transform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}

public class TweenColor : UITweener {
	public Color from = Color.white, to = Color.white;

	// onto the widget, else the sprite renderer, else the renderer's material of this object
	protected override void OnUpdate(float factor) {
		Color c = Color.Lerp(from, to, factor);
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) { w.color = c; return; }
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (sr != null) { sr.color = c; return; }
		Renderer r = GetComponent<Renderer>();
		if (r != null) r.material.color = c;
	}
}

public class TweenVolume : UITweener {
	public float from = 0f, to = 1f;

	protected override void OnUpdate(float factor) {
		AudioSource a = GetComponent<AudioSource>();
		if (a != null) a.volume = Mathf.Lerp(from, to, factor);
	}
}
