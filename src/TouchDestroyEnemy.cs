/*
 * Enemy that dies when a player-layer collider touches it and takes support damage when
 * CollisionEvent receives null. Start registers the touch colliders, converts the health colors to
 * HSB and sets up the laser tween. Each null event plays the laser sound and tween, applies
 * StaticData.supportDamageMod, and shifts the sprites toward the end color as health drops.
 */
using UnityEngine;

public class TouchDestroyEnemy : EnemyBase, IPolyCollider {
	[SerializeField] PolySCollider[] touchColliders;
	[SerializeField] SpriteRenderer[] spriteRenderers;

	[SerializeField] TweenColor lazerTweener;

	float hitWorthP = 0;

	[SerializeField] Color startHealthColor = Color.green;
	[SerializeField] Color endHealthColor = Color.red;
	HSBColor startHSB;
	HSBColor endHSB;

	float dispTime = 0.075f;
	float nextHideTime = Mathf.Infinity; 

	protected override void Start() {
		base.Start();

		for(int i =0; i < touchColliders.Length; i++) {
			touchColliders[i].RegisterReceiver(this);
			touchColliders[i].intData = collideDamage;
		}

		// The health fraction one hp point stands for at Start: hp 4 gives 0.25.
		hitWorthP = 1f / hp;

		startHSB = HSBColor.FromColor(startHealthColor);
		endHSB = HSBColor.FromColor(endHealthColor);

		Color laserColor = LevelSetup.GetSpaceLazerColor();
		// The laser tween fades the level's laser color from transparent to opaque.
		laserColor.a = 0f;

		if(lazerTweener != null)
			lazerTweener.from = laserColor;

		laserColor.a = 1f;
		if(lazerTweener != null)
			lazerTweener.to = laserColor;
	}

	protected override void Update() {
		base.Update();
	}

	public void ClickTouched() {
	}

	public void CollisionEvent(PolyCollider pc) {
		if(pc != null){
			if (pc.clayer == COLLISIONLAYER.PLAYER)
				Kill();
		} else {
			LevelSetup.PlaySpaceLazerSound();
			
			StaticData.totalTouchEnemyDamage += StaticData.supportDamageMod;
			TakeDamage(StaticData.supportDamageMod);
			for(int i = 0; i < spriteRenderers.Length; i++){
				// If HPPercentage returns 0.75 and hitWorthP is 0.25, the lerp factor is 1 - 0.5 =
				// 0.5, halfway between start and end colors.
				spriteRenderers[i].color = HSBColor.ToColor(HSBColor.Lerp(startHSB, endHSB, 1f - (HPPercentage() - hitWorthP)));
			}

			if(lazerTweener != null) {
				lazerTweener.ResetToBeginning();
				lazerTweener.PlayForward();
			}

			nextHideTime = Time.time + dispTime;
		}
	}

	protected override void OnKilled ()
	{
		base.OnKilled ();
		StaticData.touchEnemiesDestroyed++;
	}
}
