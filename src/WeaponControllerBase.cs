/*
 * Base weapon that decides when to fire and leaves what is fired to subclasses that override Fire.
 * Inspector base stats are multiplied by upgrade multipliers in Reset to give the actual values
 * used. WeaponUpdate runs each frame when autoFire is set, or when the owner calls it. It skips
 * its first five calls, waits out the cooldown, and then fires bursts spaced by actualRof. Each
 * shot requires the barrel to be on screen, plays the flash, sound and animation, and calls Fire;
 * AfterWeaponUpdate then drives the charge glow.
 */
using UnityEngine;

public class WeaponControllerBase : MonoBehaviour
{
	[SerializeField] protected int burstCount = 1;
	[SerializeField] protected float rateOfFire = .5f;
	[SerializeField] protected int damage = 1;
	//per weapon
	[SerializeField] protected float cooldown;
	[SerializeField] protected float ammoLifeTime = 1.0f;
	[SerializeField] protected float muzzleVelocity = 2.0f;
	[SerializeField] protected int penetrationValue = 1;
	
	[SerializeField] protected float optStartUp = 0.0f;
	[SerializeField] protected Transform barrelDirectionTransform = null;

	[SerializeField] protected bool autoFire = true;
	
	[SerializeField] protected bool mustBeVisibleToFire = true;
	public enum WEAPONCAMERA
	{
		/// <summary>
		/// The perspective mode checks visibility in screen pixels, while the orthographic mode
		/// checks world x and z against MovementControl's bounds.
		/// </summary>
		PERSPECTIVE, //mouse position needs no conversion
		ORTHOGRAPHIC //mouse position need a conversion to check
	}
	[SerializeField] WEAPONCAMERA cameraSpace = WEAPONCAMERA.PERSPECTIVE;
	
	//FX
	[SerializeField] SpriteRenderer optChargeGlow = null;
	[SerializeField] Color optChargeStartColor = Color.white;
	[SerializeField] Color optChargeEndColor = Color.white;
	
	[SerializeField] Renderer optMuzzleFlash = null;
	float muzzleFlashDispTime = .1f;
	float nextMuzzleRemove = Mathf.Infinity;
	
	[SerializeField] Animation optAnimation = null;
	[SerializeField] AnimationClip optAnimClip = null;
	
	//SOUND	
	[SerializeField] AudioSource optChargeASource = null;
	bool chargePlayed = false;
	
	[SerializeField] protected AudioSource[] optFireASources = null;
	int curFireASource = 0;
	
	[SerializeField] protected PolySharedAudioSource optSharedASource = null;
	
	protected float rofMult = 1.0f;
	protected float ammoLifeMult = 1.0f;
	protected float ammoVelMult = 1.0f;
	/// <summary>
	/// The integer multipliers can only scale their stats by whole factors.
	/// </summary>
	protected int penValueMult = 1;
	protected int damageMult = 1;
	protected int burstMult = 1;
	protected float cooldownMult = 1.0f;
	
	protected float actualRof = 1;
	protected float rofBoost = 0;
	protected int actualBurstCount = 1;
	protected float actualCooldown;
	
	protected float actualAmmoLife = 1;
	protected float actualAmmoVel = 1;
	protected int actualPenValue = 1;
	
	protected int actualDamage = 1;
	
	protected float nextFireTime = Mathf.Infinity;
	protected float nextCooldown = Mathf.Infinity;
	protected int curBurstCount = 0;
	
	bool firstFireRequest = true;
	protected float startupEndTime;
	
	protected Camera perspCam;
	protected Camera orthoCam;
	
	protected virtual void Awake()
	{
		if(barrelDirectionTransform == null)
		{
			barrelDirectionTransform = transform;
		}
		
		Reset();
		
		perspCam = StaticData.perspCameraGround;
		orthoCam = StaticData.orthoCamera;
		
		curFireASource = 0;
		
        if(optAnimation != null && optAnimClip != null)
		{
			optAnimation.AddClip(optAnimClip, optAnimClip.name);
		}
	}
	
