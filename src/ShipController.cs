/*
 * Controls the player ship: it takes collision reports from the PolyColliders it registers with,
 * handles shield and health damage, pickups and secret areas, and runs its own timers each frame.
 * CollisionEvent drops denial-zone contacts and repeat reports of the same collider within one
 * frame, then either starts a secret hover timer or passes the collider's intData code to WorkHit.
 * Update fires the current weapon group while the mouse button is held, and it also drives shield
 * regeneration, the HUD dial fade, the red hit flash and the secret unlock. Fields set to
 * Mathf.Infinity mean that no timer is scheduled. InitShip must run before Update, because it
 * caches the materials and fills the hit pool.
 */
using UnityEngine;
using System.Collections.Generic;
using IEnum;

public class ShipController : MonoBehaviour, IPolyCollider
{
	public Transform leftBounds;
	public Transform topBounds;
	public Transform rightBounds;
	public Transform bottomBounds;
	
	public Transform translateContainer;
	public Transform rotateContainer;
	
	public Color hitColor = Color.red;
	public Renderer[] hitRenderers;
	/// <summary>
	/// This array and origColors run parallel to hitRenderers by index; InitShip fills both, and
	/// the hit flash restores each material from the colour at the same index.
	/// </summary>
	Material[] hitMaterials;
	Color[] origColors;
	
	public WeaponGroup[] weaponGroups;
	int curWeaponGroup = 0;
	
	public PolyCollider[] collisionForwards;
	public PolyCollider shieldForward;

	public UIPanel healthUIPanel;
	public UIPanel shieldUIPanel;
	
	public float hudPanelFadeTime = 1.5f;
	public float hudPersistentTime = 1.5f;
	/// <summary>
	/// Counts as unscheduled while it is Infinity; once Time.time passes it, Update sets
	/// hudFadeStartTime and the fade begins.
	/// </summary>
	float nextHudFadeTime = Mathf.Infinity;
	float hudFadeStartTime = Mathf.Infinity;
	
	public Transform healthBarT;
	public Transform shieldBarT;

	public float maxHealtRot;
	public float minHealthRot;

	public float maxShieldRot;
	public float minShieldRot;

	public GameObject shieldUIDisableRoot;
	
	float healthRotStep;
	float shieldRotStep;
	
	public float rechargeRate = 1.0f;
	public float shieldNoHitTime = Mathf.Infinity;
	float nextShieldRegenTime = Mathf.Infinity;
	float shieldRegenStartTime = Mathf.Infinity;
	/// <summary>
	/// Holds the fractional shield during regeneration; Update truncates it into curShipShield, so
	/// a whole point appears only once the float crosses an integer.
	/// </summary>
	float curShieldRegenF = 0;
	
	public int shipHP = 1;
	public int shipShield = 0;
	/// <summary>
	/// Comes from StaticData and may be below shipHP, which is only the maximum used for the health
	/// dial ratio.
	/// </summary>
	int curShipHealth;
	int curShipShield;
	public GameObject shieldGO;
	public Renderer shieldRend;
	Color origShieldColor = Color.white;
	Color toSet = Color.white;
	
	public SuperWeaponCon superWeapon;
	bool hasSuper = false;
	
	PolySCollider curSecret = null;
	
	public ExplosionController[] explosions;
	public GameObject[] deathDisables;
	public AudioSource deathASource;
	
	public TweenColor shadowTweener;
	
	
	float hitDispTime = .1f;
	float nextHitRemoveTime = Mathf.Infinity;
	float secretUnlockTime = Mathf.Infinity;
	float lastHitTime;
	int curHitPos;
	
	int lastHitID = -1;

	/// <summary>
	/// Holds 40 preallocated entries; CollisionEvent overwrites them from index 0 each new frame,
	/// and hitsThisFrame lists only those used so far this frame.
	/// </summary>
	List<HitData> allHits = new List<HitData>();
	List<HitData> hitsThisFrame = new List<HitData>();
	
	public class HitData
	{
		public PolyCollider pc;
		public float hitTime = Mathf.Infinity;
	}
	
	// Use this for initialization
	void Start ()
	{
		InitShip();
	}
	
