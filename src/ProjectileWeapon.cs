/*
 * Fires pooled linear projectiles from the screen start position or the barrel, moving along the
 * barrel's forward direction flattened onto the horizontal plane.
 */
using UnityEngine;

public class ProjectileWeapon : WeaponControllerBase {
	[SerializeField]LinearProjectile projectile;
	Pool<LinearProjectile> projectilePool = new Pool<LinearProjectile>();
	Transform origParent;
	[SerializeField]bool firePosIsOrtho = true;
	[SerializeField]int preWarmCount = 10;
	
	protected override void Awake () {
		base.Awake();
		// Captured before the pool is made with null as its third argument; each retrieved shot is
		// then reparented to it.
		origParent = projectile.transform.parent;
		projectilePool.CreatePool(preWarmCount,projectile,null);
	}

	public override void Fire(){
		base.Fire();
		LinearProjectile temp = projectilePool.Retrieve();
		temp.transform.parent = origParent;
		Vector3 vecPos;
		if(firePosIsOrtho){
			vecPos = GetScreenStartPosition();
		}else{
			vecPos = barrelDirectionTransform.position;
		}
		temp.SetDamage(actualDamage);
		Vector3 direction = barrelDirectionTransform.forward;
		direction.y = 0;
		temp.ShotData(direction,actualAmmoVel,actualPenValue,actualAmmoLife);
		temp.transform.position = vecPos;
	}
}