	public virtual void Reset()
	{
		// rofBoost is subtracted again on every recompute, so an upgrade boost survives later
		// Reset calls.
		actualRof = rateOfFire * rofMult - rofBoost;
		
		actualAmmoLife = ammoLifeTime * ammoLifeMult;
		actualAmmoVel = muzzleVelocity * ammoVelMult;
		actualPenValue = penetrationValue * penValueMult;
		actualDamage = damage * damageMult;
		actualCooldown = cooldown * cooldownMult;
		actualBurstCount = burstCount * burstMult;
		
		// Equal to Time.time here; since the checks use a strict less-than, the first shot can
		// happen on the next frame at the earliest.
		nextFireTime = Time.time;
		nextCooldown = Time.time;
		curBurstCount = 0;
	}
	
	public void SetAutoFire(bool val)
	{
		autoFire = val;
	}
	
	public void SetUpgradeMods(float rofm, int burstm, float cooldownm, float ammoLifem, float ammoVelocitym, int penValuem, int damagem)
	{
		rofMult = rofm;
		ammoLifeMult = ammoLifem;
		ammoVelMult = ammoVelocitym;
		penValueMult = penValuem;
		damageMult = damagem;
		burstMult = burstm;
		cooldownMult = cooldownm;
		
		actualRof = rateOfFire * rofMult;
		actualAmmoLife = ammoLifeTime * ammoLifeMult;
		actualAmmoVel = muzzleVelocity * ammoVelMult;
		actualPenValue = penetrationValue * penValueMult;
		actualDamage = damage * damageMult;
		
		// Reset recomputes every actual value, including cooldown and burst, and it also clears
		// the burst and fire timers.
		Reset();
	}
		
	protected virtual void Update()
	{
		if(autoFire)
		{
			WeaponUpdate();
		}
		
		if(nextMuzzleRemove < Time.time)
		{
			optMuzzleFlash.enabled = false;
			nextMuzzleRemove = Mathf.Infinity;
		}
	}
	
	//warmup frames were added to fix muzzle flash not turning on
	//when setting instance start positions on newly instanced param prefabs.
	//this lets the first frames pass with a return (skip)
	int warmupFrame = 0;
	
