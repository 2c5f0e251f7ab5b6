/*
 * Passes each call on to every weapon in the serialized array, then to the optional group fire
 * control when one is assigned, so the whole group is reset, updated, upgraded or boosted as a
 * unit.
 */
using UnityEngine;

public class WeaponGroup : MonoBehaviour
{
	[SerializeField] WeaponControllerBase[] weapons = null;
	
	[SerializeField] WeaponGroupFireControl optWpnGrpFire = null;
	
	public void Reset()
	{
		for(int i=0;i<weapons.Length;i++)
		{
			weapons[i].Reset();
		}
	}
	
	public void WeaponUpdate()
	{
		for(int i=0;i<weapons.Length;i++)
		{
			weapons[i].WeaponUpdate();
		}
		
		// Fire control runs only after every weapon has updated in the same call.
		if(optWpnGrpFire)
		{
			optWpnGrpFire.WorkFireControl();
		}
	}
	
	public void SetUpgradeMods(float rofm, int burstm, float cooldownm, float ammoLifem, float ammoVelocitym, int penValuem, int damagem)
	{
		for(int i=0;i<weapons.Length;i++)
		{
			weapons[i].SetUpgradeMods(rofm, burstm, cooldownm, ammoLifem, ammoVelocitym, penValuem, damagem);
		}
		
		if(optWpnGrpFire)
		{
			optWpnGrpFire.SetUpgradeMods(rofm, burstm, cooldownm, ammoLifem, ammoVelocitym, penValuem, damagem);
		}
	}
	
	public void BoostROF(float boostAmnt)
	{
		for(int i=0;i<weapons.Length;i++)
		{
			weapons[i].BoostROF(boostAmnt);
		}

		if(optWpnGrpFire)
		{
			optWpnGrpFire.BoostROF(boostAmnt);
		}
	}
}
