/*
 * Projectile subclass whose Hit override just defers to ProjectilBase.Hit.
 */
using UnityEngine;

public class RailgunProjectile : ProjectilBase {

	protected override void Hit ()
	{
		base.Hit ();
	}

}