	public void WeaponUpdate()
	{
		// For the first five calls nothing fires and AfterWeaponUpdate is skipped as well.
		if(warmupFrame < 5)
		{
			warmupFrame++;
			return;
		}
		
		
		// Waiting for the cooldown stops the charge sound; while waiting, the else branch plays it
		// once per cooldown.
		if(nextCooldown < Time.time)
		{
			chargePlayed = false;
			if(optChargeASource != null)
			{
				optChargeASource.Stop();
			}
			
			if(curBurstCount < actualBurstCount && nextFireTime < Time.time)
			{
				bool fire = true;
				Vector3 screenSpace = Vector3.zero;
				if(mustBeVisibleToFire)
				{
					if(cameraSpace == WEAPONCAMERA.PERSPECTIVE)
					{
						// Any barrel position outside the pixel rectangle blocks the shot for this
						// frame, but it consumes no burst count.
						screenSpace = perspCam.WorldToScreenPoint(barrelDirectionTransform.position);
						if(screenSpace.x < 0 || screenSpace.x > Screen.width ||
							screenSpace.y < 0 || screenSpace.y > Screen.height)
						{
							fire = false;
						}
					}
					else
					{
						Vector3 pos = barrelDirectionTransform.position;
						if(pos.x < MovementControl.orthoSpaceXBounds.x || pos.x > MovementControl.orthoSpaceXBounds.y ||
							pos.z < MovementControl.orthoSpaceZBounds.x || pos.z > MovementControl.orthoSpaceZBounds.y)
						{
							fire = false;
						}
					}
				}
				
				if(fire && gameObject.activeInHierarchy)
				{
					// optStartUp delays only the very first shot in this component's life, since
					// firstFireRequest is never set back to true.
					if(firstFireRequest)
					{
						startupEndTime = Time.time + optStartUp;
						firstFireRequest = false;
					}
					if(startupEndTime > Time.time)
					{
						return;
					}
					
					if(optChargeGlow != null)
					{
						optChargeGlow.color = optChargeStartColor;
					}
					
					if(optMuzzleFlash)
					{
						optMuzzleFlash.enabled = true;
						nextMuzzleRemove = Time.time + muzzleFlashDispTime;
					}
					
					if(optSharedASource == null)
					{
						if(optFireASources != null && optFireASources.Length > 0)
						{
							if(optFireASources[curFireASource].enabled)
							{
								optFireASources[curFireASource].Play();
							}
							
							// The index moves round-robin even when the chosen source is disabled,
							// so a disabled source just stays silent on its turn.
							curFireASource = (curFireASource + 1) % optFireASources.Length;
						}
					}
					else
					{
						optSharedASource.RequestPlay();
					}
					
					if(optAnimation != null && optAnimClip != null)
					{
			        	optAnimation.Play(optAnimClip.name);
					}
					
					Fire();
					curBurstCount++;
					
					// With a burst of 3, a rof of 0.5 and a cooldown of 2, three shots go out 0.5
					// s apart, and the cooldown timer then starts from the third shot.
					if(curBurstCount >= actualBurstCount)
					{
						nextCooldown = Time.time + actualCooldown;
						nextFireTime = Time.time + actualRof;
						curBurstCount = 0;
					}
					else
					{
						nextFireTime = Time.time + actualRof;
					}
				}
			}
		}
		else
		{
			if(optChargeASource != null && chargePlayed == false && optChargeASource.enabled)
			{
				chargePlayed = true;
				optChargeASource.Play();
			}
		}
		
		AfterWeaponUpdate();
	}
	
	protected virtual void AfterWeaponUpdate()
	{
		float amount = 0;
		if(optChargeGlow != null)
		{
			// The glow tracks whichever timer ends later; with actualRof 0.5 and 0.25 s left,
			// amount is 0.5, halfway from the start colour to the end colour.
			if(nextFireTime > nextCooldown)
			{
				amount = 1.0f - ((nextFireTime - Time.time) / actualRof);
			}
			else
			{
				amount = 1.0f - ((nextCooldown - Time.time) / actualCooldown);
			}
			
			optChargeGlow.color = Color.Lerp(optChargeStartColor, optChargeEndColor, amount);
		}
	}
	
	protected Vector3 GetScreenStartPosition()
	{
		Vector3 startPos = Vector3.zero;
		
		if(cameraSpace == WEAPONCAMERA.PERSPECTIVE)
		{
			Vector3 screenSpace = perspCam.WorldToScreenPoint(barrelDirectionTransform.position);
			
			// A perspective-camera screen point is turned into a ray from the orthographic camera
			// and hit against the ship plane, which maps the barrel into the play plane.
			Ray ray = orthoCam.ScreenPointToRay(screenSpace);
			float enter;
			//should never have a bad case, z = 0 is assumed, but this ensure it happen
			StaticData.currentShipPlane.Raycast(ray, out enter);
			startPos = ray.GetPoint(enter);
		}
		else
		{
			Vector3 screenSpace = orthoCam.WorldToScreenPoint(barrelDirectionTransform.position);
			Ray ray = orthoCam.ScreenPointToRay(screenSpace);
			float enter;
			//should never have a bad case, z = 0 is assumed, but this ensure it happen
			StaticData.currentShipPlane.Raycast(ray, out enter);
			startPos = ray.GetPoint(enter);
		}
		
		return startPos;
	}
	
	public virtual void Fire() { }
	
	public void BoostROF(float boostAmnt)
	{
		rofBoost += boostAmnt;
		// This changes the live interval at once, and rofBoost keeps the same reduction across
		// later Reset calls.
		actualRof -= boostAmnt;
	}
	
	public virtual void DisableFire()
	{
	}
}
