/*
 * Railgun weapon that only runs WeaponControllerBase's Awake; Start is empty.
 */
using UnityEngine;

public class RailgunWeapon : WeaponControllerBase {
	
	protected override void Awake () {
		base.Awake ();
	}
	
	void Start () {
		
	}
}
