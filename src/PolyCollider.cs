/*
 * Holds a collider's layer and free-form data fields, and keeps itself in the shared all list
 * while enabled, which PolyColliderManager reads each frame. Contacts arrive through
 * CollisionEvent and go to each registered receiver in order; registering the same receiver twice
 * has no effect.
 */
using UnityEngine;
using System.Collections.Generic;

// Collider of the game's own collision system; tells its receivers what touched it.
public class PolyCollider : MonoBehaviour
{
	// the enabled colliders, walked by PolyColliderManager
	internal static List<PolyCollider> all = new List<PolyCollider>();

	public COLLISIONLAYER clayer = COLLISIONLAYER.ENEMY;
	public int intData = 0;
	public int intData2 = 0;
	public float floatData = 0;
	public float floatData2 = 0;
	public string stringData = string.Empty;

	[System.NonSerialized]
	List<IPolyCollider> receivers = new List<IPolyCollider>();

	public void RegisterReceiver(IPolyCollider receiver)
	{
		if(!receivers.Contains(receiver))
		{
			receivers.Add(receiver);
		}
	}

	/// <summary>
	/// Registers the collider now if it is already active, without waiting for OnEnable.
	/// </summary>
	public void Init()
	{
		if(enabled && gameObject.activeInHierarchy)
		{
			OnEnable();
		}
	}

	protected void OnEnable()
	{
		if(!all.Contains(this))
		{
			all.Add(this);
		}
	}

	public void OnDisable()
	{
		all.Remove(this);
	}

	public void CollisionEvent(PolyCollider other)
	{
		for(int i = 0; i < receivers.Count; i++)
		{
			receivers[i].CollisionEvent(other);
		}
	}
}
