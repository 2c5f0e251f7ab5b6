// Stand-in for the Unity engine: Camera, perspective and orthographic projections onto the Screen (origin bottom left).
using System;
using System.Collections.Generic;

namespace UnityEngine {
public class Camera : Behaviour {
	static readonly List<Camera> all = new List<Camera>();

	public bool orthographic;
	public float orthographicSize = 5f;
	public float fieldOfView = 60f;
	public float nearClipPlane = 0.3f;

	public Camera() { all.Add(this); }

	// The first enabled camera, on an active object tagged "MainCamera".
	public static Camera main {
		get {
			all.RemoveAll(c => c == null);
			foreach (Camera c in all)
				if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
			return null;
		}
	}

	public float aspect => Screen.height == 0 ? 1f : (float)Screen.width / Screen.height;

	// Half the view's height at distance 1 (perspective) or in world units (orthographic).
	float HalfHeight(float d) => orthographic ? orthographicSize : d * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

	// World -> screen pixels; z is the depth in front of the camera along its forward.
	public Vector3 WorldToScreenPoint(Vector3 p) {
		Transform t = transform;
		Vector3 v = Quaternion.Inverse(t.rotation) * (p - t.position);
		float h = HalfHeight(v.z), w = h * aspect;
		return new Vector3((v.x / w + 1f) * 0.5f * Screen.width, (v.y / h + 1f) * 0.5f * Screen.height, v.z);
	}

	// Screen pixels -> world; the input's z is the distance in front of the camera.
	public Vector3 ScreenToWorldPoint(Vector3 s) {
		float h = HalfHeight(s.z), w = h * aspect;
		Vector3 v = new Vector3((2f * s.x / Screen.width - 1f) * w, (2f * s.y / Screen.height - 1f) * h, s.z);
		Transform t = transform;
		return t.position + t.rotation * v;
	}

	// From the near plane through the screen point (orthographic: along the camera's forward).
	public Ray ScreenPointToRay(Vector3 s) {
		Vector3 o = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
		return new Ray(o, orthographic ? transform.forward : o - transform.position);
	}
}
}