	public void InitShip()
	{
		// Health carries over from StaticData, while shipShield itself is replaced, so the stored
		// shield value becomes both the maximum and the current shield.
		curShipHealth = StaticData.curShipHealth;
		
		shipShield = StaticData.curShipShield;
		curShipShield = shipShield;
		if(shipShield > 0)
		{
			// The untouched tint is captured here so later alpha scaling always starts from the
			// full value and never compounds.
			origShieldColor = shieldRend.material.GetColor("_TintColor");
			shieldGO.SetActive(true);
		}
		else
		{
			shieldGO.SetActive(false);
		}
		
		// Registering makes these colliders report contacts to CollisionEvent.
		shieldForward.RegisterReceiver(this);
		for(int i=0;i<collisionForwards.Length;i++)
		{
			collisionForwards[i].RegisterReceiver(this);
		}
		
		healthRotStep = (maxHealtRot - minHealthRot) / shipHP;
		shieldRotStep = (maxShieldRot - minShieldRot) / shipShield;
		
		if(shipShield > 0)
		{
			shieldUIDisableRoot.SetActive(true);
		}
		else
		{
			shieldUIDisableRoot.SetActive(false);
		}
		
		superWeapon.Init ();
		
		// Reading Renderer.material gives each renderer its own material instance, so flashing
		// hitColor affects only this ship.
		hitMaterials = new Material[hitRenderers.Length];
		origColors = new Color[hitRenderers.Length];
		for(int i=0;i<hitRenderers.Length;i++)
		{
			hitMaterials[i] = hitRenderers[i].material;
			origColors[i] = hitMaterials[i].color;
		}
		
		for(int i=0;i<collisionForwards.Length;i++)
		{
			collisionForwards[i].Init ();
		}
		shieldForward.Init ();
		
		healthUIPanel.gameObject.SetActive(true);
		shieldUIPanel.gameObject.SetActive(true);
		healthUIPanel.alpha = 1.0f;
		shieldUIPanel.alpha = 1.0f;
		// The HUD stays fully visible for 5 seconds after init, and then the normal fade in Update
		// takes over.
		nextHudFadeTime = Time.time + 5.0f;
		
		for(int i=0;i<explosions.Length;i++)
		{
			explosions[i].Init();
		}
		
		hitsThisFrame.Capacity = 40;
		for(int i=0;i<40;i++)
		{
			allHits.Add(new HitData());
		}
	}
	
	public void SetWeaponLevel(int lvl)
	{
		for(int i=0;i<weaponGroups.Length;i++)
		{
			weaponGroups[i].gameObject.SetActive(false);
		}
		
		// An out-of-range level leaves every group inactive while curWeaponGroup keeps its old
		// index.
		if(lvl >= 0 && lvl < weaponGroups.Length)
		{
			curWeaponGroup = lvl;
			weaponGroups[curWeaponGroup].gameObject.SetActive(true);
		}
	}
	
	public void SetWeaponMods(float rofMod, int dmgMod, float lifeMod)
	{
		// Only the fire rate, ammo life and damage multipliers vary here; the burst, cooldown,
		// velocity and penetration multipliers are fixed at 1.
		weaponGroups[curWeaponGroup].SetUpgradeMods(rofMod, 1, 1.0f, lifeMod, 1.0f, 1, dmgMod);
	}
	
