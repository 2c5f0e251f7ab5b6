// Stand-in for NGUI (Tasharen's UI library): UISlider, a 0..1 value that notifies its event receiver on a change; written from its callers in src/.
using UnityEngine;

public class UISlider : MonoBehaviour {
	// set by the scene: functionName is sent to eventReceiver when the value changes
	public GameObject eventReceiver;
	public string functionName;

	[SerializeField] float mValue = 1f;

	public float value {
		get { return mValue; }
		set {
			float v = System.Math.Clamp(value, 0f, 1f);
			if (v == mValue) return;
			mValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName);
		}
	}

	public void ForceUpdate() { }   // NGUI redraws the thumb here; nothing is drawn in this stand-in
}
