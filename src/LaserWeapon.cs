/*
 * Fires an instant laser: each shot places and shows the beam at the screen start position,
 * replays a color tween, and raycasts for one collider to hit, with pcpasser as the source.
 */
using UnityEngine;

public class LaserWeapon : WeaponControllerBase  {
	[SerializeField]PolyCollider pcpasser;
	[SerializeField]ProjectilBase lazerBeamProj;
	GameObject go;
	[SerializeField]TweenColor colorTween;
	[SerializeField]Transform laserPosRoot;
	float timeBetweenFires = float.PositiveInfinity;
	float turnOffColliderTime = float.PositiveInfinity;
	float disableTime = float.PositiveInfinity;
	[SerializeField]Transform leftBeamRay;
	[SerializeField]Transform rightBeamRay;

	protected override void Awake(){
		base.Awake();
		lazerBeamProj.enabled = false;
		burstCount = 1;
		actualBurstCount = 1;
		// pcpasser carries the base damage to whatever collider a ray hits.
		pcpasser.intData = damage;
	}

	public override void Fire(){
		Vector3 tempPosition = GetScreenStartPosition();
		laserPosRoot.position  = tempPosition;
		lazerBeamProj.gameObject.SetActive(true);
		turnOffColliderTime = Time.time + 0.05f;
		disableTime = Time.time + actualRof;
		lazerBeamProj.SetDamage(actualDamage);
		base.Fire();
		colorTween.ResetToBeginning();
		colorTween.PlayForward();
		PolyCollider pc = null;
		// The right ray is cast only when the left one misses, so a shot strikes at most one
		// collider.
		pc = PolyColliderManager.RayCastHit(leftBeamRay.position,leftBeamRay.forward,0);
		if(pc != null){
			pc.CollisionEvent(pcpasser);
			return;
		}else{
			pc = PolyColliderManager.RayCastHit(rightBeamRay.position,rightBeamRay.forward,0);
			if(pc != null){
				pc.CollisionEvent(pcpasser);
			}
		}

	}

	protected override void AfterWeaponUpdate(){
		// Re-anchors the beam every update so it follows the weapon between shots.
		Vector3 tempPosition = GetScreenStartPosition();
		laserPosRoot.position  = tempPosition;
		base.AfterWeaponUpdate();
	}
}
