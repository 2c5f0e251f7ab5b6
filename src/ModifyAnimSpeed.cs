/*
 * Applies the configured playback speed to the Animator once, at start.
 */
using UnityEngine;

public class ModifyAnimSpeed : MonoBehaviour {
    public Animator animator;
    public float animSpeed = 1.0f;

	// Use this for initialization
	void Start () {
        animator.speed = animSpeed;
	}
}
