/*
 * Runs a timed flamethrower: Fire turns on flame objects and damage colliders for flameLife
 * seconds, and each collider hit reported through CollisionEvent switches the colliders off for
 * timeBetweenDamage, so damage lands in pulses. AfterWeaponUpdate, run from the base weapon
 * update, shuts everything down once the flame time ends and restores the colliders when the pause
 * ends. Infinity marks a timer with nothing scheduled.
 */
using UnityEngine;

public class FlamethrowerWeapon : WeaponControllerBase, IPolyCollider {
	[SerializeField]GameObject[] flameRoots;
	[SerializeField]float flameLife = 1f;
	float flameOffTime = float.PositiveInfinity;
	[SerializeField]PolySCollider[] colliders;
	[SerializeField]float timeBetweenDamage = 0.1f;
	float nextDamageTime = float.PositiveInfinity;

	void Awake(){
		base.Awake();
		for(int i = 0; i < colliders.Length; i++){
			colliders[i].RegisterReceiver(this);
		}
	}

	public override void Fire(){
		base.Fire();
		for(int i = 0; i < flameRoots.Length; i++){
			flameRoots[i].SetActive(true);
		}
		for(int i = 0; i < colliders.Length; i++){
			colliders[i].gameObject.SetActive(true);
		}
		flameOffTime = Time.time + flameLife;
		// Clears any pending collider restore, since the colliders were just reactivated.
		nextDamageTime = float.PositiveInfinity;
	}

	public override void DisableFire(){
		base.DisableFire();
		for(int i = 0; i < flameRoots.Length; i++){
			flameRoots[i].SetActive(false);
		}
		for(int i = 0; i < colliders.Length; i++){
			colliders[i].gameObject.SetActive(false);
		}
		// Still schedules the end time, so the shutdown branch later runs and stops the fire audio
		// sources.
		flameOffTime = Time.time + flameLife;
		nextDamageTime = float.PositiveInfinity;
	}

	protected override void AfterWeaponUpdate(){
		base.AfterWeaponUpdate();
		if(flameOffTime < Time.time){
			for(int i = 0; i < flameRoots.Length; i++){
				flameRoots[i].SetActive(false);
			}
			for(int i = 0; i < colliders.Length; i++){
				colliders[i].gameObject.SetActive(false);
			}
			flameOffTime = float.PositiveInfinity;
			nextDamageTime = float.PositiveInfinity;
			for (int i = 0; i < optFireASources.Length; i++){
				optFireASources[i].Stop();
			}
		}
		if(nextDamageTime < Time.time){
			for(int i = 0; i < colliders.Length; i++){
				colliders[i].gameObject.SetActive(true);
			}
			nextDamageTime = float.PositiveInfinity;
		}
	}

	public void CollisionEvent(PolyCollider pcollider){
		for(int i = 0; i < colliders.Length; i++){
			colliders[i].gameObject.SetActive(false);
		}
		nextDamageTime = Time.time + timeBetweenDamage;
	}
}