	void Update()
	{
		if(Input.GetMouseButton(0) && StaticData.playerHasControl)
		{
			weaponGroups[curWeaponGroup].WeaponUpdate();
		}		
		
		// Runs once, when the no-hit delay set by WorkHit expires, and starts the continuous regen
		// below.
		if(shipShield > 0 && nextShieldRegenTime < Time.time)
		{
			nextShieldRegenTime = Mathf.Infinity;
			shieldRegenStartTime = Time.time;
			
			shieldUIPanel.gameObject.SetActive(true);
			shieldUIPanel.alpha = 1.0f;
		}
		
		if(shipShield > 0 && shieldRegenStartTime != Mathf.Infinity)
		{
			// For example, with rechargeRate 1 and a hit that left 1 shield, 2 seconds later the
			// float reaches 3, which fills a 3-point shield.
			curShieldRegenF += Time.deltaTime * rechargeRate;
			
			curShipShield = (int)curShieldRegenF;
			
			if(curShipShield >= shipShield)
			{
				shieldRegenStartTime = Mathf.Infinity;
				
				curShipShield = shipShield;
				curShieldRegenF = 0;
				
				toSet = origShieldColor;
				toSet.a *= curShipShield*1.0f/shipShield;
				shieldRend.material.SetColor("_TintColor", toSet);
				
				nextHudFadeTime = Time.time + hudPanelFadeTime;
				hudFadeStartTime = Mathf.Infinity;
				
				Vector3 lea = shieldBarT.localEulerAngles;
				lea.z = maxShieldRot;
				shieldBarT.localEulerAngles = lea;
			}
			else 
			{
				// With 2 of 4 points the ratio is 0.5, so the shield tint is half as opaque and
				// the dial sits halfway between its min and max rotation.
				float max = curShipShield*1.0f/shipShield;

				
				if(!shieldGO.activeSelf)
				{
					shieldGO.SetActive(true);
				}
				
				toSet = origShieldColor;
				toSet.a *= max;
				shieldRend.material.SetColor("_TintColor", toSet);
				
				// Both HUD timers are cancelled so the panels stay visible for the whole recharge.
				nextHudFadeTime = Mathf.Infinity;
				hudFadeStartTime = Mathf.Infinity;
				
				float set = Mathf.Lerp(minShieldRot, maxShieldRot, max);
				Vector3 lea = shieldBarT.localEulerAngles;
				lea.z = set;
				shieldBarT.localEulerAngles = lea;
			}
		}
		
		if(nextHudFadeTime < Time.time)
		{
			nextHudFadeTime = Mathf.Infinity;
			hudFadeStartTime = Time.time;
		}
		
		if(hudFadeStartTime < Time.time)
		{
			// The fraction of hudPanelFadeTime elapsed; for a 1.5 s fade, 0.75 s in gives 0.5, so
			// the panels show half alpha.
			float alpha = (Time.time - hudFadeStartTime) / hudPanelFadeTime;
			
			if(alpha >= 1.0f)
			{
				healthUIPanel.alpha = 0.0f;
				shieldUIPanel.alpha = 0.0f;
				
				hudFadeStartTime = Mathf.Infinity;
				nextHudFadeTime = Mathf.Infinity;
				
				healthUIPanel.gameObject.SetActive(false);
				shieldUIPanel.gameObject.SetActive(false);
			}
			else
			{
				healthUIPanel.alpha = 1.0f - alpha;
				shieldUIPanel.alpha = 1.0f - alpha;
			}
		}
		
		// Ends the red flash that WorkHit started hitDispTime earlier.
		if(nextHitRemoveTime < Time.time)
		{
			for(int i=0;i<hitMaterials.Length;i++)
			{
				hitMaterials[i].SetColor("_Color", origColors[i]);
			}
			nextHitRemoveTime = Mathf.Infinity;
		}
		
		if(curSecret != null)
		{
			// The ship must stay within the secret's radius for the whole hover time, or the
			// unlock is cancelled.
			if(Vector3.Distance(translateContainer.position, curSecret.myT.position) <= curSecret.radius)
			{
				if(secretUnlockTime < Time.time)
				{
					// Spawns intData coins, each up to 1.5 units off the ship on x and z and aimed
					// back at the ship, so they fly into it.
					for(int i=0;i<curSecret.intData;i++)
					{
						LinearProjectile ply = CoinManager.coinPool.Retrieve();
						ply.SetDamage((int)EnumProjectileBehavior.COIN_DMG);
						
						Vector3 rand = Vector3.zero;
						rand.x = Random.RandomRange(-1f,1f);
						rand.y = 0;
						rand.z = Random.RandomRange(-1f,1f);
	
	    				ply.transform.position = translateContainer.position + 1.5f*rand;
						
						Vector3 dir = StaticData.currentShipTransform.position - ply.transform.position;
						
						ply.ShotData(dir.normalized, 0);
					}
					StaticData.secretsFound++;
					
					LevelSetup.PlaySecretSound();
					
					StaticData.secretIDsFound.Add(curSecret.stringData);
					
					curSecret.gameObject.SetActive(false);
					curSecret = null;
					secretUnlockTime = Mathf.Infinity;
				}
			}
			else
			{
				curSecret = null;
				secretUnlockTime = Mathf.Infinity;
			}
		}
	}

	public void CollisionEvent(PolyCollider pc)
	{
		// Contacts on the denial-zone layer do nothing here at all.
		if(pc.clayer == COLLISIONLAYER.DENIALZONE)
		{
			return;
		}
		
		// A new Time.time means a new frame, so the per-frame dedup list and slot index start
		// over.
		if(lastHitTime != Time.time)
		{
			curHitPos = 0;
			hitsThisFrame.Clear();
		}
		
		// A collider already recorded this frame is skipped, so one projectile reported by several
		// forwarding colliders counts once.
		for(int i=0;i<hitsThisFrame.Count;i++)
		{
			if(hitsThisFrame[i].pc == pc && Time.time == hitsThisFrame[i].hitTime)
			{
				return;
			}
		}
		
		allHits[curHitPos].pc = pc;
		allHits[curHitPos].hitTime = Time.time;
		hitsThisFrame.Add(allHits[curHitPos]);
		
		curHitPos++;
		
		lastHitTime = Time.time;
		
		if(pc.clayer == COLLISIONLAYER.SECRET)
		{
			// Only one secret hover is tracked at a time; contacts with other secrets are ignored
			// while one is pending.
			if(secretUnlockTime == Mathf.Infinity)
			{
				secretUnlockTime = Time.time + StaticData.secretHoverTime;
				curSecret = (PolySCollider)pc;
			}
			else
			{
				return;
			}
		}
		else
		{
			WorkHit(pc.intData);
		}
	}
	
	
	public void UseSuper()
	{
		superWeapon.Use();
		LevelSetup.ShowSuperIcon(false);
	}
	
