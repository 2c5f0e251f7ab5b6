/*
 * Cycles a set of weapons through groups, running one group at a time and moving to the next once
 * that group's pause time has passed. Start turns off each weapon's own auto fire and sets the
 * timers. After that, WorkFireControl drives the active group. It is called every frame from
 * Update when there are no denial zones and autoFire is set, or from CollisionEvent when a
 * registered zone reports a collision. Upgrade and rate-of-fire changes are passed to every weapon
 * in every group.
 */
using UnityEngine;

public class WeaponGroupFireControl : MonoBehaviour ,IPolyCollider {
	
	#region public
	
	#region data
	
	[System.Serializable]
	public class WeaponFireData {
		public WeaponControllerBase[] weapons;
		public float pauseTime;	// time from the last shot, to the next
	}
	
	#endregion
	
	#endregion
	
	#region private
	private int curWFD = 0;
	
	[SerializeField]
	private float optStartupTime = 0; // time before we do anything
	private float startupOver;
	
	[SerializeField]
	private WeaponFireData[] wfds;
	
	private bool startupDone = false;
	private float nextSwitchTime = float.PositiveInfinity;
	
	[SerializeField]
	private PolySCollider[] denialZones;
	
	[SerializeField]
	private bool manualCallFire = false; // do we manually call Fire
	private bool fireAlreadyCalled = false;
	
	[SerializeField]
	private bool autoFire = true;
	
	#endregion
	
	void Start(){
		// With no groups the component disables itself and returns before registering with any
		// zone, so Update never indexes an empty array.
		if( wfds == null || wfds.Length <= 0 ){
			this.enabled = false;
			return;
		} else {
			for(int i = 0 ; i < wfds.Length ; ++i ){
				for(int j = 0 ; j < wfds[i].weapons.Length ; ++j ){
					wfds[i].weapons[j].SetAutoFire(false);
				}
			}
		}
		// Replaced once the startup delay passes, when WorkFireControl restarts this timer from
		// that moment.
		nextSwitchTime = Time.time+wfds[0].pauseTime+optStartupTime;
		
		startupOver = Time.time + optStartupTime;
		
		for( int i = 0 ; i < denialZones.Length ; ++i ){
			denialZones[i].RegisterReceiver(this);
		}
	}
	
	void Update(){
		
		if( denialZones.Length <= 0 && autoFire ){
		
			WorkFireControl();
		}
	}
	
	public void WorkFireControl(){
		
		// wait till starup is over
		if(startupOver > Time.time){
			return;
		}
		
		// init
		if(!startupDone) {
			startupDone = true;
			
			nextSwitchTime = Time.time+wfds[0].pauseTime;
			
			for(int i = 0 ; i < wfds[curWFD].weapons.Length ; ++i ){
				wfds[curWFD].weapons[i].Reset();
			}
		}
		
		// Example with two groups whose pauseTimes are 2 and 3: group 0 runs for 2 s, then curWFD
		// becomes (0+1)%2 = 1 and runs for 3 s, then wraps back to 0.
		if( nextSwitchTime < Time.time ){
			
			// handle manual call end
			if( manualCallFire ){
				for(int i = 0 ; i < wfds[curWFD].weapons.Length ; ++i ){
					wfds[curWFD].weapons[i].DisableFire();
				}
				fireAlreadyCalled = false;
			}
			
			// switch to next and run it
			curWFD = (curWFD+1) % wfds.Length;
			nextSwitchTime = Time.time + wfds[curWFD].pauseTime;
			
			for(int i = 0 ; i < wfds[curWFD].weapons.Length ; ++i ){
				wfds[curWFD].weapons[i].Reset();
			}
		}
		
		// In manual mode each group gets one Fire call per turn, re-armed when that group is
		// switched out. Otherwise every weapon in the group is updated on each call.
		if( !manualCallFire ){
			// update
			for(int i = 0 ; i < wfds[curWFD].weapons.Length ; ++i ){
				wfds[curWFD].weapons[i].WeaponUpdate();
			}
		} else { // if manualCallFire
			if(!fireAlreadyCalled){
				for(int i = 0 ; i < wfds[curWFD].weapons.Length ; ++i ){
					wfds[curWFD].weapons[i].Fire();
				}
				fireAlreadyCalled = true;
			}
		}
	}
	
	public void CollisionEvent(PolyCollider pcollider){
		WorkFireControl();
	}
	
	public void SetUpgradeMods(
		float rofm,
		int burstm,
		float cooldownm,
		float ammoLifem,
		float ammoVelocitym,
		int penValuem, // set to 0 if a nonpen weapon
		int damagem
	)
	{
		for( int i = 0 ; i < wfds.Length ; ++i ){
			for( int j = 0 ; j < wfds[i].weapons.Length ; ++j ){
				wfds[i].weapons[j].SetUpgradeMods( rofm,burstm,cooldownm,ammoLifem,ammoVelocitym,penValuem,damagem );
			}
		}
	}
	
	public void BoostROF(float boostAmnt){
		for( int i = 0 ; i < wfds.Length ; ++i ){
			for( int j = 0 ; j < wfds[i].weapons.Length ; ++j ){
				wfds[i].weapons[j].BoostROF(boostAmnt);
			}
		}
	}
}
