/*
 * Per-waypoint settings: the target transform, a speed factor that is multiplied by the group's
 * play speed, and the fraction of approach distance where blending begins.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {
	public Transform myT;
	public float desiredSpeed = 1.0f;
	public float blendDistance = 0.75f;
}
