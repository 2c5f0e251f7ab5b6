/*
 * Pooled projectile that forwards its colliders' hits to Hit, frees itself once its lifetime ends,
 * and limits how often it deals damage. Start, SetTimeAlive, SetDamage and Activated each reset
 * the death time and switch the forward colliders off through FirstCall. Update switches them back
 * on after a short delay and whenever the damage cooldown has passed.
 */
using UnityEngine;

public class ProjectilBase : Poolable, IPolyCollider {
	[SerializeField] protected int damage = 1;

	[SerializeField] protected float timeBetweenDamage = Mathf.Infinity;
	protected float nextDamageTime = Mathf.Infinity;

	[SerializeField] protected float timeAlive = Mathf.Infinity;

	[SerializeField] protected int penetrateValue = 0;
	protected int curPenetration = 0;

	protected float deathTime_ = Mathf.Infinity;

	[SerializeField] 
	private PolyCollider[] colliderForwards;
	protected int screenWidth;
	protected int screenHeight;
	protected Camera mainCam;

	int callCount = 0;

	[SerializeField] bool superCanDestroy = true;

	public override void Init() {
		base.Init();
		mainCam = Camera.main;
		screenHeight = Screen.height;
		screenWidth = Screen.width;

		// Registers as receiver and seeds floatData with the cooldown; SetDamage later overwrites
		// both float fields with 0.
		for(int i = 0; i < colliderForwards.Length; i++){
			colliderForwards[i].RegisterReceiver(this);
			colliderForwards[i].floatData = timeBetweenDamage;
			colliderForwards[i].floatData2 = 0;
		}
	}

	protected virtual void Start() {
		deathTime_ = Time.time + timeAlive;
		FirstCall();
	}

	void FirstCall(){
		callCount = 0;
		for(int i = 0; i < colliderForwards.Length; i++){
			colliderForwards[i].enabled = false;
		}
	}

	public void SetTimeAlive(float ta){
		timeAlive = ta;
		deathTime_ = Time.time + ta;
		FirstCall ();
	}

	static int shotID = 0;
	public void SetDamage(int d) {
		damage = d;
		for(int i = 0; i < colliderForwards.Length; i++) {
			colliderForwards[i].intData = damage;
			// shotID is static, so every projectile's SetDamage stamps its colliders with the
			// shared running count before incrementing it.
			colliderForwards[i].intData2 = shotID;
			colliderForwards[i].floatData = 0;
			colliderForwards[i].floatData2 = 0;
		}

		shotID++;

		curPenetration = 0;
		deathTime_ = Time.time + timeAlive;
		nextDamageTime = 0;

		FirstCall();
	}

	public override void Activated () {
		base.Activated ();
		deathTime_ = Time.time + timeAlive;
		FirstCall ();
	}

	void Update() {
		ProjectileUpdate();

		if(deathTime_ < Time.time){
			Free();
		}

		// This uses callCount before the increment below, so the cooldown re-enable only starts
		// from the fourth Update.
		if(callCount > 2 && nextDamageTime < Time.time){
			for(int i = 0; i < colliderForwards.Length; i++){
				colliderForwards[i].enabled = true;
			}
		}

		callCount++;
		// callCount starts at 0 after FirstCall, so the colliders first turn on during the second
		// Update.
		if(callCount == 2){
			for(int i = 0; i < colliderForwards.Length; i++){
				colliderForwards[i].enabled = true;
			}
		}
	}

	protected virtual void ProjectileUpdate(){
	}

	void OnTriggerEnter() {
		Hit();
	}

	public void CollisionEvent(PolyCollider pc){
		if(pc.clayer == COLLISIONLAYER.SUPER && !superCanDestroy)
			return;

		Hit();
	}

	protected virtual void Hit() {
		nextDamageTime = Time.time + timeBetweenDamage;
		
		curPenetration++;
		// With penetrateValue 3, hits one and two only disable colliders for timeBetweenDamage;
		// the third resets the count and frees. A value of 0 or 1 frees on the first hit.
		if(curPenetration >= penetrateValue){
			curPenetration = 0;
			Free();
		} else {
			for(int i = 0; i < colliderForwards.Length; i++){
				colliderForwards[i].enabled = false;
			}
			nextDamageTime = Time.time + timeBetweenDamage;
		}

	}
}
