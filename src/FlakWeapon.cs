/*
 * Fires pooled flak projectiles at a random spot near the weapon; Awake must fill the pool before
 * Fire retrieves from it.
 */
using UnityEngine;

public class FlakWeapon : WeaponControllerBase {
	[SerializeField]Transform weaponCenter;
	[SerializeField]FlakProjectile defaultAmmo;
	[SerializeField]float radiusOfFire = 1f;
	Transform myT;
	Pool<FlakProjectile> flakShot;
	[SerializeField]float notificationTime = 1f;
	[SerializeField]int preWarmCount = 5;

	void Awake () {
		base.Awake();
		if(weaponCenter == null){
			weaponCenter = transform;
		}
		flakShot = new Pool<FlakProjectile>();
		flakShot.CreatePool(preWarmCount,defaultAmmo, defaultAmmo.transform.parent);
		myT = transform;
	}

	public override void Fire () {
		FlakProjectile temp = flakShot.Retrieve();
		Vector3 tempVec = Vector3.zero;
		// X and z are offset independently, so the target lies in a square of side 2*radiusOfFire
		// around the weapon, at its height.
		tempVec.x = myT.position.x + Random.Range(-radiusOfFire,radiusOfFire);
		tempVec.z = myT.position.z + Random.Range(-radiusOfFire,radiusOfFire);
		tempVec.y = myT.position.y;
		temp.ShotData(tempVec,damage,notificationTime);
	}
}
