using UnityEngine;

// Sphere collider: centre myT, radius in world units on the ship plane.
public class PolySCollider : PolyCollider
{
	public float radius = 1f;
	[HideInInspector] public Transform myT;

	void Awake()
	{
		myT = transform;
	}
}
