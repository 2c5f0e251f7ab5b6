/*
 * A projectile type whose Hit override does nothing.
 */
using UnityEngine;

public class LaserProjectile : ProjectilBase {

	protected override void Hit()
	{
		
	}
	
}
