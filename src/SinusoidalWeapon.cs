/*
 * Fires pooled projectiles that wave from side to side. Each shot gets a fresh set of sine terms,
 * with amplitudes and frequencies drawn at random from inspector ranges, and the base class
 * decides when Fire runs.
 */
using UnityEngine;

public class SinusoidalWeapon : WeaponControllerBase
{
	[SerializeField] SinusoidalProjectile projectile = null;
	[SerializeField] int preWarmCount = 10;
	
	SinusoidalProjectile.SineData[] sineData = null;
	
	[SerializeField] int sineAdditions = 1;
	[SerializeField] Vector2 amplitudeRange = Vector2.zero;
	[SerializeField] Vector2 frequencyRange = Vector2.zero;
	
	Pool<SinusoidalProjectile> projectilePool = new Pool<SinusoidalProjectile>();
	
	Transform origParent;
	
	protected override void Awake()
	{
		base.Awake();
		
		// The template's parent is saved so retrieved projectiles can be reattached under it.
		origParent = projectile.transform.parent;
		
		projectilePool.CreatePool(preWarmCount, projectile, null);
		
		if(barrelDirectionTransform == null)
		{
			barrelDirectionTransform = transform;
		}
	}
	
	public override void Fire()
	{
		base.Fire ();
		
		SinusoidalProjectile ply = projectilePool.Retrieve();
		ply.transform.parent = origParent;
		
		Vector3 screenSpace = Camera.main.WorldToScreenPoint(barrelDirectionTransform.position);
		
		ply.SetDamage(actualDamage);
		
		// A new array per shot keeps earlier projectiles' sine data separate from this shot's;
		// each of the sineAdditions terms gets its own random pair.
		sineData = new SinusoidalProjectile.SineData[sineAdditions];
		for(int i=0;i<sineData.Length;i++)
		{
			sineData[i] = new SinusoidalProjectile.SineData();
			sineData[i].amplitude = Random.Range(amplitudeRange.x, amplitudeRange.y);
			sineData[i].frequency = Random.Range(frequencyRange.x, frequencyRange.y);
		}
		
		ply.SetSineData(sineData);

		ply.ShotData(barrelDirectionTransform.forward, barrelDirectionTransform.right, actualAmmoVel, actualPenValue, actualAmmoLife);
		
		// Set after ShotData, so the projectile starts at the barrel projected onto the ship
		// plane.
		ply.transform.position = GetScreenStartPosition();
	}
}