	protected void WorkHit(int c)
	{
		// Codes up to 250 are damage amounts; the larger codes checked below are pickups, and any
		// other value is ignored.
		if(c <= 250)
		{
			// When damage is off the hit is dropped before the regen delay and HUD reset, so it
			// also leaves those timers alone.
			if(!StaticData.canTakeDamage)
			{
				return;
			}
			if(shipShield > 0 && curShipShield > 0)
			{
				// Damage beyond the shield does not spill into health; an overflowing hit only
				// drives the shield to zero or below.
				curShipShield -= c;
				
				if(curShipShield <= 0)
				{
					shieldGO.SetActive(false);
					
					Vector3 lea = shieldBarT.localEulerAngles;
					lea.z = minShieldRot;
					shieldBarT.localEulerAngles = lea;
				}
				else
				{
					float alpha = curShipShield*1.0f/shipShield;
					
					toSet = origShieldColor;
					toSet.a *= alpha;
					shieldRend.material.SetColor("_TintColor", toSet);
					
					Vector3 lea = shieldBarT.localEulerAngles;
					lea.z = Mathf.Lerp(minShieldRot, maxShieldRot, alpha);
					shieldBarT.localEulerAngles = lea;
				}
			}
			else
			{
				StaticData.damageTaken += c;
				
				curShipHealth -= c;
				if(curShipHealth <= 0)
				{
					// Disabling the component stops Update, so firing, regen and the HUD fade halt
					// on death.
					this.enabled = false;
					for(int i=0;i<deathDisables.Length;i++)
					{
						deathDisables[i].SetActive(false);
					}
					for(int i=0;i<explosions.Length;i++)
					{
						explosions[i].RunExplosion();
					}
					deathASource.Play ();
					LevelSetup.RunDeath();
				}
				for(int i=0;i<hitMaterials.Length;i++)
				{
					hitMaterials[i].SetColor("_Color", hitColor);
				}
				nextHitRemoveTime = Time.time + hitDispTime;
				
				Vector3 lea = healthBarT.localEulerAngles;
				// Mathf.Lerp clamps its t, so negative health pins the dial at minHealthRot; 4 of
				// 10 HP places it 40% of the way from min to max.
				lea.z = Mathf.Lerp(minHealthRot, maxHealtRot, (float)curShipHealth/(float)shipHP);
				healthBarT.localEulerAngles = lea;
				
				LevelSetup.PlayPlayerHitAudio();
			}
			
			// Any damage, shielded or not, postpones regeneration by shieldNoHitTime and aborts a
			// regen in progress.
			nextShieldRegenTime = Time.time + shieldNoHitTime;
			shieldRegenStartTime = Mathf.Infinity;

			healthUIPanel.gameObject.SetActive(true);
			shieldUIPanel.gameObject.SetActive(true);
			healthUIPanel.alpha = 1.0f;
			shieldUIPanel.alpha = 1.0f;
			nextHudFadeTime = Time.time + hudPersistentTime;
			hudFadeStartTime = Mathf.Infinity;

			// Regen resumes from the post-hit shield value, which can be below zero after an
			// overflowing hit, so the recharge takes longer.
			curShieldRegenF = curShipShield;
		}
		else if( c == (int)EnumProjectileBehavior.COIN_DMG )
		{
			CoinAdded();
		}
		else if( c == 252 )
		{
			//set super to true
			//show visual effect
			hasSuper = true;
			
			LevelSetup.ShowSuperIcon(true);
		}
		else if( c == (int)EnumProjectileBehavior.UPGRADE_DMG )
		{
			// Each upgrade pickup cuts the current group's fire interval by 0.02 s via BoostROF.
			weaponGroups[curWeaponGroup].BoostROF(.02f);
			LevelSetup.ShowPowerupIcon();
		}

	}

	
	protected void CoinAdded()
	{
		LevelSetup.WorkCoinPickup();
	}
	
	public void TweenShadow(bool tweenIn)
	{
		if(tweenIn)
		{
			// Restarting from the beginning ensures that every tween-in runs its full course.
			shadowTweener.ResetToBeginning();
			shadowTweener.PlayForward();
		}
		else
		{
			shadowTweener.PlayReverse();
		}
	}
}
