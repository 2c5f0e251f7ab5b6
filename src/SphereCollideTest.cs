/*
 * Each instance joins the static list all in Awake. Entries for destroyed objects are pruned only
 * at that point, when another sphere wakes.
 */
using UnityEngine;
using System.Collections.Generic;

// A sphere for CollisionManager; all[0] is the player.
public class SphereCollideTest : MonoBehaviour
{
	public static List<SphereCollideTest> all = new List<SphereCollideTest>();

	[HideInInspector] public Transform myt;
	public SphereCollider c;
	[HideInInspector] public Vector3 actualCenter;
	[HideInInspector] public float actualRadius;

	void Awake()
	{
		myt = transform;
		all.RemoveAll(s => s == null);
		all.Add(this);
	}
}
