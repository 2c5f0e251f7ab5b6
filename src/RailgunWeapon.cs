using UnityEngine;

public class RailgunWeapon : WeaponControllerBase {
	
	protected virtual void Awake () {
	
	}
	
	void Start () {
		
	}
}
