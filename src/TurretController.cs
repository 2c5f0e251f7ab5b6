/*
 * Enemy turret in the perspective scene that fires pooled straight projectiles into the ortho ship
 * plane and turns its barrel toward the ship. Start sets the reload time, the cameras and a plane
 * at barrel height. Update handles volley timing, the charge glow and aiming, and Shoot maps the
 * muzzle into the ship plane. Hits arrive through TriggerForwardEnter from the registered
 * forwarders.
 */
using UnityEngine;

public class TurretController : EnemyBase, ITriggerForward {
	[SerializeField] Transform barrel;
	[SerializeField] Transform shotStartPosition;

	[SerializeField] float reloadTime = 1f;
	[SerializeField] Vector2 reloadStdDev = Vector2.zero;
	[SerializeField] float projectileSpeed = 1f;
	[SerializeField] LinearProjectile projectile;
	[SerializeField] int turretDamage = 1;
	[SerializeField] Renderer chargeGlow;
	[SerializeField] Color chargeGlowColor = Color.white;

	[SerializeField] Transform colliderTransform;
	[SerializeField] float yRotateOffset = 1f;
	Vector3 colliderOrigPos = Vector3.zero;
	[SerializeField] TweenColor[] hitColorTweens;

	[SerializeField] int burstCount = 0;
	[SerializeField] float timeBetweenBurstShots = 1f;
	float nextBurstShotTime = Mathf.Infinity;
	bool isBursting = false;
	int curBurstShot = 0;

	[SerializeField] PERSPCAMERA perspectiveCamera = PERSPCAMERA.GROUND;
	[SerializeField] TriggerForward[] triggerForward;

	Camera orthoCam;
	Camera perspCam;

	int currentHealth;
	int currentShield;

	Transform shipTransform;
	Plane myPerspectivePlane_ = new Plane();

	float nextShotTime = Mathf.Infinity;

	Vector3 lastTargetPosition = Vector3.zero;

	AvgFilterV3 shipPosFilter = new AvgFilterV3(60);

	Pool<LinearProjectile> projectilePool_ = new Pool<LinearProjectile>();


	protected override void Start() {
		base.Start();

		projectilePool_.CreatePool (50, projectile, projectile.transform.parent);

		colliderOrigPos = colliderTransform.position;

		for(int i = 0; i < triggerForward.Length; i++) {
			triggerForward[i].RegisterReceiver(this);
		}

		// The points differ only along x and z, so the plane is horizontal at the barrel's
		// starting height.
		myPerspectivePlane_.Set3Points(barrel.position, new Vector3(barrel.position.x + 1f, barrel.position.y, barrel.position.z), new Vector3(barrel.position.x, barrel.position.y,   barrel.position.z + 1f));

		if(perspectiveCamera == PERSPCAMERA.GROUND) {
			perspCam = StaticData.perspCameraGround;
		} else {
			perspCam = StaticData.perspCameraTop;
		}

		orthoCam = StaticData.orthoCamera;

		reloadTime += Random.RandomRange(reloadStdDev.x, reloadStdDev.y);

		nextShotTime = Time.time + reloadTime;

		shipTransform = StaticData.currentShipTransform;

		currentHealth = hp;
		currentShield = shield;
	}

	void Update() {
		bool onScreen = true;
		Vector3 ppos = mainCam.WorldToScreenPoint(shotStartPosition.position);

		if(ppos.x < 0 || ppos.x > screenWidth || ppos.y < 0 || ppos.y > screenHeight) {
			onScreen = false;
		}

		// A volley starts only when the muzzle is on screen and no burst is running; its first
		// shot counts as burst shot 1 and starts the reload timer.
		if(onScreen && Time.time > nextShotTime && !isBursting) {
			Shoot();

			nextShotTime = Time.time + reloadTime;

			curBurstShot++;
			nextBurstShotTime = Time.time + timeBetweenBurstShots;
			isBursting = true;
		}

		if(isBursting) {
			// With burstCount 3, shots fire at t, t plus timeBetweenBurstShots and t plus twice
			// that. With 0 or 1, the burst ends on the next frame.
			if(curBurstShot >= burstCount) {
				isBursting = false;
				nextBurstShotTime = Mathf.Infinity;
				curBurstShot = 0;
			} else {
				if(nextBurstShotTime < Time.time) {
					Shoot();

					nextBurstShotTime = Time.time + timeBetweenBurstShots;

					curBurstShot++;
				}
			}
		}

		if(chargeGlow != null) {
			// Alpha goes from 0 right after a shot to 1 when the reload is due; with reloadTime 2
			// and 0.5 s left, it is 0.75.
			chargeGlowColor.a = 1f - ((nextShotTime - Time.time) / reloadTime);
			chargeGlow.material.SetColor("_Color", chargeGlowColor);
		}

		// The ship's ortho position becomes a ray from the perspective camera, which meets the
		// barrel plane at a point to look at. Only the yaw is kept, plus yRotateOffset.
		Vector3 ss = orthoCam.WorldToScreenPoint(shipTransform.position);
		float dist = 0f;
		Ray ray = perspCam.ScreenPointToRay(ss);
		myPerspectivePlane_.Raycast(ray, out dist);
		Vector3 barrelPos = ray.GetPoint(dist);

		barrel.LookAt(barrelPos);
		Vector3 ea = barrel.eulerAngles;
		ea.x = 0;
		ea.z = 0;
		ea.y += yRotateOffset; 
		barrel.eulerAngles = ea;
	}

	void Shoot() {
		Vector3 pos = perspCam.WorldToScreenPoint(shotStartPosition.position);
		Ray ray = orthoCam.ScreenPointToRay(pos);

		float dist = 0f;
		// If the ray misses the ship plane, no projectile spawns, though Update still restarts the
		// reload.
		if(StaticData.currentShipPlane.Raycast(ray, out dist)) {
			LinearProjectile lp = projectilePool_.Retrieve();
			lp.transform.position = ray.GetPoint(dist);
			lp.SetDamage(turretDamage);

			Vector3 dir = (shipTransform.position - lp.transform.position);

			lp.ShotData(dir.normalized, projectileSpeed);
			lp.gameObject.SetActive(true);
		}
	}

	void OnTrigger() {
	}

	public void TriggerForwardEnter(Collider c) {
		if(shield <= 0) {
			for(int i = 0; i < hitColorTweens.Length; i++) {
				hitColorTweens[i].ResetToBeginning();
				hitColorTweens[i].PlayForward();
			}
			// Damage is the character code of the first letter of the colliding object's name;
			// while shield is above 0, that amount comes off the shield instead.
			int damageTaken = c.gameObject.name[0];

			StaticData.damageCaused += damageTaken;

			hp -= damageTaken;
			if(hp <= 0 && !alreadyDied) {
				RunDeath();
				StaticData.enemiesDestroyed++;
			}
		} else {
			shield -= c.gameObject.name[0];
		}

	}
}
